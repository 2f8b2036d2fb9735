/*
 * Counts the enemies inside a box-shaped area around the AI controller and sends the event that
 * matches that count. With everyFrame off, OnEnter checks once and always finishes. With
 * everyFrame on, OnEnter and then OnUpdate keep checking each frame until a count comes up whose
 * event is assigned. That event is sent and the action finishes.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Wyszukuje ilość wrogów dla ataku w danym obszarze")]
	public class AiFindEnemyCountInArea : FsmStateAction
	{
		/// <summary>
		/// Cached in OnEnter and reused by OnUpdate, so OnUpdate depends on OnEnter having found
		/// the component.
		/// </summary>
		private SolvaVo.FreeBlades.AiController AiController;
		
		[Tooltip("Nie znaleziono żadnego przeciwnika.")]
		public FsmEvent FailEvent;
		[Tooltip("Znaleziono 1 przeciwnika")]
		public FsmEvent Enemy1Event;
		[Tooltip("Znaleziono 2 przeciwnika")]
		public FsmEvent Enemy2Event;
		[Tooltip("Znaleziono 3 przeciwnika")]
		public FsmEvent Enemy3Event;
		[Tooltip("Znaleziono 4 przeciwnika")]
		public FsmEvent Enemy4Event;

		[Tooltip("Obszar w którym szuka się przeciwnika.")]
		public FsmVector3 SearchArea;

		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;

		public override void Reset()
		{
			FailEvent = null;
			Enemy1Event = null;
			Enemy2Event = null;
			Enemy3Event = null;
			Enemy4Event = null;

			everyFrame = false;
		}

		public override void OnEnter()
		{
			AiController = Fsm.GameObject.GetComponent<AiController>();
			// Without a controller the action finishes at once, so OnUpdate never runs with a null
			// controller.
			if (AiController == null)
			{
				Fsm.Event(FailEvent);
				Finish();
			}
			else
			{
				int targetCount = GameManager.FindEnemyTargetCountInArea(AiController, SearchArea.Value);
				if (everyFrame)
				{
					// An unassigned event leaves the action unfinished, so OnUpdate keeps polling
					// until the count matches an assigned event.
					switch (targetCount)
					{
						case 1:
							if (Enemy1Event == null)
								break;
							
							Fsm.Event(Enemy1Event);
							Finish();
							
							break;
						case 2:
							if (Enemy2Event == null)
								break;
							
							Fsm.Event(Enemy2Event);
							Finish();
							
							break;
						case 3:
							if (Enemy3Event == null)
								break;
							
							Fsm.Event(Enemy3Event);
							Finish();
							
							break;
						case 4:
							if (Enemy4Event == null)
								break;
							
							Fsm.Event(Enemy4Event);
							Finish();
							
							break;
						// Zero and any count above four land here. For example, five enemies send
						// FailEvent, the same as none.
						default:
							if (FailEvent == null)
								break;
							
							Fsm.Event(FailEvent);
							Finish();
							
							break;
					}
				}
				else
				{
					// One-shot mode sends the matching event without checking whether it is
					// assigned.
					switch (targetCount)
					{
						case 1:
							Fsm.Event(Enemy1Event);
							break;
						case 2:
							Fsm.Event(Enemy2Event);
							break;
						case 3:
							Fsm.Event(Enemy3Event);
							break;
						case 4:
							Fsm.Event(Enemy4Event);
							break;
						default:
							Fsm.Event(FailEvent);
							break;
					}

					Finish();
				}
			}
		}

		/// <summary>
		/// Runs only in everyFrame mode, because every other path calls Finish in OnEnter. It
		/// repeats the same count-to-event mapping as OnEnter.
		/// </summary>
		public override void OnUpdate()
		{
			int targetCount = GameManager.FindEnemyTargetCountInArea(AiController, SearchArea.Value);
			switch (targetCount)
			{
				case 1:
					if (Enemy1Event != null)
					{
						Fsm.Event(Enemy1Event);
						Finish();
					}
					break;
				case 2:
					if (Enemy2Event != null)
					{
						Fsm.Event(Enemy2Event);
						Finish();
					}
					break;
				case 3:
					if (Enemy3Event != null)
					{
						Fsm.Event(Enemy3Event);
						Finish();
					}
					break;
				case 4:
					if (Enemy4Event != null)
					{
						Fsm.Event(Enemy4Event);
						Finish();
					}
					break;
				default:
					if (FailEvent != null)
					{
						Fsm.Event(FailEvent);
						Finish();
					}
					break;
			}
		}
	}
}
