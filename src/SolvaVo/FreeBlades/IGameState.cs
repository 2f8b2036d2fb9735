/*
 * One game state. It receives the same collision, controller-hit and trigger events as a Unity
 * MonoBehaviour, as Do methods. It also gets enter and exit calls, fixed, late and normal update
 * calls with a time value, and Reset.
 */
namespace SolvaVo.FreeBlades
{
	public interface IGameState
	{
		void DoCollisionEnter(UnityEngine.Collision collisionInfo);
		void DoCollisionExit(UnityEngine.Collision collisionInfo);
		void DoCollisionStay(UnityEngine.Collision collisionInfo);
		void DoControllerColliderHit(UnityEngine.ControllerColliderHit collider);
		void DoTriggerEnter(UnityEngine.Collider other);
		void DoTriggerExit(UnityEngine.Collider other);
		void DoTriggerStay(UnityEngine.Collider other);

		void OnEnter();
		void OnExit();

		void OnFixedUpdate(float time);
		void OnLateUpdate(float time);
		void OnUpdate(float time);

		void Reset();
	}
}
