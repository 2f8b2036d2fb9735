using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class MassUtils
{
	public const float MAX_FRAME_TIME = 1f / 30f;
	public const float MIN_FRAME_TIME = 1f / 60f;

    [RuntimeInitializeOnLoadMethod]
	static void OnRuntimeMethodLoad()
	{
#if MASS_DEBUG
		Debug.unityLogger.logEnabled = true;
#else
		Debug.unityLogger.logEnabled = false;
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void Log(object message, Object context)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.Log(message, context);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void Log(object message)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.Log(message);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void LogError(object message, Object context)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.LogError(message, context);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void LogError(object message)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.LogError(message);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void LogErrorFormat(string format, params object[] args)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.LogErrorFormat(format, args);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void LogErrorFormat(Object context, string format, params object[] args)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.LogErrorFormat(context, format, args);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void LogException(Exception exception, Object context)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.LogException(exception, context);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void LogException(Exception exception)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.LogException(exception);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void LogFormat(Object context, string format, params object[] args)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.LogFormat(context, format, args);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void LogFormat(string format, params object[] args)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.LogFormat(format, args);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void LogWarning(object message)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.LogWarning(message);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void LogWarning(object message, Object context)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.LogWarning(message, context);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void LogWarningFormat(string format, params object[] args)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.LogWarningFormat(format, args);
#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("MASS_DEBUG")]
	public static void LogWarningFormat(Object context, string format, params object[] args)
	{
#if UNITY_EDITOR || MASS_DEBUG
		Debug.LogWarningFormat(context, format, args);
#endif
	}

	private static Dictionary<float, float> sinus_ = new Dictionary<float, float>();
	private static Dictionary<float, float> cosinus_ = new Dictionary<float, float>();

	private static HashSet<UnityWebRequest> currentWebRequests = new HashSet<UnityWebRequest>();

	private static StringBuilder helperStringBuilder_ = new StringBuilder(1024, 1024);

	public delegate void DelegateWwwResult(WwwResult _result, string _connectionId);
	public delegate void DelegateWwwGaeResult(WwwGaeResult _result, string _connectionId);

	public static float GetFrameTime(float _time)
	{
		if (Time.timeScale == 0f)
		{
			return 0f;
		}

		if (_time > MAX_FRAME_TIME)
		{
			return MAX_FRAME_TIME;
		}

		return _time;
	}

	public static float GetRealFrameTime(float _time)
	{
		if (_time > MAX_FRAME_TIME)
		{
			return MAX_FRAME_TIME;
		}

		return _time;
	}

	public static bool SetActive(GameObject _gameObject, bool value)
	{
		if (_gameObject == null)
		{
			return false;
		}

		if (_gameObject.activeSelf == value)
		{
			return false;
		}

		_gameObject.SetActive(value);

		return true;
	}

	public static float Sin(float _angle)
	{
		if (sinus_.ContainsKey(_angle))
		{
			return sinus_[_angle];
		}

		float sinus = Mathf.Sin(_angle);

		sinus_[_angle] = sinus;

		return sinus;
	}

	public static float Cos(float _angle)
	{
		if (cosinus_.ContainsKey(_angle))
		{
			return cosinus_[_angle];
		}

		float cosinus = Mathf.Cos(_angle);

		cosinus_[_angle] = cosinus;

		return cosinus;
	}

	public static int GetServerErrorCode(Dictionary<string, object> _dictionary)
	{
		object _object = GetObjectFromDictionary(_dictionary, "error");

		if (_object != null)
		{
			Dictionary<string, object> _errorDictionary = _object as Dictionary<string, object>;

			if (_errorDictionary != null)
			{
				return GetIntValueFromDictionary(_errorDictionary, "code");
			}
		}

		return 0;
	}

	public static object GetObjectFromDictionary(Dictionary<string, object> _dictionary, string _key)
	{
		object _object = null;

		if (_dictionary.TryGetValue(_key, out _object))
		{
			return _object;
		}

		return null;
	}

	public static int GetIntValueFromDictionary(Dictionary<string, object> _dictionary, string _key)
	{
		object _object = null;

		if (_dictionary.TryGetValue(_key, out _object))
		{
			int number = 0;

			int.TryParse(string.Concat(_object), out number);

			return number;
		}

		return 0;
	}

	public static float GetFloatValueFromDictionary(Dictionary<string, object> _dictionary, string _key)
	{
		object _object = null;

		if (_dictionary.TryGetValue(_key, out _object))
		{
			float number = 0f;

			float.TryParse(string.Concat(_object), NumberStyles.Any, CultureInfo.InvariantCulture, out number);

			return number;
		}

		return 0f;
	}

	public static bool GetVector2ValueFromDictionary(Dictionary<string, object> _dictionary, string _key, out Vector2 _vector)
	{
		_vector = Vector2.zero;

		object _object = null;

		if (_dictionary.TryGetValue(_key, out _object))
		{
			List<object> _values = _object as List<object>;

			if (_values == null)
			{
				return false;
			}

			if (_values.Count != 2)
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[0]), NumberStyles.Any, CultureInfo.InvariantCulture, out _vector.x))
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[1]), NumberStyles.Any, CultureInfo.InvariantCulture, out _vector.y))
			{
				return false;
			}

			return true;
		}

		return false;
	}

	public static bool GetVector3ValueFromDictionary(Dictionary<string, object> _dictionary, string _key, out Vector3 _vector)
	{
		_vector = Vector3.zero;

		object _object = null;

		if (_dictionary.TryGetValue(_key, out _object))
		{
			List<object> _values = _object as List<object>;

			if (_values == null)
			{
				return false;
			}

			if (_values.Count != 3)
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[0]), NumberStyles.Any, CultureInfo.InvariantCulture, out _vector.x))
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[1]), NumberStyles.Any, CultureInfo.InvariantCulture, out _vector.y))
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[2]), NumberStyles.Any, CultureInfo.InvariantCulture, out _vector.z))
			{
				return false;
			}

			return true;
		}

		return false;
	}

	public static bool GetVector4ValueFromDictionary(Dictionary<string, object> _dictionary, string _key, out Vector4 _vector)
	{
		_vector = Vector3.zero;

		object _object = null;

		if (_dictionary.TryGetValue(_key, out _object))
		{
			List<object> _values = _object as List<object>;

			if (_values == null)
			{
				return false;
			}

			if (_values.Count != 4)
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[0]), NumberStyles.Any, CultureInfo.InvariantCulture, out _vector.x))
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[1]), NumberStyles.Any, CultureInfo.InvariantCulture, out _vector.y))
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[2]), NumberStyles.Any, CultureInfo.InvariantCulture, out _vector.z))
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[3]), NumberStyles.Any, CultureInfo.InvariantCulture, out _vector.w))
			{
				return false;
			}

			return true;
		}

		return false;
	}

	public static bool GetColorValueFromDictionary(Dictionary<string, object> _dictionary, string _key, out Color _color)
	{
		_color = Color.clear;

		object _object = null;

		if (_dictionary.TryGetValue(_key, out _object))
		{
			List<object> _values = _object as List<object>;

			if (_values == null)
			{
				return false;
			}

			if (_values.Count != 4)
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[0]), NumberStyles.Any, CultureInfo.InvariantCulture, out _color.r))
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[1]), NumberStyles.Any, CultureInfo.InvariantCulture, out _color.g))
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[2]), NumberStyles.Any, CultureInfo.InvariantCulture, out _color.b))
			{
				return false;
			}

			if (!float.TryParse(string.Concat(_values[3]), NumberStyles.Any, CultureInfo.InvariantCulture, out _color.a))
			{
				return false;
			}

			return true;
		}

		return false;
	}

	public static long GetLongValueFromDictionary(Dictionary<string, object> _dictionary, string _key)
	{
		object _object = null;

		if (_dictionary.TryGetValue(_key, out _object))
		{
			long number = 0;

			long.TryParse(string.Concat(_object), out number);

			return number;
		}

		return 0;
	}

	public static ulong GetULongValueFromDictionary(Dictionary<string, object> _dictionary, string _key)
	{
		object _object = null;

		if (_dictionary.TryGetValue(_key, out _object))
		{
			ulong number = 0;

			ulong.TryParse(string.Concat(_object), out number);

			return number;
		}

		return 0;
	}

	public static bool GetBoolValueFromDictionary(Dictionary<string, object> _dictionary, string _key)
	{
		object _object = null;

		if (_dictionary.TryGetValue(_key, out _object))
		{
			bool _bool = false;

			bool.TryParse(string.Concat(_object), out _bool);

			return _bool;
		}

		return false;
	}

	public static string GetStringValueFromDictionary(Dictionary<string, object> _dictionary, string _key)
	{
		object _object = null;

		if (_dictionary.TryGetValue(_key, out _object))
		{
			return string.Concat(_object);
		}

		return null;
	}

	public static string GetStringValueFromStringDictionary(Dictionary<string, string> _dictionary, string _key)
	{
		string _text = null;

		if (_dictionary.TryGetValue(_key, out _text))
		{
			return _text;
		}

		return null;
	}

	public static int GetIntValueFromString(string _text)
	{
		int number = 0;

		int.TryParse(_text, out number);

		return number;
	}

	public static uint GetUIntValueFromString(string _text)
	{
		uint number = 0;

		uint.TryParse(_text, out number);

		return number;
	}

	public static long GetLongValueFromString(string _text)
	{
		long number = 0;

		long.TryParse(_text, out number);

		return number;
	}

	public static ulong GetULongValueFromString(string _text)
	{
		ulong number = 0;

		ulong.TryParse(_text, out number);

		return number;
	}

	public static float GetFloatValueFromString(string _text)
	{
		float number = 0f;

		float.TryParse(_text, NumberStyles.Any, CultureInfo.InvariantCulture, out number);

		return number;
	}

	public static char GetCharValueFromString(string _text)
	{
		char _char = '@';

		char.TryParse(_text, out _char);

		return _char;
	}

	public static bool GetBoolValueFromString(string _text)
	{
		bool _bool = false;

		bool.TryParse(_text, out _bool);

		return _bool;
	}

	private static void AddCurrentWebRequest(UnityWebRequest unityWebRequest)
	{
		currentWebRequests.Add(unityWebRequest);
	}

	private static void RemoveCurrentWebRequest(UnityWebRequest unityWebRequest)
	{
		currentWebRequests.Remove(unityWebRequest);
	}

	public static void AbortAllWebRequests()
	{
		foreach (var unityWebRequest in currentWebRequests)
		{
			unityWebRequest.Abort();
		}
	}

	public static IEnumerator WaitForRequest(string uri, DelegateWwwResult _result, string _connectionId = null)
	{
		UnityWebRequest unityWebRequest = UnityWebRequest.Get(uri);

		yield return unityWebRequest.SendWebRequest();

		_result(new WwwResult(unityWebRequest), _connectionId);
	}

	public static IEnumerator WaitForAbortableRequest(string uri, DelegateWwwResult _result, string _connectionId = null)
	{
		UnityWebRequest unityWebRequest = UnityWebRequest.Get(uri);

		AddCurrentWebRequest(unityWebRequest);

		yield return unityWebRequest.SendWebRequest();

		RemoveCurrentWebRequest(unityWebRequest);

		_result(new WwwResult(unityWebRequest), _connectionId);
	}

	public static IEnumerator WaitForRequest(string uri, WWWForm formData, DelegateWwwResult _result, string _connectionId = null)
	{
		UnityWebRequest unityWebRequest = UnityWebRequest.Post(uri, formData);

		yield return unityWebRequest.SendWebRequest();

		_result(new WwwResult(unityWebRequest), _connectionId);
	}

	public static IEnumerator WaitForAbortableRequest(string uri, WWWForm formData, DelegateWwwResult _result, string _connectionId = null)
	{
		UnityWebRequest unityWebRequest = UnityWebRequest.Post(uri, formData);

		AddCurrentWebRequest(unityWebRequest);

		yield return unityWebRequest.SendWebRequest();

		RemoveCurrentWebRequest(unityWebRequest);

		_result(new WwwResult(unityWebRequest), _connectionId);
	}

	public static IEnumerator WaitForGaeRequest(string uri, DelegateWwwGaeResult _result, string _connectionId = null)
	{
		UnityWebRequest unityWebRequest = UnityWebRequest.Get(uri);

		yield return unityWebRequest.SendWebRequest();

		_result(new WwwGaeResult(unityWebRequest), _connectionId);
	}

	public static IEnumerator WaitForAbortableGaeRequest(string uri, DelegateWwwGaeResult _result, string _connectionId = null)
	{
		UnityWebRequest unityWebRequest = UnityWebRequest.Get(uri);

		AddCurrentWebRequest(unityWebRequest);

		yield return unityWebRequest.SendWebRequest();

		RemoveCurrentWebRequest(unityWebRequest);

		_result(new WwwGaeResult(unityWebRequest), _connectionId);
	}

	public static IEnumerator WaitForGaeRequest(string uri, WWWForm formData, DelegateWwwGaeResult _result, string _connectionId = null)
	{
		UnityWebRequest unityWebRequest = UnityWebRequest.Post(uri, formData);

		yield return unityWebRequest.SendWebRequest();

		_result(new WwwGaeResult(unityWebRequest), _connectionId);
	}

	public static IEnumerator WaitForAbortableGaeRequest(string uri, WWWForm formData, DelegateWwwGaeResult _result, string _connectionId = null)
	{
		UnityWebRequest unityWebRequest = UnityWebRequest.Post(uri, formData);

		AddCurrentWebRequest(unityWebRequest);

		yield return unityWebRequest.SendWebRequest();

		RemoveCurrentWebRequest(unityWebRequest);

		_result(new WwwGaeResult(unityWebRequest), _connectionId);
	}

	public static string DeviceUniqueId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static string DevicePlatformName()
	{
		return Application.platform.ToString();
	}

	public static string DeviceModel()
	{
		return SystemInfo.deviceModel;
	}

	public static string DeviceName()
	{
		return SystemInfo.deviceName;
	}

	public static string DeviceOs()
	{
		return SystemInfo.operatingSystem;
	}

	public static int DeviceTimeZone()
	{
		return (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalSeconds;
	}

	public static string CreateString(int _integer1)
	{
		helperStringBuilder_.Length = 0;

		helperStringBuilder_.Concat(_integer1);

		return helperStringBuilder_.ToString();
	}

	public static string CreateString(byte[] byteArray, int index)
	{
		int length = byteArray[index];

		int maximumIndex = byteArray.Length;

		helperStringBuilder_.Length = 0;

		for (int i = (index + 1); i < (index + 1 + length); i++)
		{
			if (i >= maximumIndex)
			{
				break;
			}

			helperStringBuilder_.Append((char)byteArray[i]);
		}

		return helperStringBuilder_.ToString();
	}

	public static string CreateStringWithSeparator(int _integer1, string _separator)
	{
		helperStringBuilder_.Length = 0;

		int j = 0;

		while (true)
		{
			helperStringBuilder_.Insert(0, (_integer1 % 10).ToString());

			if (_integer1 < 10)
			{
				break;
			}

			_integer1 = _integer1 / 10;

			if (j % 3 == 2)
			{
				helperStringBuilder_.Insert(0, _separator);
			}

			++j;
		}

		return helperStringBuilder_.ToString();
	}

	public static string CreateString(string _text1, int _integer1)
	{
		helperStringBuilder_.Length = 0;

		helperStringBuilder_.Append(_text1);

		helperStringBuilder_.Concat(_integer1);

		return helperStringBuilder_.ToString();
	}

	public static string CreateString(int _integer1, string _text1)
	{
		helperStringBuilder_.Length = 0;

		helperStringBuilder_.Concat(_integer1);

		helperStringBuilder_.Append(_text1);

		return helperStringBuilder_.ToString();
	}

	public static string CreateString(string _text1, string _text2)
	{
		helperStringBuilder_.Length = 0;

		helperStringBuilder_.Append(_text1);

		helperStringBuilder_.Append(_text2);

		return helperStringBuilder_.ToString();
	}

	[Serializable]
	public class Wrapper<T>
	{
		public T[] array;
	}

	public static T GetObjectOfTypeSlow<T>() where T : UnityEngine.Object
	{
		Object[] _objects = Resources.FindObjectsOfTypeAll(typeof(T));

		if (_objects.Length > 0)
		{
			return (T)_objects[0];
		}

		return null;
	}

	const string ALPHABET = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ1";
	const int ALPHABET_SIZE = 33;

	public static uint AlphabetValue(char letter)
	{
		switch (letter)
		{
			case '2':
				return 0;
			case '3':
				return 1;
			case '4':
				return 2;
			case '5':
				return 3;
			case '6':
				return 4;
			case '7':
				return 5;
			case '8':
				return 6;
			case '9':
				return 7;
			case 'A':
				return 8;
			case 'B':
				return 9;
			case 'C':
				return 10;
			case 'D':
				return 11;
			case 'E':
				return 12;
			case 'F':
				return 13;
			case 'G':
				return 14;
			case 'H':
				return 15;
			case 'J':
				return 16;
			case 'K':
				return 17;
			case 'L':
				return 18;
			case 'M':
				return 19;
			case 'N':
				return 20;
			case 'P':
				return 21;
			case 'Q':
				return 22;
			case 'R':
				return 23;
			case 'S':
				return 24;
			case 'T':
				return 25;
			case 'U':
				return 26;
			case 'V':
				return 27;
			case 'W':
				return 28;
			case 'X':
				return 29;
			case 'Y':
				return 30;
			case 'Z':
				return 31;
			case '1':
				return 32;
			default:
				return 0;
		}
	}

	public static string LongToAlphabet(long value)
	{
		string result = "";

		int digit = 0;

		long newValue = 0;

		do
		{
			newValue = value / ALPHABET_SIZE;

			digit = (int)(value - newValue * ALPHABET_SIZE);

			value = newValue;

			result = ALPHABET[digit] + result;

		} while (value != 0);

		return result;
	}

	public static string ULongToAlphabet(ulong value)
	{
		string result = "";

		int digit = 0;

		ulong newValue = 0;

		do
		{
			newValue = value / ALPHABET_SIZE;

			digit = (int)(value - newValue * ALPHABET_SIZE);

			value = newValue;

			result = ALPHABET[digit] + result;

		} while (value != 0);

		return result;
	}

	public static long AlphabetToLong(string value)
	{
		long text = 0;

		long digit = 1;

		int length = value.Length;

		for (int index = (length - 1); index >= 0; index--)
		{
			text += digit * AlphabetValue(value[index]);

			digit *= ALPHABET_SIZE;
		}

		return text;
	}

	public static ulong AlphabetToULong(string value)
	{
		ulong text = 0;

		ulong digit = 1;

		int length = value.Length;

		for (int index = (length - 1); index >= 0; index--)
		{
			text += digit * AlphabetValue(value[index]);

			digit *= ALPHABET_SIZE;
		}

		return text;
	}

	public static void DestroyAllChildren(Transform parent)
	{
		GameObject[] children = new GameObject[parent.childCount];

		int index = 0;

		foreach (Transform child in parent)
		{
			children[index++] = child.gameObject;
		}

		for (int i = 0; i < children.Length; i++)
		{
			UnityEngine.Object.Destroy(children[i].gameObject);
		}
	}

	public static void DestroyAllChildrenImmediate(Transform parent)
	{
		GameObject[] children = new GameObject[parent.childCount];

		int index = 0;

		foreach (Transform child in parent)
		{
			children[index++] = child.gameObject;
		}

		for (int i = 0; i < children.Length; i++)
		{
			UnityEngine.Object.DestroyImmediate(children[i].gameObject);
		}
	}

	public static string GetPath(Transform _transform)
	{
		string path = "";

		if (_transform != null)
		{
			if (_transform.parent == null)
			{
				string sceneName = _transform.gameObject.scene.name;

				if (!string.IsNullOrEmpty(sceneName))
				{
					path = "Scene (" + sceneName + ")";
				}
				else
				{
					path = "Prefab";
				}
			}
			else
			{
				path = GetPath(_transform.parent);
			}

			path = path + " -> " + _transform.name;
		}

		return path;
	}

	public static bool FastApproximately(float a, float b)
	{
		return ((a + 5.96e-08f) >= b) && ((a - 5.96e-08f) <= b);
	}

	public static bool IsNearZero(float a)
	{
		return Mathf.Abs(a) < 0.000001f;
	}

	public static bool IsNearZero(Vector3 a)
	{
		return a.sqrMagnitude < 0.000001f;
	}

	public static float FastClamp(float a, float b, float c)
	{
		if (a > c)
		{
			return c;
		}
		else if (a < b)
		{
			return b;
		}

		return a;
	}

	public static float FastClamp01(float a)
	{
		if (a > 1f)
		{
			return 1f;
		}
		else if (a < 0f)
		{
			return 0f;
		}

		return a;
	}

	public static bool IsPrefab(GameObject gameObject)
	{
		return gameObject.scene.rootCount == 0;
	}

	public static bool IsDontDestroyOnLoad(GameObject gameObject)
	{
		return gameObject.scene.buildIndex == -1;
	}

	public static int GetAnimatorParameterHash(string name)
	{
		return Animator.StringToHash(name);
	}

	public static int GetAnimatorAnimationNameHash(string name)
	{
		return Animator.StringToHash(name);
	}

	static object canvasHackObject;
	static System.Reflection.FieldInfo canvasHackField = null;
	public static void DisableCameraCanvases()
	{
		if (canvasHackField == null)
			canvasHackField = typeof(Canvas).GetField("willRenderCanvases", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

		canvasHackObject = canvasHackField.GetValue(null);
		canvasHackField.SetValue(null, null);
	}

	public static void EnableCameraCanvases()
	{
		canvasHackField.SetValue(null, canvasHackObject);
	}

	public static void OpenGameSaveFolder()
	{
		OpenFolder(Application.persistentDataPath);
	}

	private static void OpenFolder(string folderPath)
	{
		try
		{
			if (Directory.Exists(folderPath))
			{
				folderPath = folderPath.Replace("/", "\\");

				//start the process with the folder path provided
				Process process = new Process();
				{
					// set the exe filename
					process.StartInfo.FileName = "explorer.exe";
					process.StartInfo.Arguments = folderPath;
				}
				process.Start();
			}
		}
		catch (Exception)
		{
		}
	}

	public static T[] ArrayFromJson<T>(string json)
	{
		MassUtils.Wrapper<T> wrapper = JsonUtility.FromJson<MassUtils.Wrapper<T>>("{ \"array\": " + json + "}");

		if (wrapper == null)
		{
			return null;
		}

		return wrapper.array;
	}
}
