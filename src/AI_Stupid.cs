/*
 * MonoBehaviour whose Start and Update bodies are empty, so attaching it changes nothing.
 */
using UnityEngine;

public class AI_Stupid : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
