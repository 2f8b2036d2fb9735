/*
 * After other updates each frame, replaces the chosen world axes of this object's position with
 * fixed values and leaves the other axes as they are.
 */
using UnityEngine;

public class HoldWorldPosition : MonoBehaviour
{
    public bool HoldX;
    public float WorldX;
    public bool HoldY;
    public float WorldY;
    public bool HoldZ;
    public float WorldZ;

    /// <summary>
    /// LateUpdate runs after Update, so movement applied earlier in the frame is overridden.
    /// </summary>
    void LateUpdate()
    {
        Vector3 valueHold = transform.position;
        if (HoldX)
        {
            valueHold.x = WorldX;
        }
        if (HoldY)
        {
            valueHold.y = WorldY;
        }
        if (HoldZ)
        {
            valueHold.z = WorldZ;
        }
        transform.position = valueHold;
    }
}
