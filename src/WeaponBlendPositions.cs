/*
 * Moves a weapon between four anchor transforms by a Data transform whose local position, divided
 * by Max, gives three weights from 0 to 1. A weight reaching 1 parents the weapon to its anchor (x
 * to Position1, y to Position2, z to Position3), and all three at zero parent it to Position0.
 * Otherwise the weapon returns under its first parent and is placed in world space between the
 * anchors. LateUpdate re-blends each frame, and ForceState, ForceUpdate and Reparent let other
 * code drive it directly.
 */
using UnityEngine;

public class WeaponBlendPositions : MonoBehaviour
{
	[System.Serializable]
	public class HideStateValues
	{
		public Vector3 BonePosition;
	}

	public enum ConnectedToStates
	{
		None,
		To0,
		To1,
		To2,
		To3
	}

	public enum HideStates
	{
		Hide,
		Show
	}

	public bool Active = true;

	public Transform Data;

	public float Max;

	public Transform Position0;

	public Transform Position1;

	public Transform Position2;

	public Transform Position3;

	[Header("Weapon Force States")]
	public Vector3 HidenState = new Vector3(0f, 0.5f, 0f);

	public Vector3 ShowState = new Vector3(-0.5f, 0f, 0f);

	[Header("Child")]
	public Transform ChildAnimBone;

	public Transform Child;

	/// <summary>
	/// Set by whichever of OnEnable or Start runs first; every release returns the weapon here.
	/// </summary>
	private Transform BeginParent;

	private Vector3 DataValues;

	private ConnectedToStates ConnectedTo;

	private const float MinimumValue = 0.001f;

	private const float MaximumValue = 0.999f;

	private bool HasX;

	private bool HasY;

	private bool HasZ;

	private void Start()
	{
		if (BeginParent == null)
		{
			BeginParent = base.transform.parent;
		}
		UpdateBoneData();
		UpdateBlend();
	}

	private void OnEnable()
	{
		if (BeginParent == null)
		{
			BeginParent = base.transform.parent;
		}
		ResetParrent();
		ForceUpdate();
	}

	private void LateUpdate()
	{
		UpdateBlend();
	}

	private float Clamp(float value)
	{
		// Snaps values near the ends so the exact anchor tests work: 0.9995 and 1.4 give 1, 0.0005
		// and -0.2 give 0.
		if (value >= MaximumValue)
		{
			return 1f;
		}
		if (value <= MinimumValue)
		{
			return 0f;
		}
		return value;
	}

	private void UpdateBoneData()
	{
		if (Data == null)
		{
			return;
		}
		// Example: Data at (-0.5, 0.2, 0) with Max 0.5 gives x 1 after negation, y 0.4 and z 0.
		DataValues = Data.localPosition / Max;
		DataValues.y = Clamp(DataValues.y);
		DataValues.z = Clamp(DataValues.z);
		DataValues.x = Clamp(DataValues.x * -1f);
	}

	public void ForceState(HideStates WeaponState)
	{
		switch (WeaponState)
		{
		case HideStates.Hide:
			Data.localPosition = HidenState;
			break;
		case HideStates.Show:
			Data.localPosition = ShowState;
			break;
		}
		// Without force this re-reads Data only while Active is true.
		UpdateBlend();
	}

	public void ForceUpdate()
	{
		UpdateBlend(force: true);
	}

	public void Reparent()
	{
		ResetParrent();
		UpdateBlend(force: true);
	}

	private void ResetParrent()
	{
		ConnectedTo = ConnectedToStates.None;
		// Keeps the world pose so leaving an anchor does not make the weapon jump.
		base.transform.SetParent(BeginParent, worldPositionStays: true);
	}

