/*
 * Calls OnLateUpdate on every registered IK_Hero from the system's late update with
 * GameTimer.DeltaTime(); it has no fixed or frame update. Pending set changes are applied before
 * and after the loop, and the set is locked while enumerated. Registration initializes
 * MassGameSystems first and is dropped when no instance exists.
 */
using System.Collections.Generic;
using SolvaVo.Ecs;
using IK;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class IkHeroSystem : MassComponentTemplateSystem<IK_Hero>
	{
		HashSet<IK_Hero> elements = new HashSet<IK_Hero>();

		private static IkHeroSystem instance;

		public override void OnAwake()
		{				
			instance = this;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			instance = null;
			elements.Clear();
		}

		public static void Register(IK_Hero owner)
		{
			MassGameSystems.Initialize();
			instance?._Register(owner);
		}

		public static void Unregister(IK_Hero owner)
		{
			instance?._Unregister(owner);
		}

		protected override void AddElement(IK_Hero owner)
		{
			elements.Add(owner);
		}

		protected override void RemoveElement(IK_Hero owner)
		{
			elements.Remove(owner);
		}

		public override void OnLateUpdate()
		{
			float deltaTime = GameTimer.DeltaTime();

			if (updateElements)
			{
				UpdateElements();
				updateElements = false;
			}

			lockUpdateElements = true;
			foreach (var g in elements)
			{
				g.OnLateUpdate(deltaTime);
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
