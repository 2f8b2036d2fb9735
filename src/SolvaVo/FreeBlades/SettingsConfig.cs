/*
 * Asset holding the default value of each setting, grouped into gameplay, video and controls,
 * together with whether each setting is offered. Each default is a small serializable struct that
 * pairs a Value with an Avaiable flag; DefaultValueAvaiable carries only the flag, for entries
 * that have no stored default. The field initializers give the values a newly created asset starts
 * with, and values saved in the asset replace them when it loads.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	/// <summary>
	/// Adds a Gameplay/Config/Settings entry to the editor's asset create menu.
	/// </summary>
	[CreateAssetMenu(menuName = "Gameplay/Config/Settings")]
	public class SettingsConfig : ScriptableObject
	{
		public GameplayValues Gameplay;
		public VideoValues    Video;
		public ControlsValues Controls;

		public SettingsConfig() { }

		[System.Serializable]
		public class GameplayValues
		{
			/// <summary>
			/// Both the text and voice language default to English and are offered.
			/// </summary>
			public DefaultValueString Language = new DefaultValueString("English", true);
			public DefaultValueString VoLanguage = new DefaultValueString("English", true);
			public DefaultValueBool Blood = new DefaultValueBool(true, true);
			public DefaultValueBool Subtitles = new DefaultValueBool(true, true);
			public DefaultValueBool Analytics = new DefaultValueBool(true, true);
			public DefaultValueBool Tutorials = new DefaultValueBool(true, true);
			public DefaultValueBool MomentumAttackReady = new DefaultValueBool(true, true);
			public DefaultValueBool MomentumAttackDirections = new DefaultValueBool(true, true);
			public DefaultValueBool ParryAttackDirections = new DefaultValueBool(true, true);
			/// <summary>
			/// Second argument is Avaiable; here it is false while Value is true.
			/// </summary>
			public DefaultValueBool FootstepIk = new DefaultValueBool(true, false);
		}

		[System.Serializable]
		public class VideoValues
		{
			/// <summary>
			/// Resolution starts at 0 and Brightness at 50; FullscreenMode, AO, Reflections,
			/// HeroShadows and HeroCloths are the video entries created with Avaiable false.
			/// </summary>
			public DefaultValueInt Resolution = new DefaultValueInt(0, true);
			public DefaultValueInt FullscreenMode = new DefaultValueInt(1, false);
			public DefaultValueBool VSync = new DefaultValueBool(true, true);
			public DefaultValueInt Brightness = new DefaultValueInt(50, true);
			public DefaultValueBool AA = new DefaultValueBool(true, true);
			public DefaultValueInt Shadows = new DefaultValueInt(2, true);
			public DefaultValueInt Textures = new DefaultValueInt(2, true);
			public DefaultValueInt Aniso = new DefaultValueInt(1, true);
			public DefaultValueBool VolumetricLight = new DefaultValueBool(true, true);
			public DefaultValueBool SunShafts = new DefaultValueBool(true, true);
			public DefaultValueBool AO = new DefaultValueBool(false, false);
			public DefaultValueInt Bloom = new DefaultValueInt(2, true);
			public DefaultValueBool Reflections = new DefaultValueBool(true, false);
			public DefaultValueInt HeroShadows = new DefaultValueInt(1, false);
			public DefaultValueBool HeroCloths = new DefaultValueBool(true, false);
		}

		[System.Serializable]
		public class ControlsValues
		{
			/// <summary>
			/// SwapAnalogWithDpad and SwapXO default off, and SetupControllers is the only controls
			/// entry created with Avaiable false.
			/// </summary>
			public DefaultValueBool Vibrations = new DefaultValueBool(true, true);
			public DefaultValueBool SwapAnalogs = new DefaultValueBool(true, true);
			public DefaultValueBool SwapAnalogWithDpad = new DefaultValueBool(false, true);
			public DefaultValueBool SwapXO = new DefaultValueBool(false, true);
			public DefaultValueBool InvertMouseY = new DefaultValueBool(true, true);
			public DefaultValueInt MouseSensitivity = new DefaultValueInt(50, true);
			/// <summary>
			/// BlockWithAnalog, SetupControllers and PadControlsType carry only an Avaiable flag
			/// and no default value.
			/// </summary>
			public DefaultValueAvaiable BlockWithAnalog = new DefaultValueAvaiable(true);
			public DefaultValueInt BlockSensitivity = new DefaultValueInt(50, true);
			public DefaultValueAvaiable SetupControllers = new DefaultValueAvaiable(false);
			public DefaultValueAvaiable PadControlsType = new DefaultValueAvaiable(true);
			public DefaultValueBool AimDirectionHudMouse = new DefaultValueBool(true, true);
			public DefaultValueBool AimDirectionHudPad = new DefaultValueBool(true, true);
		}

		[System.Serializable]
		public struct DefaultValueAvaiable
		{
			public bool Avaiable;
			public DefaultValueAvaiable(bool Avaiable)
			{
				this.Avaiable = Avaiable;
			}
		}

		/// <summary>
		/// Bool default paired with its Avaiable flag; the int and string structs below follow the
		/// same shape.
		/// </summary>
		[System.Serializable]
		public struct DefaultValueBool
		{
			public bool Value;
			public bool Avaiable;
			public DefaultValueBool(bool Value, bool Avaiable)
			{
				bool _Value     = Value;
				bool _Avaiable  = Avaiable;
				this.Value      = _Value;
				this.Avaiable   = _Avaiable;
			}
		}

		[System.Serializable]
		public struct DefaultValueInt
		{
			public int Value;
			public bool Avaiable;
			public DefaultValueInt(int Value, bool Avaiable)
			{
				int _Value = Value;
				bool _Avaiable = Avaiable;
				this.Value = _Value;
				this.Avaiable = _Avaiable;
			}
		}

		[System.Serializable]
		public struct DefaultValueString
		{
			public string Value;
			public bool Avaiable;
			public DefaultValueString(string Value, bool Avaiable)
			{
				string _Value = Value;
				bool _Avaiable = Avaiable;
				this.Value = _Value;
				this.Avaiable = _Avaiable;
			}
		}
	}
}
