/*
 * Holds inverse-kinematics settings on a scene component and exposes the most recently awakened
 * instance through the static Current, so other code can read the IK toggle and raycast mask
 * without holding a reference. Awake also turns the four animator parameter names into hashes in
 * static fields, which keep their default of zero until an instance has awakened.
 */
using SolvaVo;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace IK {
    public class IkSettings : MonoBehaviour {
        public static IkSettings Current;

        public bool AllowIK;
        public static bool isAllowIK {
            get {
                // With no instance awakened yet, IK counts as disallowed.
                if (Current == null) return false;
                return Current.AllowIK;
            }
        }

        public AnimationCurve FeetToGroundAngleCurve;
        public LayerMask RaycastMask;

        public static LayerMask RaycastMaskStatic {
            get {
                if (Current) {
                    return Current.RaycastMask;
                }
                // With no instance, an empty mask of 0 is returned, so raycasts given this mask
                // hit no layers.
                return 0;
            }
        }

        public string AnimatorFloatName;
        public string AnimatorSpineFloatName;
        public string AnimatorLockLeftName;
        public string AnimatorLockRightName;


        public static int AnimatorFloatNameHash;
        public static int AnimatorSpineFloatNameHash;
        public static int AnimatorLockLeftNameHash;
        public static int AnimatorLockRightNameHash;

        private void Awake() {
            // Each Awake overwrites Current, so the last instance to awaken is the one the static
            // properties read.
            Current = this;
            AnimatorFloatNameHash = GameCharacter.GetAnimatorParameterHash(AnimatorFloatName);
            AnimatorSpineFloatNameHash = GameCharacter.GetAnimatorParameterHash(AnimatorSpineFloatName);


            AnimatorLockLeftNameHash = GameCharacter.GetAnimatorParameterHash(AnimatorLockLeftName);
            AnimatorLockRightNameHash = GameCharacter.GetAnimatorParameterHash(AnimatorLockRightName);
        }
    }
}
