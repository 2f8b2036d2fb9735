/*
 * Runs a fixed set of game component systems from one Unity object and passes each frame callback
 * to a separate list for each phase. Awake registers every system once into a master array and
 * writes each system's index into a static id field. It then copies chosen systems by id into the
 * Update, FixedUpdate and LateUpdate lists in run order, and one system may sit in several lists.
 * After that each system gets OnAwake, and OnDestroy on this object forwards OnDestroy to each in
 * registration order.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using SolvaVo.Collections;

namespace SolvaVo.Ecs
{
	public class MassGameSystems : Singleton<MassGameSystems>
	{

		/// <summary>
		/// Indices into componentSystems, -1 until Awake registers the system; they are static, so
		/// each Awake overwrites them with positions in that instance's array.
		/// </summary>
		private static int WEAPON_HITBOX_OWNER_HIT_SYSTEM = -1;
		private static int VISIBILITY_CULLING_SYSTEM = -1;
		private static int GAME_INPUT_SYSTEM = -1;
		private static int GAME_CHARACTER_SYSTEM = -1;
		private static int CUTSCENE_TIMELINE_SYSTEM = -1;
		private static int GROUP_STYLE_LISTENER_SYSTEM = -1;
		private static int IK_HERO_SYSTEM = -1;

		/// <summary>
		/// Master list in registration order; the three phase lists hold references to these same
		/// objects, so a system listed in several phases keeps one shared state across them.
		/// </summary>
		private MassComponentSystem[] componentSystems = new MassComponentSystem[0];
		private MassComponentSystem[] updateComponentSystems = new MassComponentSystem[0];
		private MassComponentSystem[] fixedUpdateComponentSystems = new MassComponentSystem[0];
		private MassComponentSystem[] lateUpdateComponentSystems = new MassComponentSystem[0];

		void Awake()
		{
			// Transform changes are then no longer pushed to physics before every physics query;
			// Unity syncs them at the simulation step or on an explicit Physics.SyncTransforms
			// call.
			Physics.autoSyncTransforms = false;

			AddComponentSystem(ref WEAPON_HITBOX_OWNER_HIT_SYSTEM, new FreeBlades.WeaponHitboxOwnerHitSystem());
			AddComponentSystem(ref VISIBILITY_CULLING_SYSTEM, new FreeBlades.VisibilityCullingSystem());
			AddComponentSystem(ref GAME_INPUT_SYSTEM, new FreeBlades.GameInputSystem());
			AddComponentSystem(ref GAME_CHARACTER_SYSTEM, new FreeBlades.GameCharacterSystem());
			AddComponentSystem(ref CUTSCENE_TIMELINE_SYSTEM, new FreeBlades.CutsceneTimelineSystem());
			AddComponentSystem(ref GROUP_STYLE_LISTENER_SYSTEM, new FreeBlades.GroupStyleListenerSystem());
			AddComponentSystem(ref IK_HERO_SYSTEM, new FreeBlades.IkHeroSystem());

			// Registration order above fixes the ids (weapon hitbox 0 through IK hero 6); the
			// order of these calls fixes run order within each phase, so GameInputSystem runs
			// first in every Update.
			AddUpdateComponentSystem(GAME_INPUT_SYSTEM);
			AddUpdateComponentSystem(WEAPON_HITBOX_OWNER_HIT_SYSTEM);
			AddUpdateComponentSystem(GAME_CHARACTER_SYSTEM);
			AddUpdateComponentSystem(CUTSCENE_TIMELINE_SYSTEM);
			AddUpdateComponentSystem(GROUP_STYLE_LISTENER_SYSTEM);

			AddFixedUpdateComponentSystem(WEAPON_HITBOX_OWNER_HIT_SYSTEM);
			AddFixedUpdateComponentSystem(GAME_CHARACTER_SYSTEM);
			AddFixedUpdateComponentSystem(CUTSCENE_TIMELINE_SYSTEM);

			AddLateUpdateComponentSystem(WEAPON_HITBOX_OWNER_HIT_SYSTEM);
			AddLateUpdateComponentSystem(GAME_CHARACTER_SYSTEM);
			AddLateUpdateComponentSystem(VISIBILITY_CULLING_SYSTEM);
			AddLateUpdateComponentSystem(IK_HERO_SYSTEM);

			// OnAwake runs only after all phase lists are built, and in registration order rather
			// than phase order.
			foreach (MassComponentSystem massComponentSystem in componentSystems)
			{
				if (massComponentSystem != null)
				{
					massComponentSystem.OnAwake();
				}
			}
		}

		/// <summary>
		/// Appends a non-null system and writes its new index through the ref id, e.g. the first
		/// call yields 0 and the seventh 6; a null system leaves the array unchanged and sets the
		/// id to -1 so phase registration skips it.
		/// </summary>
		private void AddComponentSystem(ref int componentSystemId, MassComponentSystem massComponentSystem)
		{
			if (massComponentSystem == null)
			{
				componentSystemId = -1;
				return;
			}

			System.Array.Resize(ref componentSystems, componentSystems.Length + 1);
			componentSystems[componentSystems.Length - 1] = massComponentSystem;
			componentSystemId = componentSystems.Length - 1;
		}

		/// <summary>
		/// Ignores an id of -1, an out-of-range id or a null slot, so an unregistered system is
		/// simply absent from the phase; each call copies the array to grow it by one, which
		/// happens only during Awake.
		/// </summary>
		private void AddUpdateComponentSystem(int componentSystemId)
		{
			if (componentSystemId < 0 || componentSystemId >= componentSystems.Length)
			{
				return;
			}

			MassComponentSystem massComponentSystem = componentSystems[componentSystemId];
			if (massComponentSystem == null)
			{
				return;
			}

			System.Array.Resize(ref updateComponentSystems, updateComponentSystems.Length + 1);
			updateComponentSystems[updateComponentSystems.Length - 1] = massComponentSystem;
		}

		/// <summary>
		/// Same checks and growth as AddUpdateComponentSystem, applied to the FixedUpdate list.
		/// </summary>
		private void AddFixedUpdateComponentSystem(int componentSystemId)
		{
			if (componentSystemId < 0 || componentSystemId >= componentSystems.Length)
			{
				return;
			}

			MassComponentSystem massComponentSystem = componentSystems[componentSystemId];
			if (massComponentSystem == null)
			{
				return;
			}

			System.Array.Resize(ref fixedUpdateComponentSystems, fixedUpdateComponentSystems.Length + 1);
			fixedUpdateComponentSystems[fixedUpdateComponentSystems.Length - 1] = massComponentSystem;
		}

		/// <summary>
		/// Same checks and growth as AddUpdateComponentSystem, applied to the LateUpdate list.
		/// </summary>
		private void AddLateUpdateComponentSystem(int componentSystemId)
		{
			if (componentSystemId < 0 || componentSystemId >= componentSystems.Length)
			{
				return;
			}

			MassComponentSystem massComponentSystem = componentSystems[componentSystemId];
			if (massComponentSystem == null)
			{
				return;
			}

			System.Array.Resize(ref lateUpdateComponentSystems, lateUpdateComponentSystems.Length + 1);
			lateUpdateComponentSystems[lateUpdateComponentSystems.Length - 1] = massComponentSystem;
		}

		void OnDestroy()
		{
			// Clearing the static flag lets a later Initialize call reach _Initialize again.
			initialized = false;
			foreach (MassComponentSystem massComponentSystem in componentSystems)
			{
				if (massComponentSystem != null)
				{
					massComponentSystem.OnDestroy();
				}
			}
		}

		static bool initialized = false;

		/// <summary>
		/// Only sets a flag; touching Instance is what makes the singleton exist, and repeat calls
		/// do nothing until it is destroyed.
		/// </summary>
		public static void Initialize()
		{
			if (initialized)
				return;

			Instance._Initialize();
		}

		void _Initialize()
		{
			initialized = true;
		}

		void Update()
		{
			if (updateComponentSystems == null)
			{
				return;
			}

			// Length is read once and null entries are skipped with ?. ; the phase arrays are
			// replaced only in Awake.
			int iLength = updateComponentSystems.Length;
			for (int i = 0; i < iLength; i++)
			{
				updateComponentSystems[i]?.OnUpdate();
			}
		}

		void FixedUpdate()
		{
			if (fixedUpdateComponentSystems == null)
			{
				return;
			}

			int iLength = fixedUpdateComponentSystems.Length;
			for (int i = 0; i < iLength; i++)
			{
				fixedUpdateComponentSystems[i]?.OnFixedUpdate();
			}
		}

		void LateUpdate()
		{
			if (lateUpdateComponentSystems == null)
			{
				return;
			}

			int iLength = lateUpdateComponentSystems.Length;
			for (int i = 0; i < iLength; i++)
			{
				lateUpdateComponentSystems[i]?.OnLateUpdate();
			}
		}

	}

}
