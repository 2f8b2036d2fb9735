/*
 * Routes menu navigation for the UI event system from the keyboard or from joysticks, and switches
 * between menu and in-game handling. Update passes the unscaled frame time to RunState. RunState
 * checks the current State each frame and either calls StartState to switch or runs that state's
 * handler. The menu states keep something selected: when the selection is missing or inactive,
 * they pick the top-left Selectable. The keyboard and joystick states turn arrow, WASD, D-pad or
 * stick input into move events, and Action1 releases into submit events, on the selected object.
 * Game input takes priority in every menu state, and entering INPUT_GAME clears the selection.
 */
using BrataDor.InputControl;
using SolvaVo.Collections;
using SolvaVo.FreeBlades;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CustomEventsInput : MonoBehaviour
	{
	/// <summary>
	/// Which input source currently drives the menu; StartState is the only place the field holding
	/// it is set.
	/// </summary>
	public enum State
		{
		INPUT_NONE,
		INPUT_KEYBOARD_AND_MOUSE,
		INPUT_JOYSTICK,
		INPUT_GAME
		}
	/// <summary>
	/// Repeat delay in seconds for left-stick moves while the stick stays past deadZone; joystick
	/// D-pad moves do not use it.
	/// </summary>
	public float	timeBetweenInputs = 0.15f;

	/// <summary>
	/// Repeat delay in seconds for held arrow or WASD keys; releasing a direction key cancels the
	/// wait.
	/// </summary>
	public float	timeBetweenKeyboardInputs = 0.15f;

	/// <summary>
	/// Stick deflection that must be strictly exceeded on an axis before it counts as input or as a
	/// move.
	/// </summary>
	[Range(0f , 1f)]
	public float	deadZone = 0.15f;

	//current button - ui
	UnityEngine.GameObject		currentButton;

	//action axies
	UnityEngine.EventSystems.AxisEventData		currentAxis;

	//-----delay for joystick / arrows
	float timer;
	bool	automaticSelectedCurrentButton;
	
	CustomEventsInput.State state;

	void		Start()
		{
		//init input
		UnityInputManager unity_input_manager = UnityInputManager.Instance;

		// Starts in INPUT_NONE, which sets a default selection and a menu time scale of 0 before
		// the first Update.
		StartState(CustomEventsInput.State.INPUT_NONE);
		}

	/// <summary>
	/// Maps a zero-based index to the input manager's joystick id by adding one, so index 0 asks
	/// for joystick 1.
	/// </summary>
	BrataDor.InputControl.InputDevice GetJoystickInputDeviceById(int _joystickId)
		{
		return InputManager.GetJoystickInputDeviceById(_joystickId + 1);
		}

	/// <summary>
	/// True if the device has any pressed control, or a left stick past deadZone on either axis;
	/// null entries in Controls are skipped. A stick at exactly deadZone, e.g. Y = 0.15 with the
	/// default, does not count.
	/// </summary>
	public bool	IsAnyInput(BrataDor.InputControl.InputDevice inputDevice)
		{
		int controlsCount = inputDevice.Controls.GetLength(0);
		for (int con_i = 0; con_i < controlsCount; ++con_i)
			{
			BrataDor.InputControl.InputControl btInput = inputDevice.Controls[con_i];

			if (btInput != null && btInput.IsPressed)
				{
				return true;
				}
			}		
			
		if (
			inputDevice.LeftStick.Y > deadZone			|| 
			inputDevice.LeftStick.Y < - deadZone		||
			inputDevice.LeftStick.X > deadZone			||
			inputDevice.LeftStick.X < - deadZone		)
			{
			return true;
			}

		return false;
		}

	/// <summary>
	/// Polls indexes 0 to 7 (joystick ids 1 to 8) and returns true at the first device other than
	/// InputDevice.Null that shows input.
	/// </summary>
	bool IsJoystickUsed()
		{
		for (int joystick_id = 0; joystick_id < 8; ++joystick_id)
			{
			BrataDor.InputControl.InputDevice joysatickDevice = GetJoystickInputDeviceById(joystick_id);
			if (joysatickDevice != BrataDor.InputControl.InputDevice.Null)
				{				
				if (IsAnyInput(joysatickDevice))
					{
					return true;
					}
				}


			}
		return false;
		}

	BrataDor.InputControl.InputDevice GetActiveDevice()
		{
		return InputManager.ActiveDevice;
		}

	void EnableMenuInput()
		{
		//set automatic current button
		RefreshCurrentButton();
		}
		
	/// <summary>
	/// Re-reads the event system's selection on each call, so currentButton follows selections made
	/// by the mouse or by move events. When nothing usable is selected, it starts at the first
	/// entry of Selectable.allSelectables, walks left as far as navigation allows, then up, and
	/// selects where it ends. With no selectables at all nothing changes.
	/// </summary>
	void RefreshCurrentButton()
		{
		//------if current button was destroyed or disabled
		currentButton = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;		
		if (	currentButton == null || 
				currentButton != null && currentButton.activeInHierarchy == false	)
			{
			//-------try find selectable button
			List<UnityEngine.UI.Selectable> allSelectablesList = UnityEngine.UI.Selectable.allSelectables;
			if (allSelectablesList.Count > 0)
			{
			//-------------find button on top left
			//----------------get first button
			UnityEngine.UI.Selectable topLeftSelectableButton = allSelectablesList[0];
				{
				//----------find top left button
				for (int left_i = 0; left_i < 100; ++left_i)
					{
					UnityEngine.UI.Selectable found_element = topLeftSelectableButton.FindSelectableOnLeft();
					if (found_element == null)
						{
						break;
						}
					topLeftSelectableButton = found_element;
					}
				//--------then top top button
				for (int top_i = 0; top_i < 100; ++top_i)
					{
					UnityEngine.UI.Selectable found_element = topLeftSelectableButton.FindSelectableOnUp();
					if (found_element == null)
						{
						break;
						}
					topLeftSelectableButton = found_element;
					}
				}

			automaticSelectedCurrentButton = true;
			// currentButton keeps its previous value here and picks up the new selection on the
			// next call.
			SelectButton(topLeftSelectableButton.gameObject);
			}
			}
		}

	/// <summary>
	/// Sets the event system's selection without passing any base event data.
	/// </summary>
	static void	SelectButton(UnityEngine.GameObject buttonGameObject)
		{
		UnityEngine.EventSystems.BaseEventData eventData2 = null;

		//select newone
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(	buttonGameObject,	eventData2	);
		}

	static void	UnselectButton()
		{
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
		}

	/// <summary>
	/// Stores the new state and runs its entry step. The three menu states re-run menu selection
	/// and pass 0 to the menu time scale; INPUT_GAME clears the selection and passes 1.
	/// </summary>
	void 	StartState(CustomEventsInput.State _state)
		{
		//init state
		state = _state;

		switch(state)
			{
			//-------------inits
			case CustomEventsInput.State.INPUT_NONE:
					StartNoneInput();
					SetMenuTime();
				break;

			case CustomEventsInput.State.INPUT_KEYBOARD_AND_MOUSE:
					StartKeyboardAndMouseInput();
					SetMenuTime();
				break;

			case CustomEventsInput.State.INPUT_JOYSTICK:
					StartJoystickInput();
					SetMenuTime();
				break;

			case CustomEventsInput.State.INPUT_GAME:
					StartGameInput();
					SetGameTime();
				break;
			}
		}

	void		SetMenuTime()
		{
		TimeScaleManager.SetMenuTimeScale(0f);
		}

	void		SetGameTime()
		{
		TimeScaleManager.SetMenuTimeScale(1f);
		}

	/// <summary>
	/// The checks in each case run in priority order, and a switch returns at once, so the new
	/// state's handler first runs on the next frame. For example, in INPUT_NONE with game input
	/// inactive, a stick pushed past deadZone wins over a key pressed in the same frame.
	/// </summary>
	void RunState(float time)
	{
		switch(state)
		{
			case CustomEventsInput.State.INPUT_NONE:
				if (IsGameInput())
				{
					StartState(CustomEventsInput.State.INPUT_GAME);
					return;
				}
				
				if (IsJoystickUsed())
				{
					StartState(CustomEventsInput.State.INPUT_JOYSTICK);
					return;
				}
				
				if (Input.anyKeyDown)
				{
					StartState(CustomEventsInput.State.INPUT_KEYBOARD_AND_MOUSE);
					return;
				}
				
				// Until some input arrives, only the default selection is kept up to date.
				RefreshCurrentButton();
				break;

			case CustomEventsInput.State.INPUT_KEYBOARD_AND_MOUSE:
				if (IsGameInput())
				{
					StartState(CustomEventsInput.State.INPUT_GAME);
					return;
				}
				
				// This state has no path back to INPUT_NONE; only game input or joystick activity
				// leaves it.
				if (IsJoystickUsed())
				{
					StartState(CustomEventsInput.State.INPUT_JOYSTICK);
					return;
				}
					
				RunKeyboardAndMouseInput(time);
				break;

			case CustomEventsInput.State.INPUT_JOYSTICK:
				if (IsGameInput())
				{
					StartState(CustomEventsInput.State.INPUT_GAME);
					return;
				}
				
				//----------------get active input
				BrataDor.InputControl.InputDevice activeDevice = GetActiveDevice();		
				// Losing the active device drops back to INPUT_NONE, which waits for the next
				// input to decide.
				if (activeDevice == BrataDor.InputControl.InputDevice.Null)
				{
					StartState(CustomEventsInput.State.INPUT_NONE);
					return;
				}
								
				// Input.anyKeyDown also fires for joystick buttons, so the switch to keyboard
				// requires that no joystick shows input this frame.
				if (Input.anyKeyDown && !IsJoystickUsed())
				{
					StartState(CustomEventsInput.State.INPUT_KEYBOARD_AND_MOUSE);
					return;
				}
				
				RunJoystickInput(time);
				break;

			case CustomEventsInput.State.INPUT_GAME:
				// When MainMenuCanvas.IsGameInput turns false, the state restarts from INPUT_NONE.
				if (!IsGameInput())
				{
					StartState(CustomEventsInput.State.INPUT_NONE);
					return;
				}
				
				RunGameInput(time);
				break;

			default:
				break;
		}
	}

		
	//------------------------------------------ INPUT NONE ---------------------------------
	void StartNoneInput()
		{
		EnableMenuInput();
		}

	//-------------------------------------------- INPUT KEYBOARD AND MOUSE  ---------------------------------

	void StartKeyboardAndMouseInput()
	{
		EnableMenuInput();
	}

	/// <summary>
	/// Sends at most one move per pass, chosen in the order Up, Down, Right, Left, and repeats it
	/// while held every timeBetweenKeyboardInputs seconds. Example at 60 fps with the default 0.15:
	/// a held W moves once, the timer drops by about 0.0167 per frame, and the next move comes
	/// roughly 9 frames later.
	/// </summary>
	void RunKeyboardAndMouseInput(float time)
	{
	RefreshCurrentButton();
		
	// Created once, then reused for every move and submit event.
	if (currentAxis == null)	
		currentAxis = new UnityEngine.EventSystems.AxisEventData(UnityEngine.EventSystems.EventSystem.current);
		
	//------------get movements
	if (timer <= 0)
		{
		if ( GetKeyboardKey( InputControlType.DPadUp)	)
			{
			currentAxis.moveDir= UnityEngine.EventSystems.MoveDirection.Up;
			
			UnityEngine.EventSystems.ExecuteEvents.Execute<IMoveHandler>(currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
			timer = timeBetweenKeyboardInputs;
			}
		else if ( GetKeyboardKey( InputControlType.DPadDown) )
			{
			currentAxis.moveDir= UnityEngine.EventSystems.MoveDirection.Down;
			UnityEngine.EventSystems.ExecuteEvents.Execute<IMoveHandler>(currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
			timer = timeBetweenKeyboardInputs;
			}
		else if ( GetKeyboardKey( InputControlType.DPadRight) )
			{
			currentAxis.moveDir= UnityEngine.EventSystems.MoveDirection.Right;
			UnityEngine.EventSystems.ExecuteEvents.Execute<IMoveHandler>(currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
			timer = timeBetweenKeyboardInputs;
			}
		else if ( GetKeyboardKey( InputControlType.DPadLeft) )
			{
			currentAxis.moveDir= UnityEngine.EventSystems.MoveDirection.Left;
			UnityEngine.EventSystems.ExecuteEvents.Execute<IMoveHandler>(currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
			timer = timeBetweenKeyboardInputs;
			}
		else
			{
			// With no direction held, the timer stays at or below 0, so the next press moves at
			// once.
			timer = 0;
			}
		}
		else
		{
			// While waiting, releasing any direction key clears the timer, so quick separate taps
			// are not slowed by the repeat delay.
			if (GetKeyboardKeyUp( InputControlType.DPadUp)    )
			{
				timer = 0;
			}
			else if (GetKeyboardKeyUp( InputControlType.DPadDown)  )
			{
				timer = 0;
			}
			else
			if (GetKeyboardKeyUp( InputControlType.DPadRight) )
			{
				timer = 0;
			}
			else
			if (GetKeyboardKeyUp( InputControlType.DPadLeft )  )
			{
				timer = 0;
			}
		}
		
		// Decremented after the checks on every pass, so it can go below 0; only its comparison
		// with 0 matters.
		timer -= time;
		
		//----------execute enter
		if (GetKeyboardKeyUp( InputControlType.Action1 )		)
			{		
			UnityEngine.EventSystems.ExecuteEvents.Execute<ISubmitHandler>(
				currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.submitHandler);
			}
		}
		
	float		GetFrameTime()
		{
		// Unscaled time keeps the repeat timers counting even when Time.timeScale is 0.
		return Time.unscaledDeltaTime;
		}

	//-------------------------------------------- INPUT JOYSTICK  ---------------------------------

	void StartJoystickInput()
		{
		EnableMenuInput();
		}

	void LogCurrentButton()
		{
		if (currentButton != null)
			{
			}
		}

	/// <summary>
	/// Each D-pad press moves once, with no delay. The left stick repeats every timeBetweenInputs
	/// seconds while held past deadZone. Both can move in the same frame, and the stick checks Y
	/// before X, so a diagonal push moves Up or Down.
	/// </summary>
	void RunJoystickInput(float time)
		{
		BrataDor.InputControl.InputDevice device = GetActiveDevice();
		
		RefreshCurrentButton();
		
		if (currentAxis == null)	
			currentAxis = new UnityEngine.EventSystems.AxisEventData(UnityEngine.EventSystems.EventSystem.current);
		

		//------------dpad moves
		if (GetKeyDown(device, InputControlType.DPadUp))
			{
			currentAxis.moveDir = UnityEngine.EventSystems.MoveDirection.Up;
			UnityEngine.EventSystems.ExecuteEvents.Execute<IMoveHandler>(currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
			}
		else
			if (GetKeyDown(device, InputControlType.DPadDown))
				{
				currentAxis.moveDir = UnityEngine.EventSystems.MoveDirection.Down;
				UnityEngine.EventSystems.ExecuteEvents.Execute<IMoveHandler>(currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
				}
			else
				if (GetKeyDown(device, InputControlType.DPadRight))
					{
					currentAxis.moveDir = UnityEngine.EventSystems.MoveDirection.Right;
					UnityEngine.EventSystems.ExecuteEvents.Execute<IMoveHandler>(currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
					}
				else
					if (GetKeyDown(device, InputControlType.DPadLeft))
						{
						currentAxis.moveDir = UnityEngine.EventSystems.MoveDirection.Left;
						UnityEngine.EventSystems.ExecuteEvents.Execute<IMoveHandler>(currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
						}

		// timer is shared with the keyboard state, so a wait left over from keyboard navigation
		// can delay the first stick move after a switch.
		if (timer <= 0)
			{
			//------------get movements
			if ( device.LeftStick.Y > deadZone )
				{
				currentAxis.moveDir = UnityEngine.EventSystems.MoveDirection.Up;
				UnityEngine.EventSystems.ExecuteEvents.Execute<IMoveHandler>(currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
				
				timer = timeBetweenInputs;
				}
			else
				if ( device.LeftStick.Y < -deadZone )
					{
					currentAxis.moveDir = UnityEngine.EventSystems.MoveDirection.Down;
					UnityEngine.EventSystems.ExecuteEvents.Execute<IMoveHandler>(currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
					
					timer = timeBetweenInputs;
					}
				else
					if ( device.LeftStick.X > deadZone )
						{
						currentAxis.moveDir = UnityEngine.EventSystems.MoveDirection.Right;
						UnityEngine.EventSystems.ExecuteEvents.Execute<IMoveHandler>(currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
						
						timer = timeBetweenInputs;
						}
					else
						if ( device.LeftStick.X < -deadZone )
							{
							currentAxis.moveDir = UnityEngine.EventSystems.MoveDirection.Left;
							UnityEngine.EventSystems.ExecuteEvents.Execute<IMoveHandler>(currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.moveHandler);
							
							timer = timeBetweenInputs;
							}
						else
							timer = 0;
			}
		timer -= time;
		
		//----------execute enter
		if (
			GetKeyUp( device, InputControlType.Action1 )	
			)
			{		
			UnityEngine.EventSystems.ExecuteEvents.Execute<ISubmitHandler>(
				currentButton, currentAxis, UnityEngine.EventSystems.ExecuteEvents.submitHandler);
			}
		}	

	//-------------------------------------------- INPUT GAME  ---------------------------------
	bool IsGameInput()
		{
		// Whether play has taken over is decided by MainMenuCanvas, not by this class.
		return MainMenuCanvas.IsGameInput();
		}
		
	void StartGameInput()
		{
		//off menu input		
		//disable menu
			{
			// Clearing both the event system selection and the cached button leaves menu events
			// with no target during play.
			CustomEventsInput.UnselectButton();
			currentButton = null;
			}
		}

	void RunGameInput(float time)
		{
		}

	void Update()
		{
		//----------play state
		RunState(GetFrameTime());
		}

	//---------------------------------------------- CUSTOM INPUT ---------------------------------
		public virtual bool	GetKey(BrataDor.InputControl.InputDevice inputDevice, InputControlType input)
			{
			// Reports whether the control is held; GetKeyDown and GetKeyUp below give the
			// pressed-this-frame and released-this-frame edges. All three are virtual, so a
			// subclass can change how a device is read.
			return inputDevice.IsPressed(input);
			}

		public virtual bool	GetKeyDown(BrataDor.InputControl.InputDevice inputDevice, InputControlType input)
			{
			return inputDevice.WasPressed(input);
			}
		
		public virtual bool	GetKeyUp(BrataDor.InputControl.InputDevice inputDevice, InputControlType input)
			{
			return inputDevice.WasReleased(input);
			}

	//IKeyboardControl


		public virtual bool GetKeyboardKey(InputControlType input)
			{
			// Maps Action1 to Return or Space and the four directions to WASD or the arrow keys;
			// any other control type returns false.
			switch(input)
				{
				case InputControlType.Action1:
						return Input.GetKey(KeyCode.Return) 
							|| Input.GetKey(KeyCode.Space)								;
					

				case InputControlType.DPadUp:
						return Input.GetKey(KeyCode.W) 
							|| Input.GetKey(KeyCode.UpArrow)							;

				case InputControlType.DPadDown:
						return Input.GetKey(KeyCode.S) 
							|| Input.GetKey(KeyCode.DownArrow)							;

				case InputControlType.DPadLeft:
						return Input.GetKey(KeyCode.A) 
							|| Input.GetKey(KeyCode.LeftArrow)							;

				case InputControlType.DPadRight:
						return Input.GetKey(KeyCode.D) 
							|| Input.GetKey(KeyCode.RightArrow)							;
				}
			return false;
			}

		public virtual bool GetKeyboardKeyDown(InputControlType input)
			{
			// Same key mapping as GetKeyboardKey, but true only in the frame a key goes down.
			switch(input)
				{
				case InputControlType.Action1:
						return Input.GetKeyDown(KeyCode.Return) 
							|| Input.GetKeyDown(KeyCode.Space)								;
					

				case InputControlType.DPadUp:
						return Input.GetKeyDown(KeyCode.W) 
							|| Input.GetKeyDown(KeyCode.UpArrow)							;

				case InputControlType.DPadDown:
						return Input.GetKeyDown(KeyCode.S) 
							|| Input.GetKeyDown(KeyCode.DownArrow)							;

				case InputControlType.DPadLeft:
						return Input.GetKeyDown(KeyCode.A) 
							|| Input.GetKeyDown(KeyCode.LeftArrow)							;

				case InputControlType.DPadRight:
						return Input.GetKeyDown(KeyCode.D) 
							|| Input.GetKeyDown(KeyCode.RightArrow)							;
				}
			return false;
			}
		
		public virtual bool GetKeyboardKeyUp(InputControlType input)
			{
			// Same mapping, true only in the frame a key is released; this ends the keyboard
			// repeat wait and triggers submit.
			switch(input)
				{
				case InputControlType.Action1:
						return Input.GetKeyUp(KeyCode.Return) 
							|| Input.GetKeyUp(KeyCode.Space)								;
					

				case InputControlType.DPadUp:
						return Input.GetKeyUp(KeyCode.W) 
							|| Input.GetKeyUp(KeyCode.UpArrow)							;

				case InputControlType.DPadDown:
						return Input.GetKeyUp(KeyCode.S) 
							|| Input.GetKeyUp(KeyCode.DownArrow)							;

				case InputControlType.DPadLeft:
						return Input.GetKeyUp(KeyCode.A) 
							|| Input.GetKeyUp(KeyCode.LeftArrow)							;

				case InputControlType.DPadRight:
						return Input.GetKeyUp(KeyCode.D) 
							|| Input.GetKeyUp(KeyCode.RightArrow)							;
				}
			return false;
			}

	//IKeyboardControl
}
