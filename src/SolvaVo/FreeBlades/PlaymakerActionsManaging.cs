/*
 * PlayMaker state actions for level flow, lore buttons, HUD elements and enemy spawning. Most
 * actions do their work in OnEnter and call Finish in the same frame. The two spawn actions keep
 * running in OnUpdate and spawn at most one enemy per 0.05-second tick until the requested count
 * is reached. The lore-button actions apply their change locally, then pass the same plain values
 * to FreeBladesNetworkPlayer with FromServerOnly. Their static SynchronizeOnEnter methods repeat
 * only the local part, take plain values instead of Fsm variables, and do not forward again.
 */
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Mirror;
using TMPro;
using Image = UnityEngine.UI.Image;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    #region Actions

    /// <summary>
    /// Abstract base with no members of its own, so actions deriving from it behave exactly like a
    /// plain FsmStateAction; only the two spawn actions use it.
    /// </summary>
    public abstract class FsmStateActionWithComment : FsmStateAction
    {
    }

    /// <summary>
    /// Passes levelName to StoryData.SetStoryLevel and finishes in the same frame, with no checks
    /// of its own.
    /// </summary>
    [ActionCategory("Level Flow")]
    [Tooltip("Set Active Story Level")]
    public class FsmSetActiveStoryLevel : FsmStateAction
    {
        [Tooltip("Story Level id")]
        public FsmString levelName;

        public override void OnEnter()
        {
            StoryData.SetStoryLevel(levelName.Value);
            Finish();
        }
    }

    /// <summary>
    /// Sets the extra level with the second argument false, whereas FsmStartGameStoryExtraLevel
    /// passes true for the same call.
    /// </summary>
    [ActionCategory("Level Flow")]
    [Tooltip("Set Active Story Extra Level")]
    public class FsmSetActiveStoryExtraLevel : FsmStateAction
    {
        [Tooltip("Story Extra Level id")]
        public FsmString levelName;

        public override void OnEnter()
        {
            StoryData.SetStoryExtraLevel(levelName.Value, false);
            Finish();
        }
    }

    /// <summary>
    /// Rewires the four-way UI navigation of one registered lore button to other lore buttons
    /// looked up by id, then forwards the raw ids over the network.
    /// </summary>
    [ActionCategory("Level Flow")]
    [Tooltip("Set Dynamic Lore Button Navigation")]
    public class FsmSetDynamicLoreButtonNavigation : FsmStateAction
    {
        /// <summary>
        /// The only required id; when it is empty the action finishes without touching any
        /// navigation.
        /// </summary>
        [RequiredField]
        [Tooltip("id lore butona")]
        public FsmString loreId;

        /// <summary>
        /// Neighbour ids are optional; an empty id, an unknown id or a button without a Button
        /// component all leave that direction with no target.
        /// </summary>
        [Tooltip("id lore butona na lewo")]
        public FsmString left;

        [Tooltip("id lore butona na prawo")]
        public FsmString right;

        [Tooltip("id lore butona na górę")]
        public FsmString up;

        [Tooltip("id lore butona na dół")]
        public FsmString down;

        public override void OnEnter()
        {
            // Ends early without forwarding anything, so receivers see no call for an empty id.
            if (string.IsNullOrEmpty(loreId.Value))
            {
                Finish();
                return;
            }

            LoreButton button = LoreButtonManager.GetButton(loreId.Value);
            // A registered LoreButton whose button field is missing is treated the same as an
            // unknown id, because there would be no Selectable to edit.
            if (button == null) { Finish(); return; }
            if (button.button == null) { Finish(); return; }

            // Pobieranie referencji do przycisków sąsiednich
            LoreButton leftButton = null;
            // A neighbour found without a Button component is reset to null, so the direction is
            // cleared instead of pointing at nothing usable.
            if (!string.IsNullOrEmpty(left.Value))
            {
                leftButton = LoreButtonManager.GetButton(left.Value);
                if (leftButton != null && leftButton.button == null) leftButton = null;
            }

            LoreButton rightButton = null;
            if (!string.IsNullOrEmpty(right.Value))
            {
                rightButton = LoreButtonManager.GetButton(right.Value);
                if (rightButton != null && rightButton.button == null) rightButton = null;
            }

            LoreButton upButton = null;
            if (!string.IsNullOrEmpty(up.Value))
            {
                upButton = LoreButtonManager.GetButton(up.Value);
                if (upButton != null && upButton.button == null) upButton = null;
            }

            LoreButton downButton = null;
            if (!string.IsNullOrEmpty(down.Value))
            {
                downButton = LoreButtonManager.GetButton(down.Value);
                if (downButton != null && downButton.button == null) downButton = null;
            }

            // Navigation is a struct, so this is a copy; the edits below take effect only when it
            // is assigned back to button.button.navigation.
            Navigation navigation = button.button.navigation;
            // In Explicit mode Unity uses only the selectOn fields. For example, left "a" and the
            // other ids empty means pressing left moves to button "a" and the other three
            // directions go nowhere.
            navigation.mode = Navigation.Mode.Explicit;  // Używamy trybu Explicit (jawnego)

            // Ustawienie jawnych połączeń nawigacyjnych
            navigation.selectOnLeft = leftButton == null ? null : leftButton.button;
            navigation.selectOnRight = rightButton == null ? null : rightButton.button;
            navigation.selectOnUp = upButton == null ? null : upButton.button;
            navigation.selectOnDown = downButton == null ? null : downButton.button;

            button.button.navigation = navigation;

            // Refreshes the manager only after the new navigation has been assigned back to the
            // Button.
            LoreButtonManager.ForceRefresh();
            // Sends the ids, not the resolved buttons, so each receiver resolves them against its
            // own LoreButtonManager registry, including ids that failed to resolve here.
            FreeBladesNetworkPlayer.FsmSetDynamicLoreButtonNavigation(
                SynchronizationType.FromServerOnly,
                loreId.Value,
                left.Value,
                right.Value,
                up.Value,
                down.Value
            );

            Finish();
        }

        /// <summary>
        /// Same lookup and rewiring as OnEnter, but with plain strings, no Finish and no network
        /// forwarding.
        /// </summary>
        public static void SynchronizeOnEnter(string loreId, string left, string right, string up, string down)
        {
            if (string.IsNullOrEmpty(loreId))
                return;

            LoreButton button = LoreButtonManager.GetButton(loreId);
            if (button == null) { return; }
            if (button.button == null) { return; }

            // Pobieranie referencji do przycisków sąsiednich
            LoreButton leftButton = null;
            if (!string.IsNullOrEmpty(left))
            {
                leftButton = LoreButtonManager.GetButton(left);
                if (leftButton != null && leftButton.button == null) leftButton = null;
            }

            LoreButton rightButton = null;
            if (!string.IsNullOrEmpty(right))
            {
                rightButton = LoreButtonManager.GetButton(right);
                if (rightButton != null && rightButton.button == null) rightButton = null;
            }

            LoreButton upButton = null;
            if (!string.IsNullOrEmpty(up))
            {
                upButton = LoreButtonManager.GetButton(up);
                if (upButton != null && upButton.button == null) upButton = null;
            }

            LoreButton downButton = null;
            if (!string.IsNullOrEmpty(down))
            {
                downButton = LoreButtonManager.GetButton(down);
                if (downButton != null && downButton.button == null) downButton = null;
            }

            Navigation navigation = button.button.navigation;
            navigation.mode = Navigation.Mode.Explicit;

            // Ustawienie jawnych połączeń nawigacyjnych
            navigation.selectOnLeft = leftButton == null ? null : leftButton.button;
            navigation.selectOnRight = rightButton == null ? null : rightButton.button;
            navigation.selectOnUp = upButton == null ? null : upButton.button;
            navigation.selectOnDown = downButton == null ? null : downButton.button;

            button.button.navigation = navigation;

            LoreButtonManager.ForceRefresh();
        }
    }

    /// <summary>
    /// Creates a lore button as a dynamic HUD element anchored to a scene object, configures it
    /// with the lore, pack and text ids, and forwards the request over the network.
    /// </summary>
    [ActionCategory("Level Flow")]
    [Tooltip("Start Dynamic Lore Button")]
    public class FsmStartDynamicLoreButton : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Target do którego przyczepiony jest na scenie button")]
        public FsmGameObject target;

        [RequiredField]
        [Tooltip("Prefab Lore Button")]
        public FsmGameObject loreButtonPrefab;

        /// <summary>
        /// Used only in the network call; the local button is built from loreButtonPrefab.
        /// Receivers pick the prefab from this object's gameObjects array at
        /// loreButtonPrefabArrayId.
        /// </summary>
        [RequiredField]
        [Tooltip("Prefab menu w GameObjectArray obiekcie, zamiast menugameobject w multiplayer")]
        public FsmGameObject loreButtonPrefabArrayObject;

        [Tooltip("Id prefabu menu w GameObjectArray obiekcie, zamiast menugameobject w multiplayer")]
        public FsmInt loreButtonPrefabArrayId;

        [RequiredField]
        [Tooltip("layer dynamcznego buttona")]
        public FsmInt layer;

        [RequiredField]
        [Tooltip("priority dynamcznego buttona")]
        public FsmInt priority;

        [RequiredField]
        [Tooltip("Offset dla buttona")]
        public FsmVector3 offsetPosition;

        [RequiredField]
        [Tooltip("Offset id dla buttona")]
        public FsmInt offsetId;

        [RequiredField]
        [Tooltip("id lore które zostanie naciśnięte")]
        public FsmString loreId;

        [RequiredField]
        [Tooltip("id czy lore było użyte")]
        public FsmString loreIdUsed;

        /// <summary>
        /// packId and textId are plain strings rather than Fsm variables, so they are set in the
        /// inspector and cannot be bound to FSM variables.
        /// </summary>
        [RequiredField]
        [Tooltip("tekst dla buttona")]
        public string packId;

        [RequiredField]
        [Tooltip("tekst dla buttona")]
        public string textId;

        public override void OnEnter()
        {
            // Checks the target, the local prefab and the four ids. Any failure finishes without
            // creating or forwarding anything.
            if (target.Value == null) { Finish(); return; }

            if (loreButtonPrefab.Value == null) { Finish(); return; }

            if (string.IsNullOrEmpty(loreId.Value)) { Finish(); return; }
            if (string.IsNullOrEmpty(loreIdUsed.Value)) { Finish(); return; }
            if (string.IsNullOrEmpty(packId)) { Finish(); return; }
            if (string.IsNullOrEmpty(textId)) { Finish(); return; }

#pragma warning disable 0618
            DynamicHudElement element =
                    Hud.CreateDynamicHudElement(
                        target.Value.transform,
                        loreButtonPrefab.Value,
                        offsetPosition.Value,
                        layer.Value,
                        priority.Value,
                        offsetId.Value
                        );
#pragma warning restore 0618

#pragma warning disable 0618
            // If no element is returned or it has no LoreButton, nothing is configured, but the
            // network call below still runs.
            if (element != null)
            {
                LoreButton loreButton = element.GetComponent<LoreButton>();
                if (loreButton != null)
                {
                    loreButton.Set(loreId.Value, loreIdUsed.Value, packId, textId);
                }
            }
#pragma warning restore 0618

            // Forwards the array object and index instead of the prefab, together with the anchor
            // transform and the same placement values.
            FreeBladesNetworkPlayer.FsmStartDynamicLoreButton(
                SynchronizationType.FromServerOnly,
                loreId.Value,
                loreIdUsed.Value,
                packId,
                textId,
                target.Value.transform,
                loreButtonPrefabArrayObject.Value,
                loreButtonPrefabArrayId.Value,
                offsetPosition.Value,
                layer.Value,
                priority.Value,
                offsetId.Value
                );

            Finish();
        }

        /// <summary>
        /// Receiver-side counterpart of OnEnter. The prefab is
        /// gameObjects[loreButtonPrefabArrayId], so id 2 selects gameObjects[2]. It runs none of
        /// the empty-id checks that OnEnter does.
        /// </summary>
        public static void SynchronizeOnEnter(
            string loreId,
            string loreIdUsed,
            string packId,
            string textId,
            Transform target,
            GameObjectArray loreButtonPrefabArrayObject,
            int loreButtonPrefabArrayId,
            Vector3 offsetPosition,
            int layer,
            int priority,
            int offsetId
            )
        {
#pragma warning disable 0618
            DynamicHudElement element =
                    Hud.CreateDynamicHudElement(
                        target,
                        loreButtonPrefabArrayObject.gameObjects[loreButtonPrefabArrayId],
                        offsetPosition,
                        layer,
                        priority,
                        offsetId
                        );
#pragma warning restore 0618

#pragma warning disable 0618
            if (element != null)
            {
                LoreButton loreButton = element.GetComponent<LoreButton>();
                if (loreButton != null)
                {
                    loreButton.Set(loreId, loreIdUsed, packId, textId);
                }
            }
#pragma warning restore 0618
        }
    }

    /// <summary>
    /// Finds a lore button by id, reads the anchor transform from the DynamicHudElement on the same
    /// object, and destroys the HUD element for that anchor, layer and priority.
    /// </summary>
    [ActionCategory("Level Flow")]
    [Tooltip("Chowa lore button z danym lore Id")]
    public class FsmStopDynamicLoreButton : FsmStateAction
    {
        /// <summary>
        /// layer and priority are not read from the button; they go straight from these fields into
        /// DestroyDynamicHudElement along with the anchor.
        /// </summary>
        [RequiredField]
        [Tooltip("layer dynamcznego buttona")]
        public FsmInt layer;

        [RequiredField]
        [Tooltip("priority dynamcznego buttona")]
        public FsmInt priority;

        [RequiredField]
        [Tooltip("id lore buttona")]
        public FsmString loreId;

        public override void OnEnter()
        {
            if (string.IsNullOrEmpty(loreId.Value)) { Finish(); return; }

            LoreButton loreButton = LoreButtonManager.GetButton(loreId.Value);
            if (loreButton == null) { Finish(); return; }

            DynamicHudElement element = loreButton.GetComponent<DynamicHudElement>();
            if (element == null) { Finish(); return; }

            // GetPosition supplies the anchor Transform; a null anchor ends the action before
            // anything is destroyed or forwarded.
            Transform target = element.GetPosition();
            if (target == null) { Finish(); return; }

#pragma warning disable 0618
            // The fourth argument is false here and in SynchronizeOnEnter.
            Hud.DestroyDynamicHudElement(
                target,
                layer.Value,
                priority.Value,
                false
            );
#pragma warning restore 0618

            // Reached only when every lookup above succeeded, so a failed local lookup also skips
            // forwarding.
            FreeBladesNetworkPlayer.FsmStopDynamicLoreButton(
                SynchronizationType.FromServerOnly,
                loreId.Value,
                layer.Value,
                priority.Value
                );

            Finish();
        }

        /// <summary>
        /// Same lookups and destroy call as OnEnter, with no Finish and no forwarding.
        /// </summary>
        public static void SynchronizeOnEnter(string loreId, int layer, int priority)
        {
            if (string.IsNullOrEmpty(loreId))
                return;

            LoreButton loreButton = LoreButtonManager.GetButton(loreId);
            if (loreButton == null) { return; }

            DynamicHudElement element = loreButton.GetComponent<DynamicHudElement>();
            if (element == null) { return; }

            Transform target = element.GetPosition();
            if (target == null) { return; }

#pragma warning disable 0618
            Hud.DestroyDynamicHudElement(
                target,
                layer,
                priority,
                false
            );
#pragma warning restore 0618
        }
    }

    /// <summary>
    /// Spawns count enemies of one prefab through a SpawnGroup, one at a time, until
    /// SpawnGroup.Spawn has reported count spawns in total.
    /// </summary>
    [ActionCategory("Spawn Manager")]
    [Tooltip("Spawnuje przeciwników")]
    public class FsmSpawnEnemy : FsmStateActionWithComment
    {
        [RequiredField]
        public FsmString prefabId;

        /// <summary>
        /// Reset does not set count; with a count of zero or less, OnEnter finishes at once because
        /// spawnedCount 0 is already at least count.
        /// </summary>
        public FsmInt count;

        [RequiredField]
        public FsmGameObject spawnGroup;

        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        /// <summary>
        /// Per-run state that OnEnter clears, so a state that is entered again starts counting from
        /// zero.
        /// </summary>
        int spawnedCount = 0;
        float timer = 0f;

        public override void Reset()
        {
            prefabId = "";
            spawnGroup = null;
            synchronization = SynchronizationType.FromServerOnly;
        }

        /// <summary>
        /// Throttles spawning: it proceeds only when at least 0.05 s has accumulated, resets the
        /// timer and asks for one enemy. At 60 fps, with a deltaTime of about 0.0167, that is
        /// roughly every third frame.
        /// </summary>
        void TrySpawn()
        {
            // OnEnter sets timer to 0 before calling this, so the first call always returns early;
            // the first spawn happens only after OnUpdate has added 0.05 s.
            if (timer >= 0.05f) { timer = 0f; }
            else { return; }

            if (prefabId.Value != null && spawnGroup.Value != null)
            {
                SpawnGroup group = spawnGroup.Value.GetComponent<SpawnGroup>();
                GameObject prefab = PreloadManager.GetGameCharacterPrefab(prefabId.Value);
                // Adds whatever Spawn reports. A report of 0 leaves the remaining count unchanged,
                // and later ticks try again.
                if ((count.Value - spawnedCount) > 0 && prefab != null && group != null)
                {
                    int spawnCount = group.Spawn(
                        synchronization,
                        prefab,
                        1
                        );

                    spawnedCount += spawnCount;
                }
            }
        }

        public override void OnEnter()
        {
            timer = 0f;
            spawnedCount = 0;
            TrySpawn();
            // Finishes at once only when nothing needs spawning; otherwise OnUpdate carries on.
            if (spawnedCount >= count.Value) { Finish(); }
        }

        public override void OnUpdate()
        {
            // Time accumulates every frame and is consumed by TrySpawn.
            timer += Time.deltaTime;
            TrySpawn();
            if (spawnedCount >= count.Value) { Finish(); }
        }
    }

    /// <summary>
    /// Like FsmSpawnEnemy, but each spawn picks its prefab at random in proportion to the weights
    /// in prefabGroup.
    /// </summary>
    [ActionCategory("Spawn Manager")]
    [Tooltip("Spawnuje grupę przeciwników zaleznie od wag prawdopodobieństw")]
    public class FsmSpawnEnemyGroup : FsmStateActionWithComment
    {
        /// <summary>
        /// One candidate prefab id and its relative weight; weights are summed, so only their
        /// ratios matter.
        /// </summary>
        [Serializable]
        public class PrefabGroup
        {
            public string prefabId;
            public float weight = 1f; // Domyślna waga
        }

        [RequiredField]
        public PrefabGroup[] prefabGroup;

        public FsmInt count;

        [RequiredField]
        public FsmGameObject spawnGroup;

        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        int spawnedCount = 0;
        float timer = 0f;

        public override void Reset()
        {
            // Reset leaves a single empty slot, to be filled in the inspector.
            prefabGroup = new PrefabGroup[1];
            spawnGroup = null;
            synchronization = SynchronizationType.FromServerOnly;
        }

        void TrySpawn()
        {
            if (timer >= 0.05f) { timer = 0f; }
            else { return; }

            int len = prefabGroup.Length;
            if (len > 0 && spawnGroup.Value != null)
            {
                // Sums all weights each tick. With weights 1 and 3 the total is 4, and a draw in
                // [0,4] selects the first entry when it is at most 1 (about 25%), otherwise the
                // second.
                float totalWeight = 0f;
                for (int i = 0; i < len; i++)
                {
                    totalWeight += prefabGroup[i].weight;
                }

                int remainingSpawns = (count.Value - spawnedCount);
                SpawnGroup group = spawnGroup.Value.GetComponent<SpawnGroup>();
                // Spawns only if something remains, the weights sum above zero and the object has
                // a SpawnGroup.
                if (remainingSpawns > 0 && totalWeight > 0f && group != null)
                {
                    GameObject prefab = null;
                    // The loop allows several draws, but it returns after the first prefab that
                    // resolves. So at most one enemy is spawned per tick, and an extra draw
                    // happens only when the chosen id has no preloaded prefab.
                    for (int s = 0; s < remainingSpawns; s++)
                    {
                        prefab = null;
                        float randomValue = UnityEngine.Random.Range(0f, totalWeight);
                        float cumulativeWeight = 0f;

                        for (int i = 0; i < len; i++)
                        {
                            cumulativeWeight += prefabGroup[i].weight;
                            // Walks the cumulative sums in array order; the first entry whose
                            // running total reaches the draw is chosen.
                            if (randomValue <= cumulativeWeight)
                            {
                                prefab = PreloadManager.GetGameCharacterPrefab(prefabGroup[i].prefabId);
                                break;
                            }
                        }

                        if (prefab != null)
                        {
                            int spawnCount = group.Spawn(
                                synchronization,
                                prefab,
                                1
                                );

                            spawnedCount += spawnCount;
                            return;
                        }
                        else if (spawnedCount >= remainingSpawns)
                        {
                            break;
                        }
                    }
                }
            }
        }

        public override void OnEnter()
        {
            // Same entry sequence as FsmSpawnEnemy: the first TrySpawn returns early because the
            // timer is 0, and finishing depends only on count.
            timer = 0f;
            spawnedCount = 0;
            TrySpawn();
            if (spawnedCount >= count.Value) { Finish(); }
        }

        public override void OnUpdate()
        {
            timer += Time.deltaTime;
            TrySpawn();
            if (spawnedCount >= count.Value) { Finish(); }
        }
    }

    /// <summary>
    /// Calls GameManager.ActionGameOver and finishes in the same frame.
    /// </summary>
    [ActionCategory("Level Flow")]
    [Tooltip("Start Game Over (for gameplay)")]
    public class FsmStartGameOver : FsmStateAction
    {
        public override void OnEnter()
        {
            GameManager.ActionGameOver();
            Finish();
        }
    }

    [ActionCategory("Level Flow")]
    [Tooltip("Start Game Summary Menu")]
    public class FsmStartGameSummaryMenu : FsmStateAction
    {
        /// <summary>
        /// Opens the summary menu through the synchronized entry point with FromServerOnly, then
        /// finishes.
        /// </summary>
        public override void OnEnter()
        {
            GameHudMenu.StartGameSummaryMenuSynchronized(
                SynchronizationType.FromServerOnly
            );
            Finish();
        }
    }

    [ActionCategory("Level Flow")]
    [Tooltip("Start Game Over Menu")]
    public class FsmStartGameOverMenu : FsmStateAction
    {
        /// <summary>
        /// Same pattern as the summary menu, for the game-over menu.
        /// </summary>
        public override void OnEnter()
        {
            GameHudMenu.StartGameOverMenuSynchronized(
                SynchronizationType.FromServerOnly
            );
            Finish();
        }
    }

    [ActionCategory("Level Flow")]
    [Tooltip("Unlock Next Story Level")]
    public class FsmUnlockNextStoryLevel : FsmStateAction
    {
        /// <summary>
        /// Delegates to StoryData.UnlockNextLevel and finishes.
        /// </summary>
        public override void OnEnter()
        {
            StoryData.UnlockNextLevel();
            Finish();
        }
    }

    /// <summary>
    /// Locks or unlocks one named entry in the StoryData category chosen by configType.
    /// </summary>
    [ActionCategory("Level Flow")]
    [Tooltip("Unlock Level based on type")]
    public class FsmUnlockLevel : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Level to unlock")]
        public FsmString levelName;

        [Tooltip("Level type")]
        [ObjectType(typeof(LevelFlowConfig.ConfigType))]
        public FsmEnum configType;

        /// <summary>
        /// True unlocks and false locks; the value goes unchanged to the chosen StoryData method.
        /// </summary>
        [Tooltip("Czy ma unlock czy lock dany level")]
        public FsmBool unlock;

        /// <summary>
        /// Defaults to unlocking a Story level.
        /// </summary>
        public override void Reset()
        {
            unlock = true;
            configType = LevelFlowConfig.ConfigType.Story;
        }

        public override void OnEnter()
        {
            // The FsmEnum value is a boxed Enum. A null value, a different enum type or a
            // ConfigType with no case here skips the switch and still finishes.
            Enum value = configType.Value;
            if (value != null)
            {
                if (value is LevelFlowConfig.ConfigType)
                {
                    switch ((LevelFlowConfig.ConfigType)value)
                    {
                        case LevelFlowConfig.ConfigType.Story:
                            {
                                StoryData.UnlockLevel(levelName.Value, unlock.Value);
                            }
                            break;

                        case LevelFlowConfig.ConfigType.Lore:
                            {
                                StoryData.UnlockLore(levelName.Value, unlock.Value);
                            }
                            break;

                        case LevelFlowConfig.ConfigType.Challenge:
                            {
                                StoryData.UnlockChallenge(levelName.Value, unlock.Value);
                            }
                            break;

                        case LevelFlowConfig.ConfigType.Survival:
                            {
                                StoryData.UnlockSurvival(levelName.Value, unlock.Value);
                            }
                            break;

                        case LevelFlowConfig.ConfigType.TimeAttack:
                            {
                                StoryData.UnlockTimeAttack(levelName.Value, unlock.Value);
                            }
                            break;
                    }
                }
            }
            Finish();
        }
    }

    /// <summary>
    /// Selects a story extra level and restarts the game flow, either through server
    /// synchronization or with a local restart.
    /// </summary>
    [ActionCategory("Level Flow")]
    [Tooltip("Start Story Extra Level")]
    public class FsmStartGameStoryExtraLevel : FsmStateAction
    {
        [Tooltip("Story Extra Level id")]
        public FsmString levelName;

        public override void OnEnter()
        {
            // Passes true, unlike FsmSetActiveStoryExtraLevel.
            StoryData.SetStoryExtraLevel(levelName.Value, true);

            // In this case use custom synchronization
            if (MassPartyManager.IsServer() == true)
            {
                BasicNetworkManager.ServerGameSynchronization(
                    5, 5
                    );
            }
            else if (
                MassPartyManager.IsServer() == false &&
                GameFlowFsm.Instance != null)
            {
                GameFlowFsm.RestartGame();
            }

            Finish();
        }

        /// <summary>
        /// Sets the extra level and restarts GameFlowFsm if an instance exists, without the server
        /// branch of OnEnter.
        /// </summary>
        public static void SynchronizeFsmStartGameStoryExtraLevelAction(string levelName)
        {
            StoryData.SetStoryExtraLevel(levelName, true);

            if (GameFlowFsm.Instance != null)
            {
                GameFlowFsm.RestartGame();
            }
        }
    }

    /// <summary>
    /// Creates a HUD element identified by key that is not tied to any scene object.
    /// </summary>
    [ActionCategory("Level Flow")]
    [Tooltip("Start Static Hud Element, np. tutoriale niezależne od obiektu na scenie")]
    public class FsmStartStaticHudElement : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Prefab Static Hud Element")]
        public FsmGameObject staticHudElementPrefab;

        [RequiredField]
        [Tooltip("key - id elementu jaki ma stworzyć")]
        public FsmInt key;

        public override void OnEnter()
        {
            if (staticHudElementPrefab != null)
            {
#pragma warning disable 0618
                // FsmStopStaticHudElement removes the element by the same key. Unlike the
                // lore-button actions, neither static HUD action forwards anything to the network.
                Hud.CreateStaticHudElement(
                    key.Value,
                    staticHudElementPrefab.Value
                    );
#pragma warning restore 0618
            }
            Finish();
        }
    }

    [ActionCategory("Level Flow")]
    [Tooltip("Stop Static Hud Element, np. tutoriale niezależne od obiektu na scenie")]
    public class FsmStopStaticHudElement : FsmStateAction
    {
        [RequiredField]
        [Tooltip("key - id elementu jaki ma stworzyć")]
        public FsmInt key;

        public override void OnEnter()
        {
#pragma warning disable 0618
            // Destroys the static element registered under key, passing false as the second
            // argument, then finishes.
            Hud.DestroyStaticHudElement(key.Value, false);
#pragma warning restore 0618
            Finish();
        }
    }

    #endregion // Actions
}
