/*
 * Plays the named menu sound each time this object becomes enabled.
 */
using UnityEngine;

using SolvaVo.FreeBlades;

public class PlayMenuSound : MonoBehaviour {

    public string Sound;

    private void OnEnable() {
        MenuSounds.PlaySound(Sound);
    }

}
