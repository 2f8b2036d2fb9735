/*
 * Plays the cutscenes of an array in turn, one per successful use, either wrapping round or
 * stopping at the last. The current index travels to the network only in full serialization as a
 * 32-bit value, and the network child hooks keep server and client flags.
 */
using SolvaVo.Networking;
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class SwitchUseCutscene : ExternalUseObject, INetworkChildBehaviour
	{
		public enum MoveType
		{
			LOOP,
			ONCE,
		}

		public CutsceneBase[] cutscene;

		/// <summary>
		/// Index of the cutscene last started; a negative value means none has started yet, and
		/// from -1 the first use plays index 0.
		/// </summary>
		public int activeMoveTarget;
		public MoveType moveType;

		private NetworkChild networkChild_;

        private bool initializedComponents;

		private bool netServer;
		private bool netClient;

		public override bool Use(ExternalActionUser externalActionUser)
		{
			if (!CanUse(externalActionUser))
			{
				return false;
			}

			int previousMoveTarget = activeMoveTarget;

			switch (moveType)
			{
				case MoveType.LOOP:
					// Wraps round: with three cutscenes, index 2 goes back to 0.
					activeMoveTarget = (activeMoveTarget + 1) % cutscene.Length;
					break;
				
				case MoveType.ONCE:
					activeMoveTarget += 1;
					break;
			}

			if (CutsceneBase.StartCutscene(cutscene[activeMoveTarget], externalActionUser.GetExternalGameObject()))
			{
				return true;
			}
			else
			{
				// The cutscene did not start, so the index is restored and the next use tries the
				// same step again.
				activeMoveTarget = previousMoveTarget;
				return false;
			}
		}

		public override bool CanUse(ExternalActionUser externalActionUser)
		{
			if (cutscene == null)
			{
				return false;
			}

			if (activeMoveTarget >= cutscene.Length)
			{
				return false;	
			}

			if (activeMoveTarget >= 0)
			{
				// Refuses while the current cutscene runs, and in ONCE mode also at the last
				// index, so three cutscenes allow exactly three uses starting from -1.
				switch (moveType)
				{
					case MoveType.LOOP:
						if (cutscene[activeMoveTarget].IsRunning())
						{
							return false;
						}
						break;	
					
					case MoveType.ONCE:
						if (activeMoveTarget >= cutscene.Length - 1)
						{
							return false;
						}

						if (cutscene[activeMoveTarget].IsRunning())
						{
							return false;
						}
						break;
				}
			}
			else
			{
				return cutscene.Length != 0;
			}

			return true;
		}

		/*------child network behaviour-------*/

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

		public void InitializeComponents()
		{
			if (networkChild_ == null)
			{
				networkChild_ = GetComponent<NetworkChild>();
			}

			initializedComponents = true;
		}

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

		public virtual bool IsChildDirty()
		{
			// The child is never dirty, so only full serialization carries the index.
			return false;
		}

		public virtual void ClearChildDirty()
		{
		}

		public virtual void SetChildDirty()
		{
		}

		public void OnChildSerializeAll(NetworkWriter writer)
		{
			writer.WriteInt32(activeMoveTarget);
		}

		public void OnChildSerializeDelta(NetworkWriter writer)
		{
		}

		public void OnChildDeserializeAll(NetworkReader reader)
		{
			activeMoveTarget = reader.ReadInt32();
		}

		public void OnChildDeserializeDelta(NetworkReader reader)
		{
		}
	}

}
