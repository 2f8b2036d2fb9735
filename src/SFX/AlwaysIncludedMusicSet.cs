/*
 * Component that only keeps a reference to a MusicSet asset assigned in the inspector and has no
 * behaviour of its own.
 */
using UnityEngine;

namespace SFX {
    public class AlwaysIncludedMusicSet : MonoBehaviour {

        [Tooltip("Asset MusicSet który będzie trzymany w pamieci na czas odtwarzania muzyki")]
        public MusicSet Set;
        const float TryUnloadEvery = 4f;
    }
}
