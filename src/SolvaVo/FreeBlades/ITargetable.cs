/*
 * Contract for anything the game can target. It combines weapon hits, initialization, HUD offset,
 * faction and HP listening. It adds position and collider queries, control switching, AI access,
 * HUD and UI data, and a removal event.
 */
using Mirror;
using SolvaVo.Networking;
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface ITargetable : IWeaponHitboxOwner, IInitializer, IHudOffset, IInitializedFaction, IHpOwnerListener
	{
		// Game Object
		GameObject gameObject
		{
			// This has the same name and type as Component.gameObject, so a MonoBehaviour that
			// implements the interface satisfies this getter with its inherited property.
			get;
		}

		CommitmentBuffer CommitmentBuffer { get; }

		AiController AiController { get; }

		int CommitmentWait { get; }

		int CommitmentAttack { get; }

		int CommitmentAttackSupport { get; }

		Vector3 GetCenterPosition();
		Vector3 GetGroundPosition();
		Vector3 GetGroundNormal();
		Vector3 GetCachedGroundPosition();
		Vector3 GetCachedPosition(int timeFrameCount);
		Vector3 GetCharacterColliderCenter();
		float GetCharacterColliderRadius();
		float GetCharacterColliderHeight();
		Vector3 GetCharacterColliderPosition();

		Vector3 GetVelocity();
		bool IsFacingRight();

		/// <summary>
		/// reset defaults to false when omitted.
		/// </summary>
		void EnableControl(bool reset = false);
		void DisableControl();
		bool IsAiEnabled();
		bool IsAlwaysAttacking();



		/// <summary>
		/// _cameraOffsetY defaults to 0 when omitted.
		/// </summary>
		Vector3 GetCameraPosition(float _cameraOffsetY = 0f);

		bool CanBeControlled();

		bool CanBeMovedByController();

		float GetHeight();

		int GetPriority();

		bool IgnorePriority();

		bool IsInArea(Vector3 position, Vector3 area);

		Hud.GcHudTypes HudType();

		GameObject GameCharacterHudOverride();

		string GetName();
		Sprite GetUiAvatar();
		Sprite GetUiAvatarInactive();
		bool CanShowParryFinisherStagger();
		void ActionRemoveCurrentTargetable();
		void RegisterActionRemoveCurrentTargetable(Action _event);
		void UnregisterActionRemoveCurrentTargetable(Action _event);
	}
}
