/*
 * Cycles every renderer in Rends through TestMaterials, showing each shader and material name in
 * MatName. It then schedules itself again after WaitTime seconds, wrapping back to the first
 * material at the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerformanceTest : MonoBehaviour
{
    public Material[] TestMaterials;
    public int WaitTime;
    public MeshRenderer[] Rends;

    public Text MatName;

    private int NextMat;
    // Use this for initialization
    void Start()
    {
        SetNextMat();

    }

    void SetNextMat()
    {
        for (int r = 0; r < Rends.Length; r++)
        {
            Rends[r].sharedMaterial = TestMaterials[NextMat];
        }

        MatName.text = TestMaterials[NextMat].shader.name + "\n(" + TestMaterials[NextMat].name + ")";

        // With three materials, NextMat runs 0, 1, 2, 0, and so on.
        NextMat++;
        if (NextMat >= TestMaterials.Length)
        {
            NextMat = 0;
        }

        Invoke("SetNextMat", WaitTime);
    }
}
