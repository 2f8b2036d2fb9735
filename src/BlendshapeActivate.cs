/*
 * Switches GameObjects on or off depending on whether a skinned mesh's blendshape weight is above
 * a threshold. Each LateUpdate runs Execute on every entry. Execute only calls SetActive when the
 * weight crosses the trigger, or on the first frame after a reset. OnDisable puts each object into
 * its disable state and resets the entry, so the next enabled frame applies the current state
 * again.
 */
using UnityEngine;
using System;

public class BlendshapeActivate : MonoBehaviour
{
	public BlendshapeActivateObject[] Objects;

	void LateUpdate()
    {
		for (int i = 0; i < Objects.Length; i++)
		{
			Objects[i].Execute();
		}
	}

	/// <summary>
	/// lastValue is reset here, so after re-enabling, the first frame applies the state for the
	/// current weight.
	/// </summary>
	private void OnDisable()
	{
		for (int i = 0; i < Objects.Length; i++)
		{
			Objects[i].Obj.SetActive(Objects[i].ActiveOnDissable);
			Objects[i].ResetLastValue();
		}
	}

	[Serializable]
	public class BlendshapeActivateObject
	{
		public SkinnedMeshRenderer SMR;
		public int BlendshapeId;
		public float TriggerValue;
		public bool ActiveOverTrigger;
		public bool ActiveOnDissable;
		public GameObject Obj;
		float lastValue = -1f;

		internal void ResetLastValue()
		{
			lastValue = -1f;
		}

		public void Execute()
		{
			var blendshape = SMR.GetBlendShapeWeight(BlendshapeId);
			// A negative lastValue means no state has been applied yet. With TriggerValue 50, a
			// move from 40 to 60 flips the comparison and switches the object, while a move from
			// 60 to 70 does nothing.
			if(lastValue < 0 || (blendshape > TriggerValue) != (lastValue > TriggerValue)){
				if (blendshape > TriggerValue)
					Obj.SetActive(ActiveOverTrigger);
				else
					Obj.SetActive(!ActiveOverTrigger);
				lastValue = blendshape;
			}
		}
	}
}
