/*
 * A named facial pose made of 35 blend shape weights, each in 0–100.
 */
using UnityEngine;

[CreateAssetMenu(menuName="LipSync Learning/Emotion")]
public class FaceEmotion : ScriptableObject
{

    public string Emotion = "New Emotion";
    
    [Range(0,100.0f)]
    public float[] Blends = new float[35];
    
}
