/*
 * Airborne grenade variant that adds gravity control and replaces the base velocity reflections
 * with fixed-angle launches. Parry, kick and guard each build a direction from an angle, mirror it
 * by facing, scale it, and then refresh facing. The gravity flag is applied whenever speed is set
 * and is appended after the base network fields.
 */
using Mirror;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class GrenadeAir : Grenade
	{
		[Tooltip("czy granat używa gravity")]
		public bool useGravity = true;

		public float ParryAngle = 30f;

		public float ParrySpeed = 3f;

		public float KickAngle = 5f;

		public float KickSpeed = 4f;

		public float GuardSpeedMultiplication = 0.25f;

		public float GuardAngle;

		public override void OnChildSerializeAllProjectile(NetworkWriter writer)
		{
			base.OnChildSerializeAllProjectile(writer);
			writer.WriteBoolean(Rigidbody.useGravity);
		}

		public override void OnChildDeserializeAllProjectile(NetworkReader reader)
		{
			base.OnChildDeserializeAllProjectile(reader);
			Rigidbody.useGravity = reader.ReadBoolean();
		}

		protected override void StartSpeed()
		{
			Rigidbody.useGravity = useGravity;
			base.StartSpeed();
		}

		public override void SetSpeedForward(float speed)
		{
			Rigidbody.useGravity = useGravity;
			base.SetSpeedForward(speed);
		}

		/// <summary>
		/// Mirrors on FacingRight, the opposite of StartSpeed, so the grenade is sent back.
		/// Example: ParryAngle 30, ParrySpeed 3, facing right gives (0, 1.5, -2.6).
		/// </summary>
		protected override void ChangeSpeedOnParry()
		{
			Vector3 velocity = Vector3.zero;
			velocity = Quaternion.Euler(0f - ParryAngle, 0f, 0f) * Vector3.forward;
			if (FacingRight)
			{
				velocity.x = 0f - velocity.x;
				velocity.z = 0f - velocity.z;
			}
			velocity *= ParrySpeed;
			Rigidbody.velocity = velocity;
			UpdateFacing();
		}

		/// <summary>
		/// The direction follows the attacker's facing, not the grenade's.
		/// </summary>
		protected override void ChangeSpeedOnKick(bool attackerFacingRight)
		{
			Vector3 velocity = Vector3.zero;
			velocity = Quaternion.Euler(0f - KickAngle, 0f, 0f) * Vector3.forward;
			if (!attackerFacingRight)
			{
				velocity.x = 0f - velocity.x;
				velocity.z = 0f - velocity.z;
			}
			velocity *= KickSpeed;
			Rigidbody.velocity = velocity;
			UpdateFacing();
		}

		protected override void ChangeSpeedOnGuard()
		{
			Vector3 velocity = Vector3.zero;
			velocity = Quaternion.Euler(0f - GuardAngle, 0f, 0f) * Vector3.forward;
			if (FacingRight)
			{
				velocity.x = 0f - velocity.x;
				velocity.z = 0f - velocity.z;
			}
			// The new speed scales with the current speed: 0.25 × 8 gives 2.
			velocity *= GuardSpeedMultiplication * Rigidbody.velocity.magnitude;
			Rigidbody.velocity = velocity;
			UpdateFacing();
			// Re-enters RUN here; EventGuardHitTarget then re-shows the hitbox.
			StartState(State.RUN);
		}
	}

}
