/*
 * Lets the player pick a party visibility and create a party. Each of the three public create
 * actions plays a sound and passes its party type to CreateParty. CreateParty opens a cancellable
 * loading popup: its open callback starts the network request, and its cancel callback asks the
 * party manager to abort. On success the menu hides and the player enters the multiplayer area. On
 * failure the player leaves that area and an error popup is shown, while this menu stays open.
 */
using UnityEngine;
using EventSystems = UnityEngine.EventSystems;

using ProjectBrataDor.Utils;

using SolvaVo.Networking;
using SolvaVo.Networking.Internal;

namespace SolvaVo.FreeBlades
{
	public class CreatePartyMenu : StandardMenuView
    {
	    void Update()
	    {
			// Every entry point returns early when AllowUpdate is false, so input and button
			// presses are ignored while the menu isn't allowed to update.
			if (!AllowUpdate())
			    return;

		    if (EventSystems.InputModuleManager.ButtonPressed("Cancel"))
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

        public void CreatePartyFriendsOnly()
        {
            if (!AllowUpdate())
                return;

            MenuSounds.PlaySound("MissionSelect");

            CreateParty(MassPartyManager.PartyType.FRIENDS_ONLY);
        }

        public void CreatePartyInviteOnly()
        {
            if (!AllowUpdate())
                return;

            MenuSounds.PlaySound("MissionSelect");

            CreateParty(MassPartyManager.PartyType.INVITE_ONLY);
        }

        public void CreatePartyPublic()
        {
            if (!AllowUpdate())
                return;

            MenuSounds.PlaySound("MissionSelect");

            CreateParty(MassPartyManager.PartyType.PUBLIC);
        }

        
        /// <summary>
        /// The first callback gets the popup it opened, so StartCreateParty can close that same
        /// popup when the request ends. The last callback runs only if the player cancels, and it
        /// asks the party manager to abort the creation.
        /// </summary>
        void CreateParty(MassPartyManager.PartyType partyType)
        {
            MainMenuCanvas.StartLoadingPopupMenuCancel((PopupMenu popupMenu)=>{
                MainMenuCanvas.StartLoading();
                StartCreateParty(partyType, popupMenu);
            }, MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_CREATE_PARTY), MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_CONNECTING_PROGRESS), (PopupMenu popupMenu) => {
                MenuSounds.PlaySound("ButtonBack");
                MassPartyManager.CancelCreateParty();
            });
        }

        void StartCreateParty(MassPartyManager.PartyType partyType, PopupMenu popupMenu)
        {
            // The crossplay setting is read when the request starts, so the party uses the value
            // current at that moment.
            MassPartyManager.CreateParty(partyType, GameConfig.GetCrossplay(), ()=> {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
                MainMenuCanvas.HideMenu(this);
                OnlineNetworkManager.EnterMultiplayerArea();
            }, (int errorCode)=> {
                // The failure path leaves the multiplayer area before the error popup opens, and
                // it doesn't hide this menu, so the player can try another party type.
                OnlineNetworkManager.ExitMultiplayerArea();
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
                MainMenuCanvas.ShowErrorPopup(MainMenuCanvas.ErrorPopupType.CreateParty, errorCode,
                                              MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_CREATE_PARTY),
                                              (PopupMenu errorPopupMenu) => {
                    MenuSounds.PlaySound("ButtonBack");

                    errorPopupMenu.CloseMenu();
                });

            });
        }
    }
}
