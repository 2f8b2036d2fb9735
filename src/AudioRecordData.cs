/*
 * Stores an audio clip together with timed frames of 51 blend shape values, which the audio player
 * components read back during playback.
 */
using UnityEngine;
using SolvaVo.LipSync;
using System;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "LipSync/AudioRecordData")]
public class AudioRecordData : ScriptableObject
{
    public List<BlendShapesData> data = new List<BlendShapesData>();

    public AudioClip audioClip;

    [Serializable]
    public class BlendShapesData
    {
        public float time;
        public float[] blendShapesData;

        public BlendShapesData(float time, float[] blendShapesData)
        {
            this.time = time;
            // The array is copied, so later changes the caller makes leave the stored frame
            // unchanged.
            this.blendShapesData = new float[blendShapesData.Length];
            Array.Copy(blendShapesData, this.blendShapesData, blendShapesData.Length);
        }
    }

    public void Add(float time, float[] blendShapesData)
    {
        // A frame that is null or not exactly 51 values long is dropped without notice.
        if (blendShapesData == null || blendShapesData.Length != 51)
            return;

        data.Add(new BlendShapesData(time, blendShapesData));
    }

    public void Save(string name)
    {
    }
}
