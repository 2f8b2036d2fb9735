using SolvaVo.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// gamepalyflow + dev
    /// </summary>
    public class GameFlowDev : MonoBehaviour
    {
        // on/off calego devowego bagna
        public GameObject AllGameFlow;

        public GameObject[] DebugObjects;
        //settingi, odpalane w game flow dev, do testów w gole
        public SettingsConfig SettingsDev;

        /// <summary>
        /// Turns the dev game flow on whenever this component is enabled; AllGameFlow must be
        /// assigned.
        /// </summary>
        private void OnEnable()
        {
            AllGameFlow.SetActive(true);
        }
    }
}
