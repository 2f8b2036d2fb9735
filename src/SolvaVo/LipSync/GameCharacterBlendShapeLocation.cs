/*
 * Gives every character blend shape a name string and an integer id, plus two arrays indexed by
 * that id: one holds the name strings and one holds readable editor labels. Ids run from 0 to 34
 * with no gaps, so BlendShapesCount sizes both arrays. The first BlendShapesCountLipSync ids, 0 to
 * 12, are the mouth shapes.
 */
namespace SolvaVo.LipSync
{
    public static class GameCharacterBlendShapeLocation
    {
        /// <summary>
        /// Each name constant is followed by its id. The id, not the declaration order, gives the
        /// name's position in both arrays below.
        /// </summary>
        public const string MouthClosed = "mouth_closed";
        public const int MouthClosedId = 0;
        public const string MouthOpenLeft = "mouth_open_l";
        /// <summary>
        /// MouthOpenLeft is declared early but takes id 11, so it sits at index 11 in
        /// BlendShapeIdToName.
        /// </summary>
        public const int MouthOpenLeftId = 11;
        public const string MouthOpenRight = "mouth_open_r";
        public const int MouthOpenRightId = 12;
        public const string MouthSmileLeft = "mouth_smile_l";
        public const int MouthSmileLeftId = 7;
        public const string MouthSmileRight = "mouth_smile_r";
        public const int MouthSmileRightId = 8;
        public const string MouthSadLeft = "mouth_sad_l";
        public const int MouthSadLeftId = 9;
        public const string MouthSadRight = "mouth_sad_r";
        public const int MouthSadRightId = 10;
        public const string ShowTongue = "show_tongue";
        public const int ShowTongueId = 6;
        public const string Spout = "spout";
        public const int SpoutId = 4;
        public const string JawOpen = "jaw_open";
        public const int JawOpenId = 3;
        public const string Puff = "puff";
        public const int PuffId = 5;
        public const string ScrewLeft = "screw_l";
        public const int ScrewLeftId = 1;
        public const string ScrewRight = "screw_r";
        public const int ScrewRightId = 2;
        public const string EyesCloseRight = "eyes_close_r";
        /// <summary>
        /// EyesCloseRight, id 13, is the first id past the lip-sync range 0 to 12. Every id from
        /// here on is an eye, brow or extra mouth shape.
        /// </summary>
        public const int EyesCloseRightId = 13;
        public const string EyesCloseLeft = "eyes_close_l";
        public const int EyesCloseLeftId = 14;
        public const string EyesOpenRight = "eye_open_r";
        public const int EyesOpenRightId = 15;
        public const string EyesOpenLeft = "eyes_open_l";
        public const int EyesOpenLeftId = 16;
        /// <summary>
        /// Ids 17 to 26 are the eyebrow shapes. The middle and end groups each take their two up
        /// ids before their two down ids, with right first in the middle group and left first in
        /// the end group.
        /// </summary>
        public const string EyebrowsCenterDown = "eyebr_cent_down";
        public const int EyebrowsCenterDownId = 17;
        public const string EyebrowsCenterUp = "eyebr_center_up";
        public const int EyebrowsCenterUpId = 18;
        public const string EyebrowMiddleRightUp = "eyebrm_r_up";
        public const int EyebrowMiddleRightUpId = 19;
        public const string EyebrowMiddleLeftUp = "eyebrm_l_up";
        public const int EyebrowMiddleLeftUpId = 20;
        public const string EyebrowMiddleRightDown = "eyebrm_r_down";
        public const int EyebrowMiddleRightDownId = 21;
        public const string EyebrowMiddleLeftDown = "eyebrm_l_down";
        public const int EyebrowMiddleLeftDownId = 22;
        public const string EyebrowEndLeftUp = "eyebre_l_up";
        public const int EyebrowEndLeftUpId = 23;
        public const string EyebrowEndRightUp = "eyebre_r_up";
        public const int EyebrowEndRightUpId = 24;
        public const string EyebrowEndLeftDown = "eyebre_l_down";
        public const int EyebrowEndLeftDownId = 25;
        public const string EyebrowEndRightDown = "eyebre_r_down";
        public const int EyebrowEndRightDownId = 26;
        public const string EyesAngry = "eyes_angry";
        public const int EyesAngryId = 27;
        public const string EyesAngryClose = "eyes_angry_clos";
        public const int EyesAngryCloseId = 28;
        public const string EyeCloseToCenterLeft = "eye_closToCen_l";
        public const int EyeCloseToCenterLeftId = 29;
        public const string EyeCloseToCenterRight = "eye_closToCen_r";
        public const int EyeCloseToCenterRightId = 30;
        /// <summary>
        /// The SmileOpen and LipBite shapes act on the mouth but take ids 31 to 34, so they fall
        /// outside the BlendShapesCountLipSync range.
        /// </summary>
        public const string SmileOpenLeft = "smile_open_l";
        public const int SmileOpenLeftId = 31;
        public const string SmileOpenRight = "smile_open_r";
        public const int SmileOpenRightId = 32;
        public const string LipBiteLeft = "lip_bite_l";
        public const int LipBiteLeftId = 33;
        public const string LipBiteRight = "lip_bite_r";
        public const int LipBiteRightId = 34;

