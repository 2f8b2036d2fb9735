/*
 * Calls OnUpdate on every registered GameInput once per frame with GameTimer.DeltaTime(). Pending
 * set changes are applied before and after the loop, and the set is locked while enumerated.
 * Registration first initializes MassGameSystems and is dropped if no system instance exists.
 */
using System.Collections.Generic;
using SolvaVo.Ecs;

namespace SolvaVo.FreeBlades
{
	public class GameInputSystem : MassComponentTemplateSystem<GameInput>
	{
		HashSet<GameInput> gameInputs = new HashSet<GameInput>();

		private static GameInputSystem instance;

		public override void OnAwake()
		{				
			instance = this;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			instance = null;
			gameInputs.Clear();
		}

		public static void Register(GameInput owner)
		{
			MassGameSystems.Initialize();
			instance?._Register(owner);
		}

		public static void Unregister(GameInput owner)
		{
			instance?._Unregister(owner);
		}

		protected override void AddElement(GameInput owner)
		{
			gameInputs.Add(owner);
		}

		protected override void RemoveElement(GameInput owner)
		{
			gameInputs.Remove(owner);
		}

		public override void OnUpdate()
		{
			float deltaTime = GameTimer.DeltaTime();

			if (updateElements)
			{
				UpdateElements();
				updateElements = false;
			}

			lockUpdateElements = true;
			foreach (var g in gameInputs)
			{
				g.OnUpdate(deltaTime);
			}
			lockUpdateElements = false;

			if (updateElements)
			{
				UpdateElements();
				updateElements = false;
			}
		}
	}
}
