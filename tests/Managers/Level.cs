using System.Collections.Generic;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using Xunit;

/// <summary>
/// Characters as their prefabs hold them: body, animator, colliders, buffs, HUD anchors and, for
/// heroes, the commitment buffer.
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
