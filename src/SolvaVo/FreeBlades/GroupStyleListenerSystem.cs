/*
 * Keeps the registered GroupStyleListener components and relays gameplay events from characters,
 * skin cuts and rooter vines to each of them. AddListeners subscribes this system's handlers for a
 * character, and RemoveListeners with the same character undoes them. Most handlers return at once
 * when MassPartyManager.IsClientOnly() is true, so on such a peer listeners do not hear those
 * events. The two GameCharacter-wide hit handlers have no such check. Listeners also get a
 * per-frame OnUpdate with GameTimer.DeltaTime(), using the same lock and pending-change pattern as
 * the other systems.
 */
using System.Collections.Generic;
using SolvaVo.Ecs;
using SolvaVo.Networking;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class GroupStyleListenerSystem : MassComponentTemplateSystem<GroupStyleListener>
	{
		/// <summary>
		/// Set in OnAwake and cleared in OnDestroy; outside that span it is null.
		/// </summary>
		public static GroupStyleListenerSystem instance;

		HashSet<GroupStyleListener> elements = new HashSet<GroupStyleListener>();

		public override void OnAwake()
		{
			instance = this;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			instance = null;
			elements.Clear();
		}

		public static void Register(GroupStyleListener owner)
		{
			MassGameSystems.Initialize();
			instance?._Register(owner);
		}

		public static void Unregister(GroupStyleListener owner)
		{
			instance?._Unregister(owner);
		}

		protected override void AddElement(GroupStyleListener owner)
		{
			elements.Add(owner);
		}

		protected override void RemoveElement(GroupStyleListener owner)
		{
			elements.Remove(owner);
		}

		public override void OnUpdate()
		{
			float deltaTime = GameTimer.DeltaTime();

			if (updateElements)
			{
				UpdateElements();
				updateElements = false;
			}

			// Locked only for this per-frame loop. The event relays below enumerate the set
			// without setting lockUpdateElements.
			lockUpdateElements = true;
			foreach (var g in elements)
			{
				g.OnUpdate(deltaTime);
			}
			lockUpdateElements = false;

			if (updateElements)
			{
				UpdateElements();
				updateElements = false;
			}
		}

		/// <summary>
		/// Subscribes eighteen handlers. Some go to this character's own events. Others go to
		/// static events on GameCharacter, SkinCut and RooterVines that are not tied to the
		/// character passed in, and those are registered again on every call.
		/// </summary>
		public void AddListeners(GameCharacter gameCharacter)
		{
			gameCharacter.RegisterActionEvadeAttack(OnEvadeAttack);
			gameCharacter.RegisterActionKillTarget(OnKill);
			gameCharacter.RegisterActionFinisherKillTarget(OnFinisherKillTarget);
			GameCharacter.RegisterGameCharacterActionParry(OnParryAttack);
			gameCharacter.RegisterActionHitTarget(OnHitTarget);
			gameCharacter.RegisterActionHitTargetWithProjectile(OnHitTargetWithProjectile);
			gameCharacter.RegisterActionOnRevive(OnRevive);
			gameCharacter.RegisterActionGuardBlock(OnGuardBlock);
			gameCharacter.RegisterActionCollect(OnCollect);
			GameCharacter.RegisterGameCharacterActionHitTarget(OnGameCharacterHitTarget);
			GameCharacter.RegisterGameCharacterActionHitDamage(OnGameCharacterHitDamage);
			gameCharacter.RegisterActionParry(OnParry);
			SkinCut.RegisterActionCut(OnCut);
			gameCharacter.RegisterActionStartAttack(OnStartAttack);
			GameCharacter.RegisterActionKnockdownLand(OnKnockdownLand);
			RooterVines.RegisterRooterVinesKilledAction(OnRooterVinesDead);
			RooterVines.RegisterCatchGamePlayerAction(OnCatchGamePlayer);
			gameCharacter.RegisterActionLand(OnCharacterLand);
		}

		public void OnCharacterSwitch(GameCharacter nextCharacter)
		{
			// Client-only peers skip the relay; the same guard opens most handlers below.
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnSwitchCharacter(nextCharacter);
			}
		}

		/// <summary>
		/// Must keep the same eighteen entries as AddListeners, including the static ones, so that
		/// every subscription made there is undone here.
		/// </summary>
		public void RemoveListeners(GameCharacter gameCharacter)
		{
			gameCharacter.UnregisterActionEvadeAttack(OnEvadeAttack);
			gameCharacter.UnregisterActionKillTarget(OnKill);
			gameCharacter.UnregisterActionFinisherKillTarget(OnFinisherKillTarget);
			GameCharacter.UnregisterGameCharacterActionParry(OnParryAttack);
			gameCharacter.UnregisterActionHitTarget(OnHitTarget);
			gameCharacter.UnregisterActionHitTargetWithProjectile(OnHitTargetWithProjectile);
			gameCharacter.UnregisterActionOnRevive(OnRevive);
			gameCharacter.UnregisterActionGuardBlock(OnGuardBlock);
			gameCharacter.UnregisterActionCollect(OnCollect);
			GameCharacter.UnregisterGameCharacterActionHitTarget(OnGameCharacterHitTarget);
			GameCharacter.UnregisterGameCharacterActionHitDamage(OnGameCharacterHitDamage);
			gameCharacter.UnregisterActionParry(OnParry);
			SkinCut.UnregisterActionCut(OnCut);
			gameCharacter.UnregisterActionStartAttack(OnStartAttack);
			GameCharacter.UnregisterActionKnockdownLand(OnKnockdownLand);
			RooterVines.UnregisterRooterVinesKilledAction(OnRooterVinesDead);
			RooterVines.UnregisterCatchGamePlayerAction(OnCatchGamePlayer);
			gameCharacter.UnregisterActionLand(OnCharacterLand);
		}

		private void OnCatchGamePlayer(GameCharacter gameCharacter)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnCatchGamePlayer(gameCharacter);
			}
		}

		private void OnRooterVinesDead(GameCharacter gameCharacter)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnRooterVinesKilled(gameCharacter);
			}
		}

		private void OnStartAttack(GameCharacter gameCharacter, int attackId, float attackAngle, bool continuedAttack)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnStartAttack(gameCharacter, attackId, attackAngle, continuedAttack);
			}
		}

		private void OnEvadeAttack(GameCharacter gameCharacter)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnEvadeAttack(gameCharacter);
			}
		}

		private void OnActionHitDamage()
		{
		}

		/// <summary>
		/// Unlike OnKill, the target is relayed as it is, with no GameCharacter lookup.
		/// </summary>
		private void OnFinisherKillTarget(IWeaponHitboxOwner target, int damage)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnFinisherKillTarget(target, damage);
			}
		}

		private void OnParryAttack(GameCharacter gameCharacter, int parryType, IWeaponHitboxOwner target)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnParryAttack(gameCharacter, parryType, target);
			}
		}

		private void OnParry(int parryType, IWeaponHitboxOwner gameCharacter, bool deflect)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnParry(parryType, gameCharacter, deflect);
			}
		}

		private void OnCollect(GameCharacter gameCharacter, Collectable collectable)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnCollect(gameCharacter, collectable);
			}
		}

		private void OnKnockdownLand(GameCharacter gameCharacter)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnKnockdownLand(gameCharacter);
			}
		}

		private void OnKill(IWeaponHitboxOwner target)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			// The kill is relayed only when the target's buffComponent carries a GameCharacter;
			// other targets are dropped before any listener sees them.
			GameCharacter gameCharacter = target.buffComponent.GetComponent<GameCharacter>();
			if (gameCharacter == null)
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnKill(gameCharacter);
			}
		}

		private void OnRevive(GameCharacter healer, float maxHp, float hpTransferred)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnRevive(healer, maxHp, hpTransferred);
			}
		}

		/// <summary>
		/// The projectile and the raw target are relayed without resolving a GameCharacter.
		/// </summary>
		private void OnHitTargetWithProjectile(Projectile projectile, IWeaponHitboxOwner target, float damage)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnHitTargetWithProjectile(projectile, target, damage);
			}
		}

		public void OnHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner target, float damage)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			// Same filter as OnKill: a target without a GameCharacter on its buffComponent ends
			// the call. Otherwise listeners get the attacker, the raw target and the resolved
			// character together.
			GameCharacter hitGameCharacter = target.buffComponent.GetComponent<GameCharacter>();
			if (hitGameCharacter == null)
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnHitTarget(gameCharacter, target, hitGameCharacter, damage);
			}
		}

		public void OnCharacterLand(GameCharacter gameCharacter)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnLand(gameCharacter);
			}
		}

		/// <summary>
		/// Neither this handler nor OnGameCharacterHitDamage has a client-only check, so both relay
		/// on every peer.
		/// </summary>
		public void OnGameCharacterHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner target, float damage)
		{
			GameCharacter hitGameCharacter = target.buffComponent.GetComponent<GameCharacter>();
			if (hitGameCharacter == null)
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnGameCharacterHitTarget(gameCharacter, target, hitGameCharacter, damage);
			}
		}

		public void OnGameCharacterHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner weaponOwner,
			WeaponHitbox lastDamageHitbox, float damage)
		{
			// Relays the event unfiltered, with no GameCharacter lookup on the weapon owner.
			foreach (var g in elements)
			{
				g.OnGameCharacterHitDamage(gameCharacter, weaponOwner, lastDamageHitbox, damage);
			}
		}

		private void OnCut(SkinCutType skinCutType)
		{
			if (MassPartyManager.IsClientOnly())
			{
				return;
			}

			foreach (var g in elements)
			{
				g.OnCut(skinCutType);
			}
		}

		/// <summary>
		/// Subscribed in AddListeners; its body is empty, so guard blocks are not relayed to
		/// listeners.
		/// </summary>
		private void OnGuardBlock(IWeaponHitboxOwner target, float guardDamage)
		{
		}

		private void OnShieldsDestroy()
		{
		}
	}
}
