/*
 * Manages a breakable prop made of StaticCutPiece children. It reacts to collisions, weapon cuts,
 * explosions and knockdowns in one of two ways: it queues the prop with StaticCutSystem, or it
 * turns the pieces into physics bodies through ReleasePhisics. The first activation runs
 * StartDissolve, which hides the Statics objects, plays effects and then either registers a
 * dissolve renderer or schedules BakeStatic. Activated stays true afterwards, so later activations
 * skip that setup. Buforred marks a cut waiting in the system's buffer and blocks new cuts until
 * OnStaticCutFinished clears it. A static set of enabled instances lets StartEvent apply area
 * events to every prop by distance.
 */
namespace LANSALIX
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.AI;

    public class StaticCutComponent : MonoBehaviour
    {
        /// <summary>
        /// Registry of enabled instances so StartEvent can reach every prop without a scene search;
        /// entries are added in Start and OnEnable and removed in OnDisable.
        /// </summary>
        static HashSet<StaticCutComponent> AllStaticCutComponents = new HashSet<StaticCutComponent>();
        /// <summary>
        /// Minimum relative-velocity magnitude that ActivateBuyColission accepts; weaker hits are
        /// ignored.
        /// </summary>
        public float RequiredDestroyForce = 0.5f;
        /// <summary>
        /// Read by StaticCutPiece.BakeCut: a cut piece with fewer than twice this many vertices (20
        /// with the default 10) is flagged too small for collision.
        /// </summary>
        public int MinVerts = 10;
        public int MaxCuts = 2;
        [HeaderAttribute("Explosion")]
        public bool DestroyAtExplosion;
        /// <summary>
        /// Minimum event strength that ActivateByExplosion accepts; ExplosionDirection scales the
        /// sideways push and ExplosionExplode scales the radial force.
        /// </summary>
        public float ExplosionStrength;
        public float ExplosionDirection;
        public float ExplosionExplode;
        [HeaderAttribute("Knockdown")]
        public bool DestroyAtKnockdown;
        /// <summary>
        /// Minimum strength for ActivateByKnockdown; KnockdownDirection scales the push along the
        /// given direction and KnockdownExplode scales the radial force.
        /// </summary>
        public float KnockdownStrength;
        public float KnockdownDirection;
        public float KnockdownExplode;
        [HeaderAttribute("Collision")]
        public bool DestroyAtHit;
        public float RequiredHitStrength;
        [HeaderAttribute("Cut")]
        public bool DestroyAtCut;
        public Vector3 CenterOffset;
        public float CenterHitbox;
        [HeaderAttribute("Dissolve")]
        public bool DissolveOnActivate;
        public float DissolveIdleSpeed = 1f;
        public float DissolveSpeed = 1f;
        public float BakeStaticAfter = 5f;
        [HeaderAttribute("FX")]
        public int DestroyFx;
        public SfxSelection DestroySfx;
        public SfxSelection NextCutSfx;
        [HeaderAttribute("Phisics")]
        public float ExplosionForce = 0.6f;
        public float MaxExplosionForce = 2f;
        public float HitForce = 0.005f;
        public float HitUpForce = 0.015f;
        [HeaderAttribute("Objects")]
        public Vector3 CenterPoint;
        public StaticCutPiece[] Childs;
        public GameObject[] Statics;
        public Material ObjectMaterial;
        public NavMeshObstacle Obstacle;
        /// <summary>
        /// Live pieces of this prop, filled through AddChild; TryDestroyObject removes the
        /// non-static ones.
        /// </summary>
        public HashSet<StaticCutPiece> Components = new HashSet<StaticCutPiece>();
        /// <summary>
        /// Scratch set that lets TryDestroyObject remove pieces after it finishes enumerating
        /// Components rather than during it.
        /// </summary>
        HashSet<StaticCutPiece> ComponentsToRemove = new HashSet<StaticCutPiece>();
        Plane CutPlane;
        [NonSerialized]
        public int CutCount = 0;
        bool Activated = false;
        bool Buforred = false;
        [NonSerialized]
        public int LastHitId = 0;
        DissolveManager.DissolveRendererInstance DissolveInstance;
        /// <summary>
        /// Pending TryDestroyObject request, run by OnStaticCutFinished once the buffered cut
        /// completes.
        /// </summary>
        bool DestroyAfterBuffor = false;
        /// <summary>
        /// Set by BakeStatic once the pieces are frozen; every Activate method returns early while
        /// it is true.
        /// </summary>
        bool BakedStatic = false;

        void Start()
        {
            BakedStatic = false;
            CutCount = 0;
            Activated = false;

            // Each piece is given this owner, and allocates its cut buffers, before it joins
            // Components.
            for (int I = 0; I < Childs.Length; I++)
            {
                Childs[I].Init(this);
                AddChild(Childs[I]);
            }

            // Start and OnEnable both register the prop; the HashSet ignores the second add.
            RegisterComponent();
        }

        void OnEnable()
        {
            RegisterComponent();
        }

        void OnDisable()
        {
            UnregisterComponent();
            // Also cancels any scheduled or retrying BakeStatic call.
            CancelInvoke();
        }

        public bool IsActivated
        {
            get
            {
                return Activated;
            }
        }
        public bool IsBuforred
        {
            get
            {
                return Buforred;
            }
        }
        public enum EventDirection
        {
            Position,
            Forward,
            Back,
            Right,
            Left,
            Up,
            Down
        }
        public enum EventTypes
        {
            Explosion,
            Knockdown,
            Scary,
            Atract
        }
        /// <summary>
        /// Pushes every non-static piece that has a MeshFilter with an explosion force around point
        /// plus an impulse Force, and deactivates pieces without a MeshFilter. With UseTempMemory,
        /// only pieces that were hit or cut by a plane are pushed. A plane-cut piece gets 1.5 times
        /// the force, so 2 becomes 3.
        /// </summary>
        public void ReleasePhisics(Vector3 point, float ExplodeForce, Vector3 Force, bool UseTempMemory = false, float ExplosionDistance = 100f)
        {
            foreach (StaticCutPiece comp in Components)
            {
                if (comp.mf == null)
                {
                    comp.gameObject.SetActive(false);
                    continue;
                }
                comp.gameObject.SetActive(true);
                if (UseTempMemory)
                {
                    if (comp.WasHitted || comp.CuttedByPlane == true)
                    {
                        if (!comp.IsStatic)
                        {
                            comp.SetRigidBody(true, point, comp.CuttedByPlane == true ? (ExplodeForce * 1.5f) : ExplodeForce, Force, ExplosionDistance);
                        }
                    }
                    // CuttedByPlane is cleared for every processed piece, so the 1.5 times bonus
                    // applies to one release only.
                    comp.CuttedByPlane = false;
                    continue;
                }
                if (!comp.IsStatic)
                {
                    comp.SetRigidBody(true, point, comp.CuttedByPlane == true ? (ExplodeForce * 1.5f) : ExplodeForce, Force, ExplosionDistance);
                }
                comp.CuttedByPlane = false;
            }

            // Disabling the nav obstacle lets navigation pass through the broken prop.
            if (Obstacle)
                Obstacle.enabled = false;

            StartDissolve();
        }
        public void ActivateBuyColission(GameObject Activator, Vector3 Force)
        {
            if (BakedStatic)
                return;

            if (DestroyAtHit == false)
                return;

            // Example: a relative velocity of magnitude 5 passes a 0.5 threshold and is scaled by
            // 0.6 to 3, then capped at 2.
            float TestForce = Force.magnitude;
            if (TestForce < RequiredDestroyForce)
                return;

            TestForce *= ExplosionForce;
            if (TestForce > MaxExplosionForce)
                TestForce = MaxExplosionForce;

            CutCount = 1;
            ReleasePhisics(Activator.transform.position, TestForce, Vector3.zero, false, 100f);
        }

        public void ActivateByCut(WeaponHitbox Htb)
        {
            if (BakedStatic)
                return;

            if (DestroyAtCut == false)
                return;

            // A cut waiting in the buffer blocks further cuts until OnStaticCutFinished clears
            // Buforred.
            if (IsBuforred)
                return;

            // Once the prop is active, further cuts skip the dissolve setup and play NextCutSfx
            // through CutAgain.
            if (IsActivated)
            {
                CutAgain(Htb);
                return;
            }

            // The hit id is recorded before buffering, so pieces touched by the same swing do not
            // activate the prop again.
            LastHitId = Htb.HitCount;

            StaticCutSystem.AddToBuffor(Htb, this);

            StartDissolve();

            Buforred = true;
        }
        public void ActivateByExplosion(Vector3 point, float Force, float MaxDistance)
        {
            if (BakedStatic)
                return;

            if (DestroyAtExplosion == false)
                return;

            if (Force < ExplosionStrength)
                return;

            // Only the first activation sets CutCount and gets a directional push; later
            // explosions apply only the radial force.
            if (IsActivated == false)
                CutCount = 1;

            Vector3 Direction = Vector3.zero;
            if (IsActivated == false)
            {
                Direction = (transform.position - point);
                Direction.Normalize();
                // The vertical part shrinks to 1% without renormalising, so a unit direction (0.6,
                // 0.8, 0) becomes (0.6, 0.008, 0) before scaling by Force * ExplosionDirection.
                Direction.y *= 0.01f;
                Direction *= Force * ExplosionDirection;
            }

            ReleasePhisics(point, Force * ExplosionExplode, Direction, false, MaxDistance);
        }
        public void ActivateByKnockdown(Vector3 point, float Force, Vector3 direction, float MaxDistance)
        {
            if (BakedStatic)
                return;

            if (DestroyAtKnockdown == false)
                return;

            if (KnockdownStrength > Force)
                return;

            if (IsActivated == false)
                CutCount = 1;

            // Example: Force 2 with KnockdownExplode 1.5 and KnockdownDirection 0.5 gives a radial
            // force of 3 and an impulse of direction * 1.
            ReleasePhisics(point, Force * KnockdownExplode, direction * (Force * KnockdownDirection), false, MaxDistance);
        }

        public void CutAgain(WeaponHitbox Htb)
        {
            LastHitId = Htb.HitCount;

            StaticCutSystem.AddToBuffor(Htb, this);

            Buforred = true;

            NextCutSfx.Play(transform, null);
        }
        /// <summary>
        /// Runs once per activation cycle and hides the Statics objects. With DissolveOnActivate
        /// and no instance yet, it registers a dissolve renderer, gives the non-static pieces
        /// ObjectMaterial and plays the effects. Without DissolveOnActivate, it schedules
        /// BakeStatic and plays the effects. With DissolveOnActivate and an instance already
        /// present, it plays no effects.
        /// </summary>
        void StartDissolve()
        {
            if (Activated)
                return;

            for (int I = 0; I < Statics.Length; I++)
            {
                Statics[I].SetActive(false);
            }

            if (DissolveInstance == null && DissolveOnActivate)
            {
                DissolveInstance = DissolveManager.AddDissolveRenderer(this);

                foreach (StaticCutPiece Piece in Components)
                {
                    if (Piece.IsStatic) continue;
                    if (Piece.mr == null) continue;
                    Piece.mr.sharedMaterial = ObjectMaterial;
                }
                PlayDestroyFx();
            }
            else
            {
                if (DissolveOnActivate == false)
                {
                    Invoke("BakeStatic", BakeStaticAfter);
                    PlayDestroyFx();
                }
            }
            Activated = true;
        }
        void PlayDestroyFx()
        {
            DestroySfx.Play(transform, null);
            FXManager.PlayParticleGlobal(FXManager.FxTypes.Destructible, DestroyFx, transform.position, Quaternion.identity);
        }
        public void AddChild(StaticCutPiece scp)
        {
            Components.Add(scp);

        }
        #region Destroy
        /// <summary>
        /// Raises CutCount and clears the buffered flag, then runs any TryDestroyObject that was
        /// deferred while the cut was pending.
        /// </summary>
        public void OnStaticCutFinished()
        {
            CutCount++;
            Buforred = false;

            if (DestroyAfterBuffor)
            {
                DestroyAfterBuffor = false;
                TryDestroyObject();
            }
        }
        /// <summary>
        /// Requests TryDestroyObject: it runs at once when no cut is buffered, otherwise after
        /// OnStaticCutFinished.
        /// </summary>
        public void RestartAdditionalObject()
        {
            DestroyAfterBuffor = true;
            if (Buforred == false)
                OnStaticCutFinished();
        }
        /// <summary>
        /// While any piece is still static, this method destroys all the non-static pieces and
        /// resets the prop to an unactivated state so it can be hit again. If no piece is static,
        /// the whole GameObject is destroyed. A buffered cut is removed from StaticCutSystem first.
        /// </summary>
        public void TryDestroyObject()
        {
            if (Buforred == true)
            {
                StaticCutSystem.ForceRemoveFromBuffor(this);
            }

            bool HaveState = false;
            foreach (StaticCutPiece Piece in Components)
            {
                if (Piece.IsStatic)
                {
                    HaveState = true;
                }
            }

            if (HaveState)
            {
                ComponentsToRemove.Clear();

                foreach (StaticCutPiece Piece in Components)
                {
                    if (Piece.IsStatic)
                    {
                        // ObjectMaterial takes the material of the last static piece enumerated,
                        // for use by pieces broken later.
                        ObjectMaterial = Piece.mr.sharedMaterial;
                    }
                    else
                    {
                        ComponentsToRemove.Add(Piece);
                        Destroy(Piece.gameObject);
                    }
                }

                if (ComponentsToRemove.Count > 0)
                {
                    foreach (StaticCutPiece Piece in ComponentsToRemove)
                    {
                        Components.Remove(Piece);
                    }
                    ComponentsToRemove.Clear();
                }

                CutCount = 0;
                Activated = false;
                BakedStatic = false;
                // The scheduled bake is cancelled so the reset prop is not frozen later.
                CancelInvoke("BakeStatic");

                if (DissolveInstance != null)
                {
                    // Dropping the reference makes the next StartDissolve register a fresh
                    // dissolve instance, since it checks for null.
                    DissolveInstance.Obj = null;
                    DissolveInstance = null;
                }
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Retries every 0.5 seconds while a cut is buffered or any visible piece's body is still
        /// awake; awake pieces that are not visible do not delay it. After that it makes every body
        /// kinematic and disables every piece.
        /// </summary>
        public void BakeStatic()
        {
            if (IsBuforred == true)
            {
                Invoke("BakeStatic", 0.5f);
                return;
            }

            foreach (StaticCutPiece P in Components)
            {
                if (P.rb && P.rb.IsSleeping() == false && P.mr.isVisible)
                {
                    Invoke("BakeStatic", 0.5f);
                    return;
                }
            }

            BakedStatic = true;

            foreach (StaticCutPiece P in Components)
            {
                if (P.rb)
                {
                    P.rb.isKinematic = true;
                }
                P.enabled = false;
            }
        }

        void RegisterComponent()
        {
            AllStaticCutComponents.Add(this);
        }
        void UnregisterComponent()
        {
            AllStaticCutComponents.Remove(this);
        }
        #endregion

        #region Event
        /// <summary>
        /// Applies an area event to each registered prop. The distance from SourceObject is mapped
        /// through DistanceCurve to a strength, and the time of the curve's last key becomes the
        /// maximum distance, so the curve needs at least one key. Scary and Atract events do
        /// nothing here.
        /// </summary>
        public static void StartEvent(GameObject SourceObject, AnimationCurve DistanceCurve, EventTypes EventType)
        {
            foreach (var scc in AllStaticCutComponents)
            {
                Vector3 TargetPosition = scc.transform.position;
                float Distance = (TargetPosition - SourceObject.transform.position).magnitude;
                float Strengh = DistanceCurve.Evaluate(Distance);
                float MaxCurveTime = DistanceCurve[DistanceCurve.length - 1].time;

                switch (EventType)
                {
                    case EventTypes.Explosion:
                        if (scc.DestroyAtExplosion)
                        {
                            // Breaking out of the switch moves to the next prop, just as continue
                            // does in the knockdown case.
                            if (Strengh <= 0)
                                break;

                            scc.ActivateByExplosion(SourceObject.transform.position, Strengh, MaxCurveTime);
                        }
                        break;
                    case EventTypes.Knockdown:
                        if (scc.DestroyAtKnockdown)
                        {
                            if (Strengh <= 0)
                                continue;

                            // The knockdown direction comes from a SkinCut_Piece's forward,
                            // otherwise from the GameCharacter behind a CharacterFxManager; each
                            // is flipped when ForcePositive is false. A source with neither is
                            // skipped.
                            Vector3 Direction = SourceObject.transform.forward;

                            SolvaVo.FreeBlades.SkinCut_Piece ScP = SourceObject.GetComponent<SolvaVo.FreeBlades.SkinCut_Piece>();
                            if (ScP != null)
                            {
                                Direction = ScP.transform.forward * (ScP.ForcePositive ? 1 : -1);
                            }
                            else
                            {
                                if (SourceObject.GetComponent<FX.CharacterFxManager>() == null)
                                    continue;

                                SolvaVo.FreeBlades.GameCharacter GC = SourceObject.GetComponent<FX.CharacterFxManager>().Gc;
                                if (GC != null)
                                {
                                    Direction = GC.GetForward() * (GC.ForcePositive ? 1 : -1);
                                }
                                else
                                    continue;
                            }

                            // The prop's own position is passed as the explosion point, so the
                            // radial force is centred on the prop itself.
                            scc.ActivateByKnockdown(TargetPosition, Strengh, Direction, MaxCurveTime);
                        }
                        break;

                    default:
                        break;
                }
            }
        }
        #endregion
    }
}
