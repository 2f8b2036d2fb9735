/*
 * Chooses how an action is synchronized over the network. There are four distinct values: 0, 10,
 * 15 and 20. Polish tooltips describe each one for the Unity inspector.
 */
namespace SolvaVo.FreeBlades
{
	public enum SynchronizationType
	{
		[UnityEngine.TooltipAttribute("brak synchronizacji")]
		None = 0,

		[UnityEngine.TooltipAttribute("synchronizacja z serwera do klientów")]
		FromServerOnly = 10,

		[UnityEngine.TooltipAttribute("synchronizacja z serwera do klientów, do użycia jako skippable cutscenka")]
		FromServerOnlySkippable = 15,

		[UnityEngine.TooltipAttribute("synchronizacja z local playera do wszystkich (na serwer i do klientów)")]
		FromLocalPlayer = 20,

		// Other names callers use for the same four behaviours.
		Offline = None, OfflineOnly = None, Local = None, local = None, LOCAL = None, LocalClient = None,
		/// <summary>
		/// Each alias shares its base value. A switch can therefore hold at most four distinct
		/// cases, and two aliases of one value as case labels will not compile. ToString on an
		/// aliased value may return any name that has that value. FromServerOnlySkippable has no
		/// alias.
		/// </summary>
		LocalExecution = None, IgnoreSynchronization = None, CustomCode = None, SYNC = None,
		Server = FromServerOnly, server = FromServerOnly, FromServer = FromServerOnly, RPC = FromServerOnly,
		FromServerAndClient = FromServerOnly, AllClients = FromServerOnly, AllPlayers = FromServerOnly, AllAuthoritiesOnly = FromServerOnly,
		Online = FromLocalPlayer, All = FromLocalPlayer, STANDARD = FromLocalPlayer, FromClientOnly = FromLocalPlayer,
		FromPlayerToAll = FromLocalPlayer, CommandToServer = FromLocalPlayer, ToServerAndClients = FromLocalPlayer,
		TargetServerAndClients = FromLocalPlayer, ServerClientSunchronization = FromLocalPlayer, Synchronized = FromLocalPlayer, Owner = FromLocalPlayer
	}
}
