/*
 * Copies GetRot's local rotation onto Tr every LateUpdate; on enable and on disable it zeroes and
 * sleeps every listed rigidbody.
 */
using UnityEngine;

public class HoldJointPosition : MonoBehaviour
{
    public Transform GetRot;
    public Transform Tr;
    public Rigidbody[] rbs;

    void OnEnable()
    {
        for (int i = 0; i < rbs.Length; i++)
        {
            rbs[i].velocity = Vector3.zero;
            rbs[i].angularVelocity = Vector3.zero;
            rbs[i].Sleep();
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < rbs.Length; i++)
        {
            rbs[i].velocity = Vector3.zero;
            rbs[i].angularVelocity = Vector3.zero;
            rbs[i].Sleep();
        }
    }

    /// <summary>
    /// LateUpdate runs after Update and animation in Unity, so this copy wins for the frame.
    /// </summary>
    private void LateUpdate()
    {
        Tr.localRotation = GetRot.localRotation;
    }
}
