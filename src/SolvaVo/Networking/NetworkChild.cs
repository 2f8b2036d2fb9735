/*
 * Names a GameObject inside a Mirror-spawned object by its parent's netId plus a ushort id, and
 * relays lifecycle and sync calls to the INetworkChildBehaviour components on the same GameObject.
 * On the wire a reference is a uint netId, followed by the ushort id only when netId is nonzero.
 * NetworkReadNetworkChild resolves it by looking up NetworkIdentity.spawned and asking that
 * object's NetworkParent for the id. Full sync writes every behaviour in component order. Delta
 * sync writes a 64-bit dirty mask, then only the flagged behaviours, so both peers must hold the
 * same behaviours in the same order.
 */
using System;
using Mirror;
using UnityEngine;

namespace SolvaVo.Networking
{
	[DisallowMultipleComponent]
	public class NetworkChild : MonoBehaviour
	{
		[Tooltip("Automatycznie uzupełniane (jak auto true): najbliższy network parent w tym lub powyżej transformie")]
		public NetworkParent parent;

		[Tooltip("Czy automatycznie pobierać parenta, jak nie to trzeba ręcznie ustawić parenta")]
		public bool auto;

		[Tooltip("Automatycznie uzupełniane: id w parencie ")]
		public ushort id = ushort.MaxValue;
		
		[NonSerialized] [Tooltip("Lista network childs behaviours; automatycznie uzupełniana; maksymalnie 64 (tyle bitów)")]
		private INetworkChildBehaviour[] networkChildBehavioursCache = null;

		// ----
		public static uint NetId(NetworkChild networkChild)
		{
			// Zero stands for "no reference": a missing child or parent, or a parent not yet given
			// a netId, all give 0.
			return (networkChild == null || networkChild.parent == null ? 0 : networkChild.parent.netIdentity.netId);
		}
		
		public static ushort Id(NetworkChild networkChild)
		{
			// Only written or used after a nonzero netId, so the 0 returned for a null child never
			// reaches the stream.
			return (networkChild == null ? (ushort)0 : networkChild.id);
		}

		// Network Write
		public static bool IsNetworkWriteValid(GameObject value)
		{
			// Returns true only in the case where NetworkWrite would emit both netId and id, i.e.
			// a NetworkChild whose parent has a nonzero netId.
			if (value == null)
			{
				return false;
			}
			NetworkChild nc = value.GetComponent<NetworkChild>();
			if (nc != null)
			{ 
				if (NetId(nc) != 0)
				{ 
					return true;
				}
			}
			return false;
		}

		public static void NetworkWrite(NetworkWriter onSerializeWriter, GameObject value)
		{
			// A null object, a missing NetworkChild, or a zero netId each writes just the uint 0.
			// Example: netId 12 with id 3 writes 12 then 3.
			if (value == null)
			{
				onSerializeWriter.WriteUInt32(0);
			}
			else
			{
				NetworkChild nc = value.GetComponent<NetworkChild>();
				if (nc != null)
				{ 
					uint netId = NetId(nc);
					onSerializeWriter.WriteUInt32(netId);
					if (netId != 0)
					{ 
						ushort id = Id(nc);
						onSerializeWriter.WriteUInt16(id);
					}
				}
				else
				{
					onSerializeWriter.WriteUInt32(0);
				}
			}
		}
		
		public static void NetworkWrite(NetworkWriter onSerializeWriter, NetworkChild value)
		{
			// Uses the same format as the GameObject overload and must stay in step with
			// NetworkReadNetworkChild.
			if (value == null)
			{
				onSerializeWriter.WriteUInt32(0);
			}
			else
			{
				uint netId = NetId(value);
				onSerializeWriter.WriteUInt32(netId);
				if (netId != 0)
				{ 	
					ushort id = Id(value);
					onSerializeWriter.WriteUInt16(id);
				}
			}
		}

		// Network Read
		public static GameObject NetworkReadGameObject(NetworkReader onDeserializeReader)
		{
			// Each typed reader consumes one netId/id record. It returns null when the record does
			// not resolve, and GetComponent yields null when the resolved object lacks the type.
			NetworkChild networkChild = NetworkReadNetworkChild(onDeserializeReader);
			if (networkChild != null)
			{
				return networkChild.gameObject;
			}
			return null;
		}
		
		public static Transform NetworkReadTransform(NetworkReader onDeserializeReader)
		{
			NetworkChild networkChild = NetworkReadNetworkChild(onDeserializeReader);
			if (networkChild != null)
			{
				return networkChild.transform;
			}
			return null;
		}

		public static T NetworkReadComponent<T>(NetworkReader onDeserializeReader) where T : Component
		{
			NetworkChild networkChild = NetworkReadNetworkChild(onDeserializeReader);
			if (networkChild != null)
			{
				return networkChild.GetComponent<T>();
			}
			return (T)null;
		}

