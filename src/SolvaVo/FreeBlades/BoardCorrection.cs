/*
 * Keeps a snowboard under a named player with a three-state machine driven from LateUpdate.
 * Waiting polls for the player. Sliding locks the board's rigidbody to its pivot and raycasts for
 * ground each frame. It shifts the board's parent to follow the ground and the board's lowest
 * point, and starts or stops slide, land and jump effects on ground contact. Death frees and
 * launches the board and starts the death cutscene. Disabling or destroying the component stops
 * effects, resets the offset and zeros the animator layer weights.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class BoardCorrection : MonoBehaviour
    {
        public enum State
        {
            Waiting,
            Sliding,
            Death
        }

        public GamePlayer.PlayerName Player;
        public LayerMask RaycastLayers;
        public float SearchDistance;
        public float HeightOffset;
        public CutsceneTimeline DeathCutscene;
        public Rigidbody BoardRb;
        public string[] layerNames;

        protected State state = State.Waiting;
        protected float stateTimer = 0f;

        private const string FX_SLIDE = "Snowboard_Slide";
        private const string FX_JUMP = "Snowboard_Jump";
        private const string FX_LAND = "Snowboard_Land";
        private const string SFX_SLIDE = "Snowboard_Slide";
        private const string SFX_JUMP = "Snowboard_Jump";
        private const string SFX_LAND = "Snowboard_Land";

        bool IsOnGround;
        float SmoothRayDistance;
        FX.ParticleData SlideFx;
        SFX.SFXManagerSource SlideSfx;

        private GamePlayer Parent;

        void Start()
        {
            StartState(State.Waiting);
        }

        void LateUpdate()
        {
            RunState(Time.deltaTime);
        }

        void OnDisable()
        {
            Clear();
        }

        void OnDestroy()
        {
            Clear();
        }

        /// <summary>
        /// Entering a state runs its setup once and resets stateTimer; Waiting may chain straight
        /// into Sliding if the player is already known.
        /// </summary>
        protected void StartState(State state)
        {
            this.state = state;
            stateTimer = 0f;

            switch (state)
            {
                case State.Waiting:
                    StopAllCutscenes();
                    StopSlideEffects();
                    if (GetCharacter())
                        StartState(State.Sliding);
                    break;

                case State.Sliding:
                    SetLayerWeights(1f);
                    BoardRb.isKinematic = true;
                    // Sliding holds the board kinematic at its parent's origin, so physics no
                    // longer moves it.
                    BoardRb.velocity = Vector3.zero;
                    BoardRb.angularVelocity = Vector3.zero;
                    BoardRb.transform.localPosition = Vector3.zero;
                    BoardRb.transform.localRotation = Quaternion.identity;
                    StopAllCutscenes();
                    break;

                case State.Death:
                    BoardRb.isKinematic = false;
                    StopSlideEffects();
                    // Launches the board up and backward in its own frame at about 14.1 units per
                    // second, the magnitude of (0, 10, -10).
                    BoardRb.velocity = BoardRb.transform.TransformDirection(new Vector3(0, 10, -10));
                    for (int i = 0; i < Parent.Weapon.Length; i++)
                    {
                        Parent.Weapon[i].Ragdoll(false);
                    }

                    CutsceneBase.StartCutscene(DeathCutscene, Parent.gameObject);
                    break;
            }
        }

        protected void RunState(float time)
        {
            stateTimer += time;

            switch (state)
            {
                case State.Waiting:
                    if (GetCharacter())
                        StartState(State.Sliding);

                    break;

                case State.Sliding:
                    if (Parent == null)
                    {
                        StartState(State.Waiting);
                        return;
                    }

                    // The rest of this frame's positioning still runs after switching to Death.
                    if (Parent.IsDeathState())
                        StartState(State.Death);

                    // Set to center
                    Parent.CharacterFx.Pivots[11].position = (Parent.CharacterFx.Pivots[12].position + Parent.CharacterFx.Pivots[13].position) / 2f;
                    Parent.CharacterFx.Pivots[11].rotation = Quaternion.LookRotation(Parent.CharacterFx.Pivots[13].position - Parent.CharacterFx.Pivots[12].position, new Vector3(0.1f,1f,0));

                    // Get ray starting points
                    Vector3 origin = Parent.CharacterFx.Pivots[11].position;
                    // Sample points 0.14 ahead of and behind the board center, used with the
                    // center to find the board's lowest point.
                    Vector3 originFore = origin + Parent.CharacterFx.Pivots[11].rotation * Vector3.forward * 0.14f;
                    Vector3 originBack = origin + Parent.CharacterFx.Pivots[11].rotation * Vector3.back * 0.14f;

                    // Get ray results
                    float location = 0f;

                    // Check ground raycast
                    Vector3 LPos = Parent.CharacterFx.Pivots[0].position;
                    // The ray starts SearchDistance above pivot 0 and spans 2 * SearchDistance
                    // downward, covering both sides of the pivot; no cast is made while the player
                    // is airborne.
                    Ray ray = new Ray(LPos - Vector3.down * SearchDistance, Vector3.down);
                    RaycastHit hit;
                    if (!Parent.Air() && Physics.Raycast(ray, out hit, SearchDistance * 2f, RaycastLayers))
                    {
                        // Ground offset relative to the pivot plus HeightOffset: with
                        // SearchDistance 1, a hit at 1.2 and HeightOffset 0.05 gives 0.25.
                        location = hit.distance - SearchDistance + HeightOffset;

                        Debug.DrawLine(ray.origin, hit.point);

                        IsOnGround = true;
                    }
                    else
                    {
                        location = 0;

                        Debug.DrawLine(ray.origin, ray.origin + ray.direction * SearchDistance * 2f);

                        IsOnGround = false;
                    }



                    // Bring positions into local space
                    Matrix4x4 worldToLocal = Matrix4x4.TRS(Parent.CharacterFx.Pivots[11].parent.position, Quaternion.Euler(Vector3.right * 20f), Vector3.one).inverse;
                    // The frame is the parent's world position with a fixed 20-degree tilt about
                    // x, not the parent's own rotation.
                    origin = worldToLocal.MultiplyPoint3x4(origin);
                    originFore = worldToLocal.MultiplyPoint3x4(originFore);
                    originBack = worldToLocal.MultiplyPoint3x4(originBack);

                    // Calculate necessary board positioning in local space
                    float finalLocation = Mathf.Min(originFore.y, originBack.y, origin.y) - 0.001f;

                    // The lowest point, pushed 0.001 further down, is capped at zero, so only
                    // points below the frame origin change the offset.
                    finalLocation = Mathf.Min(0, finalLocation);
                    // Moves a fraction deltaTime * 12 of the remaining gap each frame, about 0.2
                    // at 60 fps. Example: finalLocation -0.1 and SmoothRayDistance 0.25 put the
                    // parent at local y -0.15.
                    SmoothRayDistance = Mathf.Lerp(SmoothRayDistance, location, Time.deltaTime * 12f);
                    Parent.CharacterFx.Pivots[11].parent.localPosition = Vector3.down * (finalLocation + SmoothRayDistance);

                    if (IsOnGround)
                    {
                        // Effects start only on the switch to ground, since SlideFx stays set
                        // while sliding; touching down also plays a one-shot land effect.
                        if (SlideFx == null)
                        {
                            SlideFx = SceneFxManager.Play(FX_SLIDE, Parent.CharacterFx.Pivots[0]);
                            SlideSfx = SceneFxManager.PlaySfx(SFX_SLIDE, Parent.CharacterFx.Pivots[0]);

                            SceneFxManager.Play(FX_LAND, Parent.CharacterFx.Pivots[0]);
                        }
                    }
                    else
                    {
                        // Leaving the ground stops the slide effects and plays a jump effect once.
                        if (SlideFx != null || SlideSfx != null)
                        {
                            StopSlideEffects();

                            SceneFxManager.Play(FX_JUMP, Parent.CharacterFx.Pivots[0]);
                        }
                    }

                    break;

                case State.Death:

                    break;
            }
        }

        void StopAllCutscenes()
        {
            CutsceneBase.StopCutscene(DeathCutscene);
        }

        void StopSlideEffects()
        {
            // Unity's object truth test also treats destroyed effects as absent; the fields are
            // cleared either way.
            if (SlideFx)
                SlideFx.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            if (SlideSfx)
                SlideSfx.Stop(true);
            SlideFx = null;
            SlideSfx = null;
        }

        void Clear()
        {
            StopSlideEffects();
            if (Parent != null)
            {
                Parent.CharacterFx.Pivots[11].parent.localPosition = Vector3.zero;
                SetLayerWeights(0f);
            }
        }

        bool GetCharacter()
        {
            // A successful lookup still returns false; true comes only when Parent was set by an
            // earlier call, so Sliding starts one poll later.
            if (Parent == null)
            {
                Parent = GamePlayer.FindPlayerByName(Player);
                return false;
            }
            else
            {
                return Parent != null;
            }
        }

        void SetLayerWeights(float value)
        {
            // Requires Parent to be set; each name becomes a layer hash on the player before its
            // weight is applied.
            for (int i = 0; i < layerNames.Length; i++)
            {
                int layerId = Parent.GetAnimatorLayerHash(layerNames[i]);
                Parent.SetAnimationLayerWeight(layerId, value);
            }
        }
    }
}