        /// <summary>
        /// Counts ids 0 through 12, MouthClosed to MouthOpenRight, so a loop over i &lt; 13 touches
        /// only mouth shapes.
        /// </summary>
        public const int BlendShapesCountLipSync = 13;
        /// <summary>
        /// One more than the highest id, 34. Both arrays hold exactly 35 entries, so any id from 0
        /// to 34 is a valid index.
        /// </summary>
        public const int BlendShapesCount = 35;

        /// <summary>
        /// Entries are listed in id order, so BlendShapeIdToName[JawOpenId] is "jaw_open" at index
        /// 3. A new shape must go here at the position of its id, with BlendShapesCount raised and
        /// the editor array kept in step.
        /// </summary>
        public static string[] BlendShapeIdToName =
            {
                MouthClosed,
                ScrewLeft,
                ScrewRight,
                JawOpen,
                Spout,
                Puff,
                ShowTongue,
                MouthSmileLeft,
                MouthSmileRight,
                MouthSadLeft,
                MouthSadRight,
                MouthOpenLeft,
                MouthOpenRight,
                EyesCloseRight,
                EyesCloseLeft,
                EyesOpenRight,
                EyesOpenLeft,
                EyebrowsCenterDown,
                EyebrowsCenterUp,
                EyebrowMiddleRightUp,
                EyebrowMiddleLeftUp,
                EyebrowMiddleRightDown,
                EyebrowMiddleLeftDown,
                EyebrowEndLeftUp,
                EyebrowEndRightUp,
                EyebrowEndLeftDown,
                EyebrowEndRightDown,
                EyesAngry,
                EyesAngryClose,
                EyeCloseToCenterLeft,
                EyeCloseToCenterRight,
                SmileOpenLeft,
                SmileOpenRight,
                LipBiteLeft,
                LipBiteRight
            };

        /// <summary>
        /// Has the same order and length as BlendShapeIdToName, so index 3 reads "Jaw Open". These
        /// labels are separate literals, not derived from the name constants, so renaming a
        /// constant leaves its label unchanged.
        /// </summary>
        public static string[] BlendShapeIdToEditorName = new string[]
        {
            "Mouth Closed",
            "Screw Left",
            "Screw Right",
            "Jaw Open",
            "Spout",
            "Puff",
            "Show Tongue",
            "Mouth Smile Left",
            "Mouth Smile Right",
            "Mouth Sad Left",
            "Mouth Sad Right",
            "Mouth Open Left",
            "Mouth Open Right",
            "Eyes Close Right",
            "Eyes Close Left",
            "Eyes Open Right",
            "Eyes Open Left",
            "Eyebrows Center Down",
            "Eyebrows Center Up",
            "Eyebrow Middle Right Up",
            "Eyebrow Middle Left Up",
            "Eyebrow Middle Right Down",
            "Eyebrow Middle Left Down",
            "Eyebrow End Left Up",
            "Eyebrow End Right Up",
            "Eyebrow End Left Down",
            "Eyebrow End Right Down",
            "Eyes Angry",
            "Eyes Angry Close",
            "Eye Close To Center Left",
            "Eye Close To Center Right",
            "Smile Open Left",
            "Smile Open Right",
            "Lip Bite Left",
            "Lip Bite Right"
        };
    }
}
