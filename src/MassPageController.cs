/*
 * Runs a horizontal pager over this object's child RectTransforms, driven by move, swipe and
 * end-of-move callbacks from a UiPageSwipeController on the same object. Only the current page and
 * its two neighbours stay active; the page being dragged, targetPage_, is moved directly and the
 * other visible neighbours are placed a view width to either side of it. A small state machine in
 * Update turns drags into page changes, eases the target page back to the view's x with
 * SmoothDamp, and walks across several pages for ForceChangeToPage. RefreshPages fills the page
 * list; until pageNumberMax_ is positive every operation returns early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class MassPageController : MonoBehaviour
{
	private int pageNumberMax_ = 0;
	private int currentPage_ = 0;
	private int targetPage_ = 0;

	private List<RectTransform> pages_ = new List<RectTransform>();
	private bool started_ = false;
	private UiPageSwipeController pageSwipeController_ = null;

	/// <summary>
	/// Largest horizontal step MovePage applies per call, in either direction.
	/// </summary>
	private float swipeMoveMaxX_ = 40;

	// Return To Position
	private float returnToPositionDuration_ = 0.2f;
	private float returnToPositionSpeedXMax_ = 1000;
	/// <summary>
	/// Fraction of the view width: with 0.1 and an 800-wide view, the target page becomes current
	/// once it is within 80 units of its rest x.
	/// </summary>
	private float returnToPositionDistanceMin_ = 0.1f; // procent from width
	private float returnToPositionStartTime_;
	private float returnToPositionStartPositionX_;
	private float returnToPositionSpeedX_;

	// Properties
	protected RectTransform viewRect
	{
		get
		{
			if (m_ViewRect == null)
				m_ViewRect = base.transform as RectTransform;
			return m_ViewRect;
		}
	}

	private RectTransform m_ViewRect;

	private void Awake()
	{
		StartState(State.NONE);
	}

	/////////////////////////////////////////////////////////////////////
	public int GetPageNumberMax()
	{
		return pageNumberMax_;
	}

	public void SetPageNumberMax(int _pageNumberMax)
	{
		pageNumberMax_ = _pageNumberMax;
	}

	private bool IsActive()
	{
		return (pageNumberMax_ > 0);
	}

	private void Start()
	{
		started_ = true;
		// Start runs after the first OnEnable, which skips its work until started_ is set, so the
		// first listener registration happens here.
		RunOnEnable();
	}

	private void ActivatePage()
	{
		if (IsActive() == false)
		{
			StartState(State.NONE);
			return;
		}

		for (int _page = 0; _page < pageNumberMax_; ++_page)
		{
			// Only the current page and its immediate neighbours stay active; indices outside the
			// list simply match no page.
			MassUtils.SetActive(pages_[_page].gameObject, (_page == currentPage_ || _page == (currentPage_ - 1) || _page == (currentPage_ + 1)));
		}
		
		Vector3 _localPosition = pages_[currentPage_].anchoredPosition;
		// The current page is snapped to the view's own anchored x, which serves as the rest
		// position throughout.
		_localPosition.x = viewRect.anchoredPosition.x;
		pages_[currentPage_].anchoredPosition = _localPosition;
		targetPage_ = currentPage_;
		forceTargetPage_ = currentPage_;
		MovePage(0);
		StartState(State.NONE);
	}

	private bool ChangePage(int _targetPage)
	{
		if (IsActive() == false)
		{
			return false;
		}

		if (targetPage_ == _targetPage)
		{
			return false;
		}

		if (_targetPage < 0 || _targetPage >= pageNumberMax_)
		{
			return false;
		}

		// Keeps the target adjacent to the current page so it stays among the active pages: with
		// current 2 and target 5, current first becomes 4.
		if (_targetPage > (currentPage_ + 1))
		{
			ChangeCurrentPage(_targetPage - 1);
		}
		else if (_targetPage < (currentPage_ - 1))
		{
			ChangeCurrentPage(_targetPage + 1);
		}

		targetPage_ = _targetPage;
		// A zero move only lays out the side pages again around the new target.
		MovePage(0);
		return true;
	}

	private bool ChangeCurrentPage(int _currentPage)
	{
		if (IsActive() == false)
		{
			return false;
		}

		if (currentPage_ == _currentPage)
		{
			return false;
		}

		if (_currentPage < 0 || _currentPage >= pageNumberMax_)
		{
			return false;
		}

		currentPage_ = _currentPage;

		// Listeners are notified before the pages are laid out and their activity updated.
		EventChangeCurrentPage(currentPage_);
		MovePage(0);
		
		// Hide pages
		for (int _page = 0; _page < pageNumberMax_; ++_page)
		{
			MassUtils.SetActive(pages_[_page].gameObject, (_page == currentPage_ || _page == (currentPage_ - 1) || _page == (currentPage_ + 1)));
		}

		return true;
	}

	public void ShowSidePages()
	{
		for (int _page = 0; _page < pageNumberMax_; ++_page)
		{
			if (_page == (currentPage_ - 1) || _page == (currentPage_ + 1))
			{
				MassUtils.SetActive(pages_[_page].gameObject, true);
			}
		}
	}

	public void HideSidePages()
	{
		for (int _page = 0; _page < pageNumberMax_; ++_page)
		{
			if (_page == (currentPage_ - 1) || _page == (currentPage_ + 1))
			{
				MassUtils.SetActive(pages_[_page].gameObject, false);
			}
		}
	}

	void OnEnable()
	{
		if (started_ == false)
		{
			return;
		}
		RunOnEnable();
	}

	private void RunOnEnable()
	{
		if (pageSwipeController_ == null)
		{
			pageSwipeController_ = GetComponent<UiPageSwipeController>();
		}

		if (pageSwipeController_ != null)
		{
			pageSwipeController_.AddSwipeListener(EventSwipe);
			pageSwipeController_.AddStartMoveListener(EventStartMove);
			pageSwipeController_.AddEndMoveListener(EventEndMove);
			pageSwipeController_.AddMoveListener(EventMove);
		}
	}

	public void RefreshPages(int _startPage)
	{
		currentPage_ = _startPage;

		pages_.Clear();
		// Every direct child with a RectTransform becomes a page, in sibling order.
		foreach (Transform _trans in transform)
		{
			RectTransform _rectTransform = _trans.GetComponent<RectTransform>();
			if (_rectTransform != null)
			{
				pages_.Add(_rectTransform);
			}
		}
		pageNumberMax_ = pages_.Count;

		// A start page past the end is clamped to the last page, so 7 with five pages becomes 4.
		if (pageNumberMax_ > 0 && currentPage_ >= pageNumberMax_)
		{
			currentPage_ = pageNumberMax_ - 1;
		}
		
		ActivatePage();
		EventChangeCurrentPage(currentPage_);
	}

	void OnDisable()
	{
		if (pageSwipeController_ != null)
		{
			pageSwipeController_.RemoveSwipeListener(EventSwipe);
			pageSwipeController_.RemoveStartMoveListener(EventStartMove);
			pageSwipeController_.RemoveEndMoveListener(EventEndMove);
			pageSwipeController_.RemoveMoveListener(EventMove);
		}
	}
	
	/////////////////////////////////////////////////////////////////////
	#region Swipe operations

	private void EventStartMove(Vector2 _position)
	{
	}

	private void EventEndMove(Vector2 _position)
	{
		if (state_ == State.MOVING)
		{
			StartState(State.RETURN_TO_POSITION);
		}
	}

	private void EventSwipe(Vector2 _swipeSpeed)
	{
		// True when x <= -|y|, a mostly leftward swipe, which advances to the next page; the
		// second branch catches x >= |y|, a rightward swipe back to the previous page. Mostly
		// vertical swipes match neither, and a zero vector takes the first branch.
		if (_swipeSpeed.y >= _swipeSpeed.x && _swipeSpeed.y <= -_swipeSpeed.x)
		{
			ChangePage(targetPage_ + 1);
			
			// The swipe speed, clamped to plus or minus 1000, becomes the starting velocity for
			// SmoothDamp so the page keeps the swipe's momentum.
			returnToPositionSpeedX_ = _swipeSpeed.x;
			if (returnToPositionSpeedX_ > returnToPositionSpeedXMax_)
			{
				returnToPositionSpeedX_ = returnToPositionSpeedXMax_;
			}
			else if (returnToPositionSpeedX_ < -returnToPositionSpeedXMax_)
			{
				returnToPositionSpeedX_ = -returnToPositionSpeedXMax_;
			}

			StartState(State.RETURN_TO_POSITION);
		}
		else if (_swipeSpeed.y <= _swipeSpeed.x && _swipeSpeed.y >= -_swipeSpeed.x)
		{
			ChangePage(targetPage_ - 1);

			returnToPositionSpeedX_ = _swipeSpeed.x;
			if (returnToPositionSpeedX_ > returnToPositionSpeedXMax_)
			{
				returnToPositionSpeedX_ = returnToPositionSpeedXMax_;
			}
			else if (returnToPositionSpeedX_ < -returnToPositionSpeedXMax_)
			{
				returnToPositionSpeedX_ = -returnToPositionSpeedXMax_;
			}

			StartState(State.RETURN_TO_POSITION);
		}
	}

	private void EventMove(Vector2 _swipeMove)
	{
		// Same direction test as EventSwipe: only mostly horizontal moves drag the page, and each
		// one clears the SmoothDamp velocity.
		if (_swipeMove.y >= _swipeMove.x && _swipeMove.y <= -_swipeMove.x)
		{
			MovePage(_swipeMove.x);
			returnToPositionSpeedX_ = 0;
			StartState(State.MOVING);
		}
		else if (_swipeMove.y <= _swipeMove.x && _swipeMove.y >= -_swipeMove.x)
		{
			MovePage(_swipeMove.x);
			returnToPositionSpeedX_ = 0;
			StartState(State.MOVING);
		}
	}

	private void MovePage(float _move)
	{
		if (IsActive() == false)
		{
			return;
		}

		Rect _rect = viewRect.rect;

		// A drag step larger than 40 units in one call is limited to 40.
		if (_move > swipeMoveMaxX_)
		{
			_move = swipeMoveMaxX_;
		}
		else if (_move < -swipeMoveMaxX_)
		{
			_move = -swipeMoveMaxX_;
		}

		Vector3 _localPosition;
		_localPosition = pages_[targetPage_].anchoredPosition;
		_localPosition.x += _move;
		pages_[targetPage_].anchoredPosition = _localPosition;
		UpdateSidePages(_localPosition, _rect.width);
	}

	private void UpdateSidePages(Vector3 _localPosition, float _width)
	{
		for (int _page = 0; _page < pageNumberMax_; ++_page)
		{
			// Only neighbours of the current page are placed: with target 3 at x -100 and width
			// 800, page 4 goes to 700 and page 2 to -900.
			if (_page >= (currentPage_ - 1) && _page <= (currentPage_ + 1) && _page != targetPage_)
			{
				Vector3 _localSidePosition = _localPosition;
				_localSidePosition.x += (_page - targetPage_) * _width;
				pages_[_page].anchoredPosition = _localSidePosition;
			}
		}
	}

	private void Update()
	{
		if (IsActive() == false)
		{
			return;
		}

		Vector3 _localPosition = pages_[targetPage_].anchoredPosition;
		Rect _rect = viewRect.rect;

		switch (state_)
		{
			case State.MOVING:
				{
					// Once the current page is a full view width away from the rest x, the target
					// page becomes current before anything else is checked.
					if (Mathf.Abs(pages_[currentPage_].anchoredPosition.x - viewRect.anchoredPosition.x) >= (_rect.width))
					{
						if (ChangeCurrentPage(targetPage_) == true)
						{
							StartState(State.RETURN_TO_POSITION);
						}
						break;
					}

					// Crossing half the view width switches the target to the next or previous
					// page and hands over to easing.
					if (_localPosition.x < -_rect.width * 0.5F)
					{
						if (ChangePage(targetPage_ + 1) == true)
						{
							StartState(State.RETURN_TO_POSITION);
						}
					}
					else if (_localPosition.x > (_rect.width * 0.5F))
					{
						if (ChangePage(targetPage_ - 1) == true)
						{
							StartState(State.RETURN_TO_POSITION);
						}
					}
				}
				break;
			case State.RETURN_TO_POSITION:
				{
					if (Mathf.Abs(pages_[currentPage_].anchoredPosition.x - viewRect.anchoredPosition.x) >= (_rect.width))
					{
						if (ChangeCurrentPage(targetPage_) == true)
						{
							StartState(State.RETURN_TO_POSITION);
						}
					}

					_localPosition = pages_[targetPage_].anchoredPosition;
					// Eases the target page toward the rest x over about
					// returnToPositionDuration_, carrying the velocity in returnToPositionSpeedX_
					// from frame to frame.
					float _localPositionx = Mathf.SmoothDamp(_localPosition.x, viewRect.anchoredPosition.x, ref returnToPositionSpeedX_, returnToPositionDuration_);
					// The current page is switched as soon as the page is close enough, so
					// listeners hear the change before the motion ends.
					if (Mathf.Abs(_localPositionx - viewRect.anchoredPosition.x) < (returnToPositionDistanceMin_ * _rect.width))
					{
						ChangeCurrentPage(targetPage_);
					}
					_localPosition.x = _localPositionx;
					pages_[targetPage_].anchoredPosition = _localPosition;
					
					// Only an exact match ends the state, clears the velocity and returns to NONE;
					// otherwise the side pages follow the moved target.
					if (_localPositionx == viewRect.anchoredPosition.x)
					{
						returnToPositionSpeedX_ = 0;
						ChangeCurrentPage(targetPage_);
						UpdateSidePages(_localPosition, _rect.width);
						StartState(State.NONE);
						break;
					}
					UpdateSidePages(_localPosition, _rect.width);
				}
				break;

			case State.RETURN_TO_FORCE_POSITION:
				{
					if (forceTargetPage_ > currentPage_)
					{
						// Moves one full view width every returnToPositionDuration_ seconds of
						// unscaled time: with 0.2 and width 800 that is 4000 units per second,
						// whatever the time scale.
						MovePage(-(_rect.width / returnToPositionDuration_) * Time.unscaledDeltaTime);
					}
					else if(forceTargetPage_ < currentPage_)
					{
						MovePage((_rect.width / returnToPositionDuration_) * Time.unscaledDeltaTime);
					}

					_localPosition = pages_[currentPage_].anchoredPosition;
					// Each half-width crossing steps the target one page toward forceTargetPage_,
					// and ChangePage moves the current page along when the target would leave its
					// neighbourhood.
					if (targetPage_ != forceTargetPage_ && _localPosition.x < -_rect.width * 0.5F)
					{
						ChangePage(targetPage_ + 1);
					}
					else if (targetPage_ != forceTargetPage_ && _localPosition.x > (_rect.width * 0.5F))
					{
						ChangePage(targetPage_ - 1);
					}

					// Once the final page is targeted and either the current or the target page is
					// within a quarter width of the rest x, ordinary easing takes over.
					if (targetPage_ == forceTargetPage_ && (Mathf.Abs(_localPosition.x - viewRect.anchoredPosition.x) <= (_rect.width * 0.25F ) || Mathf.Abs(pages_[targetPage_].anchoredPosition.x - viewRect.anchoredPosition.x) <= (_rect.width * 0.25F)))
					{
						StartState(State.RETURN_TO_POSITION);
					}
				}
				break;
			default:
				break;
		}
	}

	public void SetReturnToPositionDistanceMin(float _returnToPositionDistanceMin)
	{
		returnToPositionDistanceMin_ = _returnToPositionDistanceMin;
	}
	#endregion // Swipe operations

	#region State machine

	private enum State
	{
		NONE,
		MOVING,
		RETURN_TO_POSITION,
		RETURN_TO_FORCE_POSITION,
	};

	private State state_;

	private void StartState(State _state)
	{
		// Only the state is stored; all per-state behaviour lives in Update.
		state_ = _state;
		switch (state_)
		{
			case State.NONE:
				break;
			case State.MOVING:
				break;
			case State.RETURN_TO_POSITION:
				break;
		}
	}
	#endregion // State machine

	#region Event current page
	public int GetCurrentPage()
	{
		return currentPage_;
	}

	public void SetCurrentPage(int _currentPage)
	{
		// Sets both indices without moving pages, changing their activity or raising the change
		// event.
		currentPage_ = _currentPage;
		targetPage_ = _currentPage;
	}

	private Action<int> eventChangeCurrentPage_ = null;
	public void AddEventChangeCurrentPageListener(Action<int> _action)
	{
		// Removing first keeps a listener from being added twice.
		eventChangeCurrentPage_ -= _action;
		eventChangeCurrentPage_ += _action;
	}

	public void RemoveEventChangeCurrentPageListener(Action<int> _action)
	{
		eventChangeCurrentPage_ -= _action;
	}

	private void EventChangeCurrentPage(int _currentPage)
	{
		if (eventChangeCurrentPage_ != null)
		{
			eventChangeCurrentPage_(_currentPage);
		}
	}
	#endregion // Event current page

	#region Force change page

	int forceTargetPage_ = 0;
	bool forceTargetPageActive_ = false;
	public void ForceChangePage(int _pageChange)
	{
		if (ChangePage(targetPage_ + _pageChange) == true)
		{
			StartState(State.RETURN_TO_POSITION);
		}
	}

	public void ForceChangeToPage(int _forceTargetPage)
	{
		if (IsActive() == false)
		{
			return;
		}

		// A request for the page already targeted is ignored unless a multi-page jump is in
		// progress.
		if (targetPage_ == _forceTargetPage && forceTargetPageActive_ == false)
		{
			return;
		}

		if (_forceTargetPage < 0 || _forceTargetPage >= pageNumberMax_)
		{
			return;
		}

		forceTargetPage_ = _forceTargetPage;
		// Jumps of more than one page are animated page by page through RETURN_TO_FORCE_POSITION;
		// a jump of one page is a plain ChangePage.
		forceTargetPageActive_ = (Mathf.Abs(forceTargetPage_ - targetPage_) > 1);

		if (forceTargetPageActive_ == true)
		{
			ForceChangePage(((forceTargetPage_ - targetPage_) < 0) ? -1 : 1);
			StartState(State.RETURN_TO_FORCE_POSITION);
		}
		else
		{
			ForceChangePage(forceTargetPage_ - targetPage_);
		}
	}
	#endregion // Force change page

	public bool CanInteractWithObjects()
	{
		if (IsActive() == false)
		{
			return false;
		}

		Rect _rect = viewRect.rect;
		Vector3 _localPosition = pages_[currentPage_].anchoredPosition;
		// Objects are interactive only while the current page sits within 1% of the view width of
		// x 0, so within 8 units for an 800-wide view.
		if (_localPosition.x > (_rect.width * 0.01F) || _localPosition.x < (-_rect.width * 0.01F))
		{
			return false;
		}
		return true;
	}
}
