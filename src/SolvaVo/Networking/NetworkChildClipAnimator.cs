/*
 * Keeps a ClipAnimator in step through a NetworkChild by sending only the current clip index and
 * its speed. OnChildDeserializeAll replays the clip only when the received index differs from the
 * local one. The components are looked up lazily on first property access, as in the other child
 * behaviours. The start callbacks set flags that IsOffline reads. The delta methods write and read
 * nothing, so this state travels only in full serialization.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

namespace SolvaVo.Networking
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(NetworkChild))]
	[RequireComponent(typeof(ClipAnimator))]
	public class NetworkChildClipAnimator : MonoBehaviour, INetworkChildBehaviour
	{
		// Properties ---------------------------------------------------------
		private NetworkChild networkChild_ = null; // Unity component; automatycznie uzupełniany
		private ClipAnimator clipAnimator_ = null; // Unity component; automatycznie uzupełniany

		/// <summary>
		/// Set by InitializeComponents so the getters look the components up only once.
		/// </summary>
		private bool initializedComponents = false;

		// Getters & Setters --------------------------------------------------

		public NetworkChild NetworkChild
		{
			get
			{
				if (!initializedComponents)
				{
					InitializeComponents();
				}

				return networkChild_;
			}
		}

		public ClipAnimator ClipAnimator
		{
			get
			{
				if (!initializedComponents)
				{
					InitializeComponents();
				}

				return clipAnimator_;
			}
		}

		// INetworkChildBehaviour implementation -----------------------------------

		public void InitializeComponents()
		{
			if (networkChild_ == null)
			{
				networkChild_ = GetComponent<NetworkChild>();
			}

			if (clipAnimator_ == null)
			{
				clipAnimator_ = GetComponent<ClipAnimator>();
			}

			initializedComponents = true;
		}

		// Client / server events -------------------------------------------------

		private bool netServer = false;
		private bool netClient = false;

		public bool IsOffline()
		{
			return !netServer && !netClient;
		}

		public void OnChildNetworkDestroy()
		{
			netServer = false;
			netClient = false;
		}

		public void OnChildStartServer()
		{
			netServer = true;
		}

		public void OnChildStartClient()
		{
			netClient = true;
		}

		public void OnChildStartLocalPlayer()
		{
		}

		public void OnChildStartAuthority()
		{
		}

		public void OnChildStopAuthority()
		{
		}

		// Dirty bits -------------------------------------------------------------

		public virtual bool IsChildDirty()
		{
			return false;
		}

		public virtual void ClearChildDirty()
		{
		}

		public virtual void SetChildDirty()
		{
			if (netServer)
			{
			}
		}

		// Synchronization -----------------------------------------------

		public void OnChildSerializeAll(Mirror.NetworkWriter writer)
		{
			// serialize animator on server
			var a = ClipAnimator;

			// Clip index first, then speed; OnChildDeserializeAll reads them in the same order.
			writer.WriteInt32(a.GetCurrentClip());
			writer.WriteSingle(a.GetCurrentClipSpeed());
		}

		public void OnChildDeserializeAll(Mirror.NetworkReader reader)
		{
			// deserialize animator on client
			var a = ClipAnimator;

			int currentClip = reader.ReadInt32();
			float currentClipSpeed = reader.ReadSingle();

			// A negative index is taken as no clip: both values are still consumed from the
			// reader, but nothing plays.
			if (currentClip >= 0)
			{
				// Only a change of clip restarts playback, so a new speed on the same clip is not
				// applied. Example: with clip 2 playing locally, receiving (2, 0.5) changes
				// nothing, while receiving (3, 0.5) calls Play(3, 0.5).
				if (currentClip != a.GetCurrentClip())
				{
					a.Play(currentClip, currentClipSpeed);
				}
			}
		}

		// Delta

		public void OnChildSerializeDelta(Mirror.NetworkWriter writer)
		{
		}

		public void OnChildDeserializeDelta(Mirror.NetworkReader reader)
		{
		}
	}
}