	private void UpdateBlend(bool force = false)
	{
		if (Active || force)
		{
			UpdateBoneData();
		}
		// First lets go of a held anchor once its own condition no longer holds, so the checks
		// below can pick a new one.
		switch (ConnectedTo)
		{
		case ConnectedToStates.To1:
			if (DataValues.x < 1f)
			{
				ConnectedTo = ConnectedToStates.None;
				base.transform.SetParent(BeginParent, worldPositionStays: true);
			}
			break;
		case ConnectedToStates.To2:
			if (DataValues.y < 1f)
			{
				ConnectedTo = ConnectedToStates.None;
				base.transform.SetParent(BeginParent, worldPositionStays: true);
			}
			break;
		case ConnectedToStates.To3:
			if (DataValues.z < 1f)
			{
				ConnectedTo = ConnectedToStates.None;
				base.transform.SetParent(BeginParent, worldPositionStays: true);
			}
			break;
		case ConnectedToStates.To0:
			if (DataValues.x + DataValues.y + DataValues.z > 0f)
			{
				ConnectedTo = ConnectedToStates.None;
				base.transform.SetParent(BeginParent, worldPositionStays: true);
			}
			break;
		}
		// Order sets priority: x at 1 wins over y and z, y over z, and Position0 needs all three
		// at zero.
		if (DataValues.x >= 1f)
		{
			if (ConnectedTo != ConnectedToStates.To1)
			{
				ConnectedTo = ConnectedToStates.To1;
				// Parenting without keeping the world pose and then zeroing the local transform
				// snaps the weapon onto the anchor so it follows it.
				base.transform.SetParent(Position1, worldPositionStays: false);
				base.transform.localPosition = Vector3.zero;
				base.transform.localRotation = Quaternion.identity;
				base.transform.localScale = Vector3.one;
			}
		}
		else if (DataValues.y >= 1f)
		{
			if (ConnectedTo != ConnectedToStates.To2)
			{
				ConnectedTo = ConnectedToStates.To2;
				base.transform.SetParent(Position2, worldPositionStays: false);
				base.transform.localPosition = Vector3.zero;
				base.transform.localRotation = Quaternion.identity;
				base.transform.localScale = Vector3.one;
			}
		}
		else if (DataValues.z >= 1f)
		{
			if (ConnectedTo != ConnectedToStates.To3)
			{
				ConnectedTo = ConnectedToStates.To3;
				base.transform.SetParent(Position3, worldPositionStays: false);
				base.transform.localPosition = Vector3.zero;
				base.transform.localRotation = Quaternion.identity;
				base.transform.localScale = Vector3.one;
			}
		}
		else if (DataValues.x + DataValues.y + DataValues.z <= 0f)
		{
			if (ConnectedTo != ConnectedToStates.To0)
			{
				ConnectedTo = ConnectedToStates.To0;
				base.transform.SetParent(Position0, worldPositionStays: false);
				base.transform.localPosition = Vector3.zero;
				base.transform.localRotation = Quaternion.identity;
				base.transform.localScale = Vector3.one;
			}
		}
		else
		{
			if (ConnectedTo != ConnectedToStates.None)
			{
				ResetParrent();
			}
			// Since Clamp turns values at or below the minimum into 0, each of these means the
			// weight is above zero.
			HasX = DataValues.x > MinimumValue;
			HasY = DataValues.y > MinimumValue;
			HasZ = DataValues.z > MinimumValue;
			// Two present weights are blended as a pair; if all three are present, x and z are
			// used and y is left out.
			if (HasX && HasZ)
			{
				TransformLerp2(DataValues.x, DataValues.z, Position1, Position3);
			}
			else if (HasX && HasY)
			{
				TransformLerp2(DataValues.x, DataValues.y, Position1, Position2);
			}
			else if (HasY && HasZ)
			{
				TransformLerp2(DataValues.y, DataValues.z, Position2, Position3);
			}
			else if (HasX)
			{
				// A single partial weight moves straight from Position0 toward its anchor; x 0.25
				// places it a quarter of the way.
				base.transform.position = Vector3.Lerp(Position0.position, Position1.position, DataValues.x);
				base.transform.rotation = Quaternion.Lerp(Position0.rotation, Position1.rotation, DataValues.x);
			}
			else if (HasY)
			{
				base.transform.position = Vector3.Lerp(Position0.position, Position2.position, DataValues.y);
				base.transform.rotation = Quaternion.Lerp(Position0.rotation, Position2.rotation, DataValues.y);
			}
			else if (HasZ)
			{
				base.transform.position = Vector3.Lerp(Position0.position, Position3.position, DataValues.z);
				base.transform.rotation = Quaternion.Lerp(Position0.rotation, Position3.rotation, DataValues.z);
			}
		}
		if (Child)
		{
			// Copies the animated bone's local pose onto Child after every blend.
			Child.localPosition = ChildAnimBone.localPosition;
			Child.localRotation = ChildAnimBone.localRotation;
		}
	}

	private void TransformLerp2(float value1, float value2, Transform tr1, Transform tr2)
	{
		float totalWeight = value1 + value2;
		if (totalWeight <= 0f)
		{
			base.transform.position = Position0.position;
			base.transform.rotation = Position0.rotation;
		}
		else
		{
			// Example: x 0.3 and z 0.2 give total 0.5 and t 0.4, so the point 40% from tr1 to tr2
			// is reached halfway from Position0; totals above 1 stop at that point because Lerp
			// clamps.
			float t = value2 / totalWeight;
			base.transform.position = Vector3.Lerp(Position0.position, Vector3.Lerp(tr1.position, tr2.position, t), totalWeight);
			base.transform.rotation = Quaternion.Lerp(Position0.rotation, Quaternion.Lerp(tr1.rotation, tr2.rotation, t), totalWeight);
		}
	}
}
