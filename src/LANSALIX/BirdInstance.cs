/*
 * Shared base for animals that idle and can be scared or attracted. Subclasses override the
 * virtual hooks. Update dispatches each frame on BirdState to UpdateScared or UpdateIdle, and
 * PlayRandomIdle picks and starts one of the named idle animations.
 */
using UnityEngine;
using SFX;

namespace LANSALIX {
public class BirdInstance : MonoBehaviour
{
	public enum BirdStates { None, Idle, Scared, Attracted }

	public Animator Anim;
	public SFXManagerSource AS;
	public SkinnedMeshRenderer Rend;
	protected Vector3 RunToPoint;

	public string[] RandomIdles;
	public float IdleCrossfade;
	[Range(0f, 100f)]
	public float IdleChangeChance;

	protected BirdStates BirdState;

	public virtual void ResetBird(){}
	public virtual void ScareBird(Vector3 RunPoint){}
	public virtual void AtractBird(Vector3 AtractPoint){}
	
	protected void PlayRandomIdle(bool RandomTime)
	{
		// IdleChangeChance is a percentage: at 30, a roll above 30 skips the change, so an idle
		// starts about 30% of the time; at 0 the check is skipped and an idle always plays.
		if(IdleChangeChance > 0 && Random.Range(0f, 100f) > IdleChangeChance)
		{
			return;
		}
		
		// RandomIdles needs at least one entry, or the index below is out of range.
		int RandomIndex = Random.Range(0, RandomIdles.Length);
		string AnimationName = RandomIdles[RandomIndex];
		if(IdleCrossfade > 0)
		{
			// RandomTime starts the clip at a random normalized point so several animals do not
			// play in unison.
			Anim.CrossFade(AnimationName, IdleCrossfade, 0, RandomTime ? Random.Range(0f, 1f) : 0f);
		}
		else
		{
			Anim.Play(AnimationName, 0, RandomTime ? Random.Range(0f, 1f) : 0f);
		}
	}

	public void OnIdleEnd()
	{
		// Ignored outside Idle, so a scared animal is not pulled back into an idle clip.
		if(BirdState == BirdStates.Idle)
		{
			PlayRandomIdle(false);
		}
	}

	private void Update()
	{
		switch(BirdState)
		{
		case BirdStates.Scared:
			UpdateScared();
			break;
		case BirdStates.Attracted:
			break;
		case BirdStates.Idle:
			UpdateIdle();
			break;
		}
	}

	public virtual void UpdateIdle(){}
	public virtual void UpdateScared(){}
}
}
