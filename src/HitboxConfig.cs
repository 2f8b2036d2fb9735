/*
 * Places and sizes a weapon hitbox from authored segments. Each HitboxCoord gives a start and end
 * point relative to the hitbox's parent, a roll angle and a cross-section size. SetHitbox applies
 * a single entry, while SetHitboxBlended interpolates between two entries by lerp. Both write the
 * hitbox transform and then pass a size to WeaponHitbox.SetHitBoxSize.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitboxConfig : MonoBehaviour
{
    [System.Serializable]
    public class HitboxCoord
    {
        public string Name;
        public Vector3 Start;
        public Vector3 End = Vector3.forward;
        public float Height = 0.05f;
        public float Depth = 0.5f;

        public float Rotation_Z = 0;
        public Vector3 CutRotationOffset = new Vector3();

    }

    public Transform DebugPlayer;
    public List<HitboxCoord> HitBoxCoords;

    /// <summary>
    /// Static scratch values shared by all instances and overwritten on every call.
    /// </summary>
    private static Vector3 forward;
    private static Vector3 Start;
    private static Vector3 End;

    public void SetHitbox(int HitboxId, WeaponHitbox Hitbox, int HitboxNumber)
    {
        Start = HitBoxCoords[HitboxId].Start;
        End = HitBoxCoords[HitboxId].End;
        forward = End - Start;

        var trans = Hitbox.transform;
        // The box is centred on the segment's midpoint, faces along the segment with up as the
        // reference, and is then rolled by Rotation_Z degrees around its own forward axis.
        // Example: Start (0,0,0) and End (0,0,1) put it at (0,0,0.5).
        trans.localPosition = (Start + End) / 2;
        trans.localRotation = Quaternion.LookRotation(forward, Vector3.up);
        trans.RotateAround(
            trans.position, 
            trans.forward, 
            HitBoxCoords[HitboxId].Rotation_Z);

        // The size is (Depth, Height, segment length). With the default Start of zero and End of
        // forward, that is (0.5, 0.05, 1).
        Hitbox.SetHitBoxSize
        (
            HitboxNumber,
            new Vector3(
                HitBoxCoords[HitboxId].Depth,
                HitBoxCoords[HitboxId].Height,
                forward.magnitude
            )
        );
    }

    public void SetHitboxBlended(int HitboxId, int HitboxId2, float lerp, WeaponHitbox Hitbox, int HitboxNumber, int HitboxNumber2)
    {
        Start = Vector3.Lerp(HitBoxCoords[HitboxId].Start, HitBoxCoords[HitboxId2].Start, lerp);
        End = Vector3.Lerp(HitBoxCoords[HitboxId].End, HitBoxCoords[HitboxId2].End, lerp);
        forward = End - Start;

        var trans = Hitbox.transform;
        trans.localPosition = (Start + End) / 2;
        trans.localRotation = Quaternion.LookRotation(forward, Vector3.up);
        trans.RotateAround(trans.position, trans.forward, Mathf.Lerp(HitBoxCoords[HitboxId].Rotation_Z, HitBoxCoords[HitboxId2].Rotation_Z, lerp));

        Hitbox.SetHitBoxSize(
            lerp < 0.5f ? HitboxNumber : HitboxNumber2,
            new Vector3(
                Mathf.Lerp(HitBoxCoords[HitboxId].Depth, HitBoxCoords[HitboxId2].Depth, lerp),
                Mathf.Lerp(HitBoxCoords[HitboxId].Height, HitBoxCoords[HitboxId2].Height, lerp),
                forward.magnitude
            )
        );
    }

}
