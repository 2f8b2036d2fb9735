/*
 * Turns a finished UnityWebRequest into Error, ErrorCode and Text. A transport error gets the
 * user-aborted code when its text matches ERROR_USER_ABORTED_TEXT, and the connection-failure code
 * otherwise. On transport success, a JSON object body whose 'error' entry is itself an object
 * supplies message and code. Any other body is stored as Text, with ErrorCode left at 0. The
 * second constructor builds a failure result directly.
 */
using MassUtilsCollection;
using System.Collections.Generic;
using UnityEngine.Networking;

public class WwwGaeResult
{
	string error;
	public const int ERROR_CODE_CONNECTION_FAILURE = -100;// Seems the internet is inaccessible
	public const int ERROR_CODE_USER_ABORTED = -110;
	public const string ERROR_USER_ABORTED_TEXT = "Request aborted";
    
    public string Error { get { return error; } set { error = value; } }
    int errorCode;
	string text;

	public int ErrorCode { get { return errorCode; } set { errorCode = value; } }
	public string Text { get { return text; } set { text = value; } }

	public WwwGaeResult(UnityWebRequest unityWebRequest)
	{
		// On Error or Success
		if (unityWebRequest.error != null)
		{
			error = unityWebRequest.error;

			switch (error)
			{
			// The match is on the exact error string; any other wording counts as a connection
			// failure.
			case ERROR_USER_ABORTED_TEXT:
				errorCode = ERROR_CODE_USER_ABORTED;
				break;
			default:
				errorCode = ERROR_CODE_CONNECTION_FAILURE;
				break;
			}
		}
		else
		{
			bool hasErrorJsonVariable = false;
			string responseString = unityWebRequest.downloadHandler.text;
			if (!string.IsNullOrEmpty(responseString))
			{
				var jsonObject =  MassUtilsCollection.MiniJSON.Json.Deserialize(responseString);
				if (jsonObject != null)
				{
					Dictionary<string, object> jsonDictionary = jsonObject as Dictionary<string, object>;
					if (jsonDictionary != null)
					{
						var objectFromDictionary = MassUtils.GetObjectFromDictionary(jsonDictionary, "error");
						if (objectFromDictionary != null)
						{
							var errorDictionary = objectFromDictionary as Dictionary<string, object>;
							// An 'error' entry that isn't an object sets nothing here, so that
							// body still ends up in Text.
							if (errorDictionary != null)
							{
								error = MassUtils.GetStringValueFromDictionary(errorDictionary, "message");
								errorCode = MassUtils.GetIntValueFromDictionary(errorDictionary, "code");
								hasErrorJsonVariable = true;
							}
						}
					}
				}
			}

			// On Success without any json error properties
			if (!hasErrorJsonVariable)
			{
				text = responseString;
			}
		}
	}

	public WwwGaeResult(string _error, int _errorCode = ERROR_CODE_CONNECTION_FAILURE)
	{
		error = _error;
		errorCode = _errorCode;
	}
}
