/*
 * Carries shield, hazard, siege-gate, revive, provoke and Tengu crossbow events between networked
 * players as compact byte messages. Each public entry point asks GetSynchronizationAction what to
 * do. OnlineSend usually applies the change locally and then sends a payload through the player
 * instance, Offline only applies it locally, and any other action does nothing. Each Serialize
 * method writes fields into the cached writer in a fixed order, and the matching private
 * Deserialize method reads them back in that same order. Most payloads start with the sender's
 * connection id, which receivers compare with their own to drop self-sent messages. Shield and
 * siege-gate events each share one message id and are told apart by a kind byte.
 */
using BrinoVel;
using BrinoVel.Utils;
using SolvaVo.Networking;
using Mirror;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public partial class FreeBladesNetworkPlayer : MassDontDestroyOnLoadNetworkBehaviour
	{
		/// <summary>
		/// Reads the character first and reads the source object and command id only when that
		/// character resolves. This payload has no leading connection id, so no message is skipped
		/// as self-sent here.
		/// </summary>
		private static void GameCharacterCustomActionDeserialize(NetworkReader onDeserializeReader)
		{
			GameCharacter gameCharacter = onDeserializeReader.NetworkReadComponent<GameCharacter>();
			if ((UnityEngine.Object)gameCharacter != (UnityEngine.Object)null)
			{
				GameObject fromObject = onDeserializeReader.NetworkReadGameObject();
				int commandId = onDeserializeReader.ReadInt32();
				gameCharacter.CustomAction(fromObject, commandId);
			}
		}

		/// <summary>
		/// OnlineSend destroys the shields locally before sending, because receivers drop messages
		/// carrying their own connection id, so the sender would not apply the change from its own
		/// message. If no player instance exists, the local destroy still happens but nothing is
		/// sent.
		/// </summary>
		public static void ShieldBearerDestroyShields(SynchronizationType synchronization, GameEnemyPmzShieldBearer gameCharacter, float destroyTime)
		{
			// A missing shield bearer ends the call before anything is applied or sent.
			if ((UnityEngine.Object)gameCharacter == (UnityEngine.Object)null)
			{
				return;
			}
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
			{
				uint connectionId = GetConnectionId();
				gameCharacter.SynchronizeDestroyShields(destroyTime);
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.ShieldBearerDestroyShieldsId, ShieldBearerDestroyShieldsSerialize(connectionId, gameCharacter, destroyTime));
				}
				break;
			}
			case SynchronizationAction.Offline:
				gameCharacter.SynchronizeDestroyShields(destroyTime);
				break;
			}
		}

		/// <summary>
		/// The layout is the connection id (4 bytes), the bearer's object reference and the destroy
		/// time (a 4-byte float). ShieldBearerDestroyShieldsDeserialize reads the fields in exactly
		/// this order.
		/// </summary>
		public static ArraySegment<byte> ShieldBearerDestroyShieldsSerialize(uint connectionId, GameEnemyPmzShieldBearer gameCharacter, float destroyTime)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			// Resets the reused writer so that bytes from an earlier message do not lead this
			// payload; every Serialize method here does the same before writing.
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.WriteUInt32(connectionId);
			cachedSerializeWriter.NetworkWrite(gameCharacter.gameObject);
			cachedSerializeWriter.WriteSingle(destroyTime);
			return cachedSerializeWriter.ToArraySegment();
		}

		/// <summary>
		/// The connection-id check drops this client's own messages, since the sender already
		/// destroyed the shields before sending. The destroy time is read only after the bearer
		/// resolves; otherwise the rest of the payload is left unread.
		/// </summary>
		private static void ShieldBearerDestroyShieldsDeserialize(NetworkReader onDeserializeReader)
		{
			uint senderConnectionId = onDeserializeReader.ReadUInt32();
			if (senderConnectionId != GetConnectionId())
			{
				GameEnemyPmzShieldBearer gameEnemyPmzShieldBearer = onDeserializeReader.NetworkReadComponent<GameEnemyPmzShieldBearer>();
				if ((UnityEngine.Object)gameEnemyPmzShieldBearer != (UnityEngine.Object)null)
				{
					float destroyTime = onDeserializeReader.ReadSingle();
					gameEnemyPmzShieldBearer.SynchronizeDestroyShields(destroyTime);
				}
			}
		}

		/// <summary>
		/// Only the OnlineSend case is handled, and it only sends the index and flag. The shield
		/// itself is switched on receiving clients in ShieldBearerEnableShieldDeserialize.
		/// </summary>
		public static void ShieldBearerEnableShield(SynchronizationType synchronization, GameEnemyPmzShieldBearer gameCharacter, int shieldId, bool enableShield)
		{
			if ((UnityEngine.Object)gameCharacter == (UnityEngine.Object)null)
			{
				return;
			}
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
			{
				uint connectionId = GetConnectionId();
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.ShieldBearerEnableShieldId, ShieldBearerEnableShieldSerialize(connectionId, gameCharacter, shieldId, enableShield));
				}
				break;
			}
			}
		}

		/// <summary>
		/// The layout is the connection id, the bearer's object reference, the shield index as a
		/// 4-byte int and then the enable flag as a boolean.
		/// </summary>
		public static ArraySegment<byte> ShieldBearerEnableShieldSerialize(uint connectionId, GameEnemyPmzShieldBearer gameCharacter, int shieldId, bool enableShield)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.WriteUInt32(connectionId);
			cachedSerializeWriter.NetworkWrite(gameCharacter.gameObject);
			cachedSerializeWriter.WriteInt32(shieldId);
			cachedSerializeWriter.WriteBoolean(enableShield);
			return cachedSerializeWriter.ToArraySegment();
		}

		private static void ShieldBearerEnableShieldDeserialize(NetworkReader onDeserializeReader)
		{
			uint senderConnectionId = onDeserializeReader.ReadUInt32();
			if (senderConnectionId != GetConnectionId())
			{
				GameEnemyPmzShieldBearer gameEnemyPmzShieldBearer = onDeserializeReader.NetworkReadComponent<GameEnemyPmzShieldBearer>();
				if ((UnityEngine.Object)gameEnemyPmzShieldBearer != (UnityEngine.Object)null)
				{
					int index = onDeserializeReader.ReadInt32();
					bool enableShield = onDeserializeReader.ReadBoolean();
					// Rejects indexes outside the bearer's shields list. For example, with 3
					// shields, indexes 0 to 2 are applied, while 3 or -1 return without any
					// change. A null list also returns.
					if (gameEnemyPmzShieldBearer.shields == null || index < 0 || index >= gameEnemyPmzShieldBearer.shields.Count())
					{
						return;
					}
					// A true flag calls EnableShield on that entry's shield, and a false flag
					// calls DisableShield.
					if (enableShield)
						gameEnemyPmzShieldBearer.shields[index].shield.EnableShield();
					else
						gameEnemyPmzShieldBearer.shields[index].shield.DisableShield();
				}
			}
		}

		/// <summary>
		/// The trigger is not null-checked here. OnlineSend sets the state locally and then sends
		/// it, while Offline only sets it locally.
		/// </summary>
		public static void ReviveGamePlayerStartState(SynchronizationType synchronization, ReviveGamePlayerTrigger reviveTrigger, ReviveGamePlayerTrigger.State state, GamePlayer stateStarter)
		{
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
			{
				uint connectionId = GetConnectionId();
				reviveTrigger.SynchronizeStartState(state, stateStarter);
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.ReviveGamePlayerStartStateId, ReviveGamePlayerStartStateSerialize(connectionId, reviveTrigger, state, stateStarter));
				}
				break;
			}
			case SynchronizationAction.Offline:
				reviveTrigger.SynchronizeStartState(state, stateStarter);
				break;
			}
		}

		/// <summary>
		/// The starter player is written only for REVIVING_START, so other states produce a shorter
		/// message with no player reference. The deserializer reads the player under the same
		/// condition to stay aligned, and stateStarter must be non-null for that state.
		/// </summary>
		public static ArraySegment<byte> ReviveGamePlayerStartStateSerialize(uint connectionId, ReviveGamePlayerTrigger reviveTrigger, ReviveGamePlayerTrigger.State state, GamePlayer stateStarter)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.WriteUInt32(connectionId);
			cachedSerializeWriter.NetworkWrite(reviveTrigger.gameObject);
			// The state travels as one byte, so its enum values must fit in 0–255 for the
			// receiver's cast to restore them unchanged.
			cachedSerializeWriter.WriteByte((byte)state);
			if (state == ReviveGamePlayerTrigger.State.REVIVING_START)
			{
				cachedSerializeWriter.NetworkWrite(stateStarter.gameObject);
			}
			return cachedSerializeWriter.ToArraySegment();
		}

		/// <summary>
		/// Drops self-sent messages, then resolves the trigger and the state. For REVIVING_START it
		/// also resolves the starting player before applying anything.
		/// </summary>
		private static void ReviveGamePlayerStartStateDeserialize(NetworkReader onDeserializeReader)
		{
			uint senderConnectionId = onDeserializeReader.ReadUInt32();
			if (senderConnectionId != GetConnectionId())
			{
				ReviveGamePlayerTrigger reviveGamePlayerTrigger = onDeserializeReader.NetworkReadComponent<ReviveGamePlayerTrigger>();
				if ((UnityEngine.Object)reviveGamePlayerTrigger != (UnityEngine.Object)null)
				{
					ReviveGamePlayerTrigger.State state = (ReviveGamePlayerTrigger.State)onDeserializeReader.ReadByte();
					GamePlayer gamePlayer = null;
					if (state == ReviveGamePlayerTrigger.State.REVIVING_START)
					{
						gamePlayer = onDeserializeReader.NetworkReadComponent<GamePlayer>();
						if ((UnityEngine.Object)gamePlayer == (UnityEngine.Object)null)
						{
							// A REVIVING_START whose player cannot be resolved is dropped entirely
							// rather than applied with a null starter.
							return;
						}
					}
					// The state is applied only when the trigger's current state differs, so a
					// repeated or already-applied state does not restart it.
					if (reviveGamePlayerTrigger.GetState() != state)
					{
						reviveGamePlayerTrigger.SynchronizeStartState(state, gamePlayer);
					}
				}
			}
		}

		/// <summary>
		/// Unlike the other senders, OnlineSend here does not call GameManager.ProvokeEnemies
		/// locally; the provocation happens where the message is deserialized. Offline calls it
		/// directly.
		/// </summary>
		public static void GameManagerProvokeEnemies(SynchronizationType synchronization, GameCharacter gameCharacter)
		{
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.GameManagerProvokeEnemiesId, GameManagerProvokeEnemiesSerialize(gameCharacter));
				}
				break;
			case SynchronizationAction.Offline:
				GameManager.ProvokeEnemies(gameCharacter);
				break;
			}
		}

		/// <summary>
		/// The payload is only the character's object reference, with no connection id, so the
		/// receiving side has no sender to filter on.
		/// </summary>
		public static ArraySegment<byte> GameManagerProvokeEnemiesSerialize(GameCharacter gameCharacter)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.NetworkWrite(gameCharacter.gameObject);
			return cachedSerializeWriter.ToArraySegment();
		}

		/// <summary>
		/// Every message that resolves to a character provokes enemies, because there is no sender
		/// check.
		/// </summary>
		private static void GameManagerProvokeEnemiesDeserialize(NetworkReader onDeserializeReader)
		{
			GameCharacter gameCharacter = onDeserializeReader.NetworkReadComponent<GameCharacter>();
			if ((UnityEngine.Object)gameCharacter != (UnityEngine.Object)null)
			{
				GameManager.ProvokeEnemies(gameCharacter);
			}
		}

		/// <summary>
		/// OnlineSend runs the hit check locally and then sends syncType, the hazard and the
		/// hitbox. Offline only runs the check locally.
		/// </summary>
		public static void HazardCheckHit(SynchronizationType synchronization, byte syncType, Hazard hazard, WeaponHitbox LastDamageHitbox)
		{
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
			{
				hazard.SynchronizeCheckHit(syncType, LastDamageHitbox);
				uint connectionId = GetConnectionId();
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.HazardCheckHitId, HazardCheckHitSerialize(connectionId, syncType, hazard, LastDamageHitbox));
				}
				break;
			}
			case SynchronizationAction.Offline:
				hazard.SynchronizeCheckHit(syncType, LastDamageHitbox);
				break;
			}
		}

		/// <summary>
		/// The layout is the connection id, the syncType byte, the hazard reference and the hitbox
		/// reference. Here syncType comes before the object references, whereas the shield and
		/// siege-gate check-hit messages write it last.
		/// </summary>
		public static ArraySegment<byte> HazardCheckHitSerialize(uint connectionId, byte syncType, Hazard hazard, WeaponHitbox weaponHitbox)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.WriteUInt32(connectionId);
			cachedSerializeWriter.WriteByte(syncType);
			cachedSerializeWriter.NetworkWrite(hazard.gameObject);
			cachedSerializeWriter.NetworkWrite(weaponHitbox.gameObject);
			return cachedSerializeWriter.ToArraySegment();
		}

		private static void HazardCheckHitDeserialize(NetworkReader onDeserializeReader)
		{
			uint senderConnectionId = onDeserializeReader.ReadUInt32();
			if (senderConnectionId != GetConnectionId())
			{
				byte syncType = onDeserializeReader.ReadByte();
				Hazard hazard = onDeserializeReader.NetworkReadComponent<Hazard>();
				WeaponHitbox weaponHitbox = onDeserializeReader.NetworkReadComponent<WeaponHitbox>();
				// Both references are read first, and the hit is applied only when the hazard and
				// the hitbox both resolve.
				if ((UnityEngine.Object)hazard != (UnityEngine.Object)null && (UnityEngine.Object)weaponHitbox != (UnityEngine.Object)null)
				{
					hazard.SynchronizeCheckHit(syncType, weaponHitbox);
				}
			}
		}

		/// <summary>
		/// The target travels as the GameObject of its buffComponent, and the receiver rebuilds the
		/// IWeaponHitboxOwner from that object. On OnlineSend, the hitbox owner's EventHitTarget
		/// runs locally before the message is sent.
		/// </summary>
		public static void WeaponHitboxOwnerEventHitTarget(SynchronizationType synchronization, IWeaponHitboxOwner Target, float damage, WeaponHitbox LastDamageHitbox)
		{
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
			{
				LastDamageHitbox.Owner.EventHitTarget(Target, damage);
				uint connectionId = GetConnectionId();
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.WeaponHitboxOwnerEventHitTargetId, WeaponHitboxOwnerEventHitTargetSerialize(connectionId, ((Component)Target.buffComponent).gameObject, damage, LastDamageHitbox));
				}
				break;
			}
			case SynchronizationAction.Offline:
				LastDamageHitbox.Owner.EventHitTarget(Target, damage);
				break;
			}
		}

		/// <summary>
		/// The layout is the connection id, the target object, the damage as a float and the hitbox
		/// object. WeaponHitboxOwnerEventHitTargetDeserialize reads the fields in this order.
		/// </summary>
		public static ArraySegment<byte> WeaponHitboxOwnerEventHitTargetSerialize(uint connectionId, GameObject Target, float damage, WeaponHitbox LastDamageHitbox)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.WriteUInt32(connectionId);
			cachedSerializeWriter.NetworkWrite(Target);
			cachedSerializeWriter.WriteSingle(damage);
			cachedSerializeWriter.NetworkWrite(((Component)LastDamageHitbox).gameObject);
			return cachedSerializeWriter.ToArraySegment();
		}

		private static void WeaponHitboxOwnerEventHitTargetDeserialize(NetworkReader onDeserializeReader)
		{
			uint senderConnectionId = onDeserializeReader.ReadUInt32();
			if (senderConnectionId != GetConnectionId())
			{
				IWeaponHitboxOwner weaponHitboxOwner = onDeserializeReader.NetworkReadIWeaponHitboxOwner();
				float damage = onDeserializeReader.ReadSingle();
				WeaponHitbox weaponHitbox = onDeserializeReader.NetworkReadComponent<WeaponHitbox>();
				// The event needs the target, the hitbox and the hitbox's owner; if any of them is
				// missing, the message is dropped.
				if (weaponHitboxOwner != null && (UnityEngine.Object)weaponHitbox != (UnityEngine.Object)null && weaponHitbox.Owner != null)
				{
					weaponHitbox.Owner.EventHitTarget(weaponHitboxOwner, damage);
				}
			}
		}

		/// <summary>
		/// The four shield senders in this block all use MessageId.ShieldSyncId, and this one marks
		/// its payload as kind 0.
		/// </summary>
		public static void ShieldSyncHp(SynchronizationType synchronization, Shield shield, float hp, HpChangeTypes HpChangeType)
		{
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
			{
				shield.SynchronizeHp(hp, HpChangeType);
				uint connectionId = GetConnectionId();
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.ShieldSyncId, ShieldSyncHpSerialize(connectionId, shield, hp, HpChangeType));
				}
				break;
			}
			case SynchronizationAction.Offline:
				shield.SynchronizeHp(hp, HpChangeType);
				break;
			}
		}

		public static ArraySegment<byte> ShieldSyncHpSerialize(uint connectionId, Shield shield, float hp, HpChangeTypes HpChangeType)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.WriteUInt32(connectionId);
			// Kind byte 0 tells ShieldSyncDeserialize to read hp and the change type. Kinds 1, 2
			// and 3 belong to the state, show-hit and check-hit messages below.
			cachedSerializeWriter.WriteByte(0);
			cachedSerializeWriter.NetworkWrite(shield.gameObject);
			cachedSerializeWriter.WriteSingle(hp);
			// HpChangeTypes is narrowed to one byte, so its values must fit in 0–255 to be read
			// back by the cast on the receiving side.
			cachedSerializeWriter.WriteByte((byte)HpChangeType);
			return cachedSerializeWriter.ToArraySegment();
		}

		/// <summary>
		/// OnlineSend starts the state locally before sending it as kind 1, while Offline only
		/// starts it locally.
		/// </summary>
		public static void ShieldSyncStartState(SynchronizationType synchronization, Shield shield, Shield.State state)
		{
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
			{
				shield.SynchronizeStartState(state);
				uint connectionId = GetConnectionId();
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.ShieldSyncId, ShieldSyncStartStateSerialize(connectionId, shield, state));
				}
				break;
			}
			case SynchronizationAction.Offline:
				shield.SynchronizeStartState(state);
				break;
			}
		}

		public static ArraySegment<byte> ShieldSyncStartStateSerialize(uint connectionId, Shield shield, Shield.State state)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.WriteUInt32(connectionId);
			// For kind 1, the shield reference is followed by a single state byte.
			cachedSerializeWriter.WriteByte(1);
			cachedSerializeWriter.NetworkWrite(shield.gameObject);
			cachedSerializeWriter.WriteByte((byte)state);
			return cachedSerializeWriter.ToArraySegment();
		}

		/// <summary>
		/// Plays the hit display on the shield. The hitbox and the damage are sent so that other
		/// clients can show the same hit.
		/// </summary>
		public static void ShieldSyncShowShieldHit(SynchronizationType synchronization, Shield shield, WeaponHitbox LastDamageHitbox, float damage)
		{
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
			{
				shield.ShowShieldHit(LastDamageHitbox, damage);
				uint connectionId = GetConnectionId();
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.ShieldSyncId, ShieldSyncShowShieldHitSerialize(connectionId, shield, LastDamageHitbox, damage));
				}
				break;
			}
			case SynchronizationAction.Offline:
				shield.ShowShieldHit(LastDamageHitbox, damage);
				break;
			}
		}

		public static ArraySegment<byte> ShieldSyncShowShieldHitSerialize(uint connectionId, Shield shield, WeaponHitbox LastDamageHitbox, float damage)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.WriteUInt32(connectionId);
			// For kind 2, the layout after the kind byte is the shield reference, the hitbox
			// reference and the damage float.
			cachedSerializeWriter.WriteByte(2);
			cachedSerializeWriter.NetworkWrite(shield.gameObject);
			cachedSerializeWriter.NetworkWrite(((Component)LastDamageHitbox).gameObject);
			cachedSerializeWriter.WriteSingle(damage);
			return cachedSerializeWriter.ToArraySegment();
		}

		/// <summary>
		/// Runs the shield hit check locally on OnlineSend and then sends it as kind 3.
		/// </summary>
		public static void ShieldCheckHit(SynchronizationType synchronization, byte syncType, Shield shield, WeaponHitbox LastDamageHitbox)
		{
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
			{
				shield.SynchronizeCheckHit(syncType, LastDamageHitbox);
				uint connectionId = GetConnectionId();
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.ShieldSyncId, ShieldCheckHitSerialize(connectionId, shield, LastDamageHitbox, syncType));
				}
				break;
			}
			case SynchronizationAction.Offline:
				shield.SynchronizeCheckHit(syncType, LastDamageHitbox);
				break;
			}
		}

		public static ArraySegment<byte> ShieldCheckHitSerialize(uint connectionId, Shield shield, WeaponHitbox LastDamageHitbox, byte syncType)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.WriteUInt32(connectionId);
			cachedSerializeWriter.WriteByte(3);
			cachedSerializeWriter.NetworkWrite(shield.gameObject);
			cachedSerializeWriter.NetworkWrite(((Component)LastDamageHitbox).gameObject);
			// For kind 3, syncType is written last, after the hitbox reference, so the
			// deserializer reads the hitbox first.
			cachedSerializeWriter.WriteByte(syncType);
			return cachedSerializeWriter.ToArraySegment();
		}

		/// <summary>
		/// Reads the kind byte and the shield reference that all four kinds share, then only the
		/// fields of that kind. For example, a kind 0 message then reads hp and the change type. An
		/// unknown kind reads nothing further and changes nothing.
		/// </summary>
		private static void ShieldSyncDeserialize(NetworkReader onDeserializeReader)
		{
			uint senderConnectionId = onDeserializeReader.ReadUInt32();
			if (senderConnectionId != GetConnectionId())
			{
				byte messageKind = onDeserializeReader.ReadByte();
				Shield shield = onDeserializeReader.NetworkReadComponent<Shield>();
				switch (messageKind)
				{
				case 0:
				{
					float hp = onDeserializeReader.ReadSingle();
					HpChangeTypes HpChangeType = (HpChangeTypes)onDeserializeReader.ReadByte();
					if ((UnityEngine.Object)shield != (UnityEngine.Object)null)
					{
						shield.SynchronizeHp(hp, HpChangeType);
					}
					break;
				}
				case 1:
				{
					Shield.State state = (Shield.State)onDeserializeReader.ReadByte();
					// A state equal to the shield's current state is ignored, so repeated state
					// messages do not restart it.
					if ((UnityEngine.Object)shield != (UnityEngine.Object)null && state != shield.GetState())
					{
						shield.SynchronizeStartState(state);
					}
					break;
				}
				case 2:
				{
					WeaponHitbox hitWeaponHitbox = onDeserializeReader.NetworkReadComponent<WeaponHitbox>();
					float damage = onDeserializeReader.ReadSingle();
					// The hit is shown only when the shield, the hitbox and the hitbox's owner all
					// resolve.
					if ((UnityEngine.Object)shield != (UnityEngine.Object)null && (UnityEngine.Object)hitWeaponHitbox != (UnityEngine.Object)null && hitWeaponHitbox.Owner != null)
					{
						shield.ShowShieldHit(hitWeaponHitbox, damage);
					}
					break;
				}
				case 3:
				{
					WeaponHitbox weaponHitbox = onDeserializeReader.NetworkReadComponent<WeaponHitbox>();
					byte syncType = onDeserializeReader.ReadByte();
					// As with kind 2, the check runs only when the shield, the hitbox and its
					// owner are all present.
					if ((UnityEngine.Object)shield != (UnityEngine.Object)null && (UnityEngine.Object)weaponHitbox != (UnityEngine.Object)null && weaponHitbox.Owner != null)
					{
						shield.SynchronizeCheckHit(syncType, weaponHitbox);
					}
					break;
				}
				}
			}
		}

		/// <summary>
		/// Siege-gate messages share MessageId.SiegeGateSyncId and number their own kinds: 0 for hp
		/// and 1 for a hit check, separate from the shield kinds.
		/// </summary>
		public static void SiegeGateSyncHp(SynchronizationType synchronization, SiegeGate siegeGate, float hp, HpChangeTypes HpChangeType)
		{
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
			{
				siegeGate.SynchronizeHp(hp, HpChangeType);
				uint connectionId = GetConnectionId();
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.SiegeGateSyncId, SiegeGateSyncHpSerialize(connectionId, siegeGate, hp, HpChangeType));
				}
				break;
			}
			case SynchronizationAction.Offline:
				siegeGate.SynchronizeHp(hp, HpChangeType);
				break;
			}
		}

		public static ArraySegment<byte> SiegeGateSyncHpSerialize(uint connectionId, SiegeGate siegeGate, float hp, HpChangeTypes HpChangeType)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.WriteUInt32(connectionId);
			// For kind 0, the layout after this byte is the gate reference, the hp float and the
			// change-type byte.
			cachedSerializeWriter.WriteByte(0);
			cachedSerializeWriter.NetworkWrite(siegeGate.gameObject);
			cachedSerializeWriter.WriteSingle(hp);
			cachedSerializeWriter.WriteByte((byte)HpChangeType);
			return cachedSerializeWriter.ToArraySegment();
		}

		/// <summary>
		/// OnlineSend applies the check locally first and then sends it as kind 1; Offline only
		/// applies it.
		/// </summary>
		public static void SiegeGateCheckHit(SynchronizationType synchronization, byte syncType, SiegeGate siegeGate, WeaponHitbox LastDamageHitbox)
		{
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
			{
				siegeGate.SynchronizeCheckHit(syncType, LastDamageHitbox);
				uint connectionId = GetConnectionId();
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.SiegeGateSyncId, SiegeGateCheckHitSerialize(connectionId, siegeGate, LastDamageHitbox, syncType));
				}
				break;
			}
			case SynchronizationAction.Offline:
				siegeGate.SynchronizeCheckHit(syncType, LastDamageHitbox);
				break;
			}
		}

		public static ArraySegment<byte> SiegeGateCheckHitSerialize(uint connectionId, SiegeGate siegeGate, WeaponHitbox LastDamageHitbox, byte syncType)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.WriteUInt32(connectionId);
			// For kind 1, the layout is the gate reference, the hitbox reference and then
			// syncType, matching the read order in SiegeGateSyncDeserialize.
			cachedSerializeWriter.WriteByte(1);
			cachedSerializeWriter.NetworkWrite(siegeGate.gameObject);
			cachedSerializeWriter.NetworkWrite(((Component)LastDamageHitbox).gameObject);
			cachedSerializeWriter.WriteByte(syncType);
			return cachedSerializeWriter.ToArraySegment();
		}

		/// <summary>
		/// Follows the same scheme as ShieldSyncDeserialize: self-sent messages are dropped, the
		/// kind byte picks the branch, and kinds other than 0 and 1 are ignored.
		/// </summary>
		private static void SiegeGateSyncDeserialize(NetworkReader onDeserializeReader)
		{
			uint senderConnectionId = onDeserializeReader.ReadUInt32();
			if (senderConnectionId != GetConnectionId())
			{
				byte messageKind = onDeserializeReader.ReadByte();
				SiegeGate siegeGate = onDeserializeReader.NetworkReadComponent<SiegeGate>();
				switch (messageKind)
				{
				case 0:
				{
					float hp = onDeserializeReader.ReadSingle();
					HpChangeTypes HpChangeType = (HpChangeTypes)onDeserializeReader.ReadByte();
					if ((UnityEngine.Object)siegeGate != (UnityEngine.Object)null)
					{
						siegeGate.SynchronizeHp(hp, HpChangeType);
					}
					break;
				}
				case 1:
				{
					WeaponHitbox weaponHitbox = onDeserializeReader.NetworkReadComponent<WeaponHitbox>();
					byte syncType = onDeserializeReader.ReadByte();
					// The check needs the gate, the hitbox and the hitbox's owner; otherwise the
					// message is dropped.
					if ((UnityEngine.Object)siegeGate != (UnityEngine.Object)null && (UnityEngine.Object)weaponHitbox != (UnityEngine.Object)null && weaponHitbox.Owner != null)
					{
						siegeGate.SynchronizeCheckHit(syncType, weaponHitbox);
					}
					break;
				}
				}
			}
		}

		/// <summary>
		/// A null Tengu returns at once. Otherwise, OnlineSend starts the crossbow ray value change
		/// locally and sends the same three arguments, while Offline only applies the change.
		/// </summary>
		public static void TenguStartSetCrossbowRayValue(SynchronizationType synchronization, GameEnemyTengu gameEnemyTengu, float parameterValue, float timerMax, MassBlendType blend)
		{
			if ((UnityEngine.Object)gameEnemyTengu == (UnityEngine.Object)null)
			{
				return;
			}
			switch (GetSynchronizationAction(synchronization))
			{
			case SynchronizationAction.OnlineSend:
			{
				uint connectionId = GetConnectionId();
				gameEnemyTengu.StartSetCrossbowRayValue(parameterValue, timerMax, blend);
				if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
				{
					instance._ArraySendData(MessageId.TenguStartSetCrossbowRayValueId, TenguStartSetCrossbowRayValueSerialize(connectionId, gameEnemyTengu, parameterValue, timerMax, blend));
				}
				break;
			}
			case SynchronizationAction.Offline:
				gameEnemyTengu.StartSetCrossbowRayValue(parameterValue, timerMax, blend);
				break;
			}
		}

		/// <summary>
		/// The layout is the connection id, the Tengu reference, the parameter value and timer max
		/// as floats, and the blend type as one byte.
		/// </summary>
		public static ArraySegment<byte> TenguStartSetCrossbowRayValueSerialize(uint connectionId, GameEnemyTengu gameEnemyTengu, float parameterValue, float timerMax, MassBlendType blend)
		{
			NetworkWriter cachedSerializeWriter = CachedSerializeWriter();
			cachedSerializeWriter.SetLength(0);
			cachedSerializeWriter.WriteUInt32(connectionId);
			cachedSerializeWriter.NetworkWrite(gameEnemyTengu.gameObject);
			cachedSerializeWriter.WriteSingle(parameterValue);
			cachedSerializeWriter.WriteSingle(timerMax);
			cachedSerializeWriter.WriteByte((byte)blend);
			return cachedSerializeWriter.ToArraySegment();
		}

		/// <summary>
		/// Receivers skip their own messages, rebuild the three arguments in write order and call
		/// StartSetCrossbowRayValue only when the Tengu resolves.
		/// </summary>
		private static void TenguStartSetCrossbowRayValueDeserialize(NetworkReader onDeserializeReader)
		{
			uint senderConnectionId = onDeserializeReader.ReadUInt32();
			if (senderConnectionId != GetConnectionId())
			{
				GameEnemyTengu gameEnemyTengu = onDeserializeReader.NetworkReadComponent<GameEnemyTengu>();
				if ((UnityEngine.Object)gameEnemyTengu != (UnityEngine.Object)null)
				{
					float parameterValue = onDeserializeReader.ReadSingle();
					float timerMax = onDeserializeReader.ReadSingle();
					MassBlendType blend = (MassBlendType)onDeserializeReader.ReadByte();
					gameEnemyTengu.StartSetCrossbowRayValue(parameterValue, timerMax, blend);
				}
			}
		}
	}
}
