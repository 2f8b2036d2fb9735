/*
 * Shakes a camera along its own up and right axes by per-type curves from
 * VirtualCameraShakeConfig. The offset is scaled by the visible height at the plane x=0, reduced
 * by falloff with the source transform's distance and optionally modulated by Perlin noise. timer
 * measures the whole life against timerMax for IsFinished, while loopTimer wraps so the curves
 * repeat loopCountMax times. The static ShaderValue is shared by every instance and holds the last
 * applied strength. Changes between zero and nonzero start or stop sound, vibration and the global
 * shader float, and IsFinished and Finish return that shared state to zero.
 */
using SolvaVo.Collections;
using SolvaVo.VirtualCamera;
using SFX;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class VirtualCameraShake : MassVirtualCameraEffect
    {
        /// <summary>
        /// Shared by every instance: the last applied shake strength, read back to detect changes
        /// from 0 to nonzero and from nonzero to 0.
        /// </summary>
        private static float ShaderValue = 0.0f;
        private static int CameraShakePower = Shader.PropertyToID("CameraShakePower");

        private int type;
        private float timer;
        private float timerMax;
        private int loopCountMax;
        private float loopTimer;
        private float loopTimerMax;

        private VirtualCameraShakeConfig config;
        private Transform transform;

        /// <summary>
        /// Runs one loop whose length is the configured time; without a config timerMax stays 0, so
        /// IsFinished is true at once.
        /// </summary>
        public VirtualCameraShake(Transform transform, int type)
        {
            this.transform = transform;
            this.type = type;
            this.loopCountMax = 1;

            config = SingletonDestroyable<VirtualCameraShakeConfig>.InstanceOnDisable;
            if (config != null)
            {
                this.timerMax = config.GetTime(type);
                this.loopTimerMax = this.timerMax;
            }
            this.timer = 0.0f;
            this.loopTimer = 0.0f;
        }

        /// <summary>
        /// Repeats the curves loopCountMax times within timerMax: 1.2 seconds and 3 loops give 0.4
        /// seconds per loop. Counts below 1 become 1 so the per-loop division never divides by
        /// zero.
        /// </summary>
        public VirtualCameraShake(Transform transform, int type, int loopCountMax, float timerMax)
        {
            this.transform = transform;
            this.type = type;
            this.loopCountMax = loopCountMax;
            if (this.loopCountMax < 1)
            {
                this.loopCountMax = 1;
            }

            config = SingletonDestroyable<VirtualCameraShakeConfig>.InstanceOnDisable;
            if (config != null)
            {
                this.timerMax = timerMax;
                this.loopTimerMax = timerMax / this.loopCountMax;
            }
            this.timer = 0.0f;
            this.loopTimer = 0.0f;
        }

        public static float CameraShake
        {
            get
            {
                return ShaderValue;
            }
        }

        private void SetShaderValue(float value)
        {
            ShaderValue = value;
            Shader.SetGlobalFloat(CameraShakePower, ShaderValue);
        }

        // trochę ciężkie obliczenie aby wyliczyć relatywnie od kamery
        private Vector3 GetPositionZero(Vector3 position, Vector3 _cameraPosition)
        {
            // Scales the camera-to-position vector by a so its x reaches the plane x=0, keeping y
            // and z relative to the camera: camera x -10 and position x 5 give a = 2/3, so a z gap
            // of 3 becomes 2. Camera and position must differ in x.
            Vector3 result;

            float a = _cameraPosition.x / (_cameraPosition.x - position.x);
            result.x = 0;
            result.y = a * (position.y - _cameraPosition.y);
            result.z = a * (position.z - _cameraPosition.z);

            return result;
        }

        public override void DoUpdateForCamera(Camera camera, float time)
        {
            // timer advances even without a config, so IsFinished still progresses.
            this.timer += time;

            if (config == null)
            {
                return;
            }
            this.loopTimer += time;

            if (this.loopTimer >= this.loopTimerMax)
            {
                // Modulo keeps the overshoot: loopTimerMax 0.4 and loopTimer 0.45 wrap to 0.05.
                this.loopTimer %= this.loopTimerMax;
            }

            // Both curves are sampled at the loop phase, clamped to 0..1.
            float vertical = config.GetShakeVerticalValue(type, Mathf.Clamp01(this.loopTimer / this.loopTimerMax));
            float horizontal = config.GetShakeHorizontalValue(type, Mathf.Clamp01(this.loopTimer / this.loopTimerMax));

            if (vertical != 0.0f || horizontal != 0.0f)
            {
                float alphaZero = camera.fieldOfView * 0.5f;

                Transform trCamera = camera.transform;
                Vector3 cameraForward = trCamera.forward;
                // A is the distance along the view direction to the plane x=0, and x is the full
                // visible height there because fieldOfView is vertical: A 10 and 60 degrees give
                // about 11.55, so strength 0.05 makes a curve value of 1 move the camera about
                // 0.58 units.
                float A = -trCamera.position.x / cameraForward.x; //punkt przecięcia z x=0, czyli z płaszczyzną lewego instrumentu ,odległość A od kamery
                float x = 2.0f * A * Mathf.Tan(alphaZero * Mathf.Deg2Rad);// jak duży jest obszar rozciągania

                float cameraShakeValue = config.GetStrength(type);
                // Without a source transform the strength is zero, so no offset is applied and
                // only the stop logic below can run.
                if (transform == null)
                {
                    cameraShakeValue = 0.0f;
                }
                else
                {
                    float distanceToCamera = Mathf.Abs(GetPositionZero(transform.position, trCamera.position).z);
                    cameraShakeValue *= config.GetFalloff(type, distanceToCamera);
                }

                if (cameraShakeValue > 0.0f)
                {
                    vertical *= (x * cameraShakeValue);
                    horizontal *= (x * cameraShakeValue);

                    if (config.GetNoise(type))
                    {
                        // Perlin samples on different axes give the two directions separate smooth
                        // factors in about 0..1.
                        vertical *= Mathf.PerlinNoise(timer, 0.0f);
                        horizontal *= Mathf.PerlinNoise(0.0f, timer);
                    }

                    Vector3 cameraUp = trCamera.up;
                    Vector3 cameraRight = trCamera.right;
                    // The offset follows the camera's own up and right axes, so the shake moves in
                    // screen space.
                    camera.transform.position += vertical * cameraUp + horizontal * cameraRight;
                }

                // Side effects fire only on transitions: start when the shared value was 0, stop
                // when the new value is 0; a change between two nonzero strengths only updates the
                // stored value.
                if (cameraShakeValue != VirtualCameraShake.CameraShake)
                {
                    if (config.UseSfx(type))
                    {
                        if (cameraShakeValue > 0.0f && VirtualCameraShake.CameraShake == 0.0f)
                        {
                            if (CameraShakeSfx.PlayCameraShake != null)
                                CameraShakeSfx.PlayCameraShake(cameraShakeValue);
                        }
                        else if (cameraShakeValue == 0.0f && VirtualCameraShake.CameraShake > 0.0f)
                        {
                            if (CameraShakeSfx.StopCameraShake != null)
                                CameraShakeSfx.StopCameraShake();
                        }
                    }
                    if (config.UseVibration(type))
                    {
                        if (cameraShakeValue > 0.0f && VirtualCameraShake.CameraShake == 0.0f)
                        {
                            // Vibration is asked to last for the remaining shake time.
                            VibrationConfigManager.PlayCameraShake(
                                transform,
                                cameraShakeValue,
                                this.timerMax - this.timer);
                        }
                        else if (cameraShakeValue == 0.0f && VirtualCameraShake.CameraShake > 0.0f)
                        {
                            VibrationConfigManager.StopCameraShake(transform);
                        }
                    }
                    if (config.UseShader(type))
                    {
                        SetShaderValue(cameraShakeValue);
                    }
                    else
                    {
                        // Stored even without the shader, so later transition checks still see it.
                        ShaderValue = cameraShakeValue;
                    }
                }
            }
            else if (0.0f != VirtualCameraShake.CameraShake)
            {
                // Both curves are zero at this phase: stop whatever a shake had started and zero
                // the shared value.
                if (config.UseSfx(type) && CameraShakeSfx.StopCameraShake != null)
                {
                    CameraShakeSfx.StopCameraShake();
                }
                if (config.UseVibration(type))
                {
                    VibrationConfigManager.StopCameraShake(transform);
                }
                if (config.UseShader(type))
                {
                    SetShaderValue(0.0f);
                }
                else
                {
                    ShaderValue = 0.0f;
                }
            }
        }

        public override bool IsFinished()
        {
            // Once finished, this also stops the effects and zeroes the shared value if it is
            // still nonzero.
            bool result = this.timer >= this.timerMax;

            if (result && config != null && VirtualCameraShake.CameraShake != 0.0f)
            {
                if (config.UseSfx(type) && CameraShakeSfx.StopCameraShake != null)
                {
                    CameraShakeSfx.StopCameraShake();
                }
                if (config.UseVibration(type))
                {
                    VibrationConfigManager.StopCameraShake(transform);
                }
                if (config.UseShader(type))
                {
                    SetShaderValue(0.0f);
                }
                else
                {
                    ShaderValue = 0.0f;
                }
            }
            return result;
        }

        public override void Finish()
        {
            // Same cleanup when the effect is ended early.
            if (config != null && VirtualCameraShake.CameraShake != 0.0f)
            {
                if (config.UseSfx(type) && CameraShakeSfx.StopCameraShake != null)
                {
                    CameraShakeSfx.StopCameraShake();
                }
                if (config.UseVibration(type))
                {
                    VibrationConfigManager.StopCameraShake(transform);
                }
                if (config.UseShader(type))
                {
                    SetShaderValue(0.0f);
                }
                else
                {
                    ShaderValue = 0.0f;
                }
            }
        }
    }
}
