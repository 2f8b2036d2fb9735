/*
 * On each enable, asks the referenced cutter for a cutscene cut placed at this transform with its
 * up and forward axes; when selected in the editor, a translucent 5 by 5 square in the local XZ
 * plane shows where it sits.
 */
using UnityEngine;

public class SkinCut_Cutscene : MonoBehaviour
{
    public SkinCut skincutter;
    public bool PositiveDirection;
    public bool CutByBindpose;
    public bool Dissolve;

    private void OnEnable()
    {
        skincutter.PerformCutsceneCut(transform.position, transform.up, transform.forward, 1, PositiveDirection, CutByBindpose, Dissolve);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = new Color(0f, 0f, 0f, 0.5f);
        Gizmos.DrawCube(Vector3.zero, new Vector3(5f, 0f, 5f));
    }
}
