using BrataDor.InputControl;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;
using Xunit;

// Layout names that the profiles match a pad by.
public class DualSenseGamepadHID : DualShockGamepad
{
}

public class XInputControllerWindows : UnityEngine.InputSystem.XInput.XInputController
{
}

public class ArcadeStick : Gamepad
{
}

/// <summary>
/// The input part of a level as its scene holds it: the local party, the input modules and the game
/// input manager; pads plugged through the Input System stand-in.
/// </summary>
public abstract class InputTest : EngineTest
{
    protected GamePadInputModule PadModule;
    protected GameInputManager Game;

    /// <summary>
    /// The local party, the input modules and the game input manager over the given heroes, awake
    /// and started.
    /// </summary>
    protected void BuildLevel(params GameCharacter[] heroes)
    {
        Level.Party();
        PadModule = Level.Input();
        Game = Level.Players(heroes);
        EngineLoop.Frame();
    }

    /// <summary>
    /// The level over the given heroes and a local party of one, playing on a plugged pad.
    /// </summary>
    protected DualSenseGamepadHID PlayOnPad(params GameCharacter[] heroes)
    {
        BuildLevel(heroes);
        MassPartyManager.CreateLocalParty(0);
        return Plug<DualSenseGamepadHID>();
    }

    /// <summary>
    /// Plugs a pad and runs frames until the pad layer has given it a slot.
    /// </summary>
    protected static T Plug<T>() where T : Gamepad, new()
    {
        var pad = InputSystem.AddDevice<T>();
        Assert.True(RunUntil(() => Slot(pad) > 0, 90));
        return pad;
    }

    protected static int Slot(Gamepad pad)
    {
        for (int id = 1; id <= 8; id++)
        {
            if (InputManager.GetJoystickInputDeviceById(id).gamepad == pad)
            {
                return id;
            }
        }
        return 0;
    }
}
