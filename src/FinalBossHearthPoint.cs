/*
 * Each frame, in the editor as well, publishes tr's world position as a global shader vector.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FinalBossHearthPoint : MonoBehaviour
{
    public Transform tr;

    static readonly int SHADER_HEARTH = Shader.PropertyToID("_HearthPos");
    void LateUpdate()
    {
        Shader.SetGlobalVector(SHADER_HEARTH, tr.position);
    }
}
