/*
 * Each physics step moves this object's Rigidbody to the parent transform's position with
 * MovePosition, so the body follows through the physics engine. Awake needs parentTransform
 * assigned and a Rigidbody on this object.
 */
using UnityEngine;

public class JointPhysics : MonoBehaviour
{
    public Transform parentTransform;
    private Rigidbody thisRigidbody;
    private Vector3 parentPosLastFrame;

    void Awake()
    {
        thisRigidbody = transform.GetComponent<Rigidbody>();
        parentPosLastFrame = parentTransform.position;
    }

    void FixedUpdate()
    {
        var parentPos = parentTransform.position;
        thisRigidbody.MovePosition(parentPos);
        parentPosLastFrame = parentPos;
    }
}
