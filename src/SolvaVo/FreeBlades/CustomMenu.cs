/*
 * Base component for UI menus. It spawns a menu from a prefab, either through PoolManager or by
 * instantiation, registers it with MainMenuCanvas, and later releases or destroys it by the same
 * route. Showing and hiding run either through a cutscene or through a MoverTimer tween, and the
 * Start and End virtual hooks set and clear the animation flag. The end of a hide deactivates and
 * releases the menu. When the menu gains or loses the top position, ChangeTopMenu fades the
 * VisibleOnTop canvas groups in or out through a per-frame UiManager update. Menus sort by
 * orderInLayer, then by secondaryOrderInLayer.
 */
using UnityEngine;
using SolvaVo.Collections;

namespace SolvaVo.FreeBlades
{
	public class CustomMenu : MonoBehaviour, System.IComparable<CustomMenu>, ICustomMenu
	{
		[Tooltip("Czy użyć PoolManagera dla danego menu. Dla dużych menusów lepiej nie używać.")]
		public bool usePoolManager = true;
		[Tooltip("Pozycja w layerach; do którego canvasa dodać")]
		public int orderInLayer;
		[Tooltip("Ignoruje sortowanie")]
		public bool Overlay;
		[HideInInspector]
		public int secondaryOrderInLayer;
		public CutsceneBase showMenuCutscene;
		public CutsceneBase hideMenuCutscene;
		public RectTransform[] dynamicObjects;

		/// <summary>
		/// Created on first use by SetMoverTimer and reused by every later ShowMenu and HideMenu
		/// call.
		/// </summary>
		private MoverTimer moverTimer_;

		private System.Action showEnd_;
		private System.Action<float> showProgress_;
		private System.Action hideEnd_;
		private System.Action<float> hideProgress_;

		protected bool isEnabled_;
		private bool _IsAnimating;

		/// <summary>
		/// Fade level shared by all VisibleOnTop groups; the fade callbacks pin it to 0 or 1 when
		/// they finish, and ChangeTopMenu clamps it to 0..1.
		/// </summary>
		private float VisibleOnTopLerp;
		public CanvasGroup[] VisibleOnTop;

		private void Start()
		{

		}

		private void Awake()
		{
			// The groups start hidden, and the first ChangeTopMenu(true) fades them in.
			for (int i = 0; i < VisibleOnTop.Length; i++)
            {
				VisibleOnTop[i].alpha = 0;
            }
		}

        public virtual void EnableView()
        {

        }

		public virtual void DisableView()
		{

		}

		public void ShowMenuCutscene(System.Action _showEnd)
        {
			MainMenuCanvas.UpdateAllOnTop(this);

			ActivateMenu();
			ShowMenuStart();
			showEnd_ = _showEnd;

			// When StartCutscene returns false, the show completes at once through ShowEnd, so the
			// caller's callback still runs.
			if(!CutsceneBase.StartCutscene(showMenuCutscene, gameObject))
            {
				ShowEnd();
            }
		}

		public void ShowEnd()
        {
			ShowMenuEnd();
			if(showEnd_ != null)
			{
				showEnd_();
			}
		}

		public void HideMenuCutscene(System.Action _hideEnd)
		{
			HideMenuStart();
			hideEnd_ = _hideEnd;

			if (!CutsceneBase.StartCutscene(hideMenuCutscene, gameObject))
			{
				HideEnd();
			}
		}

		public void HideEnd()
		{
			HideMenuEnd();
			if (hideEnd_ != null)
			{
				hideEnd_();
			}
		}

		private void SetMoverTimer()
        {
			if (moverTimer_ == null)
            {
				moverTimer_ = MoverTimer.GetMover(gameObject, MoverTimer.TimeType.UnscaledDeltaTime);
            }
		}

		public void ShowMenu(float _time, System.Action _showEnd, System.Action<float> _showProgress)
		{

			ActivateMenu();
			ShowMenuStart();
			showEnd_ = _showEnd;
			showProgress_ = _showProgress;

			SetMoverTimer();
			// The stored callback goes to the timer unchanged, so ShowMenuEnd is not part of this
			// path.
			moverTimer_.MoveTo(_time, 1f, 0f, showEnd_, showProgress_);
		}

