/*
 * Plays and crossfades the clips in its animations array on the required Animator through a
 * PlayableGraph. InitAnimator builds the graph once with one clip playable per clip and a
 * three-input mixer feeding the Animator output. A script playable on mixer input 2 carries a
 * behaviour that swaps clips between mixer inputs 0 and 1. The public Play and CrossFade methods
 * make sure the graph exists, record the clip index and speed, and hand the clip playable to that
 * behaviour. The behaviour sets weights at once or ramps them frame by frame in PrepareFrame, and
 * the graph is destroyed with the component.
 */
using UnityEngine;
using System;
using UnityEngine.Playables;
using UnityEngine.Animations;

namespace SolvaVo.FreeBlades
{
	[RequireComponent(typeof(Animator))]
	public class ClipAnimator : MonoBehaviour
	{

		[Tooltip("Animation clips")]
		public AnimationClip[] animations;

		[Tooltip("Should animation 0 play on start")]
		public bool playAutomatically = true;

		public int startClip = 0;

		/// <summary>
		/// Read only when the graph is built, so a later change has no effect; it also decides
		/// which deltaTime the crossfade timer accumulates.
		/// </summary>
		public DirectorUpdateMode UpdateMode = DirectorUpdateMode.GameTime;

		/// <summary>
		/// -1 until the first Play or CrossFade; both accessors report the last requested clip and
		/// speed, not whether a fade is still running.
		/// </summary>
		private int currentClip = -1;
		public int GetCurrentClip()
		{
			return currentClip;
		}

		private float currentClipSpeed = 0f;
		public float GetCurrentClipSpeed()
		{
			return currentClipSpeed;
		}

		private Animator animator_ = null;
		private Animator animator
		{
			get
			{
				if (animator_ == null)
				{
					animator_ = GetComponent<Animator>();
				}
				return animator_;
			}
		}

		private PlayableGraph m_Graph;
		private ScriptPlayable<PlayAndCrossFadePlayable> playableScript;
		private PlayAndCrossFadePlayable playable;
		private AnimationPlayableOutput m_animOutput;

		private AnimationClipInfo[] animationClipInfo;

		/// <summary>
		/// Every enable restarts startClip when playAutomatically is set, while the graph itself is
		/// built only on the first call.
		/// </summary>
		private void OnEnable()
		{
			InitAnimator();

			if (playAutomatically)
			{
				Play(startClip);
			}
		}

		private void OnDestroy()
		{
			DestroyAnimator();
		}

		/// <summary>
		/// Play an animation
		/// </summary>
		/// <param name="animationClipId">Animation Clip</param>
		public void Play(int animationClipId, float speed = 1f)
		{
			if (animationClipId >= animations.Length)
			{
				return;
			}

			InitAnimator();
			PlayAnimationClip(animationClipId, 0f, speed);
		}

		/// <summary>
		/// Play an animation
		/// </summary>
		/// <param name="animationClipId">Animation Clip</param>
		/// <param name="time">Start time</param>
		public void Play(int animationClipId, float time, float speed = 1f)
		{
			if (animationClipId >= animations.Length)
			{
				return;
			}

			InitAnimator();
			PlayAnimationClip(animationClipId, time, speed);
		}

		/// <summary>
		/// Cross play an animation
		/// </summary>
		/// <param name="animationClipId">Animation Clip</param>
		/// <param name="crossfadeTime">Crossfade Time</param>
		public void CrossFade(int animationClipId, float crossfadeTime, float speed = 1f)
		{
			if (animationClipId >= animations.Length)
			{
				return;
			}

			// InitAnimator returns true only when it has just built the graph; with nothing
			// playing yet, or with a fade time of zero or less, the clip starts at full weight
			// instead of fading.
			if (InitAnimator() || crossfadeTime <= 0f)
			{
				PlayAnimationClip(animationClipId, 0f, speed);
				return;
			}
			CrossFadeAnimationClip(animationClipId, crossfadeTime, 0f, speed);
		}

		/// <summary>
		/// Cross play an animation
		/// </summary>
		/// <param name="animationClipId">Animation Clip</param>
		/// <param name="crossfadeTime">Crossfade Time</param>
		/// <param name="time">Start time</param>
		public void CrossFade(int animationClipId, float crossfadeTime, float time, float speed = 1f)
		{
			if (animationClipId >= animations.Length)
			{
				return;
			}

			if (InitAnimator() || crossfadeTime <= 0f)
			{
				PlayAnimationClip(animationClipId, time, speed);
				return;
			}
			CrossFadeAnimationClip(animationClipId, crossfadeTime, time, speed);
		}

		public class PlayAndCrossFadePlayable : PlayableBehaviour
		{
			public Playable mixerPlayable;
			public PlayableGraph m_Graph;

