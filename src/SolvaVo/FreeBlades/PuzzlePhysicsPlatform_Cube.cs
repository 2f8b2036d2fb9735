/*
 * Physics cube that slides on a platform. Until it finishes, each frame it measures its speed in
 * the platform's local space to drive a scrape sound. Touching a trigger named "TriggerCube"
 * notifies the platform, swaps the physics setup and schedules objects to be disabled or enabled
 * and effects to play. Once it comes to rest, Bake freezes it and enables the collider for
 * whichever local axis points most nearly up. IsFinished turns true only after that bake.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class PuzzlePhysicsPlatform_Cube : PuzzleItemBase
	{
		public Vector3 CenterOfMass;
		private Vector3 LastPos = Vector3.zero;

		public PuzzlePhysicsPlatform Platform;

		public Rigidbody rb;

		public BoxCollider col;

		public PhysicMaterial GroundMaterial;

		public Vector3 FinishSize;

		public GameObject ColliderX;

		public GameObject ColliderY;

		public GameObject ColliderZ;

		public GameObject[] DisableOnFinish;

		public GameObject[] EnableOnFinish;

		public string FinishFx;

		public string FinishSfx;

		public Transform FxPivot;

		public LayerMask HitLayers;

		public string HitFx;

		public string HitSfx;

		public SFX.SFXManagerSource CubeScrapeSfx;

		public float TriggerFinnishOffset = 0.25f;

		public float VelocityScale = 0.1f;

		public float ScrapePitchMin = 0.9f;

		public float ScrapePitchMax = 1.1f;

		private bool Finished;

		private const float MinVel = 0.0001f;

		private const float MinRotVel = 0.0001f;

		private void Start()
		{
			rb.centerOfMass = CenterOfMass;
			// Seeding the last position avoids a false speed spike on the first frame.
			LastPos = VelocityPos;
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.name == "TriggerCube")
			{
				Platform.OnCubeFinish();
				col.sharedMaterial = GroundMaterial;
				col.size = FinishSize;
				rb.ResetCenterOfMass();
				rb.gameObject.layer = 8;
				// The finish effects and collider changes are delayed by TriggerFinnishOffset
				// seconds.
				Invoke("InvokedDisableColliders", TriggerFinnishOffset);
				Finished = true;
			}
		}

		private void OnCollisionEnter(Collision collision)
		{
			// A hit makes effects only against a layer in HitLayers with relative speed squared
			// above 0.7, that is about 0.84 units per second.
			if ((HitLayers.value & (1 << collision.collider.gameObject.layer)) != 0 && collision.relativeVelocity.sqrMagnitude > 0.7f)
			{
				if (!string.IsNullOrEmpty(HitFx))
				{
					SceneFxManager.Play(HitFx, base.transform);
				}
				if (!string.IsNullOrEmpty(HitSfx))
				{
					SceneFxManager.PlaySfx(HitSfx, base.transform);
				}
			}
		}

		private void InvokedDisableColliders()
		{
			for (int i = 0; i < DisableOnFinish.Length; i++)
			{
				// The bool cast skips empty or destroyed entries.
				if ((bool)DisableOnFinish[i])
				{
					DisableOnFinish[i].SetActive(false);
				}
			}
			rb.WakeUp();
			if (!string.IsNullOrEmpty(FinishFx))
			{
				SceneFxManager.Play(FinishFx, FxPivot);
			}
			if (!string.IsNullOrEmpty(FinishSfx))
			{
				SceneFxManager.PlaySfx(FinishSfx, FxPivot);
			}
			for (int j = 0; j < EnableOnFinish.Length; j++)
			{
				if ((bool)EnableOnFinish[j])
				{
					EnableOnFinish[j].SetActive(true);
				}
			}
		}

		private void Update()
		{
			if (Finished)
			{
				// The cube bakes once it is nearly still or the rigidbody sleeps; Bake disables
				// this component, so it happens once.
				if ((rb.velocity.sqrMagnitude < 0.0001f && rb.angularVelocity.sqrMagnitude < 0.0001f) || rb.IsSleeping())
				{
					Bake();
				}
				return;
			}
			// Frame time is clamped to 0.1 so a hitch does not understate speed, and zero, for
			// example when paused, is skipped to avoid dividing by it.
			float step = Mathf.Clamp(Time.deltaTime, 0f, 0.1f);
			if (!(step == 0f))
			{
				Vector3 velocityPos = VelocityPos;
				// Measured against the platform, so moving the platform alone does not count as
				// scraping.
				Vector3 velocity = (velocityPos - LastPos) / step;
				LastPos = velocityPos;
				// The sound starts above 0.0035 and stops below 0.001; in between it is left as it
				// is.
				float excessSpeed = velocity.magnitude - 0.0035f;
				if (excessSpeed > 0f)
				{
					if (!CubeScrapeSfx.isPlaying)
					{
						CubeScrapeSfx.Clip.PlayRandomClip(CubeScrapeSfx, 0f);
					}
					// Lerp clamps its factor: an excess of 5 with scale 0.1 gives 0.5, so the
					// pitch is halfway between min and max and the volume is 0.35.
					CubeScrapeSfx.AS.pitch = Mathf.Lerp(ScrapePitchMin, ScrapePitchMax, excessSpeed * VelocityScale);
					CubeScrapeSfx.volume = Mathf.Lerp(0f, 0.7f, excessSpeed * VelocityScale);
				}
				else if (excessSpeed < -0.0025f && CubeScrapeSfx.isPlaying)
				{
					CubeScrapeSfx.Stop(true);
				}
			}
		}

		private Vector3 VelocityPos => Platform.transform.InverseTransformPoint(base.transform.position);

		private void Bake()
		{
			if (CubeScrapeSfx.isPlaying)
			{
				CubeScrapeSfx.Stop(true);
			}
			rb.isKinematic = true;
			base.enabled = false;
			// Each value is how closely a local axis lines up with world up; ties go to the Z
			// collider.
			float rightUp = Mathf.Abs(Vector3.Dot(base.transform.right, Vector3.up));
			float upUp = Mathf.Abs(Vector3.Dot(base.transform.up, Vector3.up));
			float forwardUp = Mathf.Abs(Vector3.Dot(base.transform.forward, Vector3.up));
			if (rightUp > upUp && rightUp > forwardUp)
			{
				ColliderX.SetActive(true);
				ColliderY.SetActive(false);
				ColliderZ.SetActive(false);
			}
			else if (upUp > rightUp && upUp > forwardUp)
			{
				ColliderX.SetActive(false);
				ColliderY.SetActive(true);
				ColliderZ.SetActive(false);
			}
			else
			{
				ColliderX.SetActive(false);
				ColliderY.SetActive(false);
				ColliderZ.SetActive(true);
			}
			col.enabled = false;
		}

		public override bool IsFinished()
		{
			if (Finished)
			{
				// Finished alone is not enough; the cube must also have been baked kinematic.
				return rb.isKinematic;
			}
			return false;
		}
	}
}
