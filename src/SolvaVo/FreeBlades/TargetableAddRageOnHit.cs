/*
 * Passes a fixed focusAmount to GameInputManager.AddRageDamageConstant for a player's controller
 * when this object's GameCharacter reports hit damage against a target object that carries a
 * GamePlayer with a controller. The handler is subscribed to the character's hit-damage action
 * only while the component is enabled.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class TargetableAddRageOnHit : MonoBehaviour
	{
		public float focusAmount;

		GameCharacter gameCharacter_;
		GameCharacter gameCharacter
		{
			get
			{
				// The GameCharacter is looked up once and cached; the lookup repeats only while
				// the cached value is still null.
				if (gameCharacter_ == null)
				{
					gameCharacter_ = GetComponent<GameCharacter>();
				}
				return gameCharacter_;
			}
		}

		void OnEnable()
		{
			var character = gameCharacter;
			if (character != null)
			{
				character.RegisterActionHitDamage(ActionHitDamage);
			}
		}
		void OnDisable()
		{
			var character = gameCharacter;
			if (character != null)
			{
				character.UnregisterActionHitDamage(ActionHitDamage);
			}
		}

		/// <summary>
		/// Inside this method, the gameCharacter parameter hides the cached property of the same
		/// name.
		/// </summary>
		void ActionHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
		{
				var go = Target.buffComponent.gameObject;
			if (go != null)
			{
				var player = go.GetComponent<GamePlayer>();
				if (player != null)
				{
					var playerController = GameInputManager.GetGameCharacterController(player);
					if (playerController != null)
					{	
						GameInputManager.AddRageDamageConstant(playerController, gameCharacter, focusAmount);
					}
				}
			}

			

		}
	}

}
