/*
 * Provides the shared lifecycle for cutscene components. The static StartCutscene overloads enable
 * a cutscene, assign its owner, clear and refill its numbered target slots, then call
 * ResetCutscene. StopCutscene disables it, clears its targets and calls FinishCutscene. Subclasses
 * override virtual hooks such as IsFinished and IsRunning, which return false here. Each instance
 * keeps its own owner and target array, while the static globalTargets array is shared by every
 * cutscene, and both arrays grow when a slot past their end is set.
 */
using System;
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
    public abstract class CutsceneBase: MonoBehaviour
    {
        /// <summary>
        /// Set by SkipCutscene and cleared by ResetSkipCutscene, which the base ResetCutscene calls
        /// on every start.
        /// </summary>
        private bool isSkipped = false;
        public GameObject owner;
        /// <summary>
        /// Target slots indexed by number; may be null until SetTarget first allocates it.
        /// </summary>
        public GameObject[] targets;

        /// <summary>
        /// Number of slots, 0 to 7, that the overload taking a previous cutscene copies across.
        /// </summary>
        public const int TARGET_MAX = 8;

        /// <summary>
        /// GLOBAL_TARGET_MAX is a const, so this array starts with 12 slots even though the
        /// constant is declared below it.
        /// </summary>
        public static GameObject[] globalTargets = new GameObject[GLOBAL_TARGET_MAX];
        public const int GLOBAL_TARGET_MAX = 12;

        // Start is called before the first frame update
        void Start()
        {

        }


        #region virtual method

        public virtual void ResetCutscene()
        {
            // CutsceneStandard's override also calls ResetSkipCutscene before changing its own
            // state.
            ResetSkipCutscene();
        }

        public virtual void FinishCutscene()
        {
        }

        public virtual void ResetSkipCutscene()
        {
            isSkipped = false;
        }

        public virtual void SkipCutscene()
        {
            isSkipped = true;
        }

        public virtual bool IsSkipped()
        {
            return isSkipped;
        }

        public virtual bool IsFinished()
        {
            return false;
        }

        public virtual bool IsRunning()
        {
            return false;
        }

        public virtual GameObject GetOwner()
        {
            return owner;
        }

        public virtual void SetOwner(GameObject owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Returns null instead of throwing when there is no array or the index is negative or past
        /// the end.
        /// </summary>
        public virtual GameObject GetTarget(int targetNumber)
        {
            if (targets == null || targetNumber < 0 || targetNumber >= targets.Length)
            {
                return null;
            } else
            {
                return targets[targetNumber];
            }
        }

        /// <summary>
        /// Nulls every slot but keeps the array length, so slots added by earlier growth stay
        /// allocated.
        /// </summary>
        public virtual void ResetTargets()
        {
            if (targets != null)
            {
                for (int i = targets.Length - 1; i >= 0; i--)
                {
                    targets[i] = null;
                }
            }
        }

        /// <summary>
        /// Grows the array to exactly targetNumber + 1 when needed. With a 2-slot array, setting
        /// slot 5 resizes it to 6, keeping slots 0 and 1 and leaving 2 to 4 null.
        /// </summary>
        public virtual void SetTarget(GameObject targetGameObject, int targetNumber)
        {
            if (targets == null)
            {
                targets = new GameObject[targetNumber + 1];
            } else if (targets.Length <= targetNumber)
            {
                Array.Resize(ref targets, targetNumber + 1);
            }
            targets[targetNumber] = targetGameObject;
        }

        public static GameObject GetGlobalTarget(int targetNumber)
        {
            if (globalTargets == null || targetNumber < 0 || targetNumber >= globalTargets.Length)
            {
                return null;
            } else
            {
                return globalTargets[targetNumber];
            }
        }

        /// <summary>
        /// Same growth rule as SetTarget, applied to the shared array, so a slot set here can be
        /// read by every cutscene through GetGlobalTarget.
        /// </summary>
        public static void SetGlobalTarget(GameObject targetGameObject, int targetNumber)
        {
            if (globalTargets == null)
            {
                globalTargets = new GameObject[targetNumber + 1];
            } else if (globalTargets.Length <= targetNumber)
            {
                Array.Resize(ref globalTargets, targetNumber + 1);
            }
            globalTargets[targetNumber] = targetGameObject;
        }


        /// <summary>
        /// Passes true to MassUtils.SetActive for this GameObject and enables the component.
        /// DisableCutscene only clears enabled.
        /// </summary>
        public virtual void EnableCutscene()
        {
            MassUtils.SetActive(this.gameObject, true);
            this.enabled = true;
        }

        public virtual void DisableCutscene()
        {
            this.enabled = false;
        }


        /// <summary>
        /// Targets are cleared after enabling so slots from an earlier run do not carry over.
        /// ResetCutscene runs last so an override sees the new owner and targets. Does nothing and
        /// returns false when cutscene is null.
        /// </summary>
        public static bool StartCutscene(CutsceneBase cutscene, GameObject ownerGameObject)
        {
            if (cutscene != null)
            {
                cutscene.EnableCutscene();
                cutscene.SetOwner(ownerGameObject);
                cutscene.ResetTargets();
                cutscene.ResetCutscene();
                return true;
            } else
            {
                return false;
            }
        }

        public static bool StartCutscene(CutsceneBase cutscene, CutsceneBase previousCutscene)
        {
            if (cutscene != null)
            {
                cutscene.EnableCutscene();
                cutscene.SetOwner(previousCutscene.GetOwner());
                cutscene.ResetTargets();
                // Only slots 0 to 7 are copied, and null ones are skipped. If the previous
                // cutscene held targets in slots 0 and 9, only slot 0 carries over.
                for (int i = TARGET_MAX - 1; i >= 0; i--)
                {
                    GameObject targetGameObject = previousCutscene.GetTarget(i);
                    if (targetGameObject != null)
                    {
                        cutscene.SetTarget(targetGameObject, i);
                    }
                }
                cutscene.ResetCutscene();
                return true;
            } else
            {
                return false;
            }
        }

        public static bool StartCutscene(CutsceneBase cutscene, GameObject ownerGameObject, GameObject targetGameObject)
        {
            if (cutscene != null)
            {
                cutscene.EnableCutscene();
                cutscene.SetOwner(ownerGameObject);
                cutscene.ResetTargets();
                cutscene.SetTarget(targetGameObject, 0);
                cutscene.ResetCutscene();
                return true;
            } else
            {
                return false;
            }
        }

        public static bool StartCutscene(CutsceneBase cutscene, GameObject ownerGameObject, GameObject targetGameObject1, GameObject targetGameObject2)
        {
            if (cutscene != null)
            {
                cutscene.EnableCutscene();
                cutscene.SetOwner(ownerGameObject);
                cutscene.ResetTargets();
                cutscene.SetTarget(targetGameObject1, 0);
                cutscene.SetTarget(targetGameObject2, 1);
                cutscene.ResetCutscene();
                return true;
            } else
            {
                return false;
            }
        }

        public static bool StartCutscene(CutsceneBase cutscene, GameObject ownerGameObject, GameObject targetGameObject1, GameObject targetGameObject2, GameObject targetGameObject3)
        {
            if (cutscene != null)
            {
                cutscene.EnableCutscene();
                cutscene.SetOwner(ownerGameObject);
                cutscene.ResetTargets();
                cutscene.SetTarget(targetGameObject1, 0);
                cutscene.SetTarget(targetGameObject2, 1);
                cutscene.SetTarget(targetGameObject3, 2);
                cutscene.ResetCutscene();
                return true;
            } else
            {
                return false;
            }
        }

        /// <summary>
        /// A null cutscene counts as finished, so a caller waiting for completion is not held up by
        /// a missing cutscene.
        /// </summary>
        public static bool IsCutsceneFinished(CutsceneBase cutscene)
        {
            if (cutscene != null)
            {
                if (cutscene.IsFinished())
                {
                    return true;
                } else
                {
                    return false;
                }
            } else
            {
                return true;
            }
        }

        /// <summary>
        /// A null cutscene counts as not running.
        /// </summary>
        public static bool IsCutsceneRunning(CutsceneBase cutscene)
        {
            return cutscene != null && cutscene.IsRunning();
        }

        /// <summary>
        /// Runs the start steps in reverse: disables the component, clears targets, then calls
        /// FinishCutscene, which is empty in the base class.
        /// </summary>
        public static bool StopCutscene(CutsceneBase cutscene)
        {
            if (cutscene != null)
            {
                cutscene.DisableCutscene();
                cutscene.ResetTargets();
                cutscene.FinishCutscene();
                return true;
            } else
            {
                return false;
            }
        }

        #endregion
    }
}
