using UnityEngine;

namespace SolvaVo.FreeBlades
{
    // this component goes on any very scene, and plays a cutscene upon creation
    public class CutsceneOnAwake : MonoBehaviour
    {
        public CutsceneBase PlayOnStart;
        public CutsceneBase PlayOnEnable;
        public CutsceneBase PlayOnDisable;

        private void Start()
        {
            // if we have a cutscene to play, start it
            if (PlayOnStart)
            {
                CutsceneBase.StartCutscene(PlayOnStart, PlayOnStart.gameObject);
            }
        }

        private void OnEnable()
        {
            // Each slot plays its cutscene on the cutscene's own object, not on this one.
            if (PlayOnEnable)
            {
                CutsceneBase.StartCutscene(PlayOnEnable, PlayOnEnable.gameObject);
            }
        }

        private void OnDisable()
        {
            if (PlayOnDisable)
            {
                CutsceneBase.StartCutscene(PlayOnDisable, PlayOnDisable.gameObject);
            }
        }
    }
}
