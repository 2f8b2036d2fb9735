/*
 * Keeps the enabled HUD in a static field, and the static API acts on that instance, returning
 * null or false when none is enabled. Dynamic elements are keyed by the transform they follow, and
 * each key stores the head of a list linked through next; a new element replaces the one on its
 * layer only when it has a higher priority. Static elements are keyed by int, texts by their
 * target transform, boss panels by targetable in fixed slots, and player panels by player id.
 * OnEnable subscribes to character and player events and builds bars and panels for what already
 * exists. OnDisable unsubscribes and destroys everything in the five dictionaries.
 */
using System;
using System.Collections.Generic;
using SolvaVo.Collections;
using SolvaVo.VirtualCamera;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// The gameplay HUD. It puts health bars over targetables and panels for players and bosses,
    /// and holds the dynamic (following a transform), static (keyed) and text elements that other
    /// code asks for through the static API. Dynamic elements of one transform form a list sorted
    /// by layer, one element per layer. Everything it created goes when it is disabled.
    /// </summary>
    public class Hud : MonoBehaviour
    {
        /// <summary>
        /// The values index the prefab arrays through Pick (Standard 0, GuardStamina 1, CustomValue
        /// 2). None means no HUD, and Pick returns null for it.
        /// </summary>
        public enum GcHudTypes
        {
            Standard,
            GuardStamina,
            CustomValue,
            None
        }

        public Canvas hudCanvas;
        /// <summary>
        /// When this is left unset, GameplayCamera falls back to
        /// MassVirtualCameraTarget.gameplayCamera, read each time an element is created.
        /// </summary>
        [Tooltip("Kamera gameplayu; pusta bierze kamerę MassVirtualCameraTarget")]
        public Camera gameplayCamera;
        public RectTransform dynamicHudParent;
        public RectTransform staticHudParent;
        public RectTransform mainHudParent;
        /// <summary>
        /// These are the boss panel slots: AddBossMainHud uses the entry at the count of live boss
        /// panels, so the array length caps how many boss panels exist at once.
        /// </summary>
        public RectTransform[] BossMainHydsRectTransform;
        /// <summary>
        /// Indexed by (int)GcHudTypes through Pick; a targetable's GameCharacterHudOverride takes
        /// precedence in AddTargetable.
        /// </summary>
        [Tooltip("Pasek życia nad postacią dla kolejnych GcHudTypes")]
        public GameObject[] gameCharacterHudPrefabs;
        [Tooltip("Panel gracza dla kolejnych GcHudTypes")]
        public GameObject[] mainHudPrefabs;
        [Tooltip("Panel bossa dla kolejnych GcHudTypes")]
        public GameObject[] bossMainHudPrefabs;
        public GameObject dynamicTextHudPrefab;
        /// <summary>
        /// RebuildLayouts forces an immediate layout rebuild on each of these, skipping null
        /// entries.
        /// </summary>
        public RectTransform[] layouts;

        /// <summary>
        /// Set on enable and cleared on disable only while it still points here, so a HUD enabled
        /// before this one is disabled keeps the slot.
        /// </summary>
        static Hud instance;
        /// <summary>
        /// Static, so registrations outlive any single HUD. OnEnable and OnDisable iterate a copy,
        /// so a registrant's callbacks can change the list without breaking the loop.
        /// </summary>
        static readonly List<IHudTargetable> hudTargetables = new List<IHudTargetable>();
        /// <summary>
        /// A multicast delegate holding at most one copy of each handler, as
        /// RegisterStartHudMenuAction ensures.
        /// </summary>
        static Action startHudMenuAction;

        /// <summary>
        /// Maps a followed transform to the first living element of its list. GetRoot drops the key
        /// once every element in the list is destroyed.
        /// </summary>
        readonly Dictionary<Transform, DynamicHudElement> dynamicRoots = new Dictionary<Transform, DynamicHudElement>();
        /// <summary>
        /// An entry may hold a destroyed element until the key is overwritten or removed;
        /// GetStaticHudElement treats such an entry as empty.
        /// </summary>
        readonly Dictionary<int, BaseHudElement> staticElements = new Dictionary<int, BaseHudElement>();
        readonly Dictionary<Transform, DynamicTextHud> textHuds = new Dictionary<Transform, DynamicTextHud>();
        /// <summary>
        /// Boss panels keyed by targetable. Entries whose panel was destroyed elsewhere are pruned
        /// when the next boss is added.
        /// </summary>
        readonly Dictionary<ITargetable, GameCharacterMainHud> bossHuds = new Dictionary<ITargetable, GameCharacterMainHud>();
        /// <summary>
        /// Player panels keyed by player id, so a player switching characters replaces the old
        /// panel rather than adding one.
        /// </summary>
        readonly Dictionary<int, GameCharacterMainHud> playerHuds = new Dictionary<int, GameCharacterMainHud>();

        Camera GameplayCamera
        {
            get
            {
                return gameplayCamera != null ? gameplayCamera : MassVirtualCameraTarget.gameplayCamera;
            }
        }

        /// <summary>
        /// The instance is assigned first, so that static creation calls made from the callbacks
        /// below reach this HUD.
        /// </summary>
        void OnEnable()
        {
            instance = this;
            GameCharacter.RegisterActionAddTargetable(AddTargetable);
            GameInputManager.RegisterEventAddPlayer(RefreshPlayerHud);
            GameInputManager.RegisterEventSwitchPlayer(RefreshPlayerHud);
            GameInputManager.RegisterEventRemovePlayer(RemovePlayerHud);

            // Characters that existed before this HUD get their health bars here; later ones
            // arrive through the AddTargetable callback registered above.
            foreach (ITargetable targetable in new List<ITargetable>(GameManager.GetGameCharacters()))
            {
                AddTargetable(targetable);
            }
            // Without an input manager no player panels are built here. Otherwise each slot is
            // refreshed, and RefreshPlayerHud ignores slots with no player input.
            GameInputManager gameInputManager = SingletonDestroyable<GameInputManager>.InstanceOnDisable;
            if (gameInputManager != null)
            {
                for (int slot = 0; slot < gameInputManager.controllableCharacters.Length; slot++)
                {
                    RefreshPlayerHud(GameInputManager.GetPlayerInputForGameCharacter(slot));
                }
            }
            foreach (IHudTargetable hudTargetable in hudTargetables.ToArray())
            {
                hudTargetable.AddHudTargetable(this);
            }
            startHudMenuAction?.Invoke();
        }

        /// <summary>
        /// Events are dropped first, so nothing re-adds elements while they are being destroyed.
        /// </summary>
        void OnDisable()
        {
            GameCharacter.UnregisterActionAddTargetable(AddTargetable);
            GameInputManager.UnregisterEventAddPlayer(RefreshPlayerHud);
            GameInputManager.UnregisterEventSwitchPlayer(RefreshPlayerHud);
            GameInputManager.UnregisterEventRemovePlayer(RemovePlayerHud);

            foreach (IHudTargetable hudTargetable in hudTargetables.ToArray())
            {
                hudTargetable.RemoveHudTargetable(this);
            }
            // Iterates a copy of the keys. GetRoot first unlinks elements that are already
            // destroyed, and the dictionary is then cleared in one step rather than unlinking each
            // element.
            foreach (Transform position in new List<Transform>(dynamicRoots.Keys))
            {
                for (DynamicHudElement element = GetRoot(position); element != null; element = element.next)
                {
                    element.SelfDestroy(false, true);
                }
            }
            dynamicRoots.Clear();
            foreach (BaseHudElement element in staticElements.Values)
            {
                if (element != null)
                {
                    Destroy(element.gameObject);
                }
            }
            staticElements.Clear();
            foreach (DynamicTextHud textHud in textHuds.Values)
            {
                if (textHud != null)
                {
                    Destroy(textHud.gameObject);
                }
            }
            textHuds.Clear();
            foreach (GameCharacterMainHud mainHud in bossHuds.Values)
            {
                DestroyMainHud(mainHud);
            }
            bossHuds.Clear();
            foreach (GameCharacterMainHud mainHud in playerHuds.Values)
            {
                DestroyMainHud(mainHud);
            }
            playerHuds.Clear();
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Drops the elements that destroyed themselves after losing their target, and the texts
        /// of destroyed targets.
        /// </summary>
        void LateUpdate()
        {
            // GetRoot is called only for its side effect: pruning destroyed elements and removing
            // keys whose lists are empty.
            foreach (Transform position in new List<Transform>(dynamicRoots.Keys))
            {
                GetRoot(position);
            }
            // A destroyed target compares equal to null under Unity's operator while it is still a
            // key, so its text is removed here.
            foreach (Transform target in new List<Transform>(textHuds.Keys))
            {
                if (target == null)
                {
                    DestroyDynamicTextHud(target);
                }
            }
        }

        #region Dynamic elements

        /// <summary>
        /// Creates the prefab's element on the layer of position. Returns null when the layer
        /// already holds an element of equal or higher priority; a lower one is replaced.
        /// </summary>
        public static DynamicHudElement CreateDynamicHudElement(Transform position, GameObject prefab, Vector3 offset, int layer, int priority, int offsetId, GameObject owner = null)
        {
            // Example: if the layer holds priority 5, a call with 5 or 3 returns null and keeps
            // the old element, while a call with 7 removes it and spawns the new one.
            if (instance == null || position == null || prefab == null)
            {
                return null;
            }
            DynamicHudElement current = GetDynamicHudElement(position, layer);
            if (current != null)
            {
                if (current.priority >= priority)
                {
                    return null;
                }
                instance.RemoveDynamicHudElement(position, current, false);
            }
            DynamicHudElement element = instance.Spawn<DynamicHudElement>(prefab, instance.dynamicHudParent);
            if (element == null)
            {
                return null;
            }
            element.SetCanvasAndCamera(instance.hudCanvas, instance.GameplayCamera);
            // SetParameters links the element into the list headed by the current root, and its
            // return value is stored as the new head for position.
            instance.dynamicRoots[position] = element.SetParameters(instance.GetRoot(position), position, offset, layer, priority, offsetId, owner);
            return element;
        }

        /// <summary>
        /// This goes through GetRoot, so even a lookup prunes destroyed elements. It returns null
        /// when there is no HUD, no transform, or nothing on the layer.
        /// </summary>
        public static DynamicHudElement GetDynamicHudElement(Transform position, int layer)
        {
            if (instance == null || position == null)
            {
                return null;
            }
            DynamicHudElement root = instance.GetRoot(position);
            return root != null ? root.GetLayerElement(layer) : null;
        }

        /// <summary>
        /// Removes the element on the layer of position if its priority is not above the one
        /// given, so a high priority such as 10000 removes whatever is there.
        /// </summary>
        public static void DestroyDynamicHudElement(Transform position, int layer, int priority, bool immediate = false)
        {
            // instance cannot be null below, because GetDynamicHudElement returns null without it.
            // Example: an element of priority 3 is removed by a call with 3 or more and kept by a
            // call with 2.
            DynamicHudElement element = GetDynamicHudElement(position, layer);
            if (element != null && element.priority <= priority)
            {
                instance.RemoveDynamicHudElement(position, element, immediate);
            }
        }

        /// <summary>
        /// Unlinks before destroying: an element's own clean-up may ask to destroy itself again,
        /// and must then find nothing.
        /// </summary>
        void RemoveDynamicHudElement(Transform position, DynamicHudElement element, bool immediate)
        {
            // RemoveLayerElement yields the list's head after unlinking, or null once the list is
            // empty; 'is null' tests the reference itself, not Unity's destroyed state.
            DynamicHudElement root = element.RemoveLayerElement();
            if (root is null)
            {
                dynamicRoots.Remove(position);
            }
            else
            {
                dynamicRoots[position] = root;
            }
            element.SelfDestroy(immediate, false);
        }

        /// <summary>
        /// The first living element of position's list, after unlinking the ones that destroyed
        /// themselves.
        /// </summary>
        DynamicHudElement GetRoot(Transform position)
        {
            if (!dynamicRoots.TryGetValue(position, out DynamicHudElement element))
            {
                return null;
            }
            DynamicHudElement first = null;
            // next is read before the checks, because unlinking an element may change its link.
            for (DynamicHudElement next; !(element is null); element = next)
            {
                next = element.next;
                // Unity's == is true for a destroyed component whose C# object still exists, so it
                // can still be unlinked; 'is null' is true only at the real end of the list.
                if (element == null)
                {
                    element.RemoveLayerElement();
                }
                else if (first is null)
                {
                    first = element;
                }
            }
            if (first is null)
            {
                dynamicRoots.Remove(position);
            }
            else
            {
                dynamicRoots[position] = first;
            }
            return first;
        }

        /// <summary>
        /// The health bar over a targetable, on the layer reserved for it; its prefab is the
        /// targetable's override or the one of its HUD type.
        /// </summary>
        void AddTargetable(ITargetable targetable)
        {
            if (!GameManager.IsValid(targetable) || targetable.HudType() == GcHudTypes.None)
            {
                return;
            }
            Transform position = targetable.gameObject.transform;
            // One health bar per transform: a bar already on the reserved layer is kept, whatever
            // its priority.
            if (GetDynamicHudElement(position, GameCharacterHud.GAME_CHARACTER_HUD_LAYER) != null)
            {
                return;
            }
            GameObject prefab = targetable.GameCharacterHudOverride();
            GameCharacterHud characterHud = Spawn<GameCharacterHud>(prefab != null ? prefab : Pick(gameCharacterHudPrefabs, targetable.HudType()), dynamicHudParent);
            if (characterHud == null)
            {
                return;
            }
            characterHud.SetGameCharacter(targetable, hudCanvas, GameplayCamera);
            DynamicHudElement root = GetRoot(position);
            if (root != null)
            {
                root.AddLayerElement(characterHud);
            }
            // The head is read back from the bar, which covers both a new list and a bar placed
            // ahead of the old head.
            dynamicRoots[position] = characterHud.GetRootElement();
        }

        #endregion

        #region Static elements

        /// <summary>
        /// Shows the prefab under the key, or returns the element already there.
        /// </summary>
        public static BaseHudElement CreateStaticHudElement(int key, GameObject prefab)
        {
            if (instance == null || prefab == null)
            {
                return null;
            }
            BaseHudElement element = GetStaticHudElement(key);
            if (element != null)
            {
                return element;
            }
            // A prefab without a BaseHudElement gets a StaticHudElement added, so any prefab can
            // be shown under a key.
            GameObject elementGameObject = Instantiate(prefab, instance.staticHudParent);
            element = elementGameObject.GetComponent<BaseHudElement>();
            if (element == null)
            {
                element = elementGameObject.AddComponent<StaticHudElement>();
            }
            instance.staticElements[key] = element;
            // The object is activated before the show cutscene starts; null means no callback when
            // it ends.
            MassUtils.SetActive(elementGameObject, true);
            element.ShowMenuCutscene(null);
            return element;
        }

        /// <summary>
        /// A key whose element was destroyed elsewhere reads as empty.
        /// </summary>
        public static BaseHudElement GetStaticHudElement(int key)
        {
            BaseHudElement element;
            if (instance != null && instance.staticElements.TryGetValue(key, out element) && element != null)
            {
                return element;
            }
            return null;
        }

        /// <summary>
        /// Plays the hide cutscene and destroys the element when it ends, or at once when
        /// immediate. False when the key holds nothing.
        /// </summary>
        public static bool DestroyStaticHudElement(int key, bool immediate = false)
        {
            BaseHudElement element = GetStaticHudElement(key);
            if (element == null)
            {
                return false;
            }
            // The key is freed before the hide cutscene, so a CreateStaticHudElement call during
            // the hide spawns a new element.
            instance.staticElements.Remove(key);
            if (immediate)
            {
                Destroy(element.gameObject);
            }
            else
            {
                element.HideMenuCutscene(() =>
                {
                    // The element may already be destroyed by the time the cutscene ends.
                    if (element != null)
                    {
                        Destroy(element.gameObject);
                    }
                });
            }
            return true;
        }

        #endregion

        #region Dynamic text

        /// <summary>
        /// One text per target: a second call only changes the text and offset.
        /// </summary>
        public static DynamicTextHud CreateDynamicTextHud(Transform target, Vector3 offset, string text)
        {
            if (instance == null || target == null)
            {
                return null;
            }
            DynamicTextHud textHud;
            // A stored text that was destroyed elsewhere is spawned again under the same target.
            if (!instance.textHuds.TryGetValue(target, out textHud) || textHud == null)
            {
                textHud = instance.Spawn<DynamicTextHud>(instance.dynamicTextHudPrefab, instance.dynamicHudParent);
                if (textHud == null)
                {
                    return null;
                }
                textHud.SetCanvasAndCamera(instance.hudCanvas, instance.GameplayCamera);
                instance.textHuds[target] = textHud;
            }
            textHud.SetText(target, offset, text);
            return textHud;
        }

        public static void DestroyDynamicTextHud(Transform target)
        {
            DynamicTextHud textHud;
            // 'is null' rather than == lets a destroyed target still be removed by its key.
            if (instance != null && !(target is null) && instance.textHuds.TryGetValue(target, out textHud))
            {
                instance.textHuds.Remove(target);
                if (textHud != null)
                {
                    Destroy(textHud.gameObject);
                }
            }
        }

        #endregion

        #region Main HUDs

        /// <summary>
        /// A boss panel in the next free boss slot; the same targetable keeps its panel.
        /// </summary>
        public static GameCharacterMainHud AddBossMainHud(ITargetable targetable)
        {
            if (instance == null || !GameManager.IsValid(targetable))
            {
                return null;
            }
            GameCharacterMainHud mainHud;
            if (instance.bossHuds.TryGetValue(targetable, out mainHud) && mainHud != null)
            {
                return mainHud;
            }
            // Destroyed panels are dropped first so their slots count as free. Example: with two
            // slots and panels for A and B, a third boss gets null; if B's panel was destroyed, B
            // is dropped and the new boss takes slot 1.
            foreach (ITargetable boss in new List<ITargetable>(instance.bossHuds.Keys))
            {
                if (instance.bossHuds[boss] == null)
                {
                    instance.bossHuds.Remove(boss);
                }
            }
            int slot = instance.bossHuds.Count;
            if (instance.BossMainHydsRectTransform == null || slot >= instance.BossMainHydsRectTransform.Length)
            {
                return null;
            }
            // Boss panels get id -1, while player panels get the player's id.
            mainHud = instance.CreateMainHud(instance.bossMainHudPrefabs, targetable, -1, instance.BossMainHydsRectTransform[slot]);
            if (mainHud != null)
            {
                instance.bossHuds[targetable] = mainHud;
            }
            return mainHud;
        }

        public static bool RemoveBossMainHud(ITargetable targetable)
        {
            GameCharacterMainHud mainHud;
            // Returns false when the targetable has no stored panel, even if it is a boss.
            if (instance == null || targetable == null || !instance.bossHuds.TryGetValue(targetable, out mainHud))
            {
                return false;
            }
            instance.bossHuds.Remove(targetable);
            DestroyMainHud(mainHud);
            return true;
        }

        /// <summary>
        /// The panel of a player's controlled character, with that player's score, rage and combo.
        /// </summary>
        void RefreshPlayerHud(GameInputManager.PlayerInput playerInput)
        {
            if (playerInput == null)
            {
                return;
            }
            // Rebuilds rather than updates: the old panel for the player id is destroyed first, so
            // a player with no controlled character ends up with no panel.
            RemovePlayerHud(playerInput);
            if (playerInput.controlledCharacter == null)
            {
                return;
            }
            GameCharacterMainHud mainHud = CreateMainHud(mainHudPrefabs, playerInput.controlledCharacter, playerInput.id, mainHudParent);
            if (mainHud != null)
            {
                // The panel is tied to the player input only after it spawns; when the prefab is
                // missing or lacks the component, the player simply has no panel.
                mainHud.RegisterPlayerInput(playerInput);
                playerHuds[playerInput.id] = mainHud;
            }
        }

        void RemovePlayerHud(GameInputManager.PlayerInput playerInput)
        {
            GameCharacterMainHud mainHud;
            if (playerHuds.TryGetValue(playerInput.id, out mainHud))
            {
                playerHuds.Remove(playerInput.id);
                DestroyMainHud(mainHud);
            }
        }

        GameCharacterMainHud CreateMainHud(GameObject[] prefabs, ITargetable targetable, int id, RectTransform parent)
        {
            // The prefab follows the targetable's HUD type, so None or a missing array entry
            // yields no panel.
            GameCharacterMainHud mainHud = Spawn<GameCharacterMainHud>(Pick(prefabs, targetable.HudType()), parent);
            if (mainHud != null)
            {
                mainHud.SetGameCharacter(targetable, targetable.GetName(), id, parent);
            }
            return mainHud;
        }

        static void DestroyMainHud(GameCharacterMainHud mainHud)
        {
            if (mainHud != null)
            {
                // ClearBeforeRemove runs before Destroy, while the panel is still intact.
                mainHud.ClearBeforeRemove();
                Destroy(mainHud.gameObject);
            }
        }

        #endregion

        #region Targetables

        /// <summary>
        /// Kept while the HUD is away, so a HUD shown later adds it too.
        /// </summary>
        public static void ActionAddHudTargetable(IHudTargetable hudTargetable)
        {
            // Duplicates and null are ignored, so a registrant is added to a HUD at most once per
            // registration.
            if (hudTargetable == null || hudTargetables.Contains(hudTargetable))
            {
                return;
            }
            hudTargetables.Add(hudTargetable);
            if (instance != null)
            {
                hudTargetable.AddHudTargetable(instance);
            }
        }

        public static void ActionRemoveHudTargetable(IHudTargetable hudTargetable)
        {
            // The callback runs only for a registrant that was in the list and while a HUD is
            // enabled.
            if (hudTargetables.Remove(hudTargetable) && instance != null)
            {
                hudTargetable.RemoveHudTargetable(instance);
            }
        }

        #endregion

        /// <summary>
        /// The action runs each time a HUD is shown, after it has rebuilt its own elements.
        /// </summary>
        public static void RegisterStartHudMenuAction(Action _event)
        {
            // Removing first keeps a single subscription per delegate, so registering twice does
            // not run the handler twice.
            startHudMenuAction -= _event;
            startHudMenuAction += _event;
        }

        public static void UnregisterStartHudMenuAction(Action _event)
        {
            startHudMenuAction -= _event;
        }

        public static void RebuildLayouts()
        {
            if (instance == null || instance.layouts == null)
            {
                return;
            }
            foreach (RectTransform layout in instance.layouts)
            {
                if (layout != null)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(layout);
                }
            }
        }

        static GameObject Pick(GameObject[] prefabs, GcHudTypes hudType)
        {
            // Example: CustomValue is 2, so a two-element array gives null and a three-element
            // array gives prefabs[2].
            int index = (int)hudType;
            return hudType != GcHudTypes.None && prefabs != null && index < prefabs.Length ? prefabs[index] : null;
        }

        /// <summary>
        /// An instance of the prefab under parent, or null (and no instance) when the prefab lacks
        /// the component.
        /// </summary>
        T Spawn<T>(GameObject prefab, Transform parent) where T : Component
        {
            if (prefab == null)
            {
                return null;
            }
            GameObject spawned = Instantiate(prefab, parent);
            T component = spawned.GetComponent<T>();
            if (component == null)
            {
                // The instance is destroyed at once, so a prefab without the component leaves
                // nothing behind.
                Destroy(spawned);
                return null;
            }
            // Activation happens only after the component check, so an inactive prefab shows only
            // when it is usable.
            MassUtils.SetActive(spawned, true);
            return component;
        }
    }
}
