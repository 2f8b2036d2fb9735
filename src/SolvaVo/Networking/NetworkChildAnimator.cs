/*
 * Keeps an Animator in step over the network as one of the behaviours driven by a NetworkChild.
 * OnChildSerializeAll writes, for each layer, a state hash, a normalized time and a layer weight,
 * then the value of each cached parameter. OnChildDeserializeAll reads the same fields in the same
 * order and applies them to the local Animator. Component references are looked up lazily on first
 * property access, and Awake builds the parameter list, so Awake must run before either full-sync
 * method. The server and client start callbacks only set flags that IsOffline reads, and the delta
 * methods write and read nothing.
 */
using UnityEngine;
using System.Linq;
using SolvaVo.FreeBlades;

namespace SolvaVo.Networking
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(NetworkChild))]
	[RequireComponent(typeof(Animator))]
	public class NetworkChildAnimator : MonoBehaviour, INetworkChildBehaviour
	{
		// Properties ---------------------------------------------------------
		private NetworkChild networkChild_ = null; // Unity component; automatycznie uzupełniany
		private Animator animator_ = null; // Unity component; automatycznie uzupełniany

		/// <summary>
		/// Set by InitializeComponents so the getters call GetComponent only on first access; the
		/// null checks inside keep already assigned references.
		/// </summary>
		private bool initializedComponents = false;

		/// <summary>
		/// Parameters not driven by curves, in controller order. This order fixes the wire layout,
		/// so both ends need the same controller; Trigger parameters stay in the array but are
		/// neither written nor read.
		/// </summary>
		private AnimatorControllerParameter[] parameters = default;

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

		public Animator Animator
		{
			get
			{
				if (!initializedComponents)
				{
					InitializeComponents();
				}

				return animator_;
			}
		}

		// INetworkChildBehaviour implementation -----------------------------------

		public void InitializeComponents()
		{
			if (networkChild_ == null)
			{
				networkChild_ = GetComponent<NetworkChild>();
			}

			if (animator_ == null)
			{
				animator_ = GetComponent<Animator>();
			}

			initializedComponents = true;
		}

		// MonoBehaviour implementation ---------------------------------------

		private void Awake()
		{
			var animator = Animator;
			// The Animator sets curve-controlled parameters itself from clip curves, so they are
			// left out. Both ends must apply the same filter or every later read shifts.
			parameters = animator.parameters.Where(par => !animator.IsParameterControlledByCurve(par.nameHash)).ToArray();
		}

		// Client / server events -------------------------------------------------

		private bool netServer = false;
		private bool netClient = false;

		/// <summary>
		/// True until a server or client start callback runs, and true again after
		/// OnChildNetworkDestroy clears both flags.
		/// </summary>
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
			// An inactive object writes nothing, and the reader skips only when its own object is
			// inactive. Activity must match on both ends for the stream to stay aligned.
			if (!gameObject.activeSelf)
			{
				return;
			}

			// serialize animator on server
			var a = Animator;

			for (var i = 0; i < a.layerCount; ++i)
			{
				// During a transition the destination state is sent, so the receiver goes straight
				// to where the sender is heading.
				if (a.IsInTransition(i))
				{
					// get destination state when in transition
					var st = a.GetNextAnimatorStateInfo(i);
					writer.WriteInt32(st.fullPathHash);
					writer.WriteSingle(st.normalizedTime);
				}
				else
				{
					// just get current state when not in transition
					var st = a.GetCurrentAnimatorStateInfo(i);
					writer.WriteInt32(st.fullPathHash);
					writer.WriteSingle(st.normalizedTime);
				}
				// Each layer therefore writes three values in this order: hash, time, weight.
				writer.WriteSingle(a.GetLayerWeight(i));
			}

			// Int, Float and Bool parameters are written; a Trigger parameter matches no branch
			// and is skipped here and when reading.
			for (int i = 0; i < parameters.Length; i++)
			{
				var par = parameters[i];

				if (par.type == AnimatorControllerParameterType.Int)
				{
					int val = a.GetInteger(par.nameHash);
					writer.WriteInt32(val);
				}
				else if (par.type == AnimatorControllerParameterType.Float)
				{
					float val = a.GetFloat(par.nameHash);
					writer.WriteSingle(val);
				}
				else if (par.type == AnimatorControllerParameterType.Bool)
				{
					bool val = a.GetBool(par.nameHash);
					writer.WriteBoolean(val);
				}
			}
		}

		public void OnChildDeserializeAll(Mirror.NetworkReader reader)
		{
			if (!gameObject.activeSelf)
			{
				return;
			}

			// deserialize animator on client
			var a = Animator;

			// The loop count comes from the local Animator, so it must have the same number of
			// layers as the writer.
			for (int i = 0; i < a.layerCount; ++i)
			{
				int stateHash = reader.ReadInt32();
				float normalizedTime = reader.ReadSingle();
				a.SetLayerWeight(i, reader.ReadSingle());

				// Play with the received normalized time jumps the layer straight into that state
				// with no blend.
				a.Play(stateHash, i, normalizedTime);
			}

			// Enablement is read once. Values are always read to keep the reader aligned, but they
			// are set only when the Animator is enabled.
			var animatorEnabled = a.enabled;

			for (int i = 0; i < parameters.Length; i++)
			{
				var par = parameters[i];

				if (par.type == AnimatorControllerParameterType.Int)
				{
					int val = reader.ReadInt32();

					if (animatorEnabled)
					{
						a.SetInteger(par.nameHash, val);
					}
				}
				else if (par.type == AnimatorControllerParameterType.Float)
				{
					float val = reader.ReadSingle();

					if (animatorEnabled)
					{
						a.SetFloat(par.nameHash, val);
					}
				}
				else if(par.type == AnimatorControllerParameterType.Bool)
				{
					bool val = reader.ReadBoolean();

					if (animatorEnabled)
					{
						a.SetBool(par.nameHash, val);
					}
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
