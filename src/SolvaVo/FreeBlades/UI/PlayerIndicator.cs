/*
 * Places an edge-of-screen marker for one party slot's character when that character is past the
 * gameplay camera's left or right viewport bound. It listens to party updates and newly added
 * targetables to bind the slot to a GamePlayer by name, and repositions every LateUpdate. The
 * marker takes its vertical position from the character and pins itself to the matching HUD edge.
 * It stays hidden while the character is on screen or the slot has no controller.
 */
using System;
using SolvaVo.Networking;
using SolvaVo.VirtualCamera;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades.UI
{
	public class PlayerIndicator : MonoBehaviour
	{
		private void OnEnable()
		{
			// rootGameObject is cached here and used by every later UpdatePosition call, so this
			// must run first.
			this.rootGameObject = this.rootTransform.gameObject;
			Party.RegisterUpdateAction(new Action<Party>(this.UpdatePartyAction));
			GameCharacter.RegisterActionAddTargetable(new Action<ITargetable>(this.ActionAddTargetable));
			Party localParty = MassPartyManager.GetLocalParty();
			if (localParty != null)
			{
				this.UpdatePartyAction(localParty);
				return;
			}
			this.UpdateCurrentGamePlayer(null);
			this.UpdatePosition(null);
		}

		private void OnDisable()
		{
			Party.UnregisterUpdateAction(new Action<Party>(this.UpdatePartyAction));
			this.currentGamePlayer = null;
			GameCharacter.UnregisterActionAddTargetable(new Action<ITargetable>(this.ActionAddTargetable));
		}

		/// <summary>
		/// Rebinding on each new GamePlayer lets the slot pick up a character that appeared after
		/// the last party update.
		/// </summary>
		private void ActionAddTargetable(ITargetable targetable)
		{
			if (targetable as GamePlayer != null)
			{
				Party localParty = MassPartyManager.GetLocalParty();
				if (localParty != null)
				{
					this.UpdatePartyAction(localParty);
				}
			}
		}

		/// <summary>
		/// Name and colour change only for a slot with a controller, but the player binding and
		/// position are refreshed either way, which hides the marker for an empty slot.
		/// </summary>
		private void UpdatePartyAction(Party party)
		{
			if (party != null && this.playerId < party.members.Length && !party.members[this.playerId].IsControllerTypeNone())
			{
				this.SetName(party.GetPlatformDisplayName(this.playerId));
				this.SetColor(party.Color(this.playerId));
			}
			this.UpdateCurrentGamePlayer(party);
			this.UpdatePosition(party);
		}

		private void UpdateCurrentGamePlayer(Party party)
		{
			if (party != null && this.playerId < party.members.Length && !party.members[this.playerId].IsControllerTypeNone())
			{
				this.currentGamePlayer = GamePlayer.FindPlayerByName(party.members[this.playerId].playerName);
				return;
			}
			this.currentGamePlayer = null;
		}

		public void SetName(string Name)
		{
			this.HeroName.SetText(Name);
		}

		public void SetColor(Color color)
		{
			int i = 0;
			int count = this.colored.Length;
			while (i < count)
			{
				this.colored[i].color = color;
				i++;
			}
		}

		private void LateUpdate()
		{
			Party localParty = MassPartyManager.GetLocalParty();
			if (localParty != null)
			{
				this.UpdatePosition(localParty);
				return;
			}
			this.UpdatePosition(null);
		}

		/// <summary>
		/// Looked up lazily from the parent hierarchy, and looked up again whenever the cached
		/// canvas compares equal to null.
		/// </summary>
		public Canvas hudCanvas
		{
			get
			{
				if (this.hudCanvas_ == null)
				{
					this.hudCanvas_ = base.GetComponentInParent<Canvas>();
				}
				return this.hudCanvas_;
			}
		}

		/// <summary>
		/// The aim point starts at the character position, shifted by the collider centre on z
		/// (mirrored by facing) and raised to centre.y plus half the height. Two probes offset by
		/// minus and plus the collider radius on z are projected to the viewport. The right-edge
		/// test uses the minus-radius probe and the left-edge test the plus-radius probe, with the
		/// right edge checked first.
		/// </summary>
		private void UpdatePosition(Party party)
		{
			if (party == null || this.playerId >= party.members.Length || party.members[this.playerId].IsControllerTypeNone())
			{
				MassUtils.SetActive(this.rootGameObject, false);
				return;
			}
			bool offScreen = false;
			bool offLeft = false;
			bool offRight = false;
			if (this.currentGamePlayer != null && this.currentGamePlayer.IsActive())
			{
				Camera gameplayCamera = MassVirtualCameraTarget.gameplayCamera;
				Canvas hudCanvas = this.hudCanvas;
				if (gameplayCamera != null && hudCanvas != null && hudCanvas.worldCamera != null)
				{
					Vector3 aimPoint = this.currentGamePlayer.GetPosition();
					bool facingRight = this.currentGamePlayer.IsFacingRight();
					float characterColliderRadius = this.currentGamePlayer.GetCharacterColliderRadius();
					Vector3 characterColliderCenter = this.currentGamePlayer.GetCharacterColliderCenter();
					float characterColliderHeight = this.currentGamePlayer.GetCharacterColliderHeight();
					if (facingRight)
					{
						aimPoint.z += characterColliderCenter.z;
					}
					else
					{
						aimPoint.z -= characterColliderCenter.z;
					}
					aimPoint.y += characterColliderCenter.y + characterColliderHeight * 0.5f;
					Vector3 nearProbe = aimPoint;
					nearProbe.z -= characterColliderRadius;
					Vector3 farProbe = aimPoint;
					farProbe.z += characterColliderRadius;
					nearProbe = gameplayCamera.WorldToViewportPoint(nearProbe);
					farProbe = gameplayCamera.WorldToViewportPoint(farProbe);
					if (nearProbe.x > this.rightViewport)
					{
						offScreen = true;
						offRight = true;
						nearProbe.x = this.rightViewport;
						// Only the HUD-space y survives, because x and z are zeroed and
						// anchoredPosition.x then overrides x. Anchoring to x 1 with half the
						// width inward keeps the marker inside the right edge: a width of 120
						// gives -60.
						Vector3 position = hudCanvas.worldCamera.ViewportToWorldPoint(nearProbe);
						position.x = 0f;
						position.z = 0f;
						this.rootTransform.position = position;
						Vector2 anchorMin = this.rootTransform.anchorMin;
						anchorMin.x = 1f;
						this.rootTransform.anchorMin = anchorMin;
						Vector2 anchorMax = this.rootTransform.anchorMax;
						anchorMax.x = 1f;
						this.rootTransform.anchorMax = anchorMax;
						Vector2 anchoredPosition = this.rootTransform.anchoredPosition;
						anchoredPosition.x = -this.rootTransform.sizeDelta.x * 0.5f;
						this.rootTransform.anchoredPosition = anchoredPosition;
					}
					else if (farProbe.x < this.leftViewport)
					{
						offScreen = true;
						offLeft = true;
						farProbe.x = this.leftViewport;
						Vector3 leftPosition = hudCanvas.worldCamera.ViewportToWorldPoint(farProbe);
						leftPosition.x = 0f;
						leftPosition.z = 0f;
						this.rootTransform.position = leftPosition;
						Vector2 leftAnchorMin = this.rootTransform.anchorMin;
						leftAnchorMin.x = 0f;
						this.rootTransform.anchorMin = leftAnchorMin;
						Vector2 leftAnchorMax = this.rootTransform.anchorMax;
						leftAnchorMax.x = 0f;
						this.rootTransform.anchorMax = leftAnchorMax;
						Vector2 leftAnchoredPosition = this.rootTransform.anchoredPosition;
						// Mirror of the right case: anchored at x 0 and shifted half the width
						// inward, so a width of 120 gives +60.
						leftAnchoredPosition.x = this.rootTransform.sizeDelta.x * 0.5f;
						this.rootTransform.anchoredPosition = leftAnchoredPosition;
					}
				}
			}
			if (offScreen)
			{
				// The layout components are enabled only for this one forced rebuild. The root and
				// arrow objects are set first so the rebuild measures the arrow actually shown.
				this.lg.enabled = true;
				this.csf.enabled = true;
				MassUtils.SetActive(this.rootGameObject, true);
				MassUtils.SetActive(this.leftIndicator, offLeft);
				MassUtils.SetActive(this.rightIndicator, offRight);
				LayoutRebuilder.ForceRebuildLayoutImmediate(this.rt);
				this.csf.enabled = false;
				this.lg.enabled = false;
				return;
			}
			MassUtils.SetActive(this.rootGameObject, false);
		}

		public int playerId;

		[Tooltip("imię gracza")]
		public TextMeshProWithOutline HeroName;

		[Tooltip("grafiki do pokolorowania na kolor gracza")]
		public Graphic[] colored;

		public RectTransform rootTransform;

		private GameObject rootGameObject;

		public GameObject leftIndicator;

		public GameObject rightIndicator;

		public LayoutGroup lg;

		public ContentSizeFitter csf;

		public RectTransform rt;

		[Tooltip("w jakim miejscu viewport zaczyna pokazywać że są gracze")]
		public float leftViewport;

		[Tooltip("w jakim miejscu viewport zaczyna pokazywać że są gracze")]
		public float rightViewport = 1f;

		private GamePlayer currentGamePlayer;

		private Canvas hudCanvas_;
	}
}
