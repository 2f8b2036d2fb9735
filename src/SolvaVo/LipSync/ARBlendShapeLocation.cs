/*
 * Fixed table of 51 facial blend shape names, each paired with an integer id, with lookups both
 * ways: an array indexed by id and a dictionary keyed by name. Ids run from 0 to 50 in the
 * alphabetical order of the names. The array, the dictionary and BlendShapesCount must therefore
 * change together whenever a shape is added or moved.
 */
using System.Collections.Generic;

namespace SolvaVo.LipSync
{
    /// <summary>
    /// Members are const, so code in other assemblies compiles the values in and keeps the old ones
    /// until it is rebuilt after a name or id changes.
    /// </summary>
    public static class ARBlendShapeLocation
    {
        /// <summary>
        /// Each string is the exact, case-sensitive key in BlendShapeNameToId, and each Id constant
        /// is that name's slot in BlendShapeIdToName. Left and right variants carry _L and _R in
        /// the string and Left and Right in the constant name.
        /// </summary>
        public const string BrowDownLeft = "browDown_L";
        public const int BrowDownLeftId = 0; 
        public const string BrowDownRight = "browDown_R";
        public const int BrowDownRightId = 1; 
        /// <summary>
        /// browInnerUp (2) sits between the two side pairs, so the brow left/right partners are 0/1
        /// and 3/4.
        /// </summary>
        public const string BrowInnerUp = "browInnerUp";
        public const int BrowInnerUpId = 2; 
        public const string BrowOuterUpLeft = "browOuterUp_L";
        public const int BrowOuterUpLeftId = 3; 
        public const string BrowOuterUpRight = "browOuterUp_R";
        public const int BrowOuterUpRightId = 4; 
        /// <summary>
        /// Cheek shapes take ids 5 to 7; cheekPuff has no side variant, so the cheek left/right
        /// pair starts at 6.
        /// </summary>
        public const string CheekPuff = "cheekPuff";
        public const int CheekPuffId = 5; 
        public const string CheekSquintLeft = "cheekSquint_L";
        public const int CheekSquintLeftId = 6; 
        public const string CheekSquintRight = "cheekSquint_R";
        public const int CheekSquintRightId = 7; 
        /// <summary>
        /// Eye shapes take ids 8 to 21, always left then right, so within this block a left id plus
        /// one gives its right partner, for example EyeBlinkLeftId 8 and EyeBlinkRightId 9.
        /// </summary>
        public const string EyeBlinkLeft = "eyeBlink_L";
        public const int EyeBlinkLeftId = 8; 
        public const string EyeBlinkRight = "eyeBlink_R";
        public const int EyeBlinkRightId = 9; 
        public const string EyeLookDownLeft = "eyeLookDown_L";
        public const int EyeLookDownLeftId = 10; 
        public const string EyeLookDownRight = "eyeLookDown_R";
        public const int EyeLookDownRightId = 11; 
        public const string EyeLookInLeft = "eyeLookIn_L";
        public const int EyeLookInLeftId = 12; 
        public const string EyeLookInRight = "eyeLookIn_R";
        public const int EyeLookInRightId = 13; 
        public const string EyeLookOutLeft = "eyeLookOut_L";
        public const int EyeLookOutLeftId = 14; 
        public const string EyeLookOutRight = "eyeLookOut_R";
        public const int EyeLookOutRightId = 15; 
        public const string EyeLookUpLeft = "eyeLookUp_L";
        public const int EyeLookUpLeftId = 16; 
        public const string EyeLookUpRight = "eyeLookUp_R";
        public const int EyeLookUpRightId = 17; 
        public const string EyeSquintLeft = "eyeSquint_L";
        public const int EyeSquintLeftId = 18; 
        public const string EyeSquintRight = "eyeSquint_R";
        public const int EyeSquintRightId = 19; 
        public const string EyeWideLeft = "eyeWide_L";
        public const int EyeWideLeftId = 20; 
        public const string EyeWideRight = "eyeWide_R";
        public const int EyeWideRightId = 21; 
        /// <summary>
        /// Jaw shapes take ids 22 to 25 and have no _L/_R pairs; jawLeft (23) and jawRight (25) are
        /// separate shapes and are not one apart.
        /// </summary>
        public const string JawForward = "jawForward";
        public const int JawForwardId = 22; 
        public const string JawLeft = "jawLeft";
        public const int JawLeftId = 23; 
        public const string JawOpen = "jawOpen";
        public const int JawOpenId = 24; 
        public const string JawRight = "jawRight";
        public const int JawRightId = 25; 
        /// <summary>
        /// Mouth shapes fill ids 26 to 48. Because the order is alphabetical by name, mouthLeft
        /// (32) and mouthRight (38) end up apart, while the _L/_R pairs stay adjacent.
        /// </summary>
        public const string MouthClose = "mouthClose";
        public const int MouthCloseId = 26; 
        public const string MouthDimpleLeft = "mouthDimple_L";
        public const int MouthDimpleLeftId = 27; 
        public const string MouthDimpleRight = "mouthDimple_R";
        public const int MouthDimpleRightId = 28; 
        public const string MouthFrownLeft = "mouthFrown_L";
        public const int MouthFrownLeftId = 29; 
        public const string MouthFrownRight = "mouthFrown_R";
        public const int MouthFrownRightId = 30; 
        public const string MouthFunnel = "mouthFunnel";
        public const int MouthFunnelId = 31; 
        public const string MouthLeft = "mouthLeft";
        public const int MouthLeftId = 32; 
        public const string MouthLowerDownLeft = "mouthLowerDown_L";
        public const int MouthLowerDownLeftId = 33; 
        public const string MouthLowerDownRight = "mouthLowerDown_R";
        public const int MouthLowerDownRightId = 34; 
        public const string MouthPressLeft = "mouthPress_L";
        public const int MouthPressLeftId = 35; 
        public const string MouthPressRight = "mouthPress_R";
        public const int MouthPressRightId = 36; 
        public const string MouthPucker = "mouthPucker";
        public const int MouthPuckerId = 37; 
        public const string MouthRight = "mouthRight";
        public const int MouthRightId = 38; 
        public const string MouthRollLower = "mouthRollLower";
        public const int MouthRollLowerId = 39; 
        public const string MouthRollUpper = "mouthRollUpper";
        public const int MouthRollUpperId = 40; 
        public const string MouthShrugLower = "mouthShrugLower";
        public const int MouthShrugLowerId = 41; 
        public const string MouthShrugUpper = "mouthShrugUpper";
        public const int MouthShrugUpperId = 42; 
        public const string MouthSmileLeft = "mouthSmile_L";
        public const int MouthSmileLeftId = 43; 
        public const string MouthSmileRight = "mouthSmile_R";
        public const int MouthSmileRightId = 44; 
        public const string MouthStretchLeft = "mouthStretch_L";
        public const int MouthStretchLeftId = 45; 
        public const string MouthStretchRight = "mouthStretch_R";
        public const int MouthStretchRightId = 46; 
        public const string MouthUpperUpLeft = "mouthUpperUp_L";
        public const int MouthUpperUpLeftId = 47; 
        public const string MouthUpperUpRight = "mouthUpperUp_R";
        public const int MouthUpperUpRightId = 48; 
        /// <summary>
        /// NoseSneerRightId 50 is the highest id, one less than BlendShapesCount.
        /// </summary>
        public const string NoseSneerLeft = "noseSneer_L";
        public const int NoseSneerLeftId = 49; 
        public const string NoseSneerRight = "noseSneer_R";
        public const int NoseSneerRightId = 50;

