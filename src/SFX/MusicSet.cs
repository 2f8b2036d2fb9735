/*
 * Turns a running count into the next clip: start clips first, then loop clips wrapping around, or
 * stop clips once the channel is ending. It returns null when a finite section is exhausted or
 * there are no loop clips, which ends the channel's playback of this set.
 */
using UnityEngine;

namespace SFX
{
    /// <summary>
    /// Allows to create a music where you can play start clips, a number of loop clips and some final outro.
    /// Contains super simple logic to generate the right music clip inside and pass that into a music channel.
    /// </summary>
    [CreateAssetMenu(menuName ="Gameplay/SFX/Music")]
    public class MusicSet : ScriptableObject
    {
        [Header("Start")]
        public AudioClip[] StartClips;

        public bool RandomStartClip = false;
        public int RandomStartClipCount = 1;

        [Header("Loop")]
        public AudioClip[] LoopClipsClips;
        public bool RandomLoopQueue = false;

        [Header("Stop")]
        public AudioClip[] StopClips;

        public bool RandomStopClip = false;
        public int RandomStopClipCount = 1;

        [Header("Set")]
        [Range(0, 1)]
        public float volume = 1.0f;

        /// <summary>
        /// The number of counts the start section occupies. Random selection applies only with more
        /// than 2 start clips. Example: 3 clips with RandomStartClipCount 1 give 1, while 2 clips
        /// give 2 and the random count is ignored.
        /// </summary>
        public int GetAfterStartClipsCount()
        {
            if (RandomStartClip == true && StartClips.Length > 2)
                return RandomStartClipCount;
            else
                return StartClips.Length;
        }

        /// <summary>
        /// The ending branch never reaches the loop section, because it returns a stop clip or
        /// null. Example when not ending: 2 start clips and 3 loop clips, count 6, drops to 4 after
        /// the start section and wraps to LoopClipsClips[1]. An empty loop array returns null, so
        /// such a set stops after its start clips.
        /// </summary>
        public AudioClip GetNextClip(int count, bool Ending)
        {
            if(Ending == true)
            {
                if (RandomStopClip == true && StopClips.Length > 2)
                {
                    if (count < RandomStopClipCount)
                        return StopClips[Random.Range(0, StopClips.Length)];
                    else
                        return null;
                }
                else
                {
                    if (count < StopClips.Length)
                        return StopClips[count];
                    else
                        return null;
                }
            }
            else
            {
                //If you want start clips:
                if (RandomStartClip == true && StartClips.Length > 2)
                {
                    if (count < RandomStartClipCount)
                        return StartClips[Random.Range(0, StartClips.Length)];
                    else
                        count -= RandomStartClipCount;
                }
                else
                {
                    if (count < StartClips.Length)
                        return StartClips[count];
                    else
                        count -= StartClips.Length;
                }
            }


            //start has finished, do loop stuff:
            if (LoopClipsClips.Length == 0)
                return null;

            // A random loop queue picks any loop clip on each call (the upper bound of
            // Random.Range for ints is exclusive), so this section never runs out by itself.
            if(RandomLoopQueue == true)
            {
                return LoopClipsClips[Random.Range(0, LoopClipsClips.Length)];
            }
            else
            {
                // A negative count is treated as the first loop clip.
                if (count < 0)
                {
                    count = 0;
                }

                // Acts as a modulo over the loop clips, so counts past the end wrap around.
                while (count >= LoopClipsClips.Length)
                {
                    count -= LoopClipsClips.Length;
                }

                return LoopClipsClips[count];
            }
        }
    }
}
