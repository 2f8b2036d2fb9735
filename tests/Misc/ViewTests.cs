using SolvaVo.Ecs;
using SolvaVo.VirtualCamera;
using UnityEngine;
using Xunit;

public class ViewTests : EngineTest
{
    static Camera GameplayCamera()
    {
        return FlowScene.Make<Camera>("Main Camera", c =>
        {
            c.fieldOfView = 60f;
            // Virtual cameras drive the gameplay camera through this target component.
            c.gameObject.AddComponent<MassVirtualCameraTarget>();
        });
    }

    [Fact]
    public void TheGameplayCameraFollowsItsVirtualCameraTarget()
    {
        Camera camera = GameplayCamera();
        Transform hero = new GameObject("Hero").transform;
        FlowScene.Make<TargetVirtualCamera>("FollowCamera", v =>
        {
            v.transform.rotation = Quaternion.Euler(20f, 90f, 0f);
            v.target = hero;
            v.targetOffset = Vector3.up;
            v.targetDistance = 8f;
            v.fieldOfView = 40f;
        });

        hero.position = new Vector3(0f, 0f, 12f);
        EngineLoop.Frame();
        // Expected spot: the hero plus the 1 m up offset plus 8 m back along the virtual camera's
        // rotation (pitch 20°, yaw 90°).
        Vector3 back = Quaternion.Euler(20f, 90f, 0f) * Vector3.back * 8f;
        Assert.True(Vector3.Distance(hero.position + Vector3.up + back, camera.transform.position) < 1e-3f);
        // The field of view comes from the virtual camera, 40 rather than 60.
        Assert.Equal(40f, camera.fieldOfView, 3);

        hero.position = new Vector3(0f, 2f, -5f);
        EngineLoop.Frame();
        Assert.True(Vector3.Distance(hero.position + Vector3.up + back, camera.transform.position) < 1e-3f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(20f, 90f, 0f), camera.transform.rotation) < 0.01f);
    }

    static CulledRenderer Culled(string name, float z)
    {
        return FlowScene.Make<CulledRenderer>(name, c =>
        {
            c.transform.position = new Vector3(0f, 0f, z);
            c.gameObject.AddComponent<MeshRenderer>();
        });
    }

    [Fact]
    public void CullingSwitchesOffARendererOutsideTheGameplayCameraView()
    {
        // Read only for its side effect of setting up the game systems that cull.
        _ = MassGameSystems.Instance;
        Camera camera = GameplayCamera();
        // The camera sits at the origin looking along +z, so z = 20 is in view and z = −20 is
        // behind it.
        CulledRenderer ahead = Culled("Ahead", 20f), behind = Culled("Behind", -20f);
        EngineLoop.Frame();

        Assert.True(ahead.Renderer.enabled);
        Assert.False(behind.Renderer.enabled);

        // Turning 180° swaps which renderer is in view.
        camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        EngineLoop.Frame();
        Assert.False(ahead.Renderer.enabled);
        Assert.True(behind.Renderer.enabled);
    }

    [Fact]
    public void DriftingCloudsDestroyTheirFadeCopyOfTheMaterialOnceTheFadeIsOver()
    {
        // The material is only compared by reference, so no shader is needed.
        var sky = new Material((Shader)null);
        var clouds = FlowScene.Make<Skybox.AnimateClouds>("Clouds", c =>
        {
            c.gameObject.AddComponent<MeshRenderer>().sharedMaterial = sky;
            // A 1 s animation with a 0.2 s blend starting at once; the 20 frames run past the
            // blend.
            c.AnimTime = 1f;
            c.BlendTime = 0.2f;
            c.BeginTime = 0f;
        });
        MeshRenderer renderer = clouds.GetComponent<MeshRenderer>();

        EngineLoop.Frame();
        Material fade = renderer.sharedMaterial;
        Assert.NotSame(sky, fade);
        Run(20);
        Assert.Same(sky, renderer.sharedMaterial);
        // Unity's == is true for a destroyed object; the reference itself is not null.
        Assert.True(fade == null);
    }
}
