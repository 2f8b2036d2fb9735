/*
 * Gives static access to the party state kept by the BasicNetworkManager singleton, and lets a
 * client sync its state from the server's target message. Every setter reaches the singleton
 * through a null-conditional call, so the setting is skipped when there is no singleton. The
 * current-state setters then call MassPartyManager.ChangePartyState in every case; the
 * target-state setters never do. SynchronizeServerTargetMessageData copies game mode, story level
 * and checkpoint data from the server's message, then sets both the current and the target state
 * to the message's state.
 */
using SolvaVo.Networking.Internal;
using Mirror;
using UnityEngine;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades{
    public class FreeBladesNetworkManager : MirrorNetworkManager{

        #region Events

	    /// <summary>
	    /// For the three listed types the object must exist and carry a NetworkChild component. Any
	    /// other type returns true, even for a null object; a destroyed object with FromLocalPlayer
	    /// gives false.
	    /// </summary>
	    public static bool CanBeSynchronized(GameObject gameObject, SynchronizationType synchronization){

		    switch (synchronization)
		    {
			    case SynchronizationType.FromServerOnly:
			    case SynchronizationType.FromServerOnlySkippable:
			    case SynchronizationType.FromLocalPlayer:

				    if(gameObject == null)
					    return false;

				    return gameObject.GetComponent<SolvaVo.Networking.NetworkChild>() != null;

			    default:
				    return true;
		    }
	    }

	    /// <summary>
	    /// Only a client that is not also the server gets past the two checks. A host, or a process
	    /// with no client role, returns at once.
	    /// </summary>
	    public static void SynchronizeServerTargetMessageData(){

		    if(IsServer()){
			    return;
		    }

		    if(!IsClient()){
			    return;
		    }

		    GameSynchronizationMessage currentMessage =	BasicNetworkManager.GetCurrentMessage();
		    GameSynchronizationMessage sMessage = BasicNetworkManager.GetServerTargetMessage();

		    // States 0 and 1 are not applied and fall through to the error log, which is the only
		    // place the current message is used.
		    if((sMessage.state != 0) && (sMessage.state != 1)){

			    // Mode, level and extra level are written before the states, so they are already
			    // set when SetCurrentStateNow calls MassPartyManager.
			    GameConfig.SetActiveGameMode(sMessage.activeGameMode);
			    StoryData.SetStoryLevel(sMessage.activeStoryLevel);
			    StoryData.SetStoryExtraLevel(sMessage.activeStoryExtraLevel, true);

			    // Checkpoint data is copied only when the server's game mode casts to 0.
			    if((int)sMessage.activeGameMode == 0){
				    StoryData.CopyCheckpointData(sMessage.activeStoryLevel, sMessage.activeCheckpointDataSave);
			    }


			    // Current and target are set to the same value, so the two match after a sync.
			    SetCurrentStateNow(sMessage.state);
			    SetTargetStateNow(sMessage.state);

			    return;
		    }

		    Debug.LogError("Invalid not equel states after sync serverTargetMessage.state: " + sMessage.state + " currentMessage.state: " + currentMessage.state);
	    }

	    #endregion Events

	    /// <summary>
	    /// Falls back to PartyStates.Invalid when no singleton exists.
	    /// </summary>
	    public static byte GetCurrentStateNow(){
		    return BasicNetworkManager.singleton != null ? BasicNetworkManager.singleton.GetCurrentState() : (byte)BasicNetworkManager.PartyStates.Invalid;
	    }

	    public static bool IsCurrentStateLobby(){
		    byte currentState = GetCurrentStateNow();
		    
		    // True for Invalid, MenuMap and MenuRooster. Because a missing singleton reads as
		    // Invalid, having no manager counts as lobby.
		    return (currentState == (byte)BasicNetworkManager.PartyStates.Invalid || currentState == (byte)BasicNetworkManager.PartyStates.MenuMap || currentState == (byte)BasicNetworkManager.PartyStates.MenuRooster);
	    }

	    public static void ResetCurrentOptionNow(){
		    BasicNetworkManager.singleton?.ResetCurrentOption();
	    }

	    public static void ResetTargetOptionNow(){
		    BasicNetworkManager.singleton?.ResetTargetOption();
	    }

	    /// <summary>
	    /// The ?. skips only the setter, so ChangePartyState still runs when the singleton is
	    /// missing.
	    /// </summary>
	    public static void SetCurrentStateNow(byte state){
		    BasicNetworkManager.singleton?.SetCurrentState(state);
		    MassPartyManager.ChangePartyState();
	    }

	    public static void SetTargetStateNow(byte state){
		    // Does not notify MassPartyManager; only the current-state setters do.
		    BasicNetworkManager.singleton?.SetTargetState(state, true);
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetCurrentStateInvalid(){
		    BasicNetworkManager.singleton?.SetCurrentState((byte)BasicNetworkManager.PartyStates.Invalid);
		    MassPartyManager.ChangePartyState();
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetTargetStateInvalid(){
		    // Unlike the other target setters, this one passes false as the second argument to
		    // SetTargetState.
		    BasicNetworkManager.singleton?.SetTargetState((byte)BasicNetworkManager.PartyStates.Invalid, false);
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetCurrentStateMenuMap(){
		    BasicNetworkManager.singleton?.SetCurrentState((byte)BasicNetworkManager.PartyStates.MenuMap);
		    MassPartyManager.ChangePartyState();
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetTargetStateMenuMap(){
		    BasicNetworkManager.singleton?.SetTargetState((byte)BasicNetworkManager.PartyStates.MenuMap, true);
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetCurrentStateMenuRooster(){
		    BasicNetworkManager.singleton?.SetCurrentState((byte)BasicNetworkManager.PartyStates.MenuRooster);
		    MassPartyManager.ChangePartyState();
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetTargetStateMenuRooster(){
		    BasicNetworkManager.singleton?.SetTargetState((byte)BasicNetworkManager.PartyStates.MenuRooster, true);
	    }
		
	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetCurrentStateGameLoadLevel(){
		    BasicNetworkManager.singleton?.SetCurrentState((byte)BasicNetworkManager.PartyStates.GameLoadLevel);
		    MassPartyManager.ChangePartyState();
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetTargetStateGameLoadLevel(){
		    BasicNetworkManager.singleton?.SetTargetState((byte)BasicNetworkManager.PartyStates.GameLoadLevel, true);
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetCurrentStateGameInProgress(){
		    BasicNetworkManager.singleton?.SetCurrentState((byte)BasicNetworkManager.PartyStates.GameInProgress);
		    MassPartyManager.ChangePartyState();
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetTargetStateGameInProgress(){
		    BasicNetworkManager.singleton?.SetTargetState((byte)BasicNetworkManager.PartyStates.GameInProgress, true);
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetCurrentStateMenuGameOver(){
		    BasicNetworkManager.singleton?.SetCurrentState((byte)BasicNetworkManager.PartyStates.MenuGameOver);
		    MassPartyManager.ChangePartyState();
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetTargetStateMenuGameOver(){
		    BasicNetworkManager.singleton?.SetTargetState((byte)BasicNetworkManager.PartyStates.MenuGameOver, true);
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetCurrentStateMenuSummary(){
		    BasicNetworkManager.singleton?.SetCurrentState((byte)BasicNetworkManager.PartyStates.MenuSummary);
		    MassPartyManager.ChangePartyState();
	    }

	    /// <summary>
	    /// No GameSynchronizationMessage
	    /// </summary>
	    public static void SetTargetStateMenuSummary(){
		    BasicNetworkManager.singleton?.SetTargetState((byte)BasicNetworkManager.PartyStates.MenuSummary, true);
	    }
	    
    }
}
