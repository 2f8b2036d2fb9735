/*
 * On enable, sets each selected local Euler axis to a random angle from 0 to 360 degrees and keeps
 * the other axes as they were. It then copies the resulting local rotation to each listed
 * transform.
 */
using UnityEngine;

public class RandomLocalRotationOnEnable : MonoBehaviour
{
    public bool randomX = true;
    public bool randomY = true;
    public bool randomZ = true;

    [Tooltip("Other objects that will get the same rotation")]
    public Transform[] Childs;

    void OnEnable()
    {
        var randomizedRotation = transform.localEulerAngles;
        if (randomX)
        {
            randomizedRotation.x = Random.Range(0f, 360f);
        }
        if (randomY)
        {
            randomizedRotation.y = Random.Range(0f, 360f);
        }
        if (randomZ)
        {
            randomizedRotation.z = Random.Range(0f, 360f);
        }
        transform.localEulerAngles = randomizedRotation;

        // If the Childs array or any of its entries is null, this loop throws. Each entry gets the
        // same localRotation, so it matches only relative to its own parent.
        for (int i = 0; i < Childs.Length; i++)
        {
            Childs[i].transform.localRotation = transform.localRotation;
        }
    }
}
