/*
 * Networked behaviour that holds a player's lobby or game state and an id string. Start marks its
 * object DontDestroyOnLoad so it survives scene loads.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.Networking
{
	public class NetworkPlayerManager : NetworkBehaviour
	{
		// Mirror ------------------------------------------------------------

		public enum State
		{
			None = 0,
			Lobby,
			Game,
		}

		public State state_ = State.None;

		// unique id
		public string id_;

		// ---------------------------------------------------------------------------------

		private void Start()
		{
			DontDestroyOnLoad(this.gameObject);
		}
	}
}
