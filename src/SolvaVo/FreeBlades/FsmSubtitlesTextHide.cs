/*
 * Hides subtitles by calling SubtitlesText.Hide with a null target, then finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Level Flow")]
    [Tooltip("Hide Subtitles text. ")]
    public class FsmSubtitlesTextHide : FsmStateAction
    {
        public override void OnEnter()
        {
            SubtitlesText.Hide(null);
            Finish();
        }
    }
}
