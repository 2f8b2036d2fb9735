/*
 * Lets the party host kick members. Each member slot has a serializable button that is shown only
 * when that slot has a controller and is labelled with the member's platform display name. The
 * buttons are filled from the local party on enable and refilled by a party update action
 * registered while the menu is enabled. The menu closes on Cancel and whenever the local player is
 * not the server, and choosing a slot sends a kick for that member index from the server.
 */
namespace SolvaVo.FreeBlades
{
    using ProjectBrataDor.Utils;
    using SolvaVo.Networking;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using EventSystems = UnityEngine.EventSystems;

    public class KickPartyMemberMenu : StandardMenuView
    {
        [System.Serializable]
        public class KickPlayerButton
        {
            public EnchancedButton button;
            public TMP_Text text;

            public void Update(Party party, int partyMemberNumber)
            {
                PartyMember partyMember = party.members[partyMemberNumber];
                MassUtils.SetActive(button.gameObject, !partyMember.IsControllerTypeNone());
                text.text = party.GetPlatformDisplayName(partyMemberNumber);
            }
        }

        public KickPlayerButton[] kickPlayerButtons;

        protected void OnEnable()
        {
            PartyUpdateAction(MassPartyManager.GetLocalParty());
            // Filling before registering shows the current party at once instead of waiting for
            // the next party update.
            Party.RegisterUpdateAction(PartyUpdateAction);
        }

        protected void OnDisable()
        {
            Party.UnregisterUpdateAction(PartyUpdateAction);
        }

        void PartyUpdateAction(Party party)
        {
            for(int i = 0, length = party.members.Length;i < length;i++)
            {
                kickPlayerButtons[i].Update(party, i);
            }

            // Runs after every slot is updated and resets the shared group through the first
            // button, whose group serves all slots.
            kickPlayerButtons[0].button.ButtonsGrp.Defaults();
        }

        void Update()
	    {
			if (!AllowUpdate())
			    return;

		    if (EventSystems.InputModuleManager.ButtonPressed("Cancel"))
		    {
				Back();
		    }

            if (!MassPartyManager.IsServer())
            {
                Back();
            }
        }

	    public void Back()
	    {
			if (!AllowUpdate())
				return;

			MenuSounds.PlaySound("ButtonBack");
			MainMenuCanvas.HideMenu(this);
	    }

        public void ActionKickPartyMember(int partyMember)
        {
            if (!AllowUpdate())
                return;

            MenuSounds.PlaySound("MissionSelect");
            FreeBladesNetworkPlayer.KickPartyMember(SynchronizationType.FromServerOnly, partyMember);
        }
    }
}
