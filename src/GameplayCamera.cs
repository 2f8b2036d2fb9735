/*
 * Moves the camera rig along world z to follow the first player character. A new goal is set only
 * when the character leaves a dead zone around the rig, the rig eases toward that goal, and the
 * pivot follows the character's height.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

public class GameplayCamera : MonoBehaviour
{
	public Transform CamPivot;
	public float SnapDeadZone;
	public float SnapZone;

	public float SnapSpeed;
	public float DirectionStrength;

	public Transform ClampLeft;
	public Transform ClampRight;
	public float ClampDeadZone;

	private float CamPos_Forward;

	private ITargetable GetCameraTarget()
	{
		ITargetable target;

		target = GameManager.GetFirstPlayerCharacter();
		if (target != null)
		{
			return target;
		}

		return null;
	}

	private void Start() 
	{
		ITargetable target = GetCameraTarget();
		if (target == null)
		{
			return;
		}

	    CamPos_Forward = target.GetPosition().z;
	}

	private void LateUpdate() 
	{
		ITargetable target = GetCameraTarget();
		if (target == null)
		{
			return;
		}

	    Vector3 targetforward = target.gameObject.transform.forward;
	    targetforward.y = 0.0f;
	    targetforward.x = 0.0f;
	    Vector3 targetPos = target.GetPosition();
	        
	    // With SnapDeadZone 2 and the rig at z 10, a character at z 7 sets a new goal; between z 8
	    // and 12 the old goal holds.
	    if (targetPos.z < transform.position.z - SnapDeadZone)
	    {
	        // The goal is SnapZone ahead of the character, shifted by its facing, and kept between
	        // the clamp transforms inset by ClampDeadZone.
	        CamPos_Forward = Mathf.Clamp(targetPos.z + SnapZone + (targetforward.z * DirectionStrength), ClampLeft.position.z + ClampDeadZone, ClampRight.position.z - ClampDeadZone);
	    }
	    else if (targetPos.z > transform.position.z + SnapDeadZone)
	    {
	        CamPos_Forward = Mathf.Clamp(targetPos.z - SnapZone + (targetforward.z * DirectionStrength), ClampLeft.position.z + ClampDeadZone, ClampRight.position.z - ClampDeadZone);
	    }
	    
	    // Lerping toward Vector3.forward times the goal also pulls the rig's x and y toward zero.
	    transform.position = Vector3.Lerp(transform.position, Vector3.forward * CamPos_Forward, Time.deltaTime * SnapSpeed);
	    
	    // ChYOffset is how far the pivot sits above its goal height; Mathf.Lerp clamps it to 0..1,
	    // so the follow rate runs from 1 down to 0.7 per second.
	    float ChYOffset = (CamPivot.position.y - (targetPos.y - target.GetHeight() + 0.7f));
	    CamPivot.position = Vector3.Lerp(CamPivot.position, new Vector3(transform.position.x, targetPos.y - target.GetHeight() + 0.7f, transform.position.z), Time.deltaTime * Mathf.Lerp(1.0f, 0.7f, ChYOffset));
	}
}
