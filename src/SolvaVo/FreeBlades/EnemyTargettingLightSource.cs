/*
 * Draws a light ray that, when it has an owner, passes through anything whose faction member is
 * not that owner's enemy and otherwise traces like ordinary light; without an owner it simply runs
 * the base ray. Each run lengthens the ray, then raycasts segment by segment. Each hit is sorted
 * by tag into a material type that stops, refracts or reflects the ray, and a stack tracks the
 * media the ray is inside. Hit objects with a hit interface get callbacks. ActivateRay builds the
 * ray object once and resets it on every activation.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class EnemyTargettingLightSource : LightSource
	{
		public class EnemyTargettingLightRay : LightRay
		{
			protected IWeaponHitboxOwner Owner;

			/// <summary>
			/// The owner is resolved once by ActivateRay; null makes Run fall back to ordinary
			/// light.
			/// </summary>
			public EnemyTargettingLightRay(LightSource lightSource, IWeaponHitboxOwner Owner) : base(lightSource)
			{
				this.Owner = Owner;
			}

			public override void Run(float time)
			{
				if (Owner == null)
				{
					base.Run(time);
					return;
				}
				SetRayTypeDefault();
				activePartNumber = 0;
				// The ray grows by speed times frame time, for example 50 × 0.02 = 1 unit per
				// frame, and is capped at 100.
				activeRayDistance += activeRaySpeed * time;
				if (activeRayDistance > 100f)
				{
					activeRayDistance = 100f;
				}
				int layerMask = lightSource.lightRayCollisionLayers;
				Transform transform = lightSource.transform;
				Vector3 position = transform.position;
				Vector3 forward = transform.forward;
				Vector3 point;
				Vector3 normal;
				RaycastHit hitInfo;
				float totalDistance = 0f;
				float partLength = 0f;
				bool continueRay = false;
				Transform hitTransform;
				int refractionFrom = 1;
				int refractionTo = 1;
				int materialType = 1;
				// Reseeded every run so media entered on the previous frame do not leak in; 1 is
				// pushed as the starting medium, matching the defaults of refractionFrom and
				// refractionTo.
				refractionStack.Clear();
				refractionStack.Push(1);
				LightRayHitInterface component;
				IFactionMember componentInParent;
				float remainingDistance = activeRayDistance;
				do
				{
					// With nothing left to travel, no raycast is made and the else branch records
					// a zero-length final part.
					if (remainingDistance > 0f && Physics.Raycast(position, forward, out hitInfo, remainingDistance, layerMask, QueryTriggerInteraction.UseGlobal))
					{
						continueRay = true;
						hitTransform = hitInfo.collider.transform;
						component = hitTransform.GetComponent<LightRayHitInterface>();
						componentInParent = hitTransform.GetComponentInParent<IFactionMember>();
						point = hitInfo.point;
						normal = hitInfo.normal;
						if (component != null)
						{
							// The hit object may rewrite origin, end, direction and normal before
							// the part is recorded.
							component.LightRayHitModifyHit(lightSource, activePartNumber, position, point, forward, normal, out position, out point, out forward, out normal);
						}
						lightRayPart[activePartNumber].distanceStart = totalDistance;
						lightRayPart[activePartNumber].start = position;
						lightRayPart[activePartNumber].direction = forward;
						lightRayPart[activePartNumber].end = point;
						partLength = hitInfo.distance;
						totalDistance += partLength;
						remainingDistance -= partLength;
						lightRayPart[activePartNumber].length = partLength;
						lightRayPart[activePartNumber].isCollision = true;
						// This test comes before the tag checks, so a non-enemy is treated like
						// vacuum whatever its tag; enemies and objects without a faction fall
						// through to the tags.
						if (componentInParent != null && !componentInParent.IsEnemy(Owner))
						{
							lightRayPart[activePartNumber].isCollision = false;
							materialType = 0;
						}
						else if (hitTransform.CompareTag(TAG_UNTAGGED))
						{
							continueRay = false;
						}
						else if (hitTransform.CompareTag(TAG_MIRROR))
						{
							materialType = 8;
						}
						else if (hitTransform.CompareTag(TAG_CUSTOM_MIRROR))
						{
							materialType = 9;
						}
						else if (hitTransform.CompareTag(TAG_WATER))
						{
							materialType = 2;
						}
						else if (hitTransform.CompareTag(TAG_DIAMOND))
						{
							materialType = 7;
						}
						else if (hitTransform.CompareTag(TAG_VACUUM))
						{
							lightRayPart[activePartNumber].isCollision = false;
							materialType = 0;
						}
						else
						{
							// Any tag not listed stops the ray here, just like Untagged.
							continueRay = false;
						}
						if (continueRay)
						{
							position = point;
							// A different material means entering a new medium: refract into it,
							// or reflect when Refract fails.
							if (ActiveRefraction() != materialType)
							{
								refractionFrom = ActiveRefraction();
								refractionTo = materialType;
								if (LightSource.LightRay.Refract(forward, out forward, normal, refractionFrom, refractionTo))
								{
									refractionStack.Push(materialType);
									// The small step against the normal starts the next raycast
									// just inside the surface, so it does not hit the same face
									// again.
									position += -0.001f * normal;
									if (component != null)
									{
										component.LightRayRefraction(lightSource, point, normal);
									}
								}
								else
								{
									bool useDefaultReflection = true;
									if (materialType == 9)
									{
										// Without a CustomMirrorInterface, a custom-mirror tag
										// falls back to the plain reflection below.
										CustomMirrorInterface customMirror = hitTransform.GetComponent<CustomMirrorInterface>();
										if (customMirror != null)
										{
											useDefaultReflection = false;
											forward = customMirror.CustomReflect(lightSource, forward, hitInfo);
											// The nudge follows the new direction rather than the
											// normal, because the custom reflection may not be
											// mirrored about it.
											position += REFLECTION_ERROR_MOVE * forward;
											if (component != null)
											{
												component.LightRayReflection(lightSource, point, forward);
											}
										}
									}
									if (useDefaultReflection)
									{
										forward = Vector3.Reflect(forward, normal);
										position += REFLECTION_ERROR_MOVE * normal;
										if (component != null)
										{
											component.LightRayReflection(lightSource, point, normal);
										}
									}
								}
							}
							else
							{
								// Meeting the material the ray is already in counts as leaving it:
								// pop, then refract into the medium underneath.
								refractionFrom = ActiveRefraction();
								if (refractionStack.Count > 0)
								{
									refractionStack.Pop();
								}
								refractionTo = ActiveRefraction();
								if (LightSource.LightRay.Refract(forward, out forward, normal, refractionFrom, refractionTo))
								{
									position += -0.001f * normal;
									if (component != null)
									{
										component.LightRayRefraction(lightSource, point, normal);
									}
								}
								else
								{
									// If leaving fails, the popped medium is pushed back, so the
									// ray reflects while staying inside it.
									refractionStack.Push(materialType);
									forward = Vector3.Reflect(forward, normal);
									position += REFLECTION_ERROR_MOVE * normal;
									if (component != null)
									{
										component.LightRayReflection(lightSource, point, normal);
									}
								}
							}
						}
						else if (component != null)
						{
							// Only a stopping hit reports LightRayHit; pass-through hits reported
							// refraction or reflection above.
							component.LightRayHit(lightSource, point, normal);
						}
					}
					else
					{
						continueRay = false;
						// A miss ends the ray in open space with the rest of its length, marked as
						// no collision.
						point = position + forward * remainingDistance;
						lightRayPart[activePartNumber].distanceStart = totalDistance;
						lightRayPart[activePartNumber].start = position;
						lightRayPart[activePartNumber].direction = forward;
						lightRayPart[activePartNumber].end = point;
						partLength = remainingDistance;
						totalDistance += partLength;
						lightRayPart[activePartNumber].length = partLength;
						lightRayPart[activePartNumber].isCollision = false;
					}
					activePartNumber++;
				}
				while (activePartNumber < 100 && continueRay);
				// The stored length becomes the length actually traced, so a ray cut short by a
				// hit grows on from there next frame.
				activeRayDistance = totalDistance;
				RefreshLightFx();
			}
		}

		/// <summary>
		/// Its IWeaponHitboxOwner component decides who counts as an enemy.
		/// </summary>
		[SerializeField]
		[Tooltip("Owner tego źródła na podstawie którego ustawia się czy ma trafiać w jego wrogów; jak null to działa jak zwykłe światło")]
		private GameObject Owner;

		protected override void ActivateRay()
		{
			if (lightRay == null)
			{
				// Built once; a missing Owner or a missing component leaves plain light
				// behaviour.
				lightRay = new EnemyTargettingLightRay(this, Owner != null ? Owner.GetComponent<IWeaponHitboxOwner>() : null);
			}
			lightRay.Reset();
		}
	}
}
