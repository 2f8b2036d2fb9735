/*
 * Keeps a UI element on the HUD canvas over a moving world transform. All elements attached to one
 * target form a doubly linked list, sorted by ascending layer, whose root is the element with no
 * previous. SetParameters resets an element's links, binds it to the target, inserts it into the
 * root's chain, positions it at once and returns the chain's root, because an inserted element can
 * become the new root. Each LateUpdate, the target's world point is projected through the gameplay
 * camera into viewport space and then into the HUD camera's world space. The element is then
 * offset by its alignment and stacked above the elements before it.
 */
using UnityEngine;
using SolvaVo.FreeBlades.UI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Base for target-tracking HUD elements. Subclasses override SetPosition and GetCanvasSize to
    /// add their own content or size.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class DynamicHudElement : BaseHudElement
    {
        [Tooltip("Jak powinien być przyczepiony do śledzenia, np. lower to dolną krawędzią a middle to środkiem")]
        public TextAnchor offsetAligmnent = TextAnchor.MiddleCenter;

        /// <summary>
        /// The world transform being tracked. When it is null or inactive, the element destroys
        /// itself on its next update.
        /// </summary>
        protected Transform position;
        [HideInInspector]
        public Vector3 offset;
        [Tooltip("Priority: Jak są na tej samej layer to jak priority jest większe to zamienia aktualny element dynamiczny w layerze")]
        public int priority;
        [Tooltip("Layer: warstwy dla dynamicznych elementów, elementy są posortowane względem rosnących layerów")]
        public int layer;
        [Tooltip("Poprzedni w layerze dynamiczny element")]
        public DynamicHudElement previous;
        [Tooltip("Następny w layerze dynamiczny element")]
        public DynamicHudElement next;
        private RectTransform rectTransform_;

        /// <summary>
        /// Fetched once and cached for the size lookups in GetCanvasSize.
        /// </summary>
        private RectTransform rectTransform
        {
            get
            {
                if (rectTransform_ == null)
                {
                    rectTransform_ = GetComponent<RectTransform>();
                }
                return rectTransform_;
            }
        }

        [Tooltip("Obiekty z tym samym offset id dzielą offset roota, a kolejne są przesuwane względem rect transform")]
        [HideInInspector]
        public int offsetId;
        /// <summary>
        /// Read from the target in SetParameters. When present, it supplies the world point for
        /// offsetId, replacing position plus offset.
        /// </summary>
        protected IHudOffset hudOffset;

        protected Canvas hudCanvas;
        protected Camera gameplayCamera;
        /// <summary>
        /// Set by RemoveLayerElement. While it is true, the element keeps its last offset instead
        /// of re-stacking against a chain it no longer belongs to.
        /// </summary>
        protected bool removed;
        /// <summary>
        /// Counts up from -5 on non-forced updates only. Smoothing starts once the counter reaches
        /// 0, so the first five non-forced updates snap straight to the computed offset, and
        /// smoothing begins on the sixth.
        /// </summary>
        private int first = -5;
        private Vector3 lastOffsetPosition = Vector3.zero;


        /// <summary>
        /// Walks the next links and relies on the ascending order to stop early. For a chain with
        /// layers 0, 2 and 5, asking for layer 3 goes 0, then 2, then reaches 5 &gt; 3 and returns
        /// null.
        /// </summary>
        public DynamicHudElement GetLayerElement(int layer)
        {
            if (this.layer > layer)
            {
                return null;
            }
            if (this.layer == layer)
            {
                return this;
            }
            if (next != null)
            {
                return next.GetLayerElement(layer);
            }
            return null;
        }

        public DynamicHudElement GetRootElement()
        {
            if (previous == null)
            {
                return this;
            }
            return previous.GetRootElement();
        }

        /// <summary>
        /// Inserts an element while keeping layers ascending. If the layer is already used, the
        /// element is not linked at all, so callers must replace the existing one themselves. For a
        /// chain with layers 1 and 4, adding layer 2 passes 1, then lands before 4. A layer lower
        /// than the root's becomes the new root, and a layer higher than every other is appended at
        /// the tail.
        /// </summary>
        public void AddLayerElement(DynamicHudElement elementToAdd)
        {
            if (elementToAdd.layer == layer)
            {
                return;
            }
            if (elementToAdd.layer < layer)
            {
                elementToAdd.previous = previous;
                elementToAdd.next = this;
                if (previous != null)
                {
                    previous.next = elementToAdd;
                }
                previous = elementToAdd;
            }
            else
            {
                if (next == null)
                {
                    elementToAdd.previous = this;
                    next = elementToAdd;
                }
                else
                {
                    next.AddLayerElement(elementToAdd);
                }
            }
        }

        /// <summary>
        /// Unlinks this element and returns the chain's new root. When this element is the root,
        /// the new root is its next, or null if it was alone. Otherwise the root found from its
        /// previous is returned. The element's own links are cleared in every case.
        /// </summary>
        public DynamicHudElement RemoveLayerElement()
        {
            removed = true;
            if (previous == null)
            {
                if (next != null)
                {
                    next.previous = null;
                    var returnNext = next;
                    next = null;
                    return returnNext;
                }
                else
                {
                    return null;
                }
            }
            previous.next = next;
            if (next != null)
            {
                next.previous = previous;
            }
            var returnValue = previous;

            previous = null;
            next = null;
            return returnValue.GetRootElement();
        }

        public Transform GetPosition()
        {
            return position;
        }

        /// <summary>
        /// The links are cleared first, so a reused element carries no stale neighbours into the
        /// new chain.
        /// </summary>
        public DynamicHudElement SetParameters(DynamicHudElement root, Transform position, Vector3 offset, int layer, int priority, int offsetId, GameObject owner)
        {
            previous = null;
            next = null;
            removed = false;
            this.position = position;
            this.offset = offset;
            this.offsetId = offsetId;
            if (position != null)
            {
                hudOffset = position.GetComponent<IHudOffset>();
                // The party member comes from a GamePlayer on the target, then from one on the
                // owner, and is -1 when neither exists.
                PartyMemberInputEnabler partyMemberInputEnabler = GetComponentInChildren<PartyMemberInputEnabler>();
                if (partyMemberInputEnabler != null)
                {
                    GamePlayer gamePlayer = position.GetComponent<GamePlayer>();
                    if (gamePlayer != null)
                    {
                        partyMemberInputEnabler.SetPartyMember(GamePlayer.GetGamePlayerPartyNumber(gamePlayer));
                    }
                    else
                    {
                        if(owner != null)
                        {
                            gamePlayer = owner.GetComponent<GamePlayer>();
                        }
                        if (gamePlayer != null)
                        {
                            partyMemberInputEnabler.SetPartyMember(GamePlayer.GetGamePlayerPartyNumber(gamePlayer));
                        }
                        else
                        {
                            partyMemberInputEnabler.SetPartyMember(-1);
                        }
                    }
                }
            }
            this.layer = layer;
            this.priority = priority;
            if (root != null)
            {
                root.AddLayerElement(this);
            }
            // Forced, so this placement does not advance the first counter. It also runs any
            // subclass override of SetPosition.
            SetPosition(true);
            return GetRootElement();
        }

        public void SetCanvasAndCamera(Canvas hudCanvas, Camera gameplayCamera)
        {
            this.hudCanvas = hudCanvas;
            this.gameplayCamera = gameplayCamera;
        }

        protected virtual void SetPosition(bool force)
        {
            SetCanvasPosition(force);
        }

        protected void SetCanvasPosition(bool force)
        {
            if (position == null || hudCanvas == null || gameplayCamera == null || (position != null && !position.gameObject.activeInHierarchy))
            {
                SelfDestroyAfterLoosingTarget();
                return;
            }

            // The canvas scale converts rect sizes into the canvas's world units.
            var ce = hudCanvas.transform.localScale;
            // The stacking base is the element nearest the root that shares this element's
            // offsetId. If there is none, it is this element itself.
            var hudFirst = GetFirstHudElement(this, offsetId);
            Vector3 positionHudCamera = hudFirst.GetPositionHudCamera();
            Vector3 offsetPosition = Vector3.zero;
            if (removed)
            {
                offsetPosition = lastOffsetPosition;
            }
            else
            {
                var sizeDelta = hudFirst.GetCanvasSize();
                // Shifts the base so its chosen edge sits on the projected point. With a width of
                // 200 and a scale of 0.01, Left gives x = +1, which puts the left edge on the
                // anchor. Lower adds half the height, Upper subtracts it, and MiddleCenter adds no
                // shift.
                switch (hudFirst.offsetAligmnent)
                {
                    case TextAnchor.UpperLeft:
                        offsetPosition.x = +0.5f * sizeDelta.x * ce.x;
                        //root size
                        offsetPosition.y -= 0.5f * sizeDelta.y * ce.y;
                        break;
                    case TextAnchor.UpperCenter:
                        //root size
                        offsetPosition.y -= 0.5f * sizeDelta.y * ce.y;
                        break;
                    case TextAnchor.UpperRight:
                        offsetPosition.x = -0.5f * sizeDelta.x * ce.x;
                        //root size
                        offsetPosition.y -= 0.5f * sizeDelta.y * ce.y;
                        break;
                    case TextAnchor.MiddleLeft:
                        offsetPosition.x = +0.5f * sizeDelta.x * ce.x;
                        break;
                    case TextAnchor.MiddleRight:
                        offsetPosition.x = -0.5f * sizeDelta.x * ce.x;
                        break;
                    case TextAnchor.LowerLeft:
                        offsetPosition.x = +0.5f * sizeDelta.x * ce.x;
                        //root size
                        offsetPosition.y += 0.5f * sizeDelta.y * ce.y;
                        break;
                    case TextAnchor.LowerCenter:
                        //root size
                        offsetPosition.y += 0.5f * sizeDelta.y * ce.y;
                        break;
                    case TextAnchor.LowerRight:
                        offsetPosition.x = -0.5f * sizeDelta.x * ce.x;
                        //root size
                        offsetPosition.y += 0.5f * sizeDelta.y * ce.y;
                        break;
                }
                // Stacks upward from the base through the next links, whatever offsetId each
                // element has. Each step adds half the current element's height and half the next
                // one's height. For a LowerCenter base 40 high and this element 30 high at scale
                // 1, the offset is 20 + 20 + 15 = 55, so this element's bottom sits on the base's
                // top at 40. Center alignments are missing from this inner switch, so they keep
                // the x of the previous step.
                if (this != hudFirst)
                {
                    //pierwszy pojawia się na lewo/prawo od pozycji w canvasie względem offset aligment
                    //kolejny pojawia się u góry/na dole względem offset aligment
                    while (hudFirst != this)
                    {
                        offsetPosition.y += 0.5f * sizeDelta.y * ce.y;
                        hudFirst = hudFirst.next;
                        if (hudFirst == null)
                        {
                            //nie trafiliśmy na this przez next, this zostanie dodane na górze stosu elementów
                            break;
                        }
                        sizeDelta = hudFirst.GetCanvasSize();
                        switch (hudFirst.offsetAligmnent)
                        {
                            case TextAnchor.UpperLeft:
                                offsetPosition.x = +0.5f * sizeDelta.x * ce.x;
                                break;
                            case TextAnchor.UpperRight:
                                offsetPosition.x = -0.5f * sizeDelta.x * ce.x;
                                break;
                            case TextAnchor.MiddleLeft:
                                offsetPosition.x = +0.5f * sizeDelta.x * ce.x;
                                break;
                            case TextAnchor.MiddleRight:
                                offsetPosition.x = -0.5f * sizeDelta.x * ce.x;
                                break;
                            case TextAnchor.LowerLeft:
                                offsetPosition.x = +0.5f * sizeDelta.x * ce.x;
                                break;
                            case TextAnchor.LowerRight:
                                offsetPosition.x = -0.5f * sizeDelta.x * ce.x;
                                break;
                        }
                        offsetPosition.y += 0.5f * sizeDelta.y * ce.y;
                    }
                }
                // Large jumps are eased. SmoothDamp with a fresh zero velocity and a smooth time
                // of 0.05 moves only part of the way on each call. A change with a squared length
                // of 0.1 or less is applied directly.
                if (first >= 0)
                {
                    Vector3 newroffPosition = offsetPosition - lastOffsetPosition;
                    if (newroffPosition.sqrMagnitude > 0.1f)
                    {
                        Vector3 zero = Vector3.zero;
                        offsetPosition = Vector3.SmoothDamp(lastOffsetPosition, offsetPosition, ref zero, 0.05f, 10000f);
                    }
                }
                if (first < 0 && !force)
                {
                    first++;
                }
                lastOffsetPosition = offsetPosition;
            }
            // Converts the canvas-space point into the parent's local space. Setting z to 0 keeps
            // the element on the canvas plane.
            var globalPosition = transform.parent.InverseTransformPoint(positionHudCamera + offsetPosition);
            globalPosition.z = 0f;
            transform.localPosition = globalPosition;
        }

        protected virtual Vector2 GetCanvasSize()
        {
            return rectTransform.sizeDelta;
        }

        /// <summary>
        /// Returns the origin if the target, canvas or camera is missing. The caller's guard
        /// normally keeps this from happening.
        /// </summary>
        private Vector3 GetPositionHudCamera()
        {
            if (position == null || hudCanvas == null || gameplayCamera == null)
            {
                return Vector3.zero;
            }
            Vector3 pos;
            if (hudOffset != null)
            {
                pos = hudOffset.GetHudOffset(offsetId);
            }
            else
            {
                pos = position.position + offset;
            }
            // Going through viewport space lets the gameplay camera and the HUD canvas camera
            // differ. Storing the point in a Vector2 drops its depth.
            Vector2 viewportPosition = gameplayCamera.WorldToViewportPoint(pos,
                Camera.MonoOrStereoscopicEye.Mono);

            Vector3 hudPositionHudCamera = hudCanvas.worldCamera.ViewportToWorldPoint(viewportPosition,
                Camera.MonoOrStereoscopicEye.Mono);
            hudPositionHudCamera.z = 0;
            return hudPositionHudCamera;
        }

        /// <summary>
        /// Walks toward the root, overwriting the result on every offsetId match. The match closest
        /// to the root therefore wins, and the passed-in element is returned when no element
        /// matches.
        /// </summary>
        private DynamicHudElement GetFirstHudElement(DynamicHudElement firstHudElement, int offsetId)
        {
            if (this.offsetId == offsetId)
            {
                firstHudElement = this;
            }
            if (previous == null)
            {
                return firstHudElement;
            }
            return previous.GetFirstHudElement(firstHudElement, offsetId);
        }

        /// <summary>
        /// Runs in LateUpdate, so it follows target movement made during Update.
        /// </summary>
        private void LateUpdate()
        {
            SetPosition(false);
        }

        public virtual void SelfDestroyAfterLoosingTarget()
        {
            SelfDestroy(false, false);
        }

        public virtual void SelfDestroy(bool immediate, bool clearingAll)
        {
            if (immediate)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
