/*
 * Plays one AnimationClip on the required Animator through a PlayableGraph the component owns.
 * Start builds the graph, attaches an output to the Animator, adds a clip playable set to the
 * inspector start time and speed, and plays it. OnDestroy stops and destroys that graph. The
 * graph's update mode comes from a virtual property so subclasses can choose which clock drives
 * it.
 */
namespace SolvaVo.FreeBlades
{
    using UnityEngine;
    using UnityEngine.Animations;
    using UnityEngine.Playables;

    [RequireComponent(typeof(Animator))]
    public class SingleClipAnimator : MonoBehaviour
    {
        [Tooltip("Animation clip")]
        public AnimationClip animationClip;
        [Tooltip("Animation start time")]
        public float time = 0;
        [Tooltip("Animation speed")]
        public float speed = 1;

        /// <summary>
        /// Read once in InitAnimator, when the graph starts.
        /// </summary>
        protected virtual DirectorUpdateMode directorUpdateMode => DirectorUpdateMode.GameTime;

        private Animator animator_;
        /// <summary>
        /// Fetched lazily and cached; RequireComponent guarantees an Animator exists on the object.
        /// </summary>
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
        private AnimationClipPlayable animationClipPlayable;
        private AnimationPlayableOutput m_animOutput;
        /// <summary>
        /// Lets DestroyAnimator skip destroying a graph that was never created, for example when
        /// the object is destroyed before Start runs.
        /// </summary>
        private bool Initialised { get; set; }

        void Start()
        {
            InitAnimator();
        }

        private void OnDestroy()
        {
            DestroyAnimator();
        }

        void InitAnimator()
        {
            m_Graph = PlayableGraph.Create();
            Initialised = true;
            m_animOutput = AnimatorHelpers.AnimationPlayableOutput_create(m_Graph, "AnimationOutput", animator);

            // With no clip, the output is created without a source and the graph plays with
            // nothing on it.
            if (animationClip != null)
            {
                animationClipPlayable = AnimatorHelpers.AnimationClipPlayable_Create(m_Graph, animationClip);
                animationClipPlayable.SetTime(time);
                animationClipPlayable.SetSpeed(speed);
                AnimatorHelpers.AnimationPlayableOutput_SetSourcePlayable(m_animOutput, animationClipPlayable);
            }

            m_Graph.SetTimeUpdateMode(directorUpdateMode);
            m_Graph.Play();
        }

        public double GetTime()
        {
            return animationClipPlayable.GetTime();
        }

        public double GetNormalizedTime()
        {
            // Wraps elapsed time into a single loop. Example: a 2 s clip at 5 s gives 2.5 % 1 =
            // 0.5.
            return (animationClipPlayable.GetTime() / animationClip.length) % 1f;
        }

        private void DestroyAnimator()
        {
            if (Initialised)
            {
                m_Graph.Stop();
                m_Graph.Destroy();
            }
            Initialised = false;
        }

        /// <summary>
        /// The speed is also stored, so a value set before initialisation is applied when
        /// InitAnimator creates the clip playable.
        /// </summary>
        private void SetAnimationSpeed(float _speed)
        {
            speed = _speed;
            if (animationClipPlayable.IsValid())
            {
                animationClipPlayable.SetSpeed(speed);
            }
        }
    }
}
