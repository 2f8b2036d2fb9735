/*
 * Each LateUpdate asks MassPartyManager whether the game is running as server, client or neither,
 * and stores the answer. Only in the server case does it pull current values into
 * networkSynchronizationObject through that object's UpdateData. In the client and offline cases
 * the frame does nothing here. SendServerData sends only when the synchronization object reports
 * itself dirty.
 */
using UnityEngine;
using SolvaVo;
using HutongGames.PlayMaker;

namespace SolvaVo.Networking
{
	[RequireComponent(typeof(PlayMakerFSM))]
	[RequireComponent(typeof(NetworkChild))]
	public class NetworkFsm : MonoBehaviour
	{
		// Properties ---------------------------------------------------------

		private NetworkChild networkChild_ = null; // Unity component; automatycznie uzupełniany
		private PlayMakerFSM PlayMakerFSM_ = null; // Unity component; automatycznie uzupełniany

		[Tooltip("fsm sync object")]
		public SynchronizationObject networkSynchronizationObject = new SynchronizationObject();

		// Getters & Setters --------------------------------------------------

		private NetworkChild NetworkChild
		{
			get
			{
				if (networkChild_ == null)
				{
					networkChild_ = GetComponent<NetworkChild>();
				}

				return networkChild_;
			}
		}

		private PlayMakerFSM PlayMakerFSM
		{
			get
			{
				if (PlayMakerFSM_ == null)
				{
					PlayMakerFSM_ = GetComponent<PlayMakerFSM>();
				}

				return PlayMakerFSM_;
			}
		}

		public enum NetworkState
		{
			None = 0,
			Server,
			Client,
		}

		/// <summary>
		/// Rewritten every LateUpdate; None means neither server nor client.
		/// </summary>
		private NetworkState networkState = NetworkState.None;

		/// <summary>
		/// Returns the previous state so a caller can detect a change. The server is checked first,
		/// so a process that reports both server and client resolves to Server.
		/// </summary>
		private NetworkState SetNetworkState()
		{
			var oldNetworkState = this.networkState;

			if (MassPartyManager.IsServer())
			{
				this.networkState = NetworkState.Server;

				return oldNetworkState;
			}

			if (MassPartyManager.IsClient())
			{
				this.networkState = NetworkState.Client;

				return oldNetworkState;
			}

			this.networkState = NetworkState.None;

			return oldNetworkState;
		}

		// MonoBehaviour implementation ---------------------------------------

		private void	LateUpdate()
		{
			// Re-checked every frame, so the component follows a session starting or ending
			// without any extra callback.
			SetNetworkState();
			var networkState = this.networkState;

			switch(networkState)
			{
				case NetworkState.None: break;
				case NetworkState.Server:
				{
					UpdateData();
				}
				break;

				case NetworkState.Client: break;
			}
		}

		private void UpdateData()
		{
			networkSynchronizationObject.UpdateData();
		}

		private void SendServerData()
		{
			var serverSynchronizationObject = networkSynchronizationObject;

			// Only a dirty synchronization object leads to a delta send.
			if (serverSynchronizationObject.IsDirty())
			{
				SendServerDataDelta();
			}
		}

		private void SendServerDataAll()
		{
		}

		private void SendServerDataDelta()
		{
		}
	}
}
