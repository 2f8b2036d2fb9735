/*
 * Gives the gameplay camera a full-state network snapshot and no deltas. OnChildSerializeAll
 * writes the transform, the fighting flag, fade, cutscene and game config state;
 * OnChildDeserializeAll reads them back in the same order, applies them, then resets the virtual
 * camera. Server and client flags come from the child start callbacks and are cleared on destroy,
 * and IsChildDirty always reports false.
 */
using UnityEngine;
using Mirror;
using SolvaVo.Networking;
using SolvaVo.VirtualCamera;
using SolvaVo.FreeBlades;

[RequireComponent(typeof(Camera))]
public class NetworkGameplayCamera : MonoBehaviour, INetworkChildBehaviour
{
    private bool netServer = false;
    private bool netClient = false;

    private Camera camera_;
    public Camera Camera { get { if(!initializedComponents) { InitializeComponents(); } return camera_; } }

    private NetworkChild networkChild_;
    public NetworkChild NetworkChild { get { if (!initializedComponents) { InitializeComponents(); } return networkChild_; } }

    private bool initializedComponents = false;
    /// <summary>
    /// Runs lazily from either property on first access; fields already set are kept.
    /// </summary>
    public void InitializeComponents()
    {
        if (networkChild_ == null) { networkChild_ = GetComponent<NetworkChild>(); }
        if (camera_ == null) { camera_ = GetComponent<Camera>(); }

        initializedComponents = true;
    }

    public bool IsOffline()
    {
        // True until either start callback runs, and again after OnChildNetworkDestroy.
        return ((!this.netServer) && (!this.netClient));
    }

    public void OnChildNetworkDestroy()
    {
        this.netServer = false;
        this.netClient = false;
    }

    public void OnChildStartServer()
    {
        this.netServer = true;
    }

    public void OnChildStartClient()
    {
        this.netClient = true;
    }

    public void OnChildStartLocalPlayer()
    {
    }

    public void OnChildStartAuthority()
    {
    }

    public void OnChildStopAuthority()
    {
    }

    public bool IsChildDirty()
    {
        return false;
    }

    public void ClearChildDirty()
    {
    }

    public void SetChildDirty()
    {
    }


    /// <summary>
    /// Write order must match OnChildDeserializeAll exactly, or every later field is read from the
    /// wrong bytes.
    /// </summary>
    public void OnChildSerializeAll(NetworkWriter writer)
    {
        writer.WriteVector3(transform.localScale); //Transforms...
        writer.WriteQuaternion(transform.localRotation);
        writer.WriteVector3(transform.localPosition);

        writer.WriteBoolean(GameManager.IsFighting());

        CameraFade.OnChildSerializeAll(writer);
        CameraCutscene.OnChildSerializeAll(writer);

        GameConfig.OnChildSerializeAll(writer);
    }

    public void OnChildSerializeDelta(NetworkWriter writer) { }

    public void OnChildDeserializeAll(NetworkReader reader)
    {
        transform.localScale = reader.ReadVector3(); //Transforms...
        transform.localRotation = reader.ReadQuaternion();
        transform.localPosition = reader.ReadVector3();

        // Each full read forces the fighting state to the sender's value, starting or stopping it
        // as needed.
        if(reader.ReadBoolean())
        {
            GameManager.StartFighting();
        }
        else
        {
            GameManager.StopFighting();
        }

        CameraFade.OnChildDeserializeAll(reader);
        CameraCutscene.OnChildDeserializeAll(reader);

        GameConfig.OnChildDeserializeAll(reader);

        // Runs only after transform, fade, cutscene and config state have all been applied.
        MassVirtualCamera.ResetVirtualCamera();
        MassVirtualCameraTarget.ForceRefreshCamera();
    }

    public void OnChildDeserializeDelta(NetworkReader reader) { }

}
