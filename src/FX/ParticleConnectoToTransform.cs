/*
 * Makes a particle object follow a transform. The static helpers attach or reuse one follower
 * component per ParticleData, and ConnectTo sets the target and options. LateUpdate then copies
 * the target's position, and its rotation if requested, until the target is gone, the particle
 * stops playing or an optional lifetime runs out. At that point emission is stopped and the
 * component disables itself.
 */
using UnityEngine;

namespace FX {
    public class ParticleConnectoToTransform : MonoBehaviour
    {
        public Transform ConnectPivot;
        private bool UpdateRotation;
        private bool CalcLength;
        private float Length;
        private ParticleData Part;
        private bool IsPlaying;



        public static void AddToParticle(ParticleData Particle, Transform pivot, bool _UpdateRotation, bool World = false)
        {
            if (Particle == null)
                return;

            // Reuses the component stored on the ParticleData, so repeated calls do not add
            // duplicate components.
            if (Particle.Connected == null) {
                Particle.Connected = Particle.gameObject.AddComponent<ParticleConnectoToTransform>();
            }

            Particle.Connected.ConnectTo(pivot, _UpdateRotation);
        }

        public static ParticleConnectoToTransform AddToParticleComponent(ParticleData Particle, Transform pivot, bool _UpdateRotation, bool World = false)
        {
            if (Particle.Connected == null) {
                Particle.Connected = Particle.gameObject.AddComponent<ParticleConnectoToTransform>();
            }

            Particle.Connected.ConnectTo(pivot, _UpdateRotation);

            return Particle.Connected;
        }

        public void ConnectTo(Transform pivot, bool _UpdateRotation, float length = 0f) {
            this.enabled = true;
            ConnectPivot = pivot;
            Part = GetComponent<ParticleData>();
            UpdateRotation = _UpdateRotation;
            // A positive length starts a countdown in seconds; zero or less means following with
            // no time limit.
            CalcLength = length > 0;
            Length = length;
        }
        public void Unconnect()
        {
            ConnectPivot = null;
            // IsPlaying is the value cached by the last LateUpdate, not a fresh query.
            if (IsPlaying) {
                Part.Stop(true,ParticleSystemStopBehavior.StopEmitting);
            }

            this.enabled = false;
        }
        private void LateUpdate()
        {
            if (CalcLength) {
                Length -= Time.deltaTime;
            }

            IsPlaying = Part.isPlaying;

            // StopEmitting lets particles already emitted finish their lifetime rather than
            // vanishing at once.
            if (ConnectPivot == null || !IsPlaying  || (CalcLength && Length < 0f)) {
                if(IsPlaying)
                    Part.Stop(true, ParticleSystemStopBehavior.StopEmitting);
                this.enabled = false;
                return;
            }

            this.transform.position = ConnectPivot.position;
            if (UpdateRotation) {
                transform.rotation = ConnectPivot.rotation;
            }
        }
    }
}