		public static SolvaVo.FreeBlades.IBuffTarget NetworkReadIBuffTarget(NetworkReader onDeserializeReader)
		{
			NetworkChild networkChild = NetworkReadNetworkChild(onDeserializeReader);
			if (networkChild != null)
			{
				return networkChild.GetComponent<SolvaVo.FreeBlades.IBuffTarget>();
			}
			return null;
		}
		
		public static SolvaVo.FreeBlades.IWeaponHitboxOwner NetworkReadIWeaponHitboxOwner(NetworkReader onDeserializeReader)
		{
			NetworkChild networkChild = NetworkReadNetworkChild(onDeserializeReader);
			if (networkChild != null)
			{
				return networkChild.GetComponent<SolvaVo.FreeBlades.IWeaponHitboxOwner>();
			}
			return null;
		}
		
		public static SolvaVo.FreeBlades.IAiming NetworkReadIAiming(NetworkReader onDeserializeReader)
		{
			NetworkChild networkChild = NetworkReadNetworkChild(onDeserializeReader);
			if (networkChild != null)
			{
				return networkChild.GetComponent<SolvaVo.FreeBlades.IAiming>();
			}
			return null;
		}
		
		public static SolvaVo.FreeBlades.ExternalActionUser NetworkReadExternalActionUser(NetworkReader onDeserializeReader)
		{
			NetworkChild networkChild = NetworkReadNetworkChild(onDeserializeReader);
			if (networkChild != null)
			{
				return networkChild.GetComponent<SolvaVo.FreeBlades.ExternalActionUser>();
			}
			return null;
		}

		public static SolvaVo.FreeBlades.IInitializer NetworkReadIInitializer(NetworkReader onDeserializeReader)
		{
			NetworkChild networkChild = NetworkReadNetworkChild(onDeserializeReader);
			if (networkChild != null)
			{
				return networkChild.GetComponent<SolvaVo.FreeBlades.IInitializer>();
			}
			return null;
		}
		
		public static NetworkChild NetworkReadNetworkChild(NetworkReader onDeserializeReader)
		{
			// A zero netId ends the record here, matching the writers, which omit the id in that
			// case.
			uint netId = onDeserializeReader.ReadUInt32();
			if (netId == 0)
				return null;

			// The id is consumed before the lookup, so the reader stays aligned even when
			// resolution fails.
			ushort id = onDeserializeReader.ReadUInt16();

			if (TryGetValue(netId, id, out NetworkChild networkChild))
			{
				return networkChild;
			}
			return null;
		}
		
		// ----

		public static bool CanUnspawn(NetworkChild networkChild)
		{
			// True only when the child sits on the same GameObject as its parent.
			if (networkChild == null || networkChild.parent == null)
			{
				return false;
			}
			return networkChild.gameObject == networkChild.parent.gameObject;
		}
		
		public static bool CanDestroyOnClient(NetworkChild networkChild)
		{
			// With no parent there is no network ownership to respect, so destruction on the
			// client is allowed.
			if (networkChild == null || networkChild.parent == null)
			{
				return true;
			}
			return networkChild.parent.netId == 0; // Return false, jeżeli ma netId tzn, że został insnatowany na serwerze.
		}

		private static bool TryGetValue(uint netId, ushort id, out NetworkChild networkChild)
		{
			// Resolves in three steps: spawned identity by netId, then its NetworkParent, then
			// that parent's child by id. Any missing step returns false with networkChild null,
			// except that a falsy child from GetNetworkChild is left in the out value.
			if (NetworkIdentity.spawned.TryGetValue(netId, out var networkIdentity))
			{
				// An entry in the spawned table is checked for null before GetComponent is called
				// on it.
				if (networkIdentity == null)
				{
					networkChild = null;
					return false;
				}
				NetworkParent np = networkIdentity.GetComponent<NetworkParent>();
				if (np == null)
				{
					networkChild = null;
					return false;
				}
				networkChild = np.GetNetworkChild(id);
				// Unity's bool conversion also rejects a destroyed child.
				if (networkChild)
				{
					return true;
				}
				return false;
			}
			networkChild = null;
			return false;
		}

		public INetworkChildBehaviour[] NetworkChildBehaviours
		{
			get
			{
				// The array is built once with GetComponents and reused, so its order is fixed for
				// the life of this component.
				INetworkChildBehaviour[] result = networkChildBehavioursCache;
				if ( result != null )
				{
					return result;
				}
				result = GetComponents<INetworkChildBehaviour>();
				networkChildBehavioursCache = result;
				return result;
			}
		}

		/// <summary>
		/// NetworkChild is a MonoBehaviour, not a NetworkBehaviour, so Mirror does not call these
		/// lifecycle methods itself. They run only when other code calls them, and each forwards to
		/// every behaviour in cached order.
		/// </summary>
		public void OnStopClient()
		{
			INetworkChildBehaviour[] components = NetworkChildBehaviours;
			for (int i = 0, imax = components.Length; i < imax; i++)
			{
				components[i]?.OnChildNetworkDestroy();
			}
		}
		