			public enum State
			{
				NONE,
				CROSSFADE
			}

			/// <summary>
			/// Fade progress: stateTimer counts up toward stateTimerMax while the state is
			/// CROSSFADE.
			/// </summary>
			private State state = State.NONE;
			private float stateTimer = 0f;
			private float stateTimerMax = 0f;
			private Playable activePlayable;

			/// <summary>
			/// Replaying the active clip keeps it on its input and drops the other input. Any other
			/// clip moves to the other of inputs 0 and 1 at full weight; from -1 the first clip
			/// goes to 0, the next to 1, then back to 0. Both paths cancel a running fade.
			/// </summary>
			public void Play(AnimationClipPlayable playable, float time = 0f, float speed = 1f)
			{
				if (currentActiveInput >= 0 && (!activePlayable.IsValid() || playable.Equals(activePlayable)))
				{
					var otherInput = (currentActiveInput + 1) % 2;
					mixerPlayable.SetInputWeight(otherInput, 0f);
					if (mixerPlayable.GetInput(otherInput).IsValid())
					{
						m_Graph.Disconnect(mixerPlayable, otherInput);
					}
					mixerPlayable.SetInputWeight(currentActiveInput, 1f);
					playable.SetTime(time);
					playable.SetSpeed(speed);
				}
				else
				{
					// The outgoing clip is disconnected as well, so after an instant switch only
					// the new clip stays connected.
					if (currentActiveInput >= 0)
					{
						mixerPlayable.SetInputWeight(currentActiveInput, 0f);
						if (mixerPlayable.GetInput(currentActiveInput).IsValid())
						{
							m_Graph.Disconnect(mixerPlayable, currentActiveInput);
						}
					}

					currentActiveInput++;
					currentActiveInput %= 2;
					// Connect needs a free input port, so a clip left here by an earlier fade is
					// removed first.
					if (mixerPlayable.GetInput(currentActiveInput).IsValid())
					{
						m_Graph.Disconnect(mixerPlayable, currentActiveInput);
					}
					m_Graph.Connect(playable, 0, mixerPlayable, currentActiveInput);
					mixerPlayable.SetInputWeight(currentActiveInput, 1f);
					playable.SetTime(time);
					playable.SetSpeed(speed);
				}

				activePlayable = playable;
				state = State.NONE;
				stateTimer = 0f;
				stateTimerMax = 0f;
			}

			/// <summary>
			/// Before any clip has played there is nothing to fade from, so this falls back to
			/// Play; otherwise the new clip starts at weight 0 on the other input and the old input
			/// keeps its weight until PrepareFrame ramps them.
			/// </summary>
			public void CrossFade(AnimationClipPlayable playable, float crossfadeTime, float time = 0f, float speed = 1f)
			{
				if (currentActiveInput < 0)
				{
					Play(playable, time, speed);
					return;
				}

				if (currentActiveInput >= 0)
				{
					if (!activePlayable.IsValid() || playable.Equals(activePlayable))
					{
						var otherInput = (currentActiveInput + 1) % 2;
						mixerPlayable.SetInputWeight(otherInput, 0f);
						if (mixerPlayable.GetInput(otherInput).IsValid())
						{
							m_Graph.Disconnect(mixerPlayable, otherInput);
						}
						mixerPlayable.SetInputWeight(currentActiveInput, 1f);
						playable.SetTime(time);
						playable.SetSpeed(speed);

						state = State.NONE;
						stateTimer = 0f;
						stateTimerMax = 0f;
					}
					else
					{
						// The input being switched to may still hold the clip from an unfinished
						// earlier fade; it is disconnected here before Connect.
						currentActiveInput++;
						currentActiveInput %= 2;
						if (mixerPlayable.GetInput(currentActiveInput).IsValid())
						{
							m_Graph.Disconnect(mixerPlayable, currentActiveInput);
						}
						m_Graph.Connect(playable, 0, mixerPlayable, currentActiveInput);
						mixerPlayable.SetInputWeight(currentActiveInput, 0f);
						playable.SetTime(time);
						playable.SetSpeed(speed);

						state = State.CROSSFADE;
						stateTimer = 0f;
						stateTimerMax = crossfadeTime;
					}
				}

				activePlayable = playable;
			}

			/// <summary>
			/// Mixer input (0 or 1) holding the clip being played or faded in; -1 means no clip has
			/// been connected yet.
			/// </summary>
			int currentActiveInput = -1;

