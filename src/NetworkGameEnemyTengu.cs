/*
 * Copies a Tengu enemy's aiming target to clients over a Mirror ClientRpc. NetworkSetAimingTarget
 * picks the path from GetSendType, and only the Rpc path sends anything: the target GameObject is
 * written and passed to SendRPCInternal. On receipt, the handler registered in the static
 * constructor reads the GameObject back and calls UserCode_RpcSetAimingTarget, which on non-server
 * peers hands the target's ITargetable to the cached GameEnemyTengu.
 */
using UnityEngine;
using Mirror;
using Mirror.RemoteCalls;
using SolvaVo.FreeBlades;

[RequireComponent(typeof(GameEnemyTengu))]
public class NetworkGameEnemyTengu : NetworkGameEnemy
{
    /// <summary>
    /// Filled lazily on first access; the null check makes later accesses retry GetComponent if
    /// nothing was found.
    /// </summary>
    private GameEnemyTengu gameEnemyTengu_;
    protected GameEnemyTengu GameEnemyTengu
    {
        get {
            if (gameEnemyTengu_ == null)
            {
                gameEnemyTengu_ = GetComponent<GameEnemyTengu>();
            }
            return gameEnemyTengu_;
        }
    }

    private void SetAimingTarget(GameObject target)
    {
        if (target == null)
        {
            // A null target clears the aim instead of looking up a component.
            GameEnemyTengu?.SynchronizeSetAimingTarget(null);
            return;
        }

        // Null if the GameObject has no ITargetable component, which also clears the aim.
        ITargetable targetable = target.GetComponent<ITargetable>();
        GameEnemyTengu?.SynchronizeSetAimingTarget(targetable);
    }

    [ClientRpc]
    public void RpcSetAimingTarget(GameObject target)
    {
        PooledNetworkWriter writer = NetworkWriterPool.GetWriter();
        writer.WriteGameObject(target);
        
        SendRPCInternal(typeof(NetworkGameEnemyTengu), nameof(RpcSetAimingTarget), writer, 0, true);

        NetworkWriterPool.Recycle(writer);
    }

    public void NetworkSetAimingTarget(GameObject target)
    {
        SendType sendType = GetSendType();

        switch (sendType)
        {
            case SendType.Command:
                // The Command path sends nothing, so only server-side Rpc calls propagate a
                // target.
                break;
            case SendType.Rpc:
                RpcSetAimingTarget(target);
                break;
            default:
                break;
        }
    }

    void MirrorProcessed() { }

    public void UserCode_RpcSetAimingTarget(GameObject target)
    {
        // Servers, including a host, ignore the RPC, so only pure clients apply it here.
        if (!isServer)
        {
            SetAimingTarget(target);
        }
    }

    protected static void InvokeUserCode_RpcSetAimingTarget(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetAimingTarget called on server.");
            return;
        }
        ((NetworkGameEnemyTengu)obj).UserCode_RpcSetAimingTarget(reader.ReadGameObject());
    }

    /// <summary>
    /// Runs once per type, mapping incoming RpcSetAimingTarget messages to
    /// InvokeUserCode_RpcSetAimingTarget.
    /// </summary>
    static NetworkGameEnemyTengu()
    {
        RemoteCallHelper.RegisterRpcDelegate(typeof(NetworkGameEnemyTengu), nameof(RpcSetAimingTarget), InvokeUserCode_RpcSetAimingTarget);
    }
}
