/*
 * Runs every registered CutsceneTimeline each step, using the time source chosen by the timeline's
 * timeType. Timelines are sorted into four sets when added. OnFixedUpdate runs the two fixed-step
 * sets and OnUpdate runs the two per-frame sets, unscaled before scaled in both. Around each loop,
 * changes flagged in updateElements are applied through UpdateElements. lockUpdateElements is held
 * true while a set is enumerated, because a HashSet changed during foreach throws.
 */
using System.Collections.Generic;
using SolvaVo.Ecs;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CutsceneTimelineSystem : MassComponentTemplateSystem<CutsceneTimeline>
	{
		HashSet<CutsceneTimeline> elementsTimeUnscaledDeltaTime = new HashSet<CutsceneTimeline>();
		HashSet<CutsceneTimeline> elementsTimeDeltaTime = new HashSet<CutsceneTimeline>();

		HashSet<CutsceneTimeline> elementsTimeFixedUnscaledDeltaTime =
			new HashSet<CutsceneTimeline>();

		HashSet<CutsceneTimeline> elementsTimeFixedDeltaTime = new HashSet<CutsceneTimeline>();

		private static CutsceneTimelineSystem instance;

		public override void OnAwake()
		{
			instance = this;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			instance = null;

			elementsTimeUnscaledDeltaTime.Clear();
			elementsTimeDeltaTime.Clear();
			elementsTimeFixedUnscaledDeltaTime.Clear();
			elementsTimeFixedDeltaTime.Clear();
		}

		/// <summary>
		/// Initializes MassGameSystems first. If no system instance exists afterwards, the
		/// registration is silently dropped.
		/// </summary>
		public static void Register(CutsceneTimeline owner)
		{
			MassGameSystems.Initialize();
			instance?._Register(owner);
		}

		public static void Unregister(CutsceneTimeline owner)
		{
			instance?._Unregister(owner);
		}

		protected override void AddElement(CutsceneTimeline owner)
		{
			// The set is fixed at registration time. A timeType outside the four cases leaves the
			// timeline in none of the sets, so it never runs.
			switch (owner.timeType)
			{
				case CutsceneTimeline.TimelineTimeType.TimeUnscaledDeltaTime:
					elementsTimeUnscaledDeltaTime.Add(owner);
					break;
				case CutsceneTimeline.TimelineTimeType.TimeDeltaTime:
					elementsTimeDeltaTime.Add(owner);
					break;
				case CutsceneTimeline.TimelineTimeType.TimeFixedUnscaledDeltaTime:
					elementsTimeFixedUnscaledDeltaTime.Add(owner);
					break;
				case CutsceneTimeline.TimelineTimeType.TimeFixedDeltaTime:
					elementsTimeFixedDeltaTime.Add(owner);
					break;
			}
		}

		protected override void RemoveElement(CutsceneTimeline owner)
		{
			// Removes the timeline from all four sets, so removal works even if timeType changed
			// after it was added.
			elementsTimeUnscaledDeltaTime.Remove(owner);
			elementsTimeDeltaTime.Remove(owner);
			elementsTimeFixedUnscaledDeltaTime.Remove(owner);
			elementsTimeFixedDeltaTime.Remove(owner);
		}

		public override void OnFixedUpdate()
		{
			if (updateElements)
			{
				UpdateElements();
				updateElements = false;
			}

			lockUpdateElements = true;

			{
				float deltaTime = Time.fixedUnscaledDeltaTime;

				foreach (var cutsceneTimeline in elementsTimeFixedUnscaledDeltaTime)
				{
					cutsceneTimeline.RunTimeline(deltaTime);
				}
			}

			lockUpdateElements = false;

			// Applying pending changes between the two loops brings the scaled set up to date
			// before it is enumerated.
			if (updateElements)
			{
				UpdateElements();
				updateElements = false;
			}

			lockUpdateElements = true;

			{
				float deltaTime = Time.fixedDeltaTime;

				foreach (var cutsceneTimeline in elementsTimeFixedDeltaTime)
				{
					cutsceneTimeline.RunTimeline(deltaTime);
				}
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
			if (updateElements)
			{
				UpdateElements();
				updateElements = false;
			}

			lockUpdateElements = true;

			{
				// Unscaled time ignores Time.timeScale, so these timelines keep advancing while
				// Time.timeScale is 0.
				float deltaTime = Time.unscaledDeltaTime;

				foreach (var cutsceneTimeline in elementsTimeUnscaledDeltaTime)
				{
					cutsceneTimeline.RunTimeline(deltaTime);
				}
			}

			lockUpdateElements = false;

			if (updateElements)
			{
				UpdateElements();
				updateElements = false;
			}

			lockUpdateElements = true;

			{
				float deltaTime = Time.deltaTime;

				foreach (var cutsceneTimeline in elementsTimeDeltaTime)
				{
					cutsceneTimeline.RunTimeline(deltaTime);
				}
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
