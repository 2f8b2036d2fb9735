using UnityEngine;

namespace SolvaVo.VirtualCamera
{
	public interface IVirtualCamera
	{
		/// <summary>Returns camera's field of view. Setting this value will change the lens focal length to fit the provided FOV in camera sensor.</summary>
		float FieldOfView(float fieldOfView);

		/// <summary>Returns camera's near clip plane distance. The clip plane is a plane parallel to camera near the point of view, points behind this plane will not be rendered.</summary>
		float NearClipPlane(float nearClipPlane);

		/// <summary>Returns camera's far clip plane distance. The clip plane is a plane parallel to camera near the point of view, objects further away than the set distance won't be rendered.</summary>
		float FarClipPlane(float farClipPlane);

		Vector3 Position(Vector3 position);
		Vector3 Scale(Vector3 scale);
		Vector3 RotationEulers(Vector3 rotationEulers);
	}
}
