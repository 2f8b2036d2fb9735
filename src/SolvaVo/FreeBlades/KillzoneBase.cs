/*
 * Defines kill areas whose Contains is true where objects should be removed: outside an oriented
 * box, outside an axis-aligned box, or on the positive side of any of a set of planes. Each area
 * caches its geometry in OnEnable, so moving the transform afterwards has no effect until it is
 * re-enabled. KillzoneBase calls Run every Update with the frame time. KillzoneGameCharacter adds
 * up how long each enemy and player stays inside one area. It destroys enemies after killTime and
 * applies a configurable action to players after playerKillTime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public abstract class KillzoneArea : MonoBehaviour
	{
		public abstract bool Contains(Vector3 position);
	}
	public class KillzoneAreaBox : KillzoneArea
	{
		[Tooltip("Rozmiar boxa wokółł tego punktu")]
		public Vector3 size = Vector3.one;

		Plane leftPlane;
		Plane rightPlane;

		Plane upPlane;
		Plane downPlane;

		Plane forwardPlane;
		Plane backPlane;

		/// <summary>
		/// Builds six planes at plus and minus half the size along the transform's own axes, each
		/// normal pointing outward, so the positive side of any plane is outside the box.
		/// </summary>
		private void OnEnable()
		{
			Vector3 position = transform.position;
			Vector3 halfSize = size * 0.5f;

			Vector3 dirX = transform.right;
			leftPlane = new Plane(-dirX, position - dirX * halfSize.x);
			rightPlane = new Plane(dirX, position + dirX * halfSize.x);

			Vector3 dirY = transform.up;
			downPlane = new Plane(-dirY, position - dirY * halfSize.y);
			upPlane = new Plane(dirY, position + dirY * halfSize.y);

			Vector3 dirZ = transform.forward;
			backPlane = new Plane(-dirZ, position - dirZ * halfSize.z);
			forwardPlane = new Plane(dirZ, position + dirZ * halfSize.z);
		}
		private void OnDisable()
		{

		}

		/// <summary>
		/// True when the point is beyond any face, which means outside the box. For size (2,2,2) at
		/// the origin with no rotation, (1.5,0,0) is past the right plane and returns true, while
		/// (0.5,0,0) returns false. A point exactly on a face is not on the positive side, so it
		/// counts as inside.
		/// </summary>
		public override bool Contains(Vector3 position)
		{
			return leftPlane.GetSide(position)
				|| rightPlane.GetSide(position)
				|| downPlane.GetSide(position)
				|| upPlane.GetSide(position)
				|| backPlane.GetSide(position)
				|| forwardPlane.GetSide(position);
		}
	}
	/// <summary>
	/// Rotation is ignored. min and max are world-space corners taken in OnEnable, and size is
	/// assumed positive on every axis.
	/// </summary>
	public class KillzoneAreaAABB : KillzoneArea
	{
		[Tooltip("Rozmiar AABB wokółł tego punktu i większe od 0")]
		public Vector3 size = Vector3.one;

		private Vector3 min = Vector3.zero;
		private Vector3 max = Vector3.zero;

		private void OnEnable()
		{
			Vector3 position = transform.position;
			Vector3 halfSize = size * 0.5f;

			min = position - halfSize;
			max = position + halfSize;
		}
		private void OnDisable()
		{

		}

		public override bool Contains(Vector3 position)
		{
			// Strict comparisons put the boundary inside the safe box. For size (2,2,2) at the
			// origin, y = 1 gives false and y = 1.01 gives true.
			return position.x > max.x || position.x < min.x
				|| position.y > max.y || position.y < min.y
				|| position.z > max.z || position.z < min.z;
		}
	}
	public class KillzoneAreaPlane : KillzoneArea
	{
		public Transform[] planes;

		Plane[] planesArray;

		private void OnEnable()
		{
			// The cache is reallocated only when the number of transforms changes. Otherwise
			// existing entries are overwritten in place.
			if (planesArray == null || planesArray.Length != planes.Length)
			{
				planesArray = new Plane[planes.Length];
			}

			for (int cc = 0, ccend = planes.Length; cc < ccend; cc++)
			{
				if (planes[cc] == null)
				{
					// A default Plane has a zero normal and zero distance, so its GetSide is false
					// for every point and a null entry never triggers.
					planesArray[cc] = new Plane();
				}
				else
				{
					// The normal is each transform's forward, so the kill side is in front of it.
					planesArray[cc] = new Plane(planes[cc].transform.forward, planes[cc].transform.position);
				}
			}
		}

		public override bool Contains(Vector3 position)
		{
			// The zone is the union of the half-spaces: one positive side is enough. An empty
			// array gives false.
			for (int cc = 0, ccend = planesArray.Length; cc < ccend; cc++)
			{
				if (planesArray[cc].GetSide(position))
				{
					return true;
				}
			}

			return false;
		}
	}

	public class KillzoneAreaCustomPlane : KillzoneArea
	{
		public enum Direction
		{
			Forward,
			Back,
			Up,
			Down,
			Right,
			Left,
		}
		[System.Serializable]
		public class PlaneConfig
		{
			[Tooltip("Transform z którego brana jest pozycja i rotacja")]
			public Transform transform;
			[Tooltip("w którym kierunku jest killzone")]
			public Direction direction;
			[Tooltip("dystans plane od transforma w kierunku")]
			public float distance;
		}

		public PlaneConfig[] planeConfigs;

		Plane[] planesArray;

		private void OnEnable()
		{
			// Same caching rule as KillzoneAreaPlane: the array is rebuilt only when the config
			// count changes.
			if (planesArray == null || planesArray.Length != planeConfigs.Length)
			{
				planesArray = new Plane[planeConfigs.Length];
			}

			for (int cc = 0, ccend = planeConfigs.Length; cc < ccend; cc++)
			{
				if (planeConfigs[cc].transform == null)
				{
					planesArray[cc] = new Plane();
				}
				else
				{
					Vector3 start = planeConfigs[cc].transform.position;
					Vector3 dir;
					switch (planeConfigs[cc].direction)
					{
						case Direction.Forward:
							dir = planeConfigs[cc].transform.forward;
							break;
						case Direction.Back:
							dir = -planeConfigs[cc].transform.forward;
							break;
						case Direction.Up:
							dir = planeConfigs[cc].transform.up;
							break;
						case Direction.Down:
							dir = -planeConfigs[cc].transform.up;
							break;
						case Direction.Right:
							dir = planeConfigs[cc].transform.right;
							break;
						case Direction.Left:
						// Left and any value outside the listed cases both use the negative right
						// axis.
						default:
							dir = -planeConfigs[cc].transform.right;
							break;
					}

					// Shifts the plane along its own normal. A transform at the origin with Up and
					// distance 5 gives a plane through (0,5,0), so points with y > 5 are in the
					// zone. A negative distance moves the plane behind the transform.
					start += dir * planeConfigs[cc].distance;

					planesArray[cc] = new Plane(dir, start);
				}
			}
		}

		public override bool Contains(Vector3 position)
		{
			for (int cc = 0, ccend = planesArray.Length; cc < ccend; cc++)
			{
				if (planesArray[cc].GetSide(position))
				{
					return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Because Update passes Time.deltaTime, killTime is measured in scaled game seconds spent
	/// inside the zone.
	/// </summary>
	public abstract class KillzoneBase : MonoBehaviour
	{
		[Tooltip("KillzoneArea obszar na którym niszczone są obiekty, po danym czasie")]
		public KillzoneArea killzoneArea;
		[Tooltip("Czas po jakim są usuwane obiekty w killzone")]
		public float killTime = 1f;

		public abstract void Run(float time);

		void Update()
		{
			Run(Time.deltaTime);
		}
	}

	public class KillzoneGameCharacter : KillzoneBase
	{
		public enum PlayerKillType
		{
			None,
			SpawnInCamera,
			Kill,
			KillAndSpawnInCamera,
		}

		/// <summary>
		/// Continuous time each target has spent inside the zone. Enemies and players share this
		/// one dictionary. It is cleared on enable and disable so time does not carry over between
		/// activations.
		/// </summary>
		private Dictionary<ITargetable, float> killTimeDictionary = new Dictionary<ITargetable, float>();

		[Tooltip("Czas po jakim zostaje aktywowana akcaj kill time dla graczy")]
		[SerializeField]
		private float playerKillTime = 3f;

		[Tooltip("typ akcji dla przebywania playera w killzone po danym czasie playerKillType")]
		[SerializeField]
		private PlayerKillType playerKillType = PlayerKillType.SpawnInCamera;
		
		private void OnEnable()
		{
			killTimeDictionary.Clear();
		}
		private void OnDisable()
		{
			killTimeDictionary.Clear();
		}

		public override void Run(float frameTime)
		{
			if (killzoneArea == null)
			{
				return;
			}

			// During an active gameplay cutscene Run leaves early, and the stored times are kept
			// rather than reset.
			if (Networking.MassPartyManager.IsServer() || Networking.MassPartyManager.IsClient())
			{
				if (GameInputManager.IsGameplayCutsceneActive())
				{
					return;
				}
			}
			else
			{
				if (GameInputManager.IsGameplayCutsceneActive())
				{
					return;
				}
			}

			List<ITargetable> gameCharacters = GameManager.GetActiveEnemyCharacters();
			for (int cc = 0; cc < gameCharacters.Count; cc++)
			{
				ITargetable _characterNetworkMount = gameCharacters[cc];
				if (killzoneArea.Contains(_characterNetworkMount.GetPosition()))
				{
					// The first frame inside stores that frame's time, and each later frame adds
					// to it. Once the total reaches killTime the entry is removed and the enemy
					// destroyed. With killTime 1 and frames of about 1/60 s, that happens on
					// roughly the 60th frame inside.
					float time;
					if (killTimeDictionary.TryGetValue(_characterNetworkMount, out time))
					{
						if (time + frameTime >= killTime)
						{
							killTimeDictionary.Remove(_characterNetworkMount);
							_characterNetworkMount.DestroyGameObject(false);
						}
						else
						{
							killTimeDictionary[_characterNetworkMount] = time + frameTime;
						}
					}
					else
					{
						killTimeDictionary[_characterNetworkMount] = frameTime;
					}
				}
				else if (killTimeDictionary.TryGetValue(_characterNetworkMount, out float time))
				{
					killTimeDictionary.Remove(_characterNetworkMount);
				}
			}

			List <ITargetable> playerGameCharacters = GameManager.GetPlayerCharacters();
			for (int cc = 0; cc < playerGameCharacters.Count; cc++)
			{
				ITargetable playerCharacter = playerGameCharacters[cc];

				GamePlayer gamePlayer = playerCharacter as GamePlayer;
				// Only active GamePlayer targets are timed. An inactive player or a non-GamePlayer
				// target falls to the removal branch and its timer resets.
				if (gamePlayer != null && playerCharacter.IsActive() && killzoneArea.Contains(playerCharacter.GetPosition()))
				{
					float time;
					if (killTimeDictionary.TryGetValue(playerCharacter, out time))
					{
						if (time + frameTime >= playerKillTime)
						{
							// Removing the entry before acting means a player still inside starts
							// a fresh timer, so the action repeats every playerKillTime seconds.
							killTimeDictionary.Remove(playerCharacter);

							switch (playerKillType)
							{
								case PlayerKillType.None:
									break;
								case PlayerKillType.SpawnInCamera:
									GameInputManager.ForceShowPlayerOnScreen(playerCharacter);
									break;
								case PlayerKillType.Kill:
									gamePlayer.ForceKill();
									break;
								case PlayerKillType.KillAndSpawnInCamera:
									GameInputManager.ForceShowPlayerOnScreen(playerCharacter);
									gamePlayer.ForceKill();
									break;
								default:
									break;
							}
						}
						else
						{
							killTimeDictionary[playerCharacter] = time + frameTime;
						}
					}
					else
					{
						killTimeDictionary[playerCharacter] = frameTime;
					}
				}
				else if (killTimeDictionary.TryGetValue(playerCharacter, out float time))
				{
					killTimeDictionary.Remove(playerCharacter);
				}
			}
		}
	}
}
