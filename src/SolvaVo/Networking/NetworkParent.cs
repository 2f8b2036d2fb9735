using UnityEngine;
using Mirror;

namespace SolvaVo.Networking
{
	/// <summary>
	/// Packs the state of up to 64 children per bit mask into this object's Mirror stream; larger
	/// arrays use several masks written back to back.
	/// </summary>
	[DisallowMultipleComponent]
	public class NetworkParent : NetworkBehaviour
	{
		// Properties ---------------------------------------------------------

		private const int DirtyBitsMax = 64;

		[Tooltip("Lista network childs; automatycznie uzupełniana; maksymalnie 64 (tyle bitów)")]
		public NetworkChild[] childs = new NetworkChild[0];


		// Getters & Setters --------------------------------------------------

		public NetworkChild GetNetworkChild(ushort id)
		{
			// An out-of-range or missing id returns null instead of throwing.
			if (childs == null || childs.Length <= id)
			{
				return null;
			}

			return childs[id];
		}

		// Mirror ------------------------------------------------------------

		public override void OnStopClient()
		{
			for (int i = 0, n = childs.Length; i < n; ++i)
			{
				childs[i]?.OnStopClient();
			}
		}

		public override void OnStartServer()
		{
			for (int i = 0, n = childs.Length; i < n; ++i)
			{
				childs[i]?.OnStartServer();
			}
		}

		public override void OnStartClient()
		{
			for (int i = 0, n = childs.Length; i < n; ++i)
			{
				childs[i]?.OnStartClient();
			}
		}

		public override void OnStartLocalPlayer()
		{
			for (int i = 0, n = childs.Length; i < n; ++i)
			{
				childs[i]?.OnStartLocalPlayer();
			}
		}

		public override void OnStartAuthority()
		{
			for (int i = 0, n = childs.Length; i < n; ++i)
			{
				childs[i]?.OnStartAuthority();
			}
		}

		public override void OnStopAuthority()
		{
			for (int i = 0, n = childs.Length; i < n; ++i)
			{
				childs[i]?.OnStopAuthority();
			}
		}

		// Dirty bits -------------------------------------------------------------

		public void SetDirty()
		{
			// Any child change marks the single parent bit; the children's own IsDirty flags then
			// decide what goes into the delta.
			SetDirtyBit(1);
		}

		// Synchronization -----------------------------------------------

		public override bool OnSerialize(NetworkWriter writer, bool initialState)
		{
			if (initialState)
			{
				return OnSerializeAll(writer);
			}

			return OnSerializeDelta(writer);
		}

		/// <summary>
		/// Bit k of the result is child startIndex + k; e.g. startIndex 64 and dirty child 70 set
		/// bit 6.
		/// </summary>
		private ulong DirtyObjectBits(int startIndex)
		{
			ulong dirty = 0;

			for (int i = startIndex, n = Mathf.Min(startIndex + DirtyBitsMax, childs.Length); i < n; ++i)
			{
				NetworkChild behaviour = childs[i];

				if (behaviour && behaviour.IsDirty())
				{
					dirty |= 1UL << (i - startIndex);
				}
			}

			return dirty;
		}

		private ulong EnableObjectBits(int startIndex)
		{
			ulong enableBits = 0;

			for (int i = startIndex, n = Mathf.Min(startIndex + DirtyBitsMax, childs.Length); i < n; ++i)
			{
				NetworkChild behaviour = childs[i];

				// activeSelf is used for the enable mask, while ActivateObjectBits uses
				// activeInHierarchy, so a child can be enabled yet still carry no data.
				if (behaviour && behaviour.gameObject.activeSelf)
				{
					enableBits |= 1UL << (i - startIndex);
				}
			}

			return enableBits;
		}
		
		private ulong ActivateObjectBits(int startIndex)
		{
			ulong activeBits = 0;

			for (int i = startIndex, n = Mathf.Min(startIndex + DirtyBitsMax, childs.Length); i < n; ++i)
			{
				NetworkChild behaviour = childs[i];

				if (behaviour && behaviour.gameObject.activeInHierarchy)
				{
					activeBits |= 1UL << (i - startIndex);
				}
			}

			return activeBits;
		}

