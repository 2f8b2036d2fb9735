/*
 * Finds cutscene objects with the given tag, sorts them by distance from the owner, and starts the
 * nearest one that lies within a box around the owner, has an idle CutsceneBase and accepts
 * StartCutscene. FailedEvent means nothing could be started. Otherwise OnUpdate waits until the
 * cutscene finishes, stops it and sends FinishedEvent.
 */
using HutongGames.PlayMaker;
using Mirror;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("Znajduje najbliższą cutscene z podanym tagiem i próbuje ją odpalić")]
	public class FsmRunNearestCutsceneWithTag : FsmStateAction
	{
		[RequiredField]
		[Tooltip("odpala się po zakończeniu Cutscene")]
		public FsmEvent FinishedEvent;
		[RequiredField]
		[Tooltip("odpala się jak nie można znaleźć cutscenki")]
		public FsmEvent FailedEvent;
		[RequiredField]
		[Tooltip("tag cutscenek")]
		public FsmString tag;
		[RequiredField]
		[Tooltip("w jakim obszarze szukać")]
		public FsmVector3 area;

		private CutsceneBase CutsceneBase = null;

		public override void Reset()
		{
			CutsceneBase = null;
		}

		private void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		public override void OnEnter()
		{
			GameObject[] cutsceneGameObjects = GameObject.FindGameObjectsWithTag(tag.Value);

			Vector3 position = this.Owner.transform.position;
			// Sorting only matters with two or more objects; after it, the first candidate that
			// passes the checks below is the nearest one that qualifies.
			if (cutsceneGameObjects != null && cutsceneGameObjects.Length > 1)
			{
				System.Array.Sort(cutsceneGameObjects, new NearestGameObjectComparer(position));
			}

			bool ok = false;
			Vector3 val = area.Value;
			{
				Vector3 position2;
				for (int i = 0; i < cutsceneGameObjects.Length; i++)
				{
					position2 = cutsceneGameObjects[i].transform.position;
					// area holds per-axis half-extents: with the owner at (0,0,0) and area
					// (5,2,5), an object at (3,1,-4) passes and one at (3,3,0) fails on y.
					if (Mathf.Abs(position2.x - position.x) <= val.x &&
						Mathf.Abs(position2.y - position.y) <= val.y &&
						Mathf.Abs(position2.z - position.z) <= val.z)
					{
						CutsceneBase = cutsceneGameObjects[i].GetComponent<CutsceneBase>();
						if (CutsceneBase != null && !CutsceneBase.IsRunning() && CutsceneBase.StartCutscene(CutsceneBase, Fsm.GameObject))
						{
							ok = true;
							break;
						}
					}
				}
			}

			if (!ok)
			{
				CutsceneBase = null;
				StartFsm(FailedEvent);
				Finish();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if (CutsceneBase == null || CutsceneBase.IsFinished())
			{
				CutsceneBase.StopCutscene(CutsceneBase);
				StartFsm(FinishedEvent);
				Finish();
			}
		}

		public class NearestGameObjectComparer : IComparer<GameObject>
		{
			private Vector3 targetPosition;

			public NearestGameObjectComparer(Vector3 targetPosition)
			{
				this.targetPosition = targetPosition;
			}

			/// <summary>
			/// Compares squared distances, which skips the square root and keeps the same order as
			/// real distances; equal distances return 0.
			/// </summary>
			public int Compare(GameObject x, GameObject y)
			{
				float magnitudeX = (x.transform.position - targetPosition).sqrMagnitude;
				float magnitudeY = (y.transform.position - targetPosition).sqrMagnitude;

				if (magnitudeX > magnitudeY)
				{
					return 1;
				}
				else if (magnitudeX < magnitudeY)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}
	}
}
