/*
 * Singleton that plays named vibration configs and drives camera-shake and knockdown rumble for up
 * to four local party members. The static entry points do nothing when InstanceOnDisable is null.
 * A knockdown, or a camera shake aimed at one player, records an end time for that player.
 * Broadcast shakes and stops skip any player whose end time has not passed yet. Both shake kinds
 * copy a config into the shared currentVibration and split its strength between the left and right
 * motors by the offset along z.
 */
using System.Collections.Generic;
using UnityEngine;
using BrataDor.InputControl;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
	public class VibrationConfigManager : Collections.SingletonDestroyable<VibrationConfigManager>
	{
		[System.Serializable]
		public class VibrationConfig
		{
			[Tooltip("Id nazwa wibracji")]
			public string name;
			[Tooltip("konfig wibracji")]
			public InputDeviceVibrationConfig vibration = new InputDeviceVibrationConfig();
		}

		[Tooltip("Spis wibracji")]
		[SerializeField]
		private VibrationConfig[] configs = new VibrationConfig[0];
		[Tooltip("O ile przemnożyć siłę wibracji dla shake kamery")]
		[SerializeField]

		private float cameraShakeVibrationStrenghtMultiplier = 1f;
		[Tooltip("O ile przemnożyć siłę wibracji dla knockdown")]
		[SerializeField]
		private float knockdownVibrationStrenghtMultiplier = 1f;
		[Tooltip("Id wibracji dla shake kamery")]
		[SerializeField]
		private int cameraShakeVibrationId = -1;
		[Tooltip("Id wibracji dla knockdown")]
		[SerializeField]
		private int knockdownVibrationId = -1;

		private bool initialized = false;
		/// <summary>
		/// Name-to-index map, built once on first use. Null or empty names are skipped, a duplicate
		/// name keeps the last index, and later edits to configs are not picked up.
		/// </summary>
		private Dictionary<string, int> configNamesDictionary = new Dictionary<string, int>();
		/// <summary>
		/// Scratch buffer overwritten by each Set...Vibration call just before it is handed to the
		/// party.
		/// </summary>
		private InputDeviceVibrationConfig currentVibration = new InputDeviceVibrationConfig();

		private void Initialize()
		{
			if (!initialized)
			{
				initialized = true;

				for (int cc = 0, ccend = configs.Length; cc < ccend; cc++)
				{
					if (!string.IsNullOrEmpty(configs[cc].name))
					{
						configNamesDictionary[configs[cc].name] = cc;
					}
				}
			}
		}

		public static void SetVibration(string name, int playerNumber)
		{
			VibrationConfigManager.InstanceOnDisable?._SetVibration(name, playerNumber);
		}

		private void _SetVibration(string name, int playerNumber)
		{
			Initialize();

			int configId;
			// Unknown names are ignored silently.
			if (configNamesDictionary.TryGetValue(name, out configId))
			{
				InputModuleManager.SetVibration(playerNumber, configs[configId].vibration, 1f, 0f);
			}

		}

		#region  CameraShake

		public static void PlayCameraShake(Transform transform, float strength, float time)
		{
			VibrationConfigManager.InstanceOnDisable?._PlayCameraShake(transform, strength, time);
		}

		private void _PlayCameraShake(Transform _transform, float strength, float time)
		{
			if (cameraShakeVibrationId >= 0 && cameraShakeVibrationId < configs.Length)
			{
				Networking.Party localParty = Networking.MassPartyManager.GetLocalParty();
				if (localParty == null)
				{
					return;
				}

				float time2 = Time.time;

				if (_transform != null)
				{
					GamePlayer gamePlayer = _transform.GetComponent<GamePlayer>();
					if (gamePlayer != null)
					{
						int partyNumber = GamePlayer.GetGamePlayerPartyNumber(gamePlayer);
						if (partyNumber >= 0)
						{
							// Locks this player until now plus time, so broadcast shakes and stops
							// leave them alone for that long.
							SetUseVibration(partyNumber, time2 + time);
							if (localParty.members[partyNumber].IsControllerTypeLocal())
							{
								SetCameraShakeVibration(configs[cameraShakeVibrationId].vibration, gamePlayer.transform, _transform, strength);
								localParty.SetVibrationForPartyMember(partyNumber, currentVibration, cameraShakeVibrationStrenghtMultiplier, time);
							}
						}
						// A transform carrying a GamePlayer never falls through to the broadcast,
						// even when its party number is negative.
						return;
					}
				}

				// Broadcast to slots 0 to 3 that are unlocked and locally controlled. This path
				// sets no lock.
				for (int cc = 0; cc < 4; cc++)
				{
					if (CanUseVibration(cc, time2))
					{
						if (localParty.members[cc].IsControllerTypeLocal())
						{
							GamePlayer playerGameCharacter = GamePlayer.GetGamePlayerWithPartyNumber(cc) as GamePlayer;
							if (playerGameCharacter != null)
							{
								SetCameraShakeVibration(configs[cameraShakeVibrationId].vibration, playerGameCharacter.transform, _transform, strength);
								localParty.SetVibrationForPartyMember(cc, currentVibration, cameraShakeVibrationStrenghtMultiplier, time);
							}
						}
					}
				}
			}
		}

		private void SetCameraShakeVibration(InputDeviceVibrationConfig vibration, Transform gamePlayerTransform, Transform targetTransform,float strength)
		{
			currentVibration.CopyFrom(vibration);

			float strengthLeft = strength;
			float strengthRight = strength;

			float directionX = 0f;

			// directionX is the player's z minus the target's z. When either transform is missing
			// it stays 0 and both motors get the full strength.
			if(targetTransform != null && gamePlayerTransform != null)
			{
				directionX = gamePlayerTransform.position.z - targetTransform.position.z;
			}

			if ( directionX < 0)
			{
				// A negative offset weakens the left motor to strength × (dx/2 + 1), clamped at 0,
				// and a non-negative offset weakens the right motor to strength × (1 − dx/2). With
				// strength 1: dx = −1 gives left 0.5 and right 1, and dx = 3 gives right 0
				// (clamped from −0.5) and left 1.
				strengthLeft *= directionX / MaxCameraShakeDirectionX + 1f;
				
				if (strengthLeft < 0)
				{
					strengthLeft = 0;
				}
			}
			if (directionX >= 0)
			{
				strengthRight *= directionX / -MaxCameraShakeDirectionX + 1f;
				
				if (strengthRight < 0)
				{
					strengthRight = 0;
				}
			}

			currentVibration.SetLeftMotorStrength(strengthLeft);
			currentVibration.SetRightMotorStrength(strengthRight);
		}

		private const float MaxCameraShakeDirectionX = 2f;

		public static void StopCameraShake(Transform _transform)
		{
			VibrationConfigManager.InstanceOnDisable?._StopCameraShake(_transform);
		}

		/// <summary>
		/// Sends the camera-shake config with multiplier 0 and time 0 to each affected player.
		/// Locked players are skipped, so a running knockdown vibration is not cut off.
		/// </summary>
		private void _StopCameraShake(Transform _transform)
		{
			if (cameraShakeVibrationId >= 0 && cameraShakeVibrationId < configs.Length)
			{
				Networking.Party localParty = Networking.MassPartyManager.GetLocalPartyOnDisable();
				if (localParty == null)
				{
					return;
				}

				float time = Time.time;

				if (_transform != null)
				{
					GamePlayer gamePlayer = _transform.GetComponent<GamePlayer>();
					if (gamePlayer != null)
					{
						int partyNumber = GamePlayer.GetGamePlayerPartyNumber(gamePlayer);
						
						if (partyNumber >= 0)
						{
							if (CanUseVibration(partyNumber, time))
							{
								if (localParty.members[partyNumber].IsControllerTypeLocal())
								{
									localParty.SetVibrationForPartyMember(partyNumber, configs[cameraShakeVibrationId].vibration, 0f, 0f);
								}
							}
						}
						return;
					}
				}

				for (int cc = 0; cc < 4; cc++)
				{
					if (CanUseVibration(cc, time))
					{
						if (localParty.members[cc].IsControllerTypeLocal())
						{
							localParty.SetVibrationForPartyMember(cc, configs[cameraShakeVibrationId].vibration, 0f, 0f);
						}
					}
				}
			}
		}
		#endregion
		#region Knockdown

		/// <summary>
		/// Lazily creates the four per-player entries. Each end time starts at 0, so every player
		/// begins unlocked.
		/// </summary>
		private void InitCache()
		{
			if (knockdownEndTime == null)
			{
				knockdownEndTime = new VibrationCache[4];
				for (int cc = 0; cc < knockdownEndTime.Length; cc++)
				{
					knockdownEndTime[cc] = new VibrationCache();
				}
			}
		}

		private bool CanUseVibration(int playerNumber, float currentTime)
		{
			// An out-of-range player number counts as locked, so it never vibrates.
			if (playerNumber < 0 || playerNumber >= 4)
			{
				return false;
			}

			InitCache();

			return currentTime >= knockdownEndTime[playerNumber].knockdownEndTime;
		}

		private void SetUseVibration(int playerNumber, float currentTime)
		{
			if (playerNumber < 0 || playerNumber >= 4)
			{
				return;
			}

			InitCache();

			// Only ever extends the lock. An existing end of 5 stays 5 when 3 is requested.
			if (knockdownEndTime[playerNumber].knockdownEndTime < currentTime)
			{
				knockdownEndTime[playerNumber].knockdownEndTime = currentTime;
			}
		}

		public static void PlayKnockdownShake(int playerNumber, Vector3 velocity)
		{
			VibrationConfigManager.InstanceOnDisable?._PlayKnockdownShake(playerNumber, velocity);
		}


		private void SetKnockdownVibration(InputDeviceVibrationConfig vibration, Vector3 velocity)
		{
			currentVibration.CopyFrom(vibration);

			float strengthLeft, strengthRight;

			// Same left and right split as the camera shake, with strength taken from the velocity
			// magnitude and direction from velocity.z. Velocity (0,0,−4) gives magnitude 4, left 4
			// × (−2 + 1) clamped to 0, and right 4.
			strengthLeft =  strengthRight  = velocity.magnitude;

			float directionX = velocity.z;

			if ( directionX < 0)
			{
				strengthLeft *= directionX / MaxKnockdownX + 1f;
				
				if (strengthLeft < 0)
				{
					strengthLeft = 0;
				}
			}
			if (directionX >= 0)
			{
				strengthRight *= directionX / -MaxKnockdownX + 1f;
				
				if (strengthRight < 0)
				{
					strengthRight = 0;
				}
			}

			currentVibration.SetLeftMotorStrength(strengthLeft);
			currentVibration.SetRightMotorStrength(strengthRight);
		}

		private const float MaxKnockdownX = 2f;

		private void _PlayKnockdownShake(int playerNumber, Vector3 velocity)
		{
			if (knockdownVibrationId >= 0 && knockdownVibrationId < configs.Length)
			{
				Networking.Party localParty = Networking.MassPartyManager.GetLocalParty();
				if (localParty == null)
				{
					return;
				}

				// Locks this player for the config's own time, before the range and local checks.
				// SetUseVibration ignores out-of-range numbers itself.
				SetUseVibration(playerNumber, Time.time + configs[knockdownVibrationId].vibration.time);
				if (playerNumber >= 0 && playerNumber < localParty.members.Length)
				{
					if (localParty.members[playerNumber].IsControllerTypeLocal())
					{
						SetKnockdownVibration(configs[knockdownVibrationId].vibration, velocity);
						localParty.SetVibrationForPartyMember(playerNumber, currentVibration, knockdownVibrationStrenghtMultiplier, 0);
					}
				}
			}
		}

		/// <summary>
		/// Per-player lock end times in Time.time seconds. Camera shake uses them as well as
		/// knockdown.
		/// </summary>
		private VibrationCache[] knockdownEndTime = null;

		public class VibrationCache
		{
			public float knockdownEndTime;
		}
		#endregion
	}
}
