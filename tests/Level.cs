using System;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using C = BrataDor.InputControl.InputControlType;

/// <summary>
/// A level's scene parts: characters as their prefabs hold them (body, animator, colliders, buffs,
/// HUD anchors and, for heroes, the commitment buffer), the local party, the input object and the
/// game input manager.
/// </summary>
static class Level
{
    /// <summary>
    /// A character as its prefab holds it: body and its colliders, animator, buffs, skin, HUD anchors,
    /// attacks; an enemy also has its navigation agent, AI controller and the PlayMaker graph that
    /// drives it. No ground is simulated, so landing heights above the ground search distance keep it
    /// standing. The parts of its kind are added before it wakes; a prefab stays asleep.
    /// </summary>
    public static T Character<T>(string name, GameCharacter.PlayerMood mood, Vector3 position, bool prefab = false, Action<T> parts = null) where T : GameCharacter
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (prefab)
        {
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
        go.transform.position = position;
        go.AddComponent<BuffComponent>();
        if (mood == GameCharacter.PlayerMood.Enemy)
        {
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<PlayMakerFSM>().FsmName = "AI";
            go.AddComponent<GameEnemyAiController>();
        }
        var character = go.AddComponent<T>();
        character.FSM = go.GetComponent<PlayMakerFSM>();
        character.id = name;
        character.Mood = mood;
        character.RigBody = go.AddComponent<Rigidbody>();
        character.Anim = go.AddComponent<Animator>();
        character.Agent = go.GetComponent<NavMeshAgent>();
        character.SkinCuter = FlowScene.Child<SkinCut>(character, "Skin");
        character.SkinCuter.gameObject.AddComponent<FX.CharacterFxManager>();
        character.WalkCollider = go.AddComponent<CapsuleCollider>();
        var body = FlowScene.Child<CapsuleCollider>(character, "Body");
        character.CharacterCollider = body;
        character.BodyCollider = body.gameObject.AddComponent<BoxCollider>();
        character.MaxHP = 100f;
        character.MaxStamina = 100f;
        character.GuardStamina_Max = 100f;
        character.LandHeight = 2f * GameCharacter.GroundSearchDistance;
        character.CheckGround = LayerMask.GetMask("Ground");
        character.hudOffsets = new[]
        {
            new GameCharacter.HudOffset { offset = new Vector3(0f, 2f, 0f) },
            new GameCharacter.HudOffset { offset = new Vector3(0f, 2.5f, 0f) },
        };
        character.AttacksKonfig = FlowScene.Child<AttacksConfig>(character, name + " attacks");
        parts?.Invoke(character);
        go.SetActive(!prefab);
        return character;
    }

    /// <summary>
    /// A hero with its commitment buffer and jump tuning.
    /// </summary>
    public static GamePlayer Hero(GamePlayer.PlayerName name, Vector3 position)
    {
        return Character<GamePlayer>(name.ToString(), GameCharacter.PlayerMood.Player, position, parts: hero =>
        {
            hero.playerName = name;
            hero.gameObject.AddComponent<GamePlayerCommitmentBuffer>();
            hero.Evade_LandHeight = hero.LandHeight;
            hero.JumpSpeed = 10f;
            hero.JumpSpeedMid = 8f;
            hero.JumpSpeedEnd = 4f;
            hero.JumpEndGravity = 30f;
            hero.JumpMin = 0.1f;
            hero.JumpMax = 0.3f;
        });
    }

    public static GameEnemy Enemy(Vector3 position, Action<GameEnemy> parts = null)
    {
        return Character("Kappa", GameCharacter.PlayerMood.Enemy, position, parts: parts);
    }

    /// <summary>
    /// The local party, its first members playing the given heroes on local controllers. It was
    /// formed in the menus, which stop time; the level's gameplay input runs it again.
    /// </summary>
    public static Party Party(params GamePlayer.PlayerName[] heroes)
    {
        var party = FlowScene.Make<Party>("Party", p =>
        {
            JsonUtility.FromJsonOverwrite("{\"members\":[{},{},{},{}]}", p);
            p.networkParty = p.gameObject.AddComponent<NetworkParty>();
            p.gameObject.AddComponent<MassPartyManager>().party = p;
        });
        for (int i = 0; i < heroes.Length; i++)
        {
            party.members[i].controllerType = PartyMember.ControllerType.LOCAL_PLAYER;
            party.members[i].controllerId = i;
            party.members[i].playerName = heroes[i];
        }
        TimeScaleManager.SetMenuTimeScale(1f);
        return party;
    }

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
            Pad("Join", C.Start, C.None), Pad("Leave", C.Select, C.None),
            Pad("Next Page", C.RightBumper, C.None), Pad("Previous Page", C.LeftBumper, C.None),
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
            Key(ButtonInputType.MoveLeft, KeyCode.A), Key(ButtonInputType.MoveRight, KeyCode.D), Key("Use", KeyCode.E),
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
    /// The level's input object: the event system and the pad and keyboard modules with their
    /// layouts ("Use" on the pad's Action2 and on E), under the input module manager.
    /// </summary>
    public static GamePadInputModule Input()
    {
        var go = new GameObject("InputModules");
        go.SetActive(false);
        go.AddComponent<EventSystem>();
        var padModule = go.AddComponent<GamePadInputModule>();
        var padLayout = PadLayout();
        var buttons = new GamePadInputModule.ButtonConfig[padLayout.buttonConfig.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i] = new GamePadInputModule.ButtonConfig();
            buttons[i].OnValidate(padLayout.buttonConfig[i]);
        }
        padModule.customConfigs = new[]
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
        return padModule;
    }

    /// <summary>
    /// The level's game input manager over the heroes, with its score tuning: combo tiers from 3
    /// and 10 hits, 100 style points to a score point, the multiplier up by 0.5 a tier.
    /// </summary>
    public static GameInputManager Players(params GameCharacter[] heroes)
    {
        return FlowScene.Make<GameInputManager>("GameInputManager", manager =>
        {
            manager.controllableCharacters = heroes;
            manager.gamePlayerScoreConfig = ScriptableObject.CreateInstance<GamePlayerScoreConfig>();
            JsonUtility.FromJsonOverwrite("{\"comboScore\":[{\"comboCounter\":3,\"multiplier\":2},{\"comboCounter\":10,\"multiplier\":3}],"
                + "\"fastKillCount\":3,\"fastKillTime\":2}", manager.gamePlayerScoreConfig);
            manager.personalStyleConfig = ScriptableObject.CreateInstance<PersonalStyleConfig>();
        });
    }
}
