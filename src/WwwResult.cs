/*
 * Turns a finished UnityWebRequest into Error or Text. A transport error fills Error. Otherwise, a
 * JSON object body with an 'error' entry puts the whole raw body into Error, and any other body
 * goes to Text with Error cleared. The constructor never fills Texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using MassUtilsCollection;

public class WwwResult {

	string error;
	string text;
	Texture2D texture;
	
	public string Error { get{ return error; } set { error = value; } }
	public string Text { get { return text; } set { text = value; } }
	public Texture2D Texture { get { return texture; } set { texture = value; } }
	
	public WwwResult(UnityWebRequest unityWebRequest)
	{
		// On Error or Success
		if (unityWebRequest.error != null)
		{
			error = unityWebRequest.error;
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
						// Any non-null 'error' value counts here, whatever its type, unlike
						// WwwGaeResult, which needs an object.
						if (objectFromDictionary != null)
						{
							error = responseString;
							hasErrorJsonVariable = true;
						}
					}
				}
			}
			
			// On Success without any json error properties
			if (!hasErrorJsonVariable)
			{
				text = responseString;
				texture = null;
				error = null;
			}
		}
	}
}
