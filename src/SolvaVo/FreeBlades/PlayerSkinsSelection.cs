/*
 * One entry in the character skin picker. SetData fills eight visual variants with the skin's
 * sprites and unlock cost. Refresh then enables exactly one of them, chosen from three flags:
 * unlocked; active, set by OnSkinsActive and OnSkinsInactive; and selected, set by OnSkinChange
 * when the given id equals this entry's. A click only sends SetSkin to the lobby menu, and the
 * entry changes its own look only through OnSkinChange. The pointer handlers use the same
 * keyboard-and-mouse player check as the skin arrows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using TMPro;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
  public class PlayerSkinsSelection : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
  {
    GamePlayer.PlayerName playerName;
    int skinId;

    public Animator animator;

    [System.Serializable]
    public class SkinSelected
    {
      [Tooltip("root objektu")]
      public GameObject root;
      public Image avatar;

      [Tooltip("Color background for player selected")]
      public Image playerColor;

      /// <summary>
      /// This is virtual so SkinLocked can refresh its cost text whenever visibility is set.
      /// </summary>
      public virtual void SetActive(bool enable)
      {
        MassUtils.SetActive(root, enable);
      }
      public void SetAvatar(Sprite sprite)
      {
        avatar.sprite = sprite;
      }

      public void SetPlayerColor(Color color)
      {
        // playerColor is optional, and a variant without a background image ignores the color.
        if (playerColor != null)
        {
          playerColor.color = color;
        }
      }
    }

    [System.Serializable]
    public class SkinUnselected : SkinSelected
    {
      public GameObject foreground;
    }

    [System.Serializable]
    public class SkinLocked : SkinSelected
    {
      [Tooltip("Ile kosztuje unlock")]
      public TMP_Text costText;
      /// <summary>
      /// The stored cost is written to costText on every SetActive call, on enable and disable
      /// alike, so SetCost must run before the next Refresh to show.
      /// </summary>
      int cost;

      public void SetCost(int cost)
      {
        this.cost = cost;
      }

      public override void SetActive(bool enable)
      {
        base.SetActive(enable);
        costText.text = string.Format("{0}", cost);
      }
    }

    public SkinSelected activeSkinSelected;
    public SkinUnselected activeSkinUnselected;
    public SkinLocked activeSkinLockedSelected;
    [FormerlySerializedAs("activeSkinLocked")]
    public SkinLocked activeSkinLockedUnselected;

    public SkinSelected inactiveSkinSelected;
    public SkinUnselected inactiveSkinUnselected;
    public SkinLocked inactiveSkinLockedSelected;
    [FormerlySerializedAs("inactiveSkinLocked")]
    public SkinLocked inactiveSkinLockedUnselected;

    [Tooltip("Cutscenka dla wyboru aktualnego butona skina")]
    public CutsceneBase selectActiveSkinCutscene;

    [Tooltip("Cutscenka dla unselecta aktualnego butona skina")]
    public CutsceneBase unselectActiveSkinCutscene;

    public void Remove()
    {
      Destroy(this.gameObject);
    }

    /// <summary>
    /// Resets selected and active to false but does not call Refresh, so the shown variant stays as
    /// it was until OnSkinChange, OnSkinsActive or OnSkinsInactive runs.
    /// </summary>
    public void SetData(GamePlayer.PlayerName playerName, int skinId, bool unlocked, GameSkinConfig.Skin skin)
    {
      this.playerName = playerName;
      this.skinId = skinId;
      this.unlocked = unlocked;

      this.selected = false;
      this.active = false;

      int cost = skin.unlockCost;
      // Active and inactive variants take the same skin sprites, and both locked variants share
      // the locked avatar whether selected or not.
      var activeSelectedSprite = skin.chooseSkinAvatarSelected;
      var activeUnselectedSprite = skin.chooseSkinAvatarUnselected;
      var activeLockedSprite = skin.chooseSkinAvatarLocked;

      this.activeSkinSelected.SetAvatar(activeSelectedSprite);
      this.activeSkinUnselected.SetAvatar(activeUnselectedSprite);
      this.activeSkinLockedSelected.SetAvatar(activeLockedSprite);
      this.activeSkinLockedUnselected.SetAvatar(activeLockedSprite);

      var inactiveSelectedSprite = skin.chooseSkinAvatarSelected;
      var inactiveUnselectedSprite = skin.chooseSkinAvatarUnselected;
      var inactiveLockedSprite = skin.chooseSkinAvatarLocked;

      this.inactiveSkinSelected.SetAvatar(inactiveSelectedSprite);
      this.inactiveSkinUnselected.SetAvatar(inactiveUnselectedSprite);
      this.inactiveSkinLockedSelected.SetAvatar(inactiveLockedSprite);
      this.inactiveSkinLockedUnselected.SetAvatar(inactiveLockedSprite);

      this.activeSkinLockedSelected.SetCost(cost);
      this.activeSkinLockedUnselected.SetCost(cost);
      this.inactiveSkinLockedSelected.SetCost(cost);
      this.inactiveSkinLockedUnselected.SetCost(cost);
    }

    bool selected;
    bool active;
    bool unlocked;

    public void OnSkinChange(int skinId)
    {
      // Despite its name, this holds the previous selected value, which is compared after Refresh
      // to detect a flip.
      bool selectedChanged = selected;
      selected = this.skinId == skinId;

      Refresh();

      // Cutscenes play only when the selection flips on an active, unlocked entry, and the
      // opposite cutscene is stopped before the new one starts.
      if (selectedChanged != selected && this.active && this.unlocked)
      {
        if (selected)
        {
          CutsceneBase.StopCutscene(unselectActiveSkinCutscene);
          CutsceneBase.StartCutscene(selectActiveSkinCutscene, this.gameObject);
        }
        else
        {
          CutsceneBase.StopCutscene(selectActiveSkinCutscene);
          CutsceneBase.StartCutscene(unselectActiveSkinCutscene, this.gameObject);
        }
      }
    }

    public void OnSkinsActive(Color color)
    {
      active = true;
      // The color is applied before Refresh so the newly shown variant already has the player's
      // color.
      RefreshColor(color);
      Refresh();
    }

    public void OnSkinsInactive()
    {
      active = false;
      Refresh();
    }

    /// <summary>
    /// The three flags give eight cases and each variant matches exactly one; for example,
    /// unlocked, active and not selected enables only activeSkinUnselected.
    /// </summary>
    void Refresh()
    {
      activeSkinSelected.SetActive(unlocked && active && selected);
      activeSkinUnselected.SetActive(unlocked && active && !selected);
      activeSkinLockedSelected.SetActive(!unlocked && active && selected);
      activeSkinLockedUnselected.SetActive(!unlocked && active && !selected);

      inactiveSkinSelected.SetActive(unlocked && !active && selected);
      inactiveSkinUnselected.SetActive(unlocked && !active && !selected);
      inactiveSkinLockedSelected.SetActive(!unlocked && !active && selected);
      inactiveSkinLockedUnselected.SetActive(!unlocked && !active && !selected);
    }

    void RefreshColor(Color color)
    {
      activeSkinSelected.SetPlayerColor(color);
      activeSkinUnselected.SetPlayerColor(color);
      activeSkinLockedSelected.SetPlayerColor(color);
      activeSkinLockedUnselected.SetPlayerColor(color);

      inactiveSkinSelected.SetPlayerColor(color);
      inactiveSkinUnselected.SetPlayerColor(color);
      inactiveSkinLockedSelected.SetPlayerColor(color);
      inactiveSkinLockedUnselected.SetPlayerColor(color);
    }

    /// <summary>
    /// Same check as the skin arrows: only keyboard-and-mouse events from the selected lobby member
    /// playing this character pass.
    /// </summary>
    bool CorrectPlayer(BaseInputModule currentInputModule)
    {
      var party = MassPartyManager.GetLocalParty();

      if (currentInputModule is KeyboardAndMouseInputModule)
      {
        var memberId = party.GetLocalPartyMemberIdFromInput(BrataDor.InputControl.InputModuleType.KeyboardAndMouse);
        if (!NetworkMatchLobbyMenu.instance.IsPartyPlayerSelected(memberId))
        {
          return false;
        }

        if (party.members[memberId].playerName == playerName)
          return true;
      }

      return false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      // An inactive entry ignores clicks, so its skin can't be chosen until OnSkinsActive runs.
      if (!active) return;
      if (!CorrectPlayer(eventData.currentInputModule)) return;
      // This only requests the change; the entry's visuals update when OnSkinChange receives the
      // new id.
      NetworkMatchLobbyMenu.instance.SetSkin(playerName, skinId);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
      if (!active) return;
      if (!CorrectPlayer(eventData.currentInputModule)) return;
      animator.SetTrigger("Press");
    }
    public void OnPointerUp(PointerEventData eventData)
    {
      // Release and exit skip the active check, so the animator still leaves its press or
      // highlight state.
      if (!CorrectPlayer(eventData.currentInputModule)) return;
      animator.ResetTrigger("Press");
      animator.SetTrigger("Highlight");
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
      if (!active) return;
      if (!CorrectPlayer(eventData.currentInputModule)) return;
      animator.SetTrigger("Highlight");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
      if (!CorrectPlayer(eventData.currentInputModule)) return;

      animator.ResetTrigger("Highlight");
      animator.SetTrigger("Normal");
    }
  }
}