		public void HideMenu(float _time, System.Action _hideEnd, System.Action<float> _hideProgress)
		{
			HideMenuStart();
			hideEnd_ = _hideEnd;
			hideProgress_ = _hideProgress;

			SetMoverTimer();
			// The timer finishes through HideEndAction, which runs only the caller's callback;
			// HideMenuEnd, and with it deactivation and release, is not part of this path.
			moverTimer_.MoveTo(_time, 0f, 1f, HideEndAction, hideProgress_);
		}

		public static CustomMenu CreateMenu(GameObject _prefab, GameObject _parent)
		{
			if(_prefab == null)
			{
				return null;
			}

			// Pooling stays on when the prefab carries no CustomMenu.
			bool _usePoolManager = true;
			CustomMenu _prefabMenu = _prefab.GetComponent<CustomMenu>();
			if (_prefabMenu != null)
			{
				_usePoolManager = _prefabMenu.usePoolManager;
			}

			GameObject _menuObject;
			if (_usePoolManager)
			{
				_menuObject = PoolManager.SpawnObject(_prefab);
			}
			else
			{
				_menuObject = GameObject.Instantiate(_prefab);
			}

			CustomMenu _customMenu = _menuObject.GetComponent<CustomMenu>();
			// A spawned object without the component is disposed of by the same route that created
			// it, and the method returns null.
			if(_customMenu == null)
			{
				if (_usePoolManager)
				{
					PoolManager.DestroyObject(_menuObject);
				} 
				else
				{
					GameObject.Destroy(_menuObject);
				}

				return null;
			}

			MainMenuCanvas.Instance.AddMenu(_customMenu);
			return _customMenu;
		}

		public virtual void ReleaseMenu()
		{
			MainMenuCanvas.Instance.RemoveMenu(this);

			if (usePoolManager)
			{
				// Moving the object under the disabled canvas before release takes it out of the
				// visible hierarchy; worldPositionStays false keeps its local layout.
				if (MainMenuCanvas.InstanceOnDisable != null)
				{
					transform.SetParent(MainMenuCanvas.InstanceOnDisable.disabledCanvas.transform, false);
				}

				PoolManager.ReleaseObject(gameObject);
			}
			else
			{
				GameObject.Destroy(gameObject);
			}
		}

		public void DestroyMenu()
		{
			if (usePoolManager)
			{
				// The pool drops its reference first, and then Unity destroys the object.
				PoolManager.DestroyObjectReference(gameObject);
				GameObject.Destroy(gameObject);
			}
			else
			{
				GameObject.Destroy(gameObject);
			}
		}

		public virtual void ShowMenuInCanvas(GameObject _parent)
        {
			ActivateMenu();

			// Reparenting and the layout reset happen only when the parent changes, so a repeated
			// call keeps the current sibling order.
			if(_parent.transform != transform.parent)
            {
				transform.SetParent(_parent.transform, false);

				RectTransform _menuRect = GetComponent<RectTransform>();
				if(_menuRect != null)
                {
					// As the last sibling the menu draws above its siblings; zero offsets put the
					// rect's edges on its anchors.
					_menuRect.SetAsLastSibling();
					_menuRect.offsetMin = Vector2.zero;
					_menuRect.offsetMax = Vector2.zero;
				}
			}
		}

		private void HideEndAction()
        {
			if(hideEnd_ != null)
            {
				hideEnd_();
            }
		}

		public void EnableMenu()
        {
			isEnabled_ = true;
        }

		public void DisableMenu()
        {
			isEnabled_ = false;
        }

		public bool IsEnabled
        {
			get { return isEnabled_; }
        }

		public void ActivateMenu()
        {
			MassUtils.SetActive(gameObject, true);
        }

		public void DeactivateMenu()
		{
            // Both fades stop before the object goes inactive and is released.
            FreeBlades.UI.UiManager.RemoveUpdate(AnimateOnTop_Active);
            FreeBlades.UI.UiManager.RemoveUpdate(AnimateOnTop_Unactive);

            MassUtils.SetActive(gameObject, false);
			ReleaseMenu();
		}

