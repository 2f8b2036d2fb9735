/*
 * Waits until a living character of a chosen faction comes close to the timeline's character, then
 * starts the cutscene held by the base class. Each RunEvent tick treats both characters' colliders
 * as upright cylinders and measures the gap between them. The first character whose gap is within
 * distance starts the cutscene and ends the event. The event also ends, without a cutscene, once
 * its length has passed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	// Token: 0x020001DC RID: 476
	public class CTE_GameCharacterStartCutsceneOnProximityForPlayerMood : CTE_GameCharacterStartCutsceneOnProximity
	{
		// Token: 0x06000AAC RID: 2732 RVA: 0x0003E648 File Offset: 0x0003C848
		public CTE_GameCharacterStartCutsceneOnProximityForPlayerMood(GameCharacter.PlayerMood playerMood, GameObject cutsceneGameObject, float distance) : base(cutsceneGameObject, distance)
		{
			this.playerMood = playerMood;
		}

		// Token: 0x06000AAD RID: 2733 RVA: 0x0003E659 File Offset: 0x0003C859
		public override string Info()
		{
			return string.Concat(new object[]
			{
				"CTE_GameCharacterStartCutsceneOnProximityForPlayerMood distance: ",
				this.distance,
				" playerMood: ",
				this.playerMood
			});
		}

		// Token: 0x06000AAE RID: 2734 RVA: 0x0003E690 File Offset: 0x0003C890
		public override bool RunEvent(float _timer, float time)
		{
			// The timer counts from this event's start; once it reaches length, the event finishes
			// without starting the cutscene.
			this.timer = _timer - this.start;
			if (this.timer >= this.length)
			{
				return true;
			}
			// The starting value lies above distance for any non-negative distance, for example 21
			// for a distance of 2, so the first close candidate always passes the nearestGap
			// check.
			float nearestGap = 1f + this.distance * 10f;
			Vector3 position = base.gameCharacter.GetPosition();
			Vector3 characterColliderCenter = base.gameCharacter.CharacterColliderCenter;
			float characterColliderRadius = base.gameCharacter.CharacterColliderRadius;
			float characterColliderHeight = base.gameCharacter.CharacterColliderHeight;
			List<ITargetable> gameCharacters = GameManager.GetGameCharacters();
			for (int i = gameCharacters.Count - 1; i >= 0; i--)
			{
				// Characters are skipped if they are dead, if they are this character itself
				// (compared by gameObject), or if their Faction differs from playerMood.
				if (gameCharacters[i].IsAlive() && !(gameCharacters[i].gameObject == base.gameCharacter.gameObject) && gameCharacters[i].Faction() == this.playerMood)
				{
					Vector3 otherPosition = gameCharacters[i].GetPosition();
					Vector3 otherColliderCenter = gameCharacters[i].GetCharacterColliderCenter();
					float otherColliderRadius = gameCharacters[i].GetCharacterColliderRadius();
					float otherColliderHeight = gameCharacters[i].GetCharacterColliderHeight();
					Vector3 centerOffset = position + characterColliderCenter - otherPosition - otherColliderCenter;
					// This is the distance between collider centres on the XZ plane, less both
					// radii; a negative value means the footprints overlap.
					float horizontalGap = new Vector2(centerOffset.x, centerOffset.z).magnitude - characterColliderRadius - otherColliderRadius;
					// For example, heights 2 and 2 with a vertical offset of 3 give 3 - 2 = 1.
					float verticalGap = Mathf.Abs(centerOffset.y) - 0.5f * (characterColliderHeight + otherColliderHeight);
					// Taking the larger gap means the characters count as close only when they are
					// near on both axes. For example, horizontal 0.5 and vertical -1 give a gap of
					// 0.5.
					float gap = Mathf.Max(horizontalGap, verticalGap);
					if (nearestGap > gap)
					{
						nearestGap = gap;
						if (nearestGap <= this.distance && nearestGap <= this.distance)
						{
							base.StartCutscene();
							return true;
						}
					}
				}
			}
			// Returning false keeps the event running, so the check repeats on the next tick.
			return false;
		}

		private GameCharacter.PlayerMood playerMood;
	}
}
