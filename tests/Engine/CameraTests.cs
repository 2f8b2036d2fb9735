/*
 * Drives one camera shake through the running frame loop and measures how far the camera rises
 * along its up axis. The shake settings are filled in while the rig is inactive, and the camera is
 * marked as a virtual camera target. Two shakes are then triggered. The test checks the rise per
 * frame, the reported strength, the total rise and that the camera stays still once the shake
 * ends.
 */
using SolvaVo.FreeBlades;
using SolvaVo.VirtualCamera;
using UnityEngine;
using Xunit;

public class CameraTests : EngineTest
{
    [Fact]
    public void ShakeMovesTheCameraAlongItsUpAxisUntilItsTimeRunsOut()
    {
        var rig = new GameObject("rig");
        // The rig stays inactive until its config and the camera exist, so its components start
        // only when it is activated below.
        rig.SetActive(false);
        var config = rig.AddComponent<VirtualCameraShakeConfig>();
        config.shake = new[] { new VirtualCameraShakeConfig.ShakeConfig
        {
            curveVertical = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)),
            curveHorizontal = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f)),
            time = 0.2f, strength = 0.05f, noise = false, useSfx = false, useVibration = false,
        } };
        var cam = new GameObject("camera").AddComponent<Camera>();
        cam.fieldOfView = 60f;
        cam.transform.position = new Vector3(-10f, 0f, 0f);
        cam.transform.rotation = Quaternion.LookRotation(Vector3.right);
        cam.gameObject.AddComponent<MassVirtualCameraTarget>();
        rig.SetActive(true);
        EngineLoop.Frame();

        var shake = new CameraShakeConfig { id = 0, TimeStep = 1f };
        shake.Shake(new GameObject("blast").transform);
        shake.Shake(new GameObject("blast2").transform);
        EngineLoop.Frame();

        // The expected step is the view height ten units away, scaled by strength: 2 × 10 ×
        // tan(30°) × 0.05 ≈ 0.577.
        float step = 2f * 10f * Mathf.Tan(30f * Mathf.Deg2Rad) * 0.05f;
        Assert.Equal(step, cam.transform.position.y, 4);
        // Two Shake calls still report 0.05, not 0.1, so the second trigger does not add to the
        // first.
        Assert.Equal(0.05f, VirtualCameraShake.CameraShake, 4);
        Run(20);
        Assert.Equal(0f, VirtualCameraShake.CameraShake);
        float settled = cam.transform.position.y;
        // Once the shake has run out, the camera has risen twelve steps in all, about 6.93 units.
        Assert.Equal(12f * step, settled, 3);
        EngineLoop.Frame();
        Assert.Equal(settled, cam.transform.position.y);
    }
}
