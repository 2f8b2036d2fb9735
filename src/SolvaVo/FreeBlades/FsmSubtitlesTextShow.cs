/*
 * Shows a localized subtitle for a set number of seconds. It resolves the pack and text ids from
 * strings through MassText, passes the fetched text to SubtitlesText.Show with no talk target or
 * sound source, and finishes immediately.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Level Flow")]
    [Tooltip("Show Subtitles text. ")]
    public class FsmSubtitlesTextShow : FsmStateAction
    {
        [RequiredField]
        [HasFloatSlider(0, 10f)]
        [Tooltip("Show in time in seconds.")]
        public FsmFloat time;
        [RequiredField]
        [Tooltip("Pack id from text config")]
        public FsmString packId;
        [RequiredField]
        [Tooltip("Text id from text config")]
        public FsmString textId;

        public override void Reset()
        {
            // Defaults the display time to one second. packId is left unchanged by Reset.
            time = 1f;
            textId = null;
        }

        public override void OnEnter()
        {
            // The text id is resolved within the pack, so the pack id must be looked up first.
            int packIdInt = MassText.GetPackId(packId.Value, true);
            int textIdInt = MassText.GetTextId(packIdInt, textId.Value, true);
            // The display time is not awaited here. The subtitles UI receives it and the action
            // finishes at once.
            SubtitlesText.Show(null, null, time.Value, MassText.Text(packIdInt, textIdInt));
            Finish();
        }
    }
}
