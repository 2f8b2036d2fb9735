/*
 * An arrow button that asks the lobby menu for the next skin (when Next is set) or the previous
 * skin of one character, and drives press, highlight and normal animator triggers. Every pointer
 * event first passes CorrectPlayer, so only keyboard-and-mouse input from the party member playing
 * this character has any effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using TMPro;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
  public class PlayerSkinsArrow : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
  {
    public GamePlayer.PlayerName playerName;
    public bool Next;

    public Animator animator;
    bool active = true;

    /// <summary>
    /// Accepts only events from the keyboard-and-mouse module, and only when the member bound to
    /// that input is selected in the lobby and plays this arrow's character; anything else returns
    /// false.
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
      if (!active) return;
      if (!CorrectPlayer(eventData.currentInputModule)) return;

      if (Next)
        NetworkMatchLobbyMenu.instance.SetNextSkin(playerName);
      else
        NetworkMatchLobbyMenu.instance.SetPreviousSkin(playerName);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
      if (!active) return;
      if (!CorrectPlayer(eventData.currentInputModule)) return;
      animator.SetTrigger("Press");
    }
    public void OnPointerUp(PointerEventData eventData)
    {
      // There is no active check here, so release and exit still move the animator to highlight or
      // normal.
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
