/*
 * Keeps a ParticleSystem's playing flag in step over the network. Full serialization writes one
 * boolean taken from isPlaying. Deserialization starts or stops the local system only when its own
 * flag differs. Components are looked up lazily as in the other child behaviours, and the start
 * callbacks only set flags for IsOffline. The delta methods carry no data.
 */
using UnityEngine;

namespace SolvaVo.Networking
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(NetworkChild))]
	[RequireComponent(typeof(ParticleSystem))]
	public class NetworkChildParticleSystem : MonoBehaviour, INetworkChildBehaviour
	{
		// Properties ---------------------------------------------------------
		private NetworkChild networkChild_ = null; // Unity component; automatycznie uzupełniany
		private ParticleSystem particleSystem_ = null; // Unity component; automatycznie uzupełniany

		/// <summary>
		/// Set by InitializeComponents so the getters call GetComponent only once.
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

		public ParticleSystem ParticleSystem
		{
			get
			{
				if (!initializedComponents)
				{
					InitializeComponents();
				}

				return particleSystem_;
			}
		}

		// INetworkChildBehaviour implementation -----------------------------------

		public void InitializeComponents()
		{
			if (networkChild_ == null)
			{
				networkChild_ = GetComponent<NetworkChild>();
			}

			if (particleSystem_ == null)
			{
				particleSystem_ = GetComponent<ParticleSystem>();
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
			var a = ParticleSystem;

			// Only the playing flag is sent; particle time, seed and settings are not.
			writer.WriteBoolean(a.isPlaying);
		}

		public void OnChildDeserializeAll(Mirror.NetworkReader reader)
		{
			var a = ParticleSystem;

			var isPlaying = reader.ReadBoolean();

			// Comparing first means a sync that repeats the current state does not call Play or
			// Stop again.
			if (isPlaying != a.isPlaying)
			{
				if ( isPlaying == true )
				{
					a.Play();
				}
				else
				{
					a.Stop();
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
