/*
 * Two contracts for weapon hits. IWeaponHitTarget checks a WeaponHitbox hit and exposes its
 * NetworkObject. IWeaponHitboxOwner extends it with orientation queries, parry stagger checks and
 * starts, hit and guard-hit events, alive and active flags, and side tests.
 */
using Mirror;
using SolvaVo.Networking;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface IWeaponHitTarget : IFactionMember, IBuffTarget, INetworkChildBehaviour
	{
		bool CheckHit(WeaponHitbox WeaponHitBox, int checkNumber);
		NetworkObject GetNetworkObject();
	}

	public interface IWeaponHitboxOwner : IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour
	{
		void SetWeaponHitboxOwner();
		bool DestroyOwner();
		void EnablePlayerComboStateHit();
		void SynchronizeEnablePlayerComboStateHit();

		float GetAttackTimerFromAttackStart();

		/// <summary>
		/// Each stagger kind has a Can check and a Start call; both take the damage dealer and
		/// return bool.
		/// </summary>
		bool CanStartParryStandardStagger(IWeaponHitboxOwner DamageDealer);
		bool StartParryStandardStagger(IWeaponHitboxOwner DamageDealer);

		bool CanStartParryFinisherStagger(IWeaponHitboxOwner DamageDealer);
		bool StartParryFinisherStagger(IWeaponHitboxOwner DamageDealer);

		bool CanBeHitByWeaponHitbox(IWeaponHitboxOwner Target, WeaponHitbox WeaponHitBox);

		Vector3 GetPosition();
		Vector3 GetForward();
		Vector3 GetRight();
		Vector3 GetHitNormal();

		bool FaceTarget(IWeaponHitboxOwner Target);
		void EventHitTarget(IWeaponHitboxOwner Target, float damage);
		float FinisherHealthPerKill();
		void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage);

		bool IsAlive();

		bool IsActive();

		float RagePerDamageMultiplier();
		bool IsOnRightSide(Vector3 position);

		bool IsOnRightSide(Vector3 position, Vector3 targetPosition);
	}

}
