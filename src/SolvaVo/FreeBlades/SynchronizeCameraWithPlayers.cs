/*
 * Drives a MassVirtualCamera's weight by how far the furthest active player has advanced along
 * world z, from startPosition (weight 0) to endPosition (weight 1), and crossfades music by that
 * same progress. Every Update takes the largest normalized progress over all players, caps it at 1
 * and eases the weight toward it. Music starts on the first update that has a set assigned. Later
 * updates push a crossfade that never decreases, and once it reaches 1 music handling stops for
 * good.
 */
using SolvaVo.VirtualCamera;
using SFX;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [RequireComponent(typeof(MassVirtualCamera))]
    public class SynchronizeCameraWithPlayers : MonoBehaviour
    {
        private MassVirtualCamera virtualCamera_;

        [Range(0.0f, 0.3f)]
        [Tooltip("parametr smooth, aby gładko startował i zatrzymywał się")]
        public float smooth = 0.1f;

        [Tooltip("startowa pozycja: waga na 0")]
        public Transform startPosition;

        [Tooltip("końcowa pozycja: waga na 1")]
        public Transform endPosition;

        [Header("Music")]
        public MusicSet set;
        public bool synchronize;

        [Tooltip("Czy pozwalać na zmniejszanie crossfade")]
        public bool AllowReturnMusic;
        private bool MusicPlayed;
        private bool MusicFinished;

        private float MusicCrossfade;

        private MassVirtualCamera virtualCamera
        {
            get
            {
                if (virtualCamera_ == null)
                {
                    virtualCamera_ = GetComponent<MassVirtualCamera>();
                }
                return virtualCamera_;
            }
        }

        private void OnEnable()
        {
            MassVirtualCamera vc = virtualCamera;
            if (vc == null)
            {
                return;
            }
            // Each enable starts at the startPosition end of the blend.
            vc.weight = 0.0f;
        }

        private void Update()
        {
            if (startPosition == null || endPosition == null)
            {
                return;
            }
            MassVirtualCamera vc = virtualCamera;
            if (vc == null)
            {
                return;
            }

            List<ITargetable> players = GameManager.GetActivePlayerCharacters();

            int countPlayers = players.Count;
            if (countPlayers <= 0)
            {
                return;
            }

            // Starting at 0 means players behind startPosition give weight 0, never a negative
            // one.
            float dist = 0.0f;
            Vector3 start = startPosition.position;
            Vector3 end = endPosition.position;

            // Equal z would make the inverse length infinite.
            if (end.z == start.z)
            {
                return;
            }

            float startEndLengthInv = 1.0f / (end.z - start.z);

            Vector3 position;

            int i;
            for (i = 0; i < countPlayers; i++)
            {
                position = players[i].GetPosition();

                // With start z 0 and end z 50, players at z 10 and 30 give 0.2 and 0.6, so the
                // weight target is 0.6.
                dist = Mathf.Max(dist, (position.z - start.z) * startEndLengthInv);
            }
            dist = Mathf.Min(dist, 1.0f);

            // velocity is a fresh local, so each SmoothDamp call starts from rest and no velocity
            // carries over between frames.
            float velocity = 0.0f;
            vc.weight = Mathf.SmoothDamp(vc.weight, dist, ref velocity, smooth);

            if (!MusicFinished)
            {
                if (!MusicPlayed && set)
                {
                    MusicManager.PlayAssetStatic(set, 99999.0f, false, synchronize);
                    MusicPlayed = true;
                }
                else if (MusicPlayed)
                {
                    // Capping at 0.999 keeps MusicCrossfade below 1, so MusicFinished stays false
                    // and the crossfade keeps being updated.
                    if (AllowReturnMusic)
                        MusicCrossfade = Mathf.Max(MusicCrossfade, Mathf.Clamp(dist, 0.0f, 0.999f));
                    else
                        MusicCrossfade = Mathf.Max(MusicCrossfade, Mathf.Clamp01(dist));

                    MusicManager.CrossfadeLerp(MusicCrossfade);
                    if (MusicCrossfade >= 1.0f) { MusicFinished = true; }
                }
            }
        }
    }
}