		public virtual void OnStartServer()
		{
			INetworkChildBehaviour[] components = NetworkChildBehaviours;
			for (int i = 0, imax = components.Length; i < imax; i++)
			{
				components[i]?.OnChildStartServer();
			}
		}
		
		public virtual void OnStartClient() 
		{
			INetworkChildBehaviour[] components = NetworkChildBehaviours;
			for (int i = 0, imax = components.Length; i < imax; i++)
			{
				components[i]?.OnChildStartClient();
			}
		}

		public virtual void OnStartLocalPlayer()
		{
			INetworkChildBehaviour[] components = NetworkChildBehaviours;
			for (int i = 0, imax = components.Length; i < imax; i++)
			{
				components[i]?.OnChildStartLocalPlayer();
			}
		}

		public virtual void OnStartAuthority()
		{
			INetworkChildBehaviour[] components = NetworkChildBehaviours;
			for (int i = 0, imax = components.Length; i < imax; i++)
			{
				components[i]?.OnChildStartAuthority();
			}
		}
		
		public virtual void OnStopAuthority()
		{
			INetworkChildBehaviour[] components = NetworkChildBehaviours;
			for (int i = 0, imax = components.Length; i < imax; i++)
			{
				components[i]?.OnChildStopAuthority();
			}
		}

		private ulong GetDirtyMask(INetworkChildBehaviour[] components)
		{
			// Bit i marks behaviour i as dirty. Example: behaviours [clean, dirty, dirty] give
			// mask 0b110 = 6.
			ulong mask = 0; ulong nthBit = 1;
			for (int i = 0; i < components.Length; ++i)
			{
				if (components[i].IsChildDirty())
				{
					mask |= nthBit;
				}
				nthBit <<= 1;
			}
			return mask;
		}

		/// <summary>
		/// Returns true as soon as one non-null behaviour reports dirty.
		/// </summary>
		public bool IsDirty()
		{
			// check components' dirty flags
			foreach (INetworkChildBehaviour component in NetworkChildBehaviours)
			{
				if (component != null && component.IsChildDirty())
				{
					// this component was dirty, let's return true
					return true;
				}
			}
			return false;
		}

		public void SetParentDirty()
		{
			// Requires parent to be set; it is not null-checked here.
			parent.SetDirty();
		}

		// serialize all: called by server to send spawn message to client
		public bool OnSerializeAll(NetworkWriter writer)
		{
			// Writes no mask; the reader relies on the same behaviour count and order. Dirty flags
			// are cleared after writing, and the method returns true if any behaviour was written.
			INetworkChildBehaviour[] components = NetworkChildBehaviours;

			// Consider this content dirty if at least one behaviour is set - if its null, just ignore
			bool dirty = false;

			// serialize all components
			foreach (INetworkChildBehaviour component in components)
			{
				if (component != null)
				{
					component.OnChildSerializeAll(writer);
					component.ClearChildDirty();
					dirty = true;
				}
			}
			return dirty;
		}

		// serialize delta: called by server to send sync message to client
		public bool OnSerializeDelta(NetworkWriter writer)
		{
			INetworkChildBehaviour[] components = NetworkChildBehaviours;

			// With no behaviours, not even the mask is written, and OnDeserializeDelta returns
			// before reading one, so both sides stay aligned.
			if (components.Length == 0)
				return false;

			bool dirty = false;

			// write the mask to tell which component's data is in the payload
			writer.WriteUInt64(GetDirtyMask(components));

			// serialize dirty components
			foreach (INetworkChildBehaviour component in components)
			{
				// Payloads follow in index order for set bits only, which is the order
				// OnDeserializeDelta reads them.
				if (component != null && component.IsChildDirty())
				{
					component?.OnChildSerializeDelta(writer);
					// Clearing the flag after writing means the next delta carries only later
					// changes.
					component.ClearChildDirty();
					dirty = true;
				}
			}
			return dirty;
		}
		
		// deserialize all: called by client when receiving initial spawn message
		public void OnDeserializeAll(NetworkReader reader)
		{
			// deserialize all
			foreach (INetworkChildBehaviour component in NetworkChildBehaviours)
			{
				// Reads full state in the same order OnSerializeAll wrote it.
				component?.OnChildDeserializeAll(reader);
			}
		}

		// deserialize delta: called by client when syncing variables (not spawning)
		public void OnDeserializeDelta(NetworkReader reader)
		{
			INetworkChildBehaviour[] components = NetworkChildBehaviours;

			if (components.Length == 0)
				return;

			// Bit i selects behaviour i. Example: mask 6 reads behaviours 1 and 2 and skips
			// behaviour 0.
			ulong dirty = reader.ReadUInt64();
			// deserialize dirty components
			for (int i = 0; i < components.Length; i++)
			{
				INetworkChildBehaviour component = components[i];
				if ((dirty & (1UL << i)) != 0UL && component != null)
				{
					component.OnChildDeserializeDelta(reader);
				}
			}
		}
	}
}
