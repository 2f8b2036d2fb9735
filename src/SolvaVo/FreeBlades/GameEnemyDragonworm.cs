/*
 * Specialises GameEnemy with a reduced set of locomotion and basic states and no falling. After
 * every reset it keeps a kinematic rigidbody with no gravity. It appends crossfade-animator data
 * to network serialization.
 */
using UnityEngine;
using Mirror;
using FX;

namespace SolvaVo.FreeBlades {
public class GameEnemyDragonworm : GameEnemy {

	protected override void InitLocomotionStates() {

		// Both state references are cleared before the states are rebuilt, so no state from an
		// earlier initialisation stays current.
		locomotionState = null;
		previousLocomotionState = null;

		InitLocomotionStateWalkDragonworm();
		InitLocomotionStateNone();
		InitLocomotionStateFight(isAttackSnapAvailable);
	}

	public override bool IsFallAvailable() {
		return false;
	}

	protected override void InitBasicStates() {

		basicState = null;
		previousBasicState = null;

		InitBasicStateSpawn();
		InitBasicStateRun();
		InitBasicStateDeathNoCut();
		InitBasicStateNone();

	}

	/// <summary>
	/// Locomotions
	/// </summary>
	public void InitLocomotionStateWalkDragonworm() {
		locomotionStateWalk = new LocomotionStateWalkDragonworm();
		locomotionStateWalk.Owner = this;
	}

	public override void InitAnimationParametersHash() {
		base.InitAnimationParametersHash();
	}

	public override void ResetPlayer() {
		base.ResetPlayer();
		SetStartDragonwormParameters();
	}
	public override void ResetPlayerParameters() {
		base.ResetPlayerParameters();
		SetStartDragonwormParameters();
	}

	void SetStartDragonwormParameters() {
		// A kinematic body with no gravity is not moved by physics forces. This is reapplied after
		// both base reset paths, which run first.
		RigBody.isKinematic = true;
		RigBody.useGravity = false;
	}

	
	public override CharacterFxManager GetCharacterFxManager() {
		return CharacterFx;
	}

	public override void OnChildSerializeAll(NetworkWriter writer) {
		base.OnChildSerializeAll(writer);
		// Crossfade animator data is written after the base data, and OnChildDeserializeAll reads
		// it back in the same order, so the two methods must change together.
		OnChildSerializeAllCrossFadeAnimator(writer);
	}

	public override void OnChildDeserializeAll(NetworkReader reader) {
		base.OnChildDeserializeAll(reader);
		OnChildDeserializeAllCrossFadeAnimator(reader);
	}
}
}
