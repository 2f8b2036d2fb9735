/*
 * Host menu for changing the party's visibility type, disbanding it, or opening the kick menu.
 * Modify and leave each open a cancellable loading popup: its open callback starts the request,
 * and its cancel callback asks the party manager to abort. Leaving first asks for confirmation in
 * an OK/Cancel popup and uses the party's current type. The menu closes on Cancel input and
 * whenever the local player is not the server.
 */
using UnityEngine;
using EventSystems = UnityEngine.EventSystems;

using ProjectBrataDor.Utils;

using SolvaVo.Networking;
using SolvaVo.Networking.Internal;

namespace SolvaVo.FreeBlades
{
	public class ManagePartyMenu : StandardMenuView
    {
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

        public void ActionModifyPartyFriendsOnly()
        {
            if (!AllowUpdate())
                return;

            MenuSounds.PlaySound("MissionSelect");

            ModifyParty(MassPartyManager.PartyType.FRIENDS_ONLY);
        }

        public void ActionModifyPartyInviteOnly()
        {
            if (!AllowUpdate())
                return;

            MenuSounds.PlaySound("MissionSelect");

            ModifyParty(MassPartyManager.PartyType.INVITE_ONLY);
        }

        public void ActionModifyPartyPublic()
        {
            if (!AllowUpdate())
                return;

            MenuSounds.PlaySound("MissionSelect");

            ModifyParty(MassPartyManager.PartyType.PUBLIC);
        }

        public void ActionLeaveParty()
        {
            if (!AllowUpdate())
                return;

            MenuSounds.PlaySound("MissionSelect");

            // Uses the party type at the time of the press, not a type chosen in this menu.
            LeavePartyPopup(MassPartyManager.GetPartyType());
        }

        public void ActionKickPartyMember()
        {
            if (!AllowUpdate())
                return;

            MenuSounds.PlaySound("MissionSelect");
            // The kick menu asset loads asynchronously and is shown only when its prefab arrives.
            MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.KickPartyMemberMenuAsset, delegate (GameObject _menuPrefab) {
                MainMenuCanvas.ShowMenu(_menuPrefab);
            });
        }

        void ModifyParty(MassPartyManager.PartyType partyType)
        {
            MainMenuCanvas.StartLoadingPopupMenuCancel((PopupMenu popupMenu) => {
                MainMenuCanvas.StartLoading();
                StartModifyParty(partyType, popupMenu);
            }, MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_MANAGE_PARTY), MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_CONNECTING_PROGRESS), (PopupMenu popupMenu) => {
                MenuSounds.PlaySound("ButtonBack");
                MassPartyManager.CancelModifyParty();
            });
        }

        void StartModifyParty(MassPartyManager.PartyType partyType, PopupMenu popupMenu)
        {
            // The call returns whether the request started. A false result gets the same cleanup
            // as the callbacks, so the popup and the loading indicator don't stay up.
            bool success = MassPartyManager.ModifyParty(partyType, GameConfig.GetCrossplay(), () => {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
            }, (int errorCode) => {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
            });

            if (!success)
            {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
            }
        }

        void LeavePartyPopup(MassPartyManager.PartyType partyType)
        {
            MainMenuCanvas.StartPopupMenuOkCancel(MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_DISBAND_PARTY), MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_DISBAND_PARTY_POPUP), (PopupMenu popupMenu) => {

                popupMenu.CloseMenu();

                LeaveParty(partyType);
            }, (PopupMenu popupMenu) => {

                popupMenu.CloseMenu();

            }, null);
        }

        void LeaveParty(MassPartyManager.PartyType partyType)
        {
            MainMenuCanvas.StartLoadingPopupMenuCancel((PopupMenu popupMenu) => {
                MainMenuCanvas.StartLoading();
                StartLeaveParty(partyType, popupMenu);
            }, MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_DISBAND_PARTY), MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_CONNECTING_PROGRESS), (PopupMenu popupMenu) => {
                MenuSounds.PlaySound("ButtonBack");
                MassPartyManager.CancelLeaveParty();
            });
        }


        void StartLeaveParty(MassPartyManager.PartyType partyType, PopupMenu popupMenu)
        {
            bool success = MassPartyManager.LeaveParty(partyType, GameConfig.GetCrossplay(), () => {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
                // Only a successful leave hides this menu; after an error it stays open for
                // another try.
                MainMenuCanvas.HideMenu(this);
            }, (int errorCode) => {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
            });

            if (!success)
            {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
            }
        }
    }
}
