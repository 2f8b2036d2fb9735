/*
 * Lets a flock of BirdInstance objects react together to events. Each enabled group resets its
 * birds and joins a static registry, and leaves it when disabled. StartEvent checks every
 * registered group against an event's position and type. ActivateGroup then runs at most once per
 * enable, scaring every bird toward a move point and playing the optional sound. Disabling and
 * re-enabling the group clears its Activated flag.
 */
using System.Collections.Generic;
using UnityEngine;
using SFX;

namespace LANSALIX {
public class BirdGroup : MonoBehaviour
{
	public enum GroupTypes { Scare, Atract }

	[Header("Configuration")]
	public GroupTypes GroupType;
	public bool ActivateByExplosion = true;
	public bool ActivateByKnockdown = true;
	public float MaxDistance = 10f;

	[Header("Objects")]
	public BirdInstance[] Birds;
	public Transform[] MovePoints;
	public bool RandomizePoints;
	public SFXManagerSource ActivateSound;

	/// <summary>
	/// Holds only enabled groups; OnEnable adds and OnDisable removes, so StartEvent never reaches
	/// a disabled group.
	/// </summary>
	private static HashSet<BirdGroup> BirdGroups = new HashSet<BirdGroup>();
	private bool Initialised;
	private bool Activated;

	private void Init()
	{
		if(Initialised)
		{
			return;
		}
		for(int i = 0; i < Birds.Length; i++)
		{
			if(Birds[i])
			{
				Birds[i].ResetBird();
			}
		}
		// The set ignores duplicates, so repeated Init calls cannot register a group twice.
		BirdGroups.Add(this);
		Initialised = true;
		// Reset here, so a group can fire again only after OnDisable has cleared Initialised.
		Activated = false;
	}

	private void OnEnable()
	{
		Init();
	}

	private void OnDisable()
	{
		BirdGroups.Remove(this);
		Initialised = false;
	}

	public static void StartEvent(GameObject SourceObject, AnimationCurve DistanceCurve, StaticCutComponent.EventTypes EventType)
	{
		foreach(BirdGroup Group in BirdGroups)
		{
			Vector3 EventSource = SourceObject.transform.position;
			float Distance = (Group.transform.position - SourceObject.transform.position).magnitude;
			// The reach of an event is the time of the curve's last key, so the curve needs at
			// least one key. A group must also pass its own MaxDistance check in ActivateGroup.
			float MaxDistanceCurve = DistanceCurve[DistanceCurve.length-1].time;
			switch(EventType)
			{
			case StaticCutComponent.EventTypes.Explosion:
				if(Group.ActivateByExplosion && Distance < MaxDistanceCurve)
				{
					Group.ActivateGroup(EventSource);
				}
				break;
			case StaticCutComponent.EventTypes.Knockdown:
				if(Group.ActivateByKnockdown && Distance < MaxDistanceCurve)
				{
					Group.ActivateGroup(EventSource);
				}
				break;
			case StaticCutComponent.EventTypes.Scary:
				if(Group.GroupType == GroupTypes.Scare && Distance < MaxDistanceCurve)
				{
					Group.ActivateGroup(EventSource);
				}
				break;
			case StaticCutComponent.EventTypes.Atract:
				if(Group.GroupType == GroupTypes.Atract && Distance < MaxDistanceCurve)
				{
					Group.ActivateGroup(EventSource);
				}
				break;
			}
		}
	}

	public void ActivateGroup(Vector3 Point)
	{
		// One-shot: later events are ignored until the group is re-enabled.
		if(Activated)
		{
			return;
		}

		Vector3 Dist = transform.position - Point;
		if(Dist.sqrMagnitude > MaxDistance * MaxDistance)
		{
			return;
		}

		// Init does nothing for a group that is already enabled; it only matters if this is called
		// while the group is disabled.
		Init();
		switch(GroupType)
		{
		case GroupTypes.Scare:
			ActivateScare();
			break;
		case GroupTypes.Atract:
			ActivateAtract();
			break;
		}
		if(ActivateSound != null)
		{
			ActivateSound.PlayDefault();
		}
		Activated = true;
	}

	private void ActivateAtract()
	{
	}

	private void ActivateScare()
	{
		// With no move points there is nowhere to send the birds, so nothing happens.
		if(MovePoints.Length == 0)
		{
			return;
		}
		for(int i = 0; i < Birds.Length; i++)
		{
			if(Birds[i] == null)
			{
				continue;
			}
			if(RandomizePoints)
			{
				Birds[i].ScareBird( MovePoints[Random.Range(0, MovePoints.Length)].position );
			}
			else
			{
				// Without randomizing, bird i uses point i, so MovePoints needs at least as many
				// entries as Birds.
				Birds[i].ScareBird( MovePoints[i].position );
			}
		}
	}
}
}