		public virtual bool IsAnimating
		{
			get { return _IsAnimating; }
		}

		public virtual void ShowMenuStart()
		{
			_IsAnimating = true;
		}

		public virtual void HideMenuStart()
		{
            _IsAnimating = true;
            ChangeTopMenu(false);
		}

		public virtual void ShowMenuProgress(float _progress)
		{
			
		}

		public virtual void HideMenuProgress(float _progress)
		{
			
		}

		public virtual void ShowMenuEnd()
		{
			_IsAnimating = false;
			
			// Fades the top-only groups in or out, depending on whether the canvas reports this
			// menu on top.
			ChangeTopMenu(isTopMenu());
		}

		public virtual void HideMenuEnd()
		{
			DeactivateMenu();
			_IsAnimating = false;
		}

		public virtual void updateImpl(float _time)
		{
			
		}

		public virtual void drawImpl(Rect region, Transform trans)
		{
			
		}

		public virtual bool isTopMenu()
        {
			return MainMenuCanvas.Instance.IsMenuOnTop(this);
		}

		public virtual void ChangeTopMenu(bool IsTop)
		{
			// Does nothing when VisibleOnTop is empty.
			if (VisibleOnTop.Length > 0)
			{
				// Removing both callbacks first leaves at most one fade running, and the clamp
				// keeps a fade that was cut off midway inside 0..1.
				FreeBlades.UI.UiManager.RemoveUpdate(AnimateOnTop_Active);
				FreeBlades.UI.UiManager.RemoveUpdate(AnimateOnTop_Unactive);
				VisibleOnTopLerp = Mathf.Clamp01(VisibleOnTopLerp);

				if (IsTop)
				{
					FreeBlades.UI.UiManager.AddUpdate(AnimateOnTop_Active);
				}
				else
				{
					FreeBlades.UI.UiManager.AddUpdate(AnimateOnTop_Unactive);
				}
			}
		}

		public virtual void AnimateOnTop_Active(float DeltaTime)
		{
			// At 8 per second, a DeltaTime of 0.02 adds 0.16 per tick, so a fade from 0 reaches 1
			// on the seventh tick, about 0.125 s.
			VisibleOnTopLerp += DeltaTime * 8;

			for (int i = 0; i < VisibleOnTop.Length; i++)
			{
				VisibleOnTop[i].alpha = VisibleOnTopLerp;
			}

			// Once the fade is full, the level is pinned to 1 and this callback unregisters
			// itself.
			if(VisibleOnTopLerp >= 1)
			{
				VisibleOnTopLerp = 1;
				FreeBlades.UI.UiManager.RemoveUpdate(AnimateOnTop_Active);
			}
		}

		public virtual void AnimateOnTop_Unactive(float DeltaTime)
		{
			VisibleOnTopLerp -= DeltaTime * 8;

			for (int i = 0; i < VisibleOnTop.Length; i++)
			{
				VisibleOnTop[i].alpha = VisibleOnTopLerp;
			}

			// Once the fade is empty, the level is pinned to 0 and this callback unregisters
			// itself.
			if (VisibleOnTopLerp <= 0)
			{
				VisibleOnTopLerp = 0;
				FreeBlades.UI.UiManager.RemoveUpdate(AnimateOnTop_Unactive);
			}
		}

		public int CompareTo(CustomMenu other)
		{
			// Example: orders (2,5) and (2,3) tie on orderInLayer, so the secondary values decide
			// and the result is 1.
			if (this.orderInLayer > other.orderInLayer)
			{
				return 1;
			}
			else if(this.orderInLayer < other.orderInLayer)
			{
				return -1;
			}
			else
			{
				// Pozycje są takie same
				// Sprawdzenie secondary
				if (this.secondaryOrderInLayer > other.secondaryOrderInLayer)
				{
					return 1;
				}
				else if (this.secondaryOrderInLayer < other.secondaryOrderInLayer)
				{
					return -1;
				}
				// Pozycje są takie same
				else
				{
					return 0;
				}
			}
	}
	}
}
