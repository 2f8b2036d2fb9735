using System.Collections.Generic;
using BrataDor.InputControl;
using BrataDor.Utils;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;
using Xunit;
using C = BrataDor.InputControl.InputControlType;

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

    /// <summary>
    /// A hero as its prefab holds it: body, animator, walk, character and body colliders, buffs,
    /// commitment buffer and jump tuning. No ground is simulated: the ground search finds nothing
    /// and measures GroundSearchDistance, so landing heights above it keep the hero standing.
    /// </summary>
    protected static GamePlayer Hero(GamePlayer.PlayerName name, float z = 0f)
    {
        var go = new GameObject(name.ToString());
        go.SetActive(false);
        go.transform.position = new Vector3(0f, 0f, z);
        var hero = go.AddComponent<GamePlayer>();
        hero.playerName = name;
        hero.Mood = GameCharacter.PlayerMood.Player;
        hero.MaxHP = 100f;
        hero.LandHeight = 2f * GameCharacter.GroundSearchDistance;
        hero.Evade_LandHeight = hero.LandHeight;
        hero.JumpSpeed = 10f;
        hero.JumpSpeedMid = 8f;
        hero.JumpSpeedEnd = 4f;
        hero.JumpEndGravity = 30f;
        hero.JumpMin = 0.1f;
        hero.JumpMax = 0.3f;
        hero.RigBody = go.AddComponent<Rigidbody>();
        hero.Anim = go.AddComponent<Animator>();
        hero.WalkCollider = go.AddComponent<CapsuleCollider>();
        var body = new GameObject("Body");
        body.transform.SetParent(go.transform, false);
        hero.CharacterCollider = body.AddComponent<CapsuleCollider>();
        hero.BodyCollider = body.AddComponent<BoxCollider>();
        go.AddComponent<BuffComponent>();
        go.AddComponent<GamePlayerCommitmentBuffer>();
        go.SetActive(true);
        return hero;
    }
}
