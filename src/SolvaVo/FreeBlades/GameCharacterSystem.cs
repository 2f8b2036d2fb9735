/*
 * Keeps the registered GameCharacter components in one set and calls their fixed, frame and late
 * updates from the matching system callbacks. The fixed step passes Time.fixedDeltaTime; the frame
 * and late updates pass GameTimer.DeltaTime(). Each loop follows the same pattern. Pending changes
 * are applied first, the set is locked while enumerated, and pending changes are applied again so
 * that changes flagged during the loop are handled before it returns.
 */
using System.Collections.Generic;
using SolvaVo.Ecs;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class GameCharacterSystem : MassComponentTemplateSystem<GameCharacter>
	{

		HashSet<GameCharacter> elements = new HashSet<GameCharacter>();

		private static GameCharacterSystem instance;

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

		public static void Register(GameCharacter owner)
		{
			MassGameSystems.Initialize();
			instance?._Register(owner);
		}

		public static void Unregister(GameCharacter owner)
		{
			instance?._Unregister(owner);
		}

		protected override void AddElement(GameCharacter owner)
		{
			elements.Add(owner);
		}

		protected override void RemoveElement(GameCharacter owner)
		{
			elements.Remove(owner);
		}

		public override void OnFixedUpdate()
		{
			// Read before pending changes are applied, so every character in this step gets the
			// same value.
			float deltaTime = Time.fixedDeltaTime;

			if (updateElements)
			{
				UpdateElements();
				updateElements = false;
			}

			lockUpdateElements = true;
			foreach (var g in elements)
			{
				g.OnFixedUpdate(deltaTime);
			}
			lockUpdateElements = false;

			if (updateElements)
			{
				UpdateElements();
				updateElements = false;
			}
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
			foreach (var g in elements)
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
