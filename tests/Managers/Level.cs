using BrataDor.InputControl;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using C = BrataDor.InputControl.InputControlType;

/// <summary>
/// A level's scene parts: characters as their prefabs hold them (body, animator, colliders, buffs,
/// HUD anchors and, for heroes, the commitment buffer), the local party, the input object and the
/// game input manager.
/// </summary>
static class Level
{
    static T Character<T>(string name, GameCharacter.PlayerMood mood, Vector3 at) where T : GameCharacter
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = at;
        var character = go.AddComponent<T>();
        character.Mood = mood;
        character.MaxHP = 100f;
        character.CheckGround = LayerMask.GetMask("Ground");
        character.RigBody = go.AddComponent<Rigidbody>();
        character.Anim = go.AddComponent<Animator>();
        character.WalkCollider = go.AddComponent<CapsuleCollider>();
        var body = new GameObject("Body");
        body.transform.SetParent(go.transform, false);
        character.CharacterCollider = body.AddComponent<CapsuleCollider>();
        character.BodyCollider = body.AddComponent<BoxCollider>();
        go.AddComponent<BuffComponent>();
        character.hudOffsets = new[]
        {
            new GameCharacter.HudOffset { offset = new Vector3(0f, 2f, 0f) },
            new GameCharacter.HudOffset { offset = new Vector3(0f, 2.5f, 0f) },
        };
        return character;
    }

    public static GamePlayer Hero(GamePlayer.PlayerName name, Vector3 at)
    {
        var hero = Character<GamePlayer>(name.ToString(), GameCharacter.PlayerMood.Player, at);
        hero.playerName = name;
        hero.gameObject.AddComponent<GamePlayerCommitmentBuffer>();
        hero.gameObject.SetActive(true);
        return hero;
    }

    public static GameEnemy Enemy(Vector3 at, System.Action<GameObject> parts = null)
    {
        var enemy = Character<GameEnemy>("Kappa", GameCharacter.PlayerMood.Enemy, at);
        parts?.Invoke(enemy.gameObject);
        enemy.gameObject.SetActive(true);
        return enemy;
    }

    /// <summary>
    /// The local party, its first members playing the given heroes on local controllers. It was
    /// formed in the menus, which stop time; the level's gameplay input runs it again.
    /// </summary>
    public static Party Party(params GamePlayer.PlayerName[] heroes)
    {
        var go = new GameObject("Party");
        go.SetActive(false);
        var party = go.AddComponent<Party>();
        JsonUtility.FromJsonOverwrite("{\"members\":[{},{},{},{}]}", party);
        party.networkParty = go.AddComponent<NetworkParty>();
        go.AddComponent<MassPartyManager>().party = party;
        go.SetActive(true);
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
        var go = new GameObject("GameInputManager");
        go.SetActive(false);
        var manager = go.AddComponent<GameInputManager>();
        manager.controllableCharacters = heroes;
        manager.gamePlayerScoreConfig = ScriptableObject.CreateInstance<GamePlayerScoreConfig>();
        JsonUtility.FromJsonOverwrite("{\"comboScore\":[{\"comboCounter\":3,\"multiplier\":2},{\"comboCounter\":10,\"multiplier\":3}],"
            + "\"fastKillCount\":3,\"fastKillTime\":2}", manager.gamePlayerScoreConfig);
        manager.personalStyleConfig = ScriptableObject.CreateInstance<PersonalStyleConfig>();
        go.SetActive(true);
        return manager;
    }
}
