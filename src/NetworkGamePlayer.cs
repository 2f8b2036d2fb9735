/*
 * Shares whether a player's attack input is held between network peers and starts buffered attacks
 * from it. On client start it hooks the GamePlayer's update and fixed-update attack events, and
 * unhooks them on stop. When networkState equals 10, each tick samples the local hold and sends a
 * void command only on a change; otherwise the last known hold flag feeds the attack-condition
 * check. Incoming commands from other connections set that flag, so remote copies act on the
 * sender's input.
 */
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;

[RequireComponent(typeof(GamePlayer))]
public class NetworkGamePlayer : NetworkGameCharacter
{
    public const byte VOID_COMMAND_INPUT_HOLD_ENABLE = 12;
    public const byte VOID_COMMAND_INPUT_HOLD_DISABLE = 13;

    /// <summary>
    /// Last known hold state, sampled locally in SendInputHolded or set by other connections'
    /// commands; reset to false on client start and stop.
    /// </summary>
    private bool inputHolded;

    public override void OnStartClient() { RegisterAttackEvents(); base.OnStartClient(); inputHolded = false; }

    public override void OnStopClient() { UnregisterAttackEvents(); base.OnStopClient(); inputHolded = false; }

    void RegisterAttackEvents()
    {
        gameCharacter.RegisterEventUpdateAttack(EventUpdateAttack);
        gameCharacter.RegisterEventFixedUpdateAttack(EventFixedUpdateAttack);
    }

    void UnregisterAttackEvents()
    {
        gameCharacter.UnregisterEventUpdateAttack(EventUpdateAttack);
        gameCharacter.UnregisterEventFixedUpdateAttack(EventFixedUpdateAttack);
    }

    void EventFixedUpdateAttack()
    {
        if(networkState == 10)
        {
            SendInputHolded();
            return;
        }

        int index = gameCharacter.CheckFixedActiveAttackConditions(inputHolded);

        // A negative index means no attack condition matched, so no attack begins.
        if (index >= 0)
        {
            float damageMultiplier = 0f;
            gameCharacter.BeginBuferedAttack(index, damageMultiplier, true, true);
        }
    }

    void EventUpdateAttack()
    {
        if(networkState == 10)
        {
            SendInputHolded();
            return;
        }

        int index = gameCharacter.CheckFixedActiveAttackConditions(inputHolded);
        
        if (index >= 0)
        {
            float damageMultiplier = 0f;
            gameCharacter.BeginBuferedAttack(index, damageMultiplier, true , true);
        }
    }

    void SendInputHolded()
    {
        // Only changes are sent: going false to true sends ENABLE once, and further true ticks
        // send nothing until release sends DISABLE.
        bool holded = inputHolded;

        inputHolded = gameCharacter.GetInputHolded();

        if (inputHolded != holded)
        {
            if(inputHolded)
            {
                NetworkSynchronizeVoidCommand(VOID_COMMAND_INPUT_HOLD_ENABLE);
            }
            else
            {
                NetworkSynchronizeVoidCommand(VOID_COMMAND_INPUT_HOLD_DISABLE);
            }
        }
    }

    public override void CustomVoidCommandOnGameCharacter(uint connectionId, byte commandId)
    {
        switch (commandId)
        {
            case VOID_COMMAND_INPUT_HOLD_ENABLE:
                {
                    // Commands from this player's own connection are ignored, since its flag was
                    // already set locally when sampled.
                    if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
                    {
                        inputHolded = true;
                    }
                    break;
                }
            case VOID_COMMAND_INPUT_HOLD_DISABLE:
                {
                    if (connectionId != FreeBladesNetworkPlayer.GetConnectionId())
                    {
                        inputHolded = false;
                    }
                    break;
                }
        }
    }

    void MirrorProcessed() { }
}
