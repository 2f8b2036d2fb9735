/*
 * Sets Cutted while a collider tagged with the controller's cut tag overlaps this trigger, and on
 * entry stores the HitCount from the WeaponHitbox on that collider's parent.
 */
using UnityEngine;

public class BoneRagdollControler : MonoBehaviour
{
	public SkinCut_Info Controler;

	public bool Cutted;

	public int LastHitId;

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == Controler.CutTag)
		{
			Cutted = true;
			if (LastHitId != other.transform.parent.gameObject.GetComponent<WeaponHitbox>().HitCount)
			{
				LastHitId = other.transform.parent.gameObject.GetComponent<WeaponHitbox>().HitCount;
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == Controler.CutTag)
		{
			Cutted = false;
		}
	}
}