		public bool OnSerializeAll(NetworkWriter writer)
		{
			bool objectDirty = true;

			// calling OnSerialize on all behaviours
			int childsLength = childs.Length;

			// Always at least one mask group, even for zero children; e.g. 64 children give 2
			// groups, the second covering none.
			int count = 1 + childsLength / DirtyBitsMax;

			for (int n = 0; n < count; ++n)
			{
				// serialize all the dirty component netIds
				int beginIndex = n * DirtyBitsMax;

				writer.WriteUInt64(EnableObjectBits(beginIndex));
				writer.WriteUInt64(ActivateObjectBits(beginIndex));

				for (int i = beginIndex, l = Mathf.Min(beginIndex + DirtyBitsMax, childsLength); i < l; ++i)
				{
					// is the component dirty?
					// -> we need to be able to serialize ALL for initial spawn
					// -> we need to be able to serialize DELTA for the rest
					var behaviour = childs[i];

					// Must match the reader, which reads a payload only for children whose
					// activity bit is set.
					if (behaviour && behaviour.gameObject.activeInHierarchy)
					{
						// synclocation

						writer.WriteVector3(this.transform.localScale);
						// The parent's own transform is written once per active child, not the
						// child's transform.
						writer.WriteQuaternion(this.transform.localRotation);
						writer.WriteVector3(this.transform.localPosition);

						// Children that are themselves inactive write nothing here, which the
						// reader mirrors.
						behaviour.OnSerializeAll(writer);

						objectDirty = true;
					}
				}
			}

			// Always true, so the full state is always sent.
			return objectDirty;
		}

		public bool OnSerializeDelta(NetworkWriter writer)
		{
			bool objectDirty = false;

			// calling OnSerialize on all behaviours
			int childsLength = childs.Length;

			int count = 1 + childsLength / DirtyBitsMax;

			for (int n = 0; n < count; ++n)
			{
				// serialize all the dirty component netIds
				int beginIndex = n * DirtyBitsMax;

				writer.WriteUInt64(DirtyObjectBits(beginIndex));

				for (int i = beginIndex, l = Mathf.Min(beginIndex + DirtyBitsMax, childsLength); i < l; ++i)
				{
					// is the component dirty?
					// -> we need to be able to serialize ALL for initial spawn
					// -> we need to be able to serialize DELTA for the rest
					var behaviour = childs[i];

					if (behaviour && behaviour.IsDirty())
					{
						// serialize the delta
						behaviour.OnSerializeDelta(writer);

						objectDirty = true;
					}
				}
			}

			return objectDirty;
		}

		public override void OnDeserialize(NetworkReader reader, bool initialState)
		{
			if (initialState)
			{
				OnDeserializeAll(reader);
			}
			else
			{
				OnDeserializeDelta(reader);
			}
		}

		public void OnDeserializeAll(NetworkReader reader)
		{
			var childsLength = childs.Length;

			// deserialize all 
			int count = 1 + childsLength / DirtyBitsMax;

			for (int n = 0; n < count; ++n)
			{
				// read the beginning
				int beginIndex = n * DirtyBitsMax;

				// read it in the same order as we wrote it
				ulong enableBits = reader.ReadUInt64();
				ulong activeBits = reader.ReadUInt64();

				for (int i = beginIndex, l = Mathf.Min(beginIndex + DirtyBitsMax, childsLength); i < l; ++i)
				{
					NetworkChild behaviour = childs[i];

					if (behaviour)
					{
						// a child is dirty if the dirty mask has that child index set
						bool enableBit = ((enableBits & (1UL << (i - beginIndex))) != 0);
						// The activity bit, not local state, decides whether a payload follows, so
						// both sides stay aligned.
						bool activityBit = ((activeBits & (1UL << (i - beginIndex))) != 0);			

						// Enabling happens before the payload is read so the child's own
						// activeSelf check on this side matches the sender's.
						MassUtils.SetActive(behaviour.gameObject, enableBit);

						if (activityBit)
						{
							// synclocation

							var temp = reader.ReadVector3();
							// Assigned only on change to avoid touching the transform needlessly.
							if (temp != transform.localScale)
								transform.localScale = temp;

							var temp1 = reader.ReadQuaternion();
							if (temp1 != transform.localRotation)
								transform.localRotation = temp1;

							var temp2 = reader.ReadVector3();
							if (temp2 != transform.localPosition)
								transform.localPosition = temp2;

							behaviour.OnDeserializeAll(reader);
						}
					}
				}
			}
		}

		public void OnDeserializeDelta(NetworkReader reader)
		{
			var childsLength = childs.Length;

			// deserialize all 
			int count = 1 + childsLength / DirtyBitsMax;

			for (int n = 0; n < count; ++n)
			{
				// read the beginning
				int beginIndex = n * DirtyBitsMax;

				// read it in the same order as we wrote it
				ulong dirty = reader.ReadUInt64();

				// Null children are skipped without reading, so writer and reader must agree on
				// which slots are null.
				for (int i = beginIndex, l = Mathf.Min(beginIndex + DirtyBitsMax, childsLength); i < l; ++i)
				{
					NetworkChild behaviour = childs[i];

					if (behaviour)
					{
						// a child is dirty if the dirty mask has that child index set
						bool isDirty = ((dirty & (1UL << (i - beginIndex))) != 0);

						if (isDirty)
						{
							behaviour.OnDeserializeDelta( reader);
						}
					}
				}
			}
		}
	}
}
