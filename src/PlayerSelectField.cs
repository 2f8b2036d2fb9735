/*
 * Drives one lobby hero slot that players can hover and claim. Hover markers in PlayerGraphics are
 * switched on and off by player index, and the button is forced to Highlighted while any marker is
 * active and to Normal otherwise. Select claims the slot for one player: it tints the frame and
 * name with that player's colors, plays the voice, turns on the glow and swaps the name objects
 * for the costume object. Unselect turns these back. SetPlayerSkins decides whether the known or
 * unknown name object returns on Unselect, so call it before slots are released.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using SolvaVo.FreeBlades;
using static SolvaVo.FreeBlades.GamePlayer;

public class PlayerSelectField : MonoBehaviour, IPointerEnterHandler {

    [Tooltip("Lista skinów")]
    [SerializeField] PlayerSkinsSelectionList playerSkinsSelectionList;

    [Tooltip("Obiekt z nazwą gracza")]
    [SerializeField] GameObject playerNameGameObject;

    [Tooltip("Obiekt z nazwą gracza jak go się nie zna")]
    [SerializeField] GameObject unknownPlayerNameGameObject;

    [Tooltip("Obiekt z select costume")]
    [SerializeField] GameObject selectCostumeGameObject;

    public MatchLobbyMenu LobbyMenu;

    public PlayerName PlayerId;

    public RectTransform Tr;
    public Animator Anim;

    public EnchancedButton Btn;

    /// <summary>
    /// Index into PlayerGraphics of the player who claimed the slot, or -1 while it is free.
    /// </summary>
    public int PlayerSelected = -1;

	/// <summary>
	/// Per-player visuals, indexed by the same player id that Select and the highlight methods
	/// receive.
	/// </summary>
	[System.Serializable]
    public struct PlayerGraphic {
        public GameObject PlayerId;
        /// <summary>
        /// Filled on first read by the property below. Reading it through the array element, as
        /// RefteshNamesSelected does, stores the cache in that element.
        /// </summary>
        PlayerControllerNameText playerControllerNameText_;
        public Color FrameColor;
        public Color NameColor;

        [Tooltip("Kolor tła skina")]
        public Color SkinColor;

        public UIParticleSystem[] Particles;

        public PlayerControllerNameText playerControllerNameText {
            get { if (playerControllerNameText_ == null) { playerControllerNameText_ = PlayerId.GetComponent<PlayerControllerNameText>(); } return playerControllerNameText_; }
        }
    }

    public PlayerGraphic[] PlayerGraphics;

    public Image Frame;
    public Image NameField;
    public SFX.SFXManagerSource VO;

    /// <summary>
    /// Mirrors PlayerSelected: true while a player holds the slot.
    /// </summary>
    public bool isSelected;
    /// <summary>
    /// True while at least one player marker object is active.
    /// </summary>
    public bool HasAnyPlayer;

    /// <summary>
    /// Glow starts off on every enable, even if a player still holds the slot.
    /// </summary>
    private void OnEnable() {
        AnimGlow(false);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // Passes this slot's button and the input module that raised the hover event.
        LobbyMenu.OnHeroHighlight(GetComponent<EnchancedButton>(), eventData.currentInputModule);
    }

    /// <summary>
    /// Returns false and changes nothing while another player holds the slot. playerId must be a
    /// valid PlayerGraphics index; for example, 1 takes its colors from PlayerGraphics[1].
    /// </summary>
    public bool Select(int playerId, int input) {

        if (PlayerSelected >= 0) {
            return false;
        }

        PlayerSelected = playerId;
        isSelected = true;
        Frame.color = PlayerGraphics[playerId].FrameColor;
        NameField.color = PlayerGraphics[playerId].NameColor;
        VO.PlayDefault();
        AnimGlow(true);
        // isSelected must be set first, because this pushes its value to every name text.
        RefteshNamesSelected();
        RefreshSkinsOnSelect(PlayerGraphics[playerId].SkinColor);
        return true;
    }

    public void Unselect() {
        PlayerSelected = -1;
        isSelected = false;
        AnimGlow(false);
        RefteshNamesSelected();
        // Which name object comes back depends on isTutorialSkins from the last SetPlayerSkins
        // call.
        RefreshSkinsOnUnselect();
    }

    void RefteshNamesSelected() {
        for (var i = 0; i<PlayerGraphics.Length; ++i) {
            PlayerGraphics[i].playerControllerNameText?.SetSelected(isSelected);
        }
    }

    /// <summary>
    /// Reapplies the button state from the cached HasAnyPlayer without rescanning the markers.
    /// </summary>
    public void Refresh() {
        if(HasAnyPlayer) {
            Btn.ForceStateTransition(EnchancedButton.ForcedSelectionState.Highlighted);
        } else {
            Btn.ForceStateTransition(EnchancedButton.ForcedSelectionState.Normal);
        }
    }

    public void AddPlayerHighlight(int playerId) {
        PlayerGraphics[playerId].PlayerId.SetActive(true);
        // Adding a marker can only make the flag true, so no scan is needed here.
        HasAnyPlayer = true;
        
        Btn.ForceStateTransition(EnchancedButton.ForcedSelectionState.Highlighted);
        RefteshLeftBorders();
    }

    public void RemoveAllHighlights() {
        for (int i = 0; i < PlayerGraphics.Length; ++i) {
            PlayerGraphics[i].PlayerId.SetActive(false);
        }
        RefreshAfterPlayerHighlight();
        RefteshLeftBorders();
    }

    public void RemovePlayerHighlight(int playerId) {
        PlayerGraphics[playerId].PlayerId.SetActive(false);
        RefreshAfterPlayerHighlight();
        RefteshLeftBorders();
    }

    private void RefteshLeftBorders() {
    }

    /// <summary>
    /// Rescans rather than keeping a count. With players 0 and 2 highlighted, removing 0 still
    /// finds index 2 active and keeps the button Highlighted.
    /// </summary>
    void RefreshAfterPlayerHighlight() {
        HasAnyPlayer = false;
        for(int i = 0; i<PlayerGraphics.Length; ++i) {
            if(PlayerGraphics[i].PlayerId.activeSelf) {
                HasAnyPlayer = true;
                break;
            }
        }

        if(HasAnyPlayer) {
            Btn.ForceStateTransition(EnchancedButton.ForcedSelectionState.Highlighted);
        } else {
            Btn.ForceStateTransition(EnchancedButton.ForcedSelectionState.Normal);
        }
    }

    void AnimGlow(bool on) {
        // Sets the two animator bools as opposites, so exactly one of them is true.
        Anim.SetBool("NoGlow", !on);
        Anim.SetBool("Glow", on);
    }

    public void OnStateChanged(EnchancedButton _Btn, EnchancedButton.ForcedSelectionState state, bool Forced) {
    }

    /// <summary>
    /// Stays true until SetPlayerSkins runs, so an early Unselect shows the unknown-name object.
    /// </summary>
    private bool isTutorialSkins = true;

    [Tooltip("Config dla obiektów known")]
    [SerializeField] FrameImageConfig[] knownPlayerConfig = new FrameImageConfig[0];

    [Tooltip("Config dla obiektów unknown")]
    [SerializeField] FrameImageConfig[] unknownPlayerConfig = new FrameImageConfig[0];

    [Header("Japan")]
    [Tooltip("Config dla obiektów known")]
    [SerializeField] FrameImageConfig[] knownPlayerConfig_Japan = new FrameImageConfig[0];

    [Tooltip("Config dla obiektów unknown")]
    [SerializeField] FrameImageConfig[] unknownPlayerConfig_Japan = new FrameImageConfig[0];

    /// <summary>
    /// Always shows the frame, then applies only one set of frame configs: the unknown set for
    /// tutorial skins and the known set otherwise.
    /// </summary>
    public void SetPlayerSkins(PlayerName playerName) {
        isTutorialSkins = IsTutorialSkins(playerName);
        playerSkinsSelectionList.SetPlayerSkins(playerName);
        MassUtils.SetActive(Frame.gameObject, true);
        if(isTutorialSkins) {
            for (int i = 0; i < unknownPlayerConfig.Length; ++i) {
                unknownPlayerConfig[i].SetConfig();
            }
        } else{
            for (int i = 0; i < knownPlayerConfig.Length; ++i) {
                knownPlayerConfig[i].SetConfig();
            }
        }
    }

    public void RefreshSkinsOnSkinChange(int skinId) {
        playerSkinsSelectionList.RefreshSkinsOnSkinChange(skinId);
    }

    public void RefreshSkinsOnSelect(Color color) {

        playerSkinsSelectionList.RefreshSkinsOnSelect(color);

        // While a slot is claimed, both name objects are hidden and only the costume prompt shows.
        MassUtils.SetActive(playerNameGameObject, false);
        MassUtils.SetActive(unknownPlayerNameGameObject, false);
        MassUtils.SetActive(selectCostumeGameObject, true);
    }

    public void RefreshSkinsOnUnselect() {

        playerSkinsSelectionList.RefreshSkinsOnUnselect();

        MassUtils.SetActive(playerNameGameObject, !isTutorialSkins);
        MassUtils.SetActive(unknownPlayerNameGameObject, isTutorialSkins);
        MassUtils.SetActive(selectCostumeGameObject, false);
    } 

    [System.Serializable]
    public class FrameImageConfig {
        public Image image;
        public Sprite sprite;
        public Color color;

        public void SetConfig() {
            image.sprite = sprite;
            image.color = color;

            // The image stays enabled only if it has a sprite or a visible color. A null sprite
            // with alpha 0 disables it; a null sprite with alpha 0.5 leaves a plain tinted
            // rectangle.
            bool enable = sprite != null || color.a > 0f;
            if(image.enabled != enable) {
                image.enabled = enable;
            }
        }
    }

}
