/*
 * Shows one local party member's lobby label: it swaps between the selected and unselected object
 * groups, binds the input key images to the member's controller, shows a platform name only for
 * members on another platform, and sets the player's display name. RefreshData rebuilds all of
 * this from the local party each time it runs. It runs on enable, on SetSelected, and on every
 * party update while the component is enabled, because the update callback is registered in
 * OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using TMPro;
using BrataDor.InputControl;
using SolvaVo.Networking;
using SolvaVo.FreeBlades.UI;

namespace SolvaVo.FreeBlades
{
  public class PlayerControllerNameText : MonoBehaviour
  {
    [Tooltip("id gracza przyłączonego do gry (nie kontrollera tylko input) czyli dla party powinno być 0, 1, 2, 3 jak przyłączeni")]
    public int playerId;

    [Tooltip("Inputy dla poszczególnych graczy osobne")]
    [SerializeField]
    private InputKeyImageBase[] inputKeys = new InputKeyImageBase[0];

    [Tooltip("Jakie obiekty mają być enablowane jak postać wybrana")]
    [SerializeField]
    private GameObject[] selectedGameObjects = new GameObject[0];

    [Tooltip("Jakie obiekty mają być enablowane jak postać nie jest wybrana")]
    [SerializeField]
    private GameObject[] unselectedGameObjects = new GameObject[0];

    [Tooltip("tekst dla nazwy platformy (pokazywany tylko jak jest inna niż aktualna)")]
    public TextMeshProWithOutline platformNameText;

    [Tooltip("nazwa gracza dla danej platformy do wyświetlenia")]
    public TextMeshProWithOutline playerNameText;

    private bool selected;

    void OnEnable()
    {
      // Refreshing before registering makes the view current even if no party update ever arrives.
      RefreshData();
      AddListeners();
    }

    void OnDisable()
    {
      RemoveListeners();
    }

    void AddListeners()
    {
      Party.RegisterUpdateAction(PartyUpdateAction);
    }

    void RemoveListeners()
    {
      Party.UnregisterUpdateAction(PartyUpdateAction);
    }

    private void PartyUpdateAction(Party party)
    {
      RefreshData();
    }

    public void SetSelected(bool selected)
    {
      this.selected = selected;

      RefreshData();
    }

    public void RefreshData()
    {
      var party = MassPartyManager.GetLocalParty();
      // playerId indexes party.members directly, so it must be a valid slot in the local party.
      var partyMember = party.members[playerId];

      var currentPlatformType = UserData.GetCurrentPlatformType();
      var otherPlatform = partyMember.platformType != currentPlatformType;

      if (selected)
      {
        for (int i = 0, icount = unselectedGameObjects.Length; i < icount; i++)
          MassUtils.SetActive(unselectedGameObjects[i], false);

        for (int i = 0, icount = selectedGameObjects.Length; i < icount; i++)
          MassUtils.SetActive(selectedGameObjects[i], true);
      }
      else
      {
        for (int i = 0, icount = selectedGameObjects.Length; i < icount; i++)
          MassUtils.SetActive(selectedGameObjects[i], false);

        for (int i = 0, icount = unselectedGameObjects.Length; i < icount; i++)
          MassUtils.SetActive(unselectedGameObjects[i], true);

        // Only the unselected branch pushes the member's controller id to the key images, so while
        // selected they keep their last binding.
        var controllerId = partyMember.controllerId;
        for (int i = 0, icount = inputKeys.Length; i < icount; i++)
          inputKeys[i].SetPlayerNumber(controllerId);
      }

      // The platform label appears only when the member's platform differs from this user's: a
      // member on another platform shows its platform string, and a member on the same one hides
      // the label.
      if (otherPlatform)
      {
        MassUtils.SetActive(platformNameText.text.gameObject, true);

        string platformStr = UserData.GetPlatformTypeString(partyMember.platformType);

        platformNameText.SetText(platformStr);
      }
      else
        MassUtils.SetActive(platformNameText.text.gameObject, false);

      playerNameText.SetText(party.GetPlatformDisplayName(playerId));
    }
  }
}