        /// <summary>
        /// One past the largest id, so it suits sizing per-shape arrays and looping from 0 to
        /// BlendShapesCount - 1. It is not derived from the array and must be kept equal to its
        /// length by hand.
        /// </summary>
        public const int BlendShapesCount = 51;

        /// <summary>
        /// Element k must be the name whose Id constant is k, for example
        /// BlendShapeIdToName[JawOpenId] is index 24, "jawOpen". An index outside 0 to 50 throws
        /// IndexOutOfRangeException. The array is static, so a write to any element is seen by
        /// every reader.
        /// </summary>
        public static string[] BlendShapeIdToName =
        {BrowDownLeft, BrowDownRight, BrowInnerUp, BrowOuterUpLeft, BrowOuterUpRight, CheekPuff, CheekSquintLeft, CheekSquintRight, EyeBlinkLeft, EyeBlinkRight, EyeLookDownLeft, EyeLookDownRight, EyeLookInLeft, EyeLookInRight, EyeLookOutLeft, EyeLookOutRight, EyeLookUpLeft, EyeLookUpRight, EyeSquintLeft, EyeSquintRight, EyeWideLeft, EyeWideRight, JawForward, JawLeft, JawOpen, JawRight, MouthClose, MouthDimpleLeft, MouthDimpleRight, MouthFrownLeft, MouthFrownRight, MouthFunnel, MouthLeft, MouthLowerDownLeft, MouthLowerDownRight, MouthPressLeft, MouthPressRight, MouthPucker, MouthRight, MouthRollLower, MouthRollUpper, MouthShrugLower, MouthShrugUpper, MouthSmileLeft, MouthSmileRight, MouthStretchLeft, MouthStretchRight, MouthUpperUpLeft, MouthUpperUpRight, NoseSneerLeft, NoseSneerRight
    };

