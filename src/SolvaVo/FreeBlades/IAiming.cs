/*
 * Aiming contract: set an ITargetable, check availability, start free or fixed-angle aiming, and
 * stop.
 */
namespace SolvaVo.FreeBlades
{
	public interface IAiming
	{
		void SetAimingTarget(ITargetable target);
		bool CanAim();
		bool IsAimingAvailable();
		void StartAiming(float aimingAngleSpeed);
		void StartAngleAiming(float aimingAngle, float aimingAngleSpeed);
		void StopAiming();
	}
}
