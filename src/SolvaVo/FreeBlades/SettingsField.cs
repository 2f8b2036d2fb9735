/*
 * Base for one row of the settings menu. Subclasses override the virtual input hooks (click,
 * left/right, change end) and the bool/int/float value properties to bind a concrete control; the
 * base versions do nothing or return false or -1. Code writes go through SetValue, which also
 * shows or hides the row. Setters raise _isChanging, so ValueChanged, the path for user edits,
 * skips the preview and the OnValueChanged event while they run. A static column, shared by all
 * fields, notifies every enabled field through OnColumnChanged.
 */
using SolvaVo.Networking;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
	public class SettingsField : MonoBehaviour
	{
		public enum DataTypes
		{
			Bool,
			Int,
			Float
		}

		[Serializable] public class ValueChangedAction : UnityEvent<SettingsField, bool> { }

		public EnchancedButton btn;
		/// <summary>
		/// Static event: each field subscribes in OnEnable and leaves in OnDisable, so a column
		/// change reaches only active rows; overrides of OnEnable must call the base version.
		/// </summary>
		private static Action OnColumnChange;

		private static int _column = 0;
		public static int column
		{
			get
			{
				return _column;
			}
			set
			{
				_column = value;
				// Fires even when the value has not changed.
				OnColumnChange?.Invoke();
			}
		}

		[Header("Preview")]
		public DataTypes PreviewDataType = DataTypes.Float;
		/// <summary>
		/// Preview text is OffsetPreview + value * MultiplyPreview, formatted with FormatPreview;
		/// offset 0, multiply 100, float 0.25 and "F1" give "25.0".
		/// </summary>
		public float OffsetPreview;
		public float MultiplyPreview = 1;
		public TextMeshProUGUI ValuePreview;
		public string FormatPreview = "F1";
		public ValueChangedAction OnValueChanged;
		protected bool _isChanging = false;
		protected int LastIntValue = -1;

		int LastSetValue;

		protected virtual void OnEnable()
		{
			OnColumnChange += OnColumnChanged;
		}
		protected virtual void OnDisable()
		{
			OnColumnChange -= OnColumnChanged;
		}

		public virtual void OnClick()
		{

		}
		public virtual void OnExit()
		{

		}
		public virtual void OnChangeEnd()
		{

		}
		public virtual void MoveLeft()
		{

		}

		public virtual void MoveRight()
		{

		}

		public virtual void OnColumnChanged()
		{

		}

		public virtual bool isOn
		{
			get
			{
				return false;
			}
			set
			{
				_isChanging = true;
				_isChanging = false;
			}
		}

		public virtual void SetOptions(string[] options)
		{

		}

		public virtual void ValueChanged(bool ChangeEnd)
		{
			// Ignores changes raised while a setter is writing the control, so only user edits
			// reach listeners.
			if (_isChanging)
			{
				return;
			}
			UpdatePreview();
			OnValueChanged?.Invoke(this, ChangeEnd);
		}

		public virtual void ValueSwitch(int id)
		{

		}

		protected virtual void UpdatePreview()
		{
			if (ValuePreview)
			{
				switch (PreviewDataType)
				{
					case DataTypes.Bool:
						{
							ValuePreview.text = boolValue.ToString();
							break;
						}
					case DataTypes.Int:
						{
							ValuePreview.text = (OffsetPreview + intValue * MultiplyPreview).ToString(FormatPreview);
							break;
						}
					case DataTypes.Float:
						{
							ValuePreview.text = (OffsetPreview + floatValue * MultiplyPreview).ToString(FormatPreview);
							break;
						}
				}
			}
		}

		/// <summary>
		/// The default of false hides the row; passing true shows it.
		/// </summary>
		public virtual void Show(bool isAvaiable = false)
		{
			gameObject.SetActive(isAvaiable);
		}

		public virtual void SetValue(bool value, bool isAvaiable = true)
		{
			Show(isAvaiable);
			// Unavailable settings are hidden and their value is left untouched.
			if (isAvaiable)
			{
				boolValue = value;
			}
		}

		public virtual void SetValue(int value, bool isAvaiable = true)
		{
			Show(isAvaiable);
			if (isAvaiable)
			{
				LastSetValue = value;
				intValue = value;
			}
		}

		public virtual void SetValue(float value, bool isAvaiable = true)
		{
			Show(isAvaiable);
			if (isAvaiable)
			{
				floatValue = value;
			}
		}

		public virtual bool boolValue
		{
			get
			{
				return false;
			}
			protected set
			{
				_isChanging = true;
				UpdatePreview();
				_isChanging = false;
			}
		}

		public virtual int intValue
		{
			get
			{
				return -1;
			}
			protected set
			{
				_isChanging = true;
				UpdatePreview();
				_isChanging = false;
			}
		}

		public virtual float floatValue
		{
			get
			{
				return -1f;
			}
			protected set
			{
				_isChanging = true;
				UpdatePreview();
				_isChanging = false;
			}
		}

		public virtual bool interactable
		{
			get
			{
				return btn.interactable;
			}
			set
			{

			}
		}
	}
}
