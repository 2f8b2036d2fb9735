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
/// The input part of a level as its scene holds it: the input modules with their pad and keyboard
/// layouts, the local party and the game input manager. The pad layer and the save keep statics,
/// so each test starts on an empty save and unplugs its pads when it ends.
/// </summary>
public abstract class InputTest : EngineTest
{
    protected GamePadInputModule PadModule;
    protected GameInputManager Game;

    static GamePadInputModule.ButtonConfig Pad(string name, params C[] input)
    {
        return new GamePadInputModule.ButtonConfig { name = name, Input = input };
    }

    static KeyboardAndMouseInputModule.ButtonConfig Key(string name, params KeyCode[] input)
    {
        return new KeyboardAndMouseInputModule.ButtonConfig { name = name, Input = input };
    }

    static GamePadInputConfig PadLayout()
    {
        var config = ScriptableObject.CreateInstance<GamePadInputConfig>();
        config.buttonConfig = new[]
        {
            Pad(ButtonInputType.Submit, C.Action1, C.None), Pad(ButtonInputType.Cancel, C.Action2, C.None),
            Pad(ButtonInputType.MoveUp, C.DPadUp, C.LeftStickUp), Pad(ButtonInputType.MoveDown, C.DPadDown, C.LeftStickDown),
            Pad(ButtonInputType.MoveLeft, C.DPadLeft, C.LeftStickLeft), Pad(ButtonInputType.MoveRight, C.DPadRight, C.LeftStickRight),
            Pad("Jump", C.Action1, C.None), Pad("Dash", C.RightTrigger, C.None), Pad("Attack1", C.Action3, C.None),
            Pad("Attack2", C.Action4, C.None), Pad("Guard", C.LeftTrigger, C.None), Pad("Rage", C.LeftStickButton, C.None),
            Pad("Provocation", C.Select, C.None), Pad("Use", C.Action2, C.None),
            Pad("Switch 1", C.DPadUp, C.None), Pad("Switch 2", C.DPadRight, C.None),
            Pad("Switch 3", C.DPadDown, C.None), Pad("Switch 4", C.DPadLeft, C.None),
        };
        var faceButtons = new[] { new GamePadInputConfig.MappingInput { begin = C.LeftBumper, end = C.Action4 } };
        config.mappingConfig = new[]
        {
            new GamePadInputConfig.MappingConfig { name = "Jump", inputs = faceButtons },
            new GamePadInputConfig.MappingConfig { name = "Attack1", inputs = faceButtons },
            new GamePadInputConfig.MappingConfig { name = "Attack2", inputs = faceButtons },
        };
        return config;
    }

    static KeyboardAndMouseInputConfig KeyboardLayout()
    {
        var config = ScriptableObject.CreateInstance<KeyboardAndMouseInputConfig>();
        config.gameConfig.controlType = KeyboardAndMouseInputConfig.KeyboardControlTypes.Default;
        config.buttonConfig = new[]
        {
            Key(ButtonInputType.Submit, KeyCode.Return), Key(ButtonInputType.Cancel, KeyCode.Escape),
            Key(ButtonInputType.MoveUp, KeyCode.W), Key(ButtonInputType.MoveDown, KeyCode.S),
            Key(ButtonInputType.MoveLeft, KeyCode.A), Key(ButtonInputType.MoveRight, KeyCode.D),
            Key("Jump", KeyCode.Space, KeyCode.None), Key("Dash", KeyCode.LeftShift, KeyCode.None),
            Key("Attack1", KeyCode.J, KeyCode.None), Key("Attack2", KeyCode.K, KeyCode.None),
        };
        config.mappingConfig = new[]
        {
            new KeyboardAndMouseInputConfig.MappingConfig { name = "Jump", inputs = new[] { new KeyboardAndMouseInputConfig.MappingInput { begin = KeyCode.A, end = KeyCode.Z } } },
        };
        return config;
    }

    /// <summary>
    /// The local party, the input modules and the game input manager over the given heroes, awake
    /// and started.
    /// </summary>
    protected void BuildLevel(params GameCharacter[] heroes)
    {
        var partyObject = new GameObject("Party");
        partyObject.SetActive(false);
        var party = partyObject.AddComponent<Party>();
        JsonUtility.FromJsonOverwrite("{\"members\":[{},{},{},{}]}", party);
        party.networkParty = partyObject.AddComponent<NetworkParty>();
        partyObject.AddComponent<MassPartyManager>().party = party;
        partyObject.SetActive(true);

        var go = new GameObject("InputModules");
        go.SetActive(false);
        go.AddComponent<EventSystem>();
        PadModule = go.AddComponent<GamePadInputModule>();
        var padLayout = PadLayout();
        var buttons = new GamePadInputModule.ButtonConfig[padLayout.buttonConfig.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i] = new GamePadInputModule.ButtonConfig();
            buttons[i].OnValidate(padLayout.buttonConfig[i]);
        }
        PadModule.customConfigs = new[]
        {
            new GamePadInputModule.CustomConfig { name = "default", defaultConfig = padLayout, buttonConfig = buttons },
        };
        var keyboardModule = go.AddComponent<KeyboardAndMouseInputModule>();
        var keyLayout = KeyboardLayout();
        var keys = new KeyboardAndMouseInputModule.ButtonConfig[keyLayout.buttonConfig.Length];
        for (int i = 0; i < keys.Length; i++)
        {
            keys[i] = new KeyboardAndMouseInputModule.ButtonConfig();
            keys[i].CopyFrom(keyLayout.buttonConfig[i]);
        }
        keyboardModule.customConfigs = new[]
        {
            new KeyboardAndMouseInputModule.CustomConfig { name = "default", defaultConfig = keyLayout, buttonConfig = keys },
        };
        go.AddComponent<InputModuleManager>();
        go.SetActive(true);

        var gameObject = new GameObject("GameInputManager");
        gameObject.SetActive(false);
        Game = gameObject.AddComponent<GameInputManager>();
        Game.controllableCharacters = heroes;
        Game.gamePlayerScoreConfig = ScriptableObject.CreateInstance<GamePlayerScoreConfig>();
        Game.personalStyleConfig = ScriptableObject.CreateInstance<PersonalStyleConfig>();
        gameObject.SetActive(true);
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