			/// <summary>
			/// While fading, adds the frame's deltaTime and splits weight linearly, keeping the two
			/// weights summing to 1 since the mixer does not normalize. With a 0.5 s fade, 0.2 s in
			/// gives the new clip 0.4 and the old 0.6. Once the timer reaches the fade time, the
			/// new input gets 1 and the old one is zeroed and disconnected.
			/// </summary>
			public override void PrepareFrame(Playable owner, FrameData info)
			{
				switch (state)
				{
					case State.CROSSFADE:

						stateTimer += info.deltaTime;

						if (stateTimer >= stateTimerMax)
						{
							mixerPlayable.SetInputWeight(currentActiveInput, 1f);

							var otherInput = (currentActiveInput + 1) % 2;
							mixerPlayable.SetInputWeight(otherInput, 0f);
							if (mixerPlayable.GetInput(otherInput).IsValid())
							{
								m_Graph.Disconnect(mixerPlayable, otherInput);
							}

							state = State.NONE;
						}
						else
						{
							var crossFadePct = stateTimer / stateTimerMax;
							mixerPlayable.SetInputWeight(currentActiveInput, crossFadePct);
							mixerPlayable.SetInputWeight((currentActiveInput + 1) % 2, 1f - crossFadePct);
						}
						break;
				}

				base.PrepareFrame(owner, info);
			}

		}

		/// <summary>
		/// Holds the clip playable made for one entry of animations; it lives in the graph and goes
		/// away when DestroyAnimator destroys the graph.
		/// </summary>
		public class AnimationClipInfo
		{
			public AnimationClipPlayable clip;

			public AnimationClipInfo(PlayableGraph m_Graph, AnimationClip animationClip)
			{
				clip = AnimatorHelpers.AnimationClipPlayable_Create(m_Graph, animationClip);
			}

			public void Destroy()
			{

			}
		}

		/// <summary>
		/// Gives the behaviour the mixer and graph so it can connect and disconnect clips itself;
		/// the script playable is created with no inputs.
		/// </summary>
		private static ScriptPlayable<PlayAndCrossFadePlayable> PlayAndCrossFadePlayable_Create(PlayableGraph graph, Playable mixer)
		{
			var playableScript = ScriptPlayable<PlayAndCrossFadePlayable>.Create(graph);
			PlayAndCrossFadePlayable playable = playableScript.GetBehaviour();
			playable.mixerPlayable = mixer;
			playable.m_Graph = graph;
			return playableScript;
		}

		private void CreateAnimationOutput()
		{

		}

		private bool isInitialized = false;
		/// <summary>
		/// Clip playables are created here but left unconnected; the behaviour connects one or two
		/// of them at a time.
		/// </summary>
		private bool InitAnimator()
		{
			if (isInitialized)
			{
				return false;
			}

			m_Graph = PlayableGraph.Create();

			m_animOutput = AnimatorHelpers.AnimationPlayableOutput_create(m_Graph, "AnimationOutput", animator);
			// Inputs 0 and 1 are the two clip slots and input 2 holds the script playable, which
			// keeps it on the path to the output so the graph evaluates it and runs its
			// PrepareFrame.
			var mixer = AnimatorHelpers.AnimationMixerPlayable_Create(m_Graph, 3, false);

			animationClipInfo = new AnimationClipInfo[animations.Length];
			for (var c = 0; c < animations.Length; c++)
			{
				animationClipInfo[c] = new AnimationClipInfo(m_Graph, animations[c]);
			}

			playableScript = PlayAndCrossFadePlayable_Create(m_Graph, mixer);
			playable = playableScript.GetBehaviour();

			m_Graph.Connect(playableScript, 0, mixer, 2);

			mixer.SetInputWeight(0, 0f);
			mixer.SetInputWeight(1, 0f);
			mixer.SetInputWeight(2, 1f);

			AnimatorHelpers.AnimationPlayableOutput_SetSourcePlayable(m_animOutput, mixer);

			m_Graph.SetTimeUpdateMode(UpdateMode);
			m_Graph.Play();

			isInitialized = true;

			return true;
		}

		/// <summary>
		/// Only a graph that was built is stopped and destroyed, which also destroys the clip
		/// playables created in it.
		/// </summary>
		private void DestroyAnimator()
		{
			if (isInitialized)
			{
				m_Graph.Stop();
				m_Graph.Destroy();
			}
		}

		private void PlayAnimator()
		{

		}

		/// <summary>
		/// Indexes animationClipInfo, which InitAnimator sized from animations, so the graph must
		/// exist first; every public caller runs InitAnimator before reaching here.
		/// </summary>
		private void PlayAnimationClip(int animationClipId, float time, float speed = 1f)
		{
			currentClip = animationClipId;
			currentClipSpeed = speed;
			playable.Play(animationClipInfo[animationClipId].clip, time, speed);
		}

		private void CrossFadeAnimationClip(int animationClipId, float crossfadeTime, float time, float speed = 1f)
		{
			currentClip = animationClipId;
			currentClipSpeed = speed;
			playable.CrossFade(animationClipInfo[animationClipId].clip, crossfadeTime, time, speed);
		}
	}
}