        /// <summary>
        /// Uses the default case-sensitive string comparer, so "jawOpen" maps to 24 but "JawOpen"
        /// is absent. The indexer throws KeyNotFoundException for a missing name, whereas
        /// TryGetValue returns false. The first ten entries spell out 0 to 9 instead of using the
        /// Id constants, so renumbering those constants leaves these entries unchanged. A repeated
        /// key makes the initializer throw when the class is first used.
        /// </summary>
        public static Dictionary<string, int> BlendShapeNameToId = new Dictionary<string, int>()
    {
        {BrowDownLeft, 0
        },
        {BrowDownRight,  1
        },
        {BrowInnerUp,  2
        },
        {BrowOuterUpLeft,  3
        },
        {BrowOuterUpRight,  4
        },
        {CheekPuff,  5
        },
        {CheekSquintLeft,  6
        },
        {CheekSquintRight,  7
        },
        {EyeBlinkLeft,  8
        },
        {EyeBlinkRight,  9
        },
        {EyeLookDownLeft,  EyeLookDownLeftId
        },
        {EyeLookDownRight,  EyeLookDownRightId
        },
        {EyeLookInLeft,  EyeLookInLeftId
        },
        {EyeLookInRight,  EyeLookInRightId
        },
        {EyeLookOutLeft,  EyeLookOutLeftId
        },
        {EyeLookOutRight,  EyeLookOutRightId
        },
        {EyeLookUpLeft,  EyeLookUpLeftId
        },
        {EyeLookUpRight,  EyeLookUpRightId
        },
        {EyeSquintLeft,  EyeSquintLeftId
        },
        {EyeSquintRight,  EyeSquintRightId
        },
        {EyeWideLeft,  EyeWideLeftId
        },
        {EyeWideRight,  EyeWideRightId
        },
        {JawForward,  JawForwardId
        },
        {JawLeft,  JawLeftId
        },
        {JawOpen,  JawOpenId
        },
        {JawRight,  JawRightId
        },
        {MouthClose,  MouthCloseId
        },
        {MouthDimpleLeft,  MouthDimpleLeftId
        },
        {MouthDimpleRight,  MouthDimpleRightId
        },
        {MouthFrownLeft,  MouthFrownLeftId
        },
        {MouthFrownRight,  MouthFrownRightId
        },
        {MouthFunnel,  MouthFunnelId
        },
        {MouthLeft,  MouthLeftId
        },
        {MouthLowerDownLeft,  MouthLowerDownLeftId
        },
        {MouthLowerDownRight,  MouthLowerDownRightId
        },
        {MouthPressLeft,  MouthPressLeftId
        },
        {MouthPressRight,  MouthPressRightId
        },
        {MouthPucker,  MouthPuckerId
        },
        {MouthRight,  MouthRightId
        },
        {MouthRollLower,  MouthRollLowerId
        },
        {MouthRollUpper,  MouthRollUpperId
        },
        {MouthShrugLower,  MouthShrugLowerId
        },
        {MouthShrugUpper, MouthShrugUpperId
        },
        {MouthSmileLeft, MouthSmileLeftId
        },
        {MouthSmileRight, MouthSmileRightId
        },
        {MouthStretchLeft, MouthStretchLeftId
        },
        {MouthStretchRight, MouthStretchRightId
        },
        {MouthUpperUpLeft, MouthUpperUpLeftId
        },
        {MouthUpperUpRight, MouthUpperUpRightId
        },
        {NoseSneerLeft, NoseSneerLeftId
        },
        {NoseSneerRight, NoseSneerRightId
        }
        };
    }
}
