/*
 * Timeline event that lip-syncs a character from a letter string by switching weights on ten
 * animator layers, phonem1 to phonem10, of external animator 1. Init resolves the character, looks
 * up each layer and maps every letter to one of ten phoneme ids. It also splits the event length
 * into equal phoneme slots separated by a fixed crossfade time. RunEvent then picks the slot the
 * elapsed time falls in and gives its layer weight 1 and every other layer 0.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterLipSyncTrain : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private int externalNumber;
        private float startWeight;
        private GameCharacter gameCharacter;
        private string phonemeString;
        private float crossfadeTime;
        private float phonemeTime;
        /// <summary>
        /// Size of both layerName and layerNumber, and the number of ids PhonemeToId can return.
        /// </summary>
        private const int PHONEME_COUNT = 10;
        private int[] phonemeId;
        private int phonemeLength;
        private int[] layerNumber = new int[PHONEME_COUNT];
        
        static string[] layerName = {
            "phonem1",
            "phonem2",
            "phonem3",
            "phonem4",
            "phonem5",
            "phonem6",
            "phonem7",
            "phonem8",
            "phonem9",
            "phonem10"
        };
        
        public CTE_GameCharacterLipSyncTrain (string phonemeString)
        {
            // Upper-casing lets lower-case letters match in PhonemeToId; a null string throws
            // here.
            this.phonemeString = phonemeString.ToUpper();
            crossfadeTime = 0.01f;
            externalNumber = 1;
        }

        public override void ResetEvent (GameObject ownerGameObject)
            {
                gameObject = null;
                gameCharacter = null;
            }

        public override bool StartEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
            {
                ResetTimer (start, length);
                if (Init (cutsceneTimeline, timeline)) {
                    return true;
                }
                return (length <= 0.0f);
            }

        public override string Info ()
            {
                return "CTE_GameCharacterLipSyncTrain phonemeString: " + phonemeString;
            }
            
        private bool Init (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
            {
                gameObject = timeline.GetTimelineGameObject (cutsceneTimeline);

                if (gameObject == null) {
                    return true;
                }

                gameCharacter = gameObject.GetComponent<GameCharacter> ();
                if (gameCharacter == null) {
                    return true;
                }

                if (!gameCharacter.IsExternalAnimatorNumberValid (externalNumber)) {
                    return true;
                }

                for (int i = 0; i < PHONEME_COUNT; i++) {
                    layerNumber[i] = gameCharacter.GetExternalAnimatorLayerHash (externalNumber, layerName[i]);
                    // A negative result counts as a missing layer, and Init fails before reading
                    // any letters.
                    if (layerNumber[i] < 0) {
                        return true;
                    }
                }

                // An empty string gives phonemeLength 0, and the division below then yields an
                // infinite, non-positive or NaN time, so the test below rejects an empty string
                // as well as a time `<= 0`.
                phonemeLength = phonemeString.Length;
                phonemeId = new int[phonemeLength];
                for (int i = 0; i < phonemeLength; i++) {
                    phonemeId[i] = PhonemeToId (phonemeString[i]);
                    // One unmapped character, such as a space, 'C' or 'I', rejects the whole
                    // string.
                    if (phonemeId[i] < 0) {
                        return true;
                    }
                }
                // Example: length 1 and "HAL" give (1 - 4 * 0.01) / 3 = 0.32 s per phoneme, so
                // each slot (phoneme plus crossfade) lasts 0.33 s.
                phonemeTime = (length - ((phonemeLength + 1) * crossfadeTime)) / phonemeLength;
                if (phonemeLength == 0 || phonemeTime <= 0.0f) {
                    return true;
                }
                
                return false;                
            }

        /// <summary>
        /// Maps a letter to a phoneme id from 0 to 9, each the index of a layer in layerNumber;
        /// letters not listed return -1.
        /// </summary>
        static int PhonemeToId (char letter)
            {
                switch (letter) {
                case 'H':
                case 'Y':
                    return 0;
                case 'A':
                case 'E':
                    return 1;
                case 'G':
                case 'J':
                case 'R':
                    return 2;
                case 'L':
                    return 3;
                case 'B':
                case 'M':
                case 'P':
                    return 4;
                case 'O':
                    return 5;
                case 'D':
                case 'K':
                case 'N':
                case 'S':
                case 'X':
                case 'Z':
                    return 6;
                case 'T':
                    return 7;
                case 'U':
                    return 8;
                case 'F':
                case 'V':
                    return 9;
                default:
                    return -1;
                }
            }

        /// <summary>
        /// True once Init has found both the object and its GameCharacter.
        /// </summary>
        public override bool IsValid ()
            {
                return gameObject != null && gameCharacter != null;
            }
        
        public override bool RunEvent (float _timer, float time)
            {
                // Uses phonemeId, phonemeTime and layerNumber as prepared by a successful Init.
                timer = _timer - start;
                // Example with "HAL" over 1 s: timer 0.5 gives 0.5 / 0.33, truncated to 1, which
                // is the 'A', so layer phonem2 gets weight 1.
                int i = (int)(timer / (crossfadeTime + phonemeTime));
                // Clamps to the last letter: at timer 1.0 the slot index is 3, which becomes 2, so
                // 'L' holds until the end.
                if (i >= phonemeLength) {
                    i = phonemeLength - 1;
                }
                int id = phonemeId[i];
                if (id >= 0) {
                    for (int j = 0; j < PHONEME_COUNT; j++) {
                        // Weights are hard 0 or 1, so the switch between phonemes is instant in
                        // these layers.
                        gameCharacter.SetExternalAnimationLayerWeight (externalNumber, layerNumber[j], j == id ? 1 : 0);
                    }
                }
                return timer >= length;
            }
        
        public override bool SkipEvent (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
            {
                // Only a skip before running reruns Init, which prepares the data but sets no
                // layer weights.
                if (!IsRunning) {
                    Init (cutsceneTimeline, timeline);
                    return true;
                }
                
                return true;
            }

    }

    public class CTE_GameCharacterLipSyncTrain_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 930;
        
        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
            {
                // stringValues[0] is the phoneme string.
                return new CTE_GameCharacterLipSyncTrain (timelineEvent.stringValues[0]);
            }
    }
}
