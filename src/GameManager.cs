using System;
using System.Collections.Generic;
using SolvaVo.FreeBlades;
using UnityEngine;

/// <summary>
/// Registry of the targetables, counted factions and external actions that announce themselves
/// through GameCharacter's and ExternalAction's static hooks, with the game-wide queries on them.
/// </summary>
public static class GameManager
{
    /// <summary>
    /// Set before subscribing so a second Init returns early and never adds the ExternalAction
    /// handlers a second time.
    /// </summary>
    static bool initialized;
    static bool fighting;
    static readonly List<ITargetable> targetables = new List<ITargetable>();
    static readonly List<IInitializedFaction> factions = new List<IInitializedFaction>();
    static readonly List<IExternalAction> externalActions = new List<IExternalAction>();
    static readonly List<ITargetable> all = new List<ITargetable>(), players = new List<ITargetable>(), activePlayers = new List<ITargetable>();
    static readonly List<ITargetable> activeEnemies = new List<ITargetable>(), enemiesWithAI = new List<ITargetable>(), inArea = new List<ITargetable>();
    static Action actionGameOver_;
    static Action actionSummary_;

    public static void Init()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;
        GameCharacter.RegisterActionAddTargetable(AddTargetable);
        GameCharacter.RegisterActionRemoveTargetable(RemoveTargetable);
        GameCharacter.RegisterActionAddInitializedFaction(AddFaction);
        GameCharacter.RegisterActionRemoveInitializedFaction(RemoveFaction);
        ExternalAction.ActivateExternalAction += AddExternalAction;
        ExternalAction.DeactivateExternalAction += RemoveExternalAction;
    }

    /// <summary>
    /// Contains keeps each targetable in the list once. Remove takes out a single occurrence, so a
    /// duplicate would outlive its removal.
    /// </summary>
    static void AddTargetable(ITargetable targetable)
    {
        if (!targetables.Contains(targetable))
        {
            targetables.Add(targetable);
        }
    }

    static void RemoveTargetable(ITargetable targetable)
    {
        targetables.Remove(targetable);
    }

    static void AddFaction(IInitializedFaction faction)
    {
        if (!factions.Contains(faction))
        {
            factions.Add(faction);
        }
    }

    static void RemoveFaction(IInitializedFaction faction)
    {
        factions.Remove(faction);
    }

    static void AddExternalAction(IExternalAction externalAction)
    {
        if (!externalActions.Contains(externalAction))
        {
            externalActions.Add(externalAction);
        }
    }

    static void RemoveExternalAction(IExternalAction externalAction)
    {
        externalActions.Remove(externalAction);
    }

    /// <summary>
    /// A destroyed component compares equal to null through UnityEngine.Object, so it fails here.
    /// </summary>
    static bool IsPresent(object value)
    {
        return value != null && (!(value is UnityEngine.Object o) || o != null);
    }

    public static bool IsValid(ITargetable targetable)
    {
        return IsPresent(targetable);
    }

    static bool IsActiveEnemy(ITargetable t)
    {
        return t.Faction() == GameCharacter.PlayerMood.Enemy && t.IsActive() && t.IsAlive();
    }

    /// <summary>
    /// Each query refills its own list, so callers keep a result only until the same query runs again.
    /// </summary>
    static List<ITargetable> Select(List<ITargetable> result, Func<ITargetable, bool> predicate)
    {
        // Dead entries are purged before every query, so no predicate is ever called on a
        // destroyed component.
        targetables.RemoveAll(t => !IsValid(t));
        result.Clear();
        for (int i = 0; i < targetables.Count; i++)
        {
            if (predicate(targetables[i]))
            {
                result.Add(targetables[i]);
            }
        }
        return result;
    }

    public static List<ITargetable> GetGameCharacters()
    {
        return Select(all, t => true);
    }

    public static List<ITargetable> GetPlayerCharacters()
    {
        return Select(players, t => t.Faction() == GameCharacter.PlayerMood.Player);
    }

    public static List<ITargetable> GetActivePlayerCharacters()
    {
        return Select(activePlayers, t => t.Faction() == GameCharacter.PlayerMood.Player && t.IsActive() && t.IsAlive());
    }

    public static List<ITargetable> GetActiveEnemyCharacters()
    {
        return Select(activeEnemies, IsActiveEnemy);
    }

    public static List<ITargetable> GetActiveEnemyCharactersWithAI()
    {
        return Select(enemiesWithAI, t => IsActiveEnemy(t) && t.IsAiEnabled());
    }

    public static ITargetable GetFirstPlayerCharacter()
    {
        // First in registration order among active, living players; null when there are none.
        List<ITargetable> players = GetActivePlayerCharacters();
        return players.Count > 0 ? players[0] : null;
    }

    public static ITargetable GetNearestPlayerCharacter(Vector3 position)
    {
        ITargetable nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (ITargetable player in GetActivePlayerCharacters())
        {
            // Squared distances order the same way as distances and skip the square root. The
            // strict < keeps the earlier player on ties.
            float distance = (player.GetPosition() - position).sqrMagnitude;
            if (distance < nearestDistance)
            {
                nearest = player;
                nearestDistance = distance;
            }
        }
        return nearest;
    }

    public static int GetControlledPlayersNumber(bool onlyAlive)
    {
        int count = 0;
        foreach (ITargetable player in GetPlayerCharacters())
        {
            // Only GamePlayer entries count; any other player-faction targetable is skipped.
            GamePlayer gamePlayer = player as GamePlayer;
            if (gamePlayer != null && gamePlayer.IsUsedByController() && (!onlyAlive || gamePlayer.IsAlive()))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts the registered factions that count as live enemies; with a group, only those whose
    /// prefab id is in it.
    /// </summary>
    public static int GetActiveEnemyCount(string[] prefabGroup = null)
    {
        factions.RemoveAll(f => !IsPresent(f));
        int count = 0;
        for (int i = 0; i < factions.Count; i++)
        {
            // A null group counts every counted enemy. An empty group counts none.
            if (factions[i].IsEnemyCounted() && (prefabGroup == null || Array.IndexOf(prefabGroup, factions[i].Id()) >= 0))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Live enemies of the AI's own character that stand inside the half-extents of area around it.
    /// </summary>
    public static int FindEnemyTargetCountInArea(AiController aiController, Vector3 area)
    {
        // Without an ITargetable on the AI's own object there is no owner to measure from, so the
        // count is 0.
        ITargetable owner = aiController.GetComponent<ITargetable>();
        if (owner == null)
        {
            return 0;
        }
        Vector3 position = owner.GetGroundPosition();
        return Select(inArea, t => owner.IsEnemy(t) && t.IsActive() && t.IsAlive() && t.IsInArea(position, area)).Count;
    }

    public static void EnableControlForAllGameCharacters()
    {
        // Iterates a copy, so neither a registry change during EnableControl nor another query
        // refilling the shared list alters the loop.
        foreach (ITargetable t in GetGameCharacters().ToArray())
        {
            t.EnableControl();
        }
    }

    public static void DisableControlForAllGameCharacters()
    {
        foreach (ITargetable t in GetGameCharacters().ToArray())
        {
            t.DisableControl();
        }
    }

    public static void StartFighting()
    {
        fighting = true;
    }

    public static void StopFighting()
    {
        fighting = false;
    }

    public static bool IsFighting()
    {
        return fighting;
    }

    /// <summary>
    /// Bounds of the camera positions of the enemies whose AI asks for camera focus, grown by the
    /// border; false when no enemy asks.
    /// </summary>
    public static bool GetCameraFocus(float offsetY, float border, out Vector3 min, out Vector3 max)
    {
        // Out values must be assigned. They stay zero when no enemy asks for focus.
        min = Vector3.zero;
        max = Vector3.zero;
        bool found = false;
        foreach (ITargetable enemy in GetActiveEnemyCharacters())
        {
            if (enemy.AiController == null || !enemy.AiController.IsCameraFocused())
            {
                continue;
            }
            Vector3 position = enemy.GetCameraPosition(offsetY);
            // The first position seeds both bounds; seeding from zero would pull the origin into
            // the box. Example: border 2 with enemies at (1,0,0) and (5,0,3) gives min (-1,-2,-2)
            // and max (7,2,5).
            min = found ? Vector3.Min(min, position) : position;
            max = found ? Vector3.Max(max, position) : position;
            found = true;
        }
        if (found)
        {
            min -= Vector3.one * border;
            max += Vector3.one * border;
        }
        return found;
    }

    /// <summary>
    /// Puts the provocation buff on every live enemy of the provoker, aimed at the provoker's party
    /// number, and reports how many were provoked and how many of them were not provoked before.
    /// </summary>
    public static void ProvokeEnemies(GameCharacter provoker)
    {
        int partyNumber = GamePlayer.GetGamePlayerPartyNumber(provoker);
        int added = 0;
        int addedUnique = 0;
        // Iterates a copy, so refills of the shared active-enemy list during buff handling cannot
        // disturb the loop.
        foreach (ITargetable t in GetActiveEnemyCharacters().ToArray())
        {
            GameCharacter enemy = t as GameCharacter;
            if (enemy == null || !provoker.IsEnemy(enemy))
            {
                continue;
            }
            // isNew is false when the enemy already had the buff. Such an enemy counts toward
            // added but not addedUnique.
            BuffElement buff = enemy.buffComponent.AddUniqueBuffCached(Buff_Provocation.ID, out bool isNew);
            if (buff != null)
            {
                // The provoker is recorded by party number, not by reference.
                buff.i[Buff_Provocation.targetIdIntParameter] = partyNumber;
                added++;
                if (isNew)
                {
                    addedUnique++;
                }
            }
        }
        // Called even when nobody was provoked, with (0, 0).
        provoker.ActionStartProvocation(added, addedUnique);
    }

    public static List<IExternalAction> GetAllExternalAction()
    {
        // Returns the registry list itself, so a caller's changes alter it directly.
        externalActions.RemoveAll(a => !IsPresent(a));
        return externalActions;
    }

    public static void RegisterActionGameOver(Action _event)
    {
        // Removing first keeps a handler registered at most once, so repeated registration never
        // makes it fire twice.
        actionGameOver_ -= _event;
        actionGameOver_ += _event;
    }

    public static void RegisterActionSummary(Action _event)
    {
        actionSummary_ -= _event;
        actionSummary_ += _event;
    }

    public static void ActionGameOver()
    {
        actionGameOver_?.Invoke();
    }

    /// <summary>
    /// Sweeps the capsule p0-p1 of the given radius along move and reports whether it touches the
    /// upright capsule of another registered character on a layer of layerMask.
    /// </summary>
    public static bool CheckCapsuleColliderWithDynamicObjects(Collider self, Vector3 p0, Vector3 p1, float radius, Vector3 move, int layerMask)
    {
        // Samples are spaced at most half the radius apart (never under 0.01), with 1 to 32 steps.
        // Example: move length 3 and radius 0.5 give 3 / 0.25 = 12 steps, which is 13 samples.
        // Long moves hit the cap of 32, so their spacing grows past half the radius.
        int steps = Mathf.Clamp(Mathf.CeilToInt(move.magnitude / Mathf.Max(radius * 0.5f, 0.01f)), 1, 32);
        foreach (ITargetable t in GetGameCharacters())
        {
            GameObject other = t.gameObject;
            // Skips characters whose layer bit is not in layerMask, inactive ones, and the
            // caller's own character (self lies under its transform).
            if ((layerMask & (1 << other.layer)) == 0 || !t.IsActive() || (self != null && self.transform.IsChildOf(other.transform)))
            {
                continue;
            }
            float otherRadius = t.GetCharacterColliderRadius();
            // bottom and top are the centres of the end spheres, one radius in from each end. A
            // height below two radii collapses the capsule to a sphere.
            Vector3 bottom = t.GetCharacterColliderPosition() + Vector3.up * otherRadius;
            Vector3 top = bottom + Vector3.up * Mathf.Max(t.GetCharacterColliderHeight() - 2f * otherRadius, 0f);
            for (int s = 0; s <= steps; s++)
            {
                // s = 0 is the start and s = steps the full move, so both ends are tested.
                Vector3 offset = move * ((float)s / steps);
                if (SegmentDistance(p0 + offset, p1 + offset, bottom, top) <= radius + otherRadius)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Closest distance between two segments. A segment with squared length at most 1e-8 is treated
    /// as a point, and nearly parallel segments start from s = 0.
    /// </summary>
    static float SegmentDistance(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1)
    {
        Vector3 d1 = a1 - a0, d2 = b1 - b0, r = a0 - b0;
        float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
        float s = 0f, t = 0f;
        if (a > 1e-8f && e > 1e-8f)
        {
            float b = Vector3.Dot(d1, d2), c = Vector3.Dot(d1, r), denom = a * e - b * b;
            s = denom > 1e-8f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
            t = (b * s + f) / e;
            // When the closest point on the second segment falls past an end, t is clamped and s
            // recomputed for that clamped point.
            if (t < 0f || t > 1f)
            {
                t = Mathf.Clamp01(t);
                s = Mathf.Clamp01((t * b - c) / a);
            }
        }
        else if (e > 1e-8f)
        {
            t = Mathf.Clamp01(f / e);
        }
        else if (a > 1e-8f)
        {
            s = Mathf.Clamp01(-Vector3.Dot(d1, r) / a);
        }
        return Vector3.Distance(a0 + d1 * s, b0 + d2 * t);
    }
}
