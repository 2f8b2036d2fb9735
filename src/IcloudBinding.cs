/*
 * Forwards cloud-file requests through static wrappers to SteamCloudManager and turns results into
 * static C# events. IcloudBinding starts work by initializing, enabling, disabling, reading or
 * writing; IcloudManager receives outcomes either as JSON strings, parsed by IcloudFileData, or as
 * already-split values through its public Direct methods. Every handler raises its event only when
 * it has a subscriber, so with no listeners the JSON is never parsed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BrataDor.SteamPlatform;
using SolvaVo.Collections;
using MassUtilsCollection.MiniJSON;

public class IcloudBinding
{
    /// <summary>
    /// Codes that can arrive in IcloudFileData.errorCode and reach the failure events; nothing here
    /// checks incoming codes against this list.
    /// </summary>
    public const int ERROR_CODE_INTERNET_CONNECTION_FAILURE = 2010;
    public const int ERROR_CODE_IN_FLIGHT_MODE = 2015;
    public const int ERROR_CODE_SERVER_DEFAULT = 2016;
    public const int ERROR_CODE_SERVER_NOT_LOGGED_IN = 2020;
    public const int ERROR_CODE_SERVER_AGE_RESTRICTION = 2025;
    public const int ERROR_CODE_WRONG_SERVER_CONFIGURATION = 2030;
    public const int ERROR_CODE_SERVER_NO_DATA = 2040;
    public const int ERROR_CODE_BUSY = 2050;
    public const int ERROR_CODE_ICLOUD_DISABLED = 2060;
    public const int ERROR_CODE_WRONG_DATA_NAME_CONFIGURATION = 2070;
    public const int ERROR_CODE_WRONG_DATA_TEXT_CONFIGURATION = 2080;
    public const int ERROR_CODE_ICLOUD_NOT_ENABLED_FOR_APPLICATION = 2090;
    public const int ERROR_CODE_ICLOUD_NOT_ENABLED_FOR_ACCOUNT = 2100;

    public static bool IcloudIsSupported()
    {
        return SteamCloudManager.IcloudIsSupported();
    }

    public static bool IcloudIsLoggedIn()
    {
        return SteamCloudManager.IcloudIsLoggedIn();
    }

    public static void IcloudInitialize(string _id)
    {
        SteamCloudManager.IcloudInitialize(_id);
    }

    public static void IcloudEnable()
    {
        SteamCloudManager.IcloudEnable();
    }

    public static void IcloudDisable()
    {
        SteamCloudManager.IcloudDisable();
    }

    public static void IcloudReadFile(string fileName)
    {
        SteamCloudManager.IcloudReadFile(fileName);
    }

    public static void IcloudWriteFile(string fileName, string fileText)
    {
        SteamCloudManager.IcloudWriteFile(fileName, fileText);
    }
}

public class IcloudManager : Singleton<IcloudManager>
{
    public class IcloudFileData
    {
        public string name;
        public string text;
        public int errorCode;

        /// <summary>
        /// Keys missing from the JSON leave defaults: null name and text, errorCode 0. If json is
        /// not a JSON object, no dictionary results and all three stay default. For example
        /// {"name":"save","errorCode":2040} gives name "save", text null and errorCode 2040. An
        /// errorCode that is not a whole number makes int.Parse throw FormatException.
        /// </summary>
        public IcloudFileData(string json)
        {
            var dictionary = Json.Deserialize(json) as Dictionary<string, object>;
            if (dictionary == null)
                return;

            if (dictionary.ContainsKey("name"))
                name = dictionary["name"].ToString();
            if (dictionary.ContainsKey("text"))
                text = dictionary["text"].ToString();
            if (dictionary.ContainsKey("errorCode"))
                errorCode = int.Parse(dictionary["errorCode"].ToString());
        }

        public override string ToString()
        {
            return string.Format("name: {0}, text: {1}, errorCode: {2}", name, text, errorCode);
        }
    }

    /// <summary>
    /// The events are static, so every subscriber shares them across instances and must unsubscribe
    /// itself.
    /// </summary>
    public static event System.Action<string, string> onReadFileSuccessEvent;
    public static event System.Action<string, int> onReadFileFailureEvent;
    public static event System.Action<string> onWriteFileSuccessEvent;
    public static event System.Action<string, int> onWriteFileFailureEvent;

    /// <summary>
    /// Takes values that are already split out, so no JSON parsing happens here.
    /// </summary>
    public void onReadFileSuccessDirect(string name, string text )
    {
        if(onReadFileSuccessEvent!=null) {
            onReadFileSuccessEvent(name, text);
        }

    }

    /// <summary>
    /// Parses only inside the null check, so the JSON costs nothing when nobody listens.
    /// </summary>
    private void onReadFileSuccess(string json )
    {
        
        if(onReadFileSuccessEvent!=null) {
            
            IcloudFileData result = new IcloudFileData(json);
            onReadFileSuccessEvent(result.name, result.text);
        }
    }

    public void onReadFileFailureDirect( string name, int errorCode )
    {
        if(onReadFileFailureEvent!=null) {
            onReadFileFailureEvent(name, errorCode);
        }
    }

    /// <summary>
    /// Passes on only name and errorCode; any text in the payload is dropped.
    /// </summary>
    private void onReadFileFailure(string json )
    {
        if(onReadFileFailureEvent!=null) {
            IcloudFileData result = new IcloudFileData(json);
            onReadFileFailureEvent(result.name, result.errorCode);
        }
    }

    public void onWriteFileSuccessDirect( string name )
    {

        if(onWriteFileSuccessEvent!=null) {
            onWriteFileSuccessEvent(name);
        }
    }

    /// <summary>
    /// Only the file name reaches listeners; text and errorCode are parsed but ignored.
    /// </summary>
    private void onWriteFileSuccess(string json )
    {
        if(onWriteFileSuccessEvent!=null) {
            IcloudFileData result = new IcloudFileData(json);
            onWriteFileSuccessEvent(result.name);
        }
    }

    public void onWriteFileFailureDirect(string name, int errorCode )
    {
        if(onWriteFileFailureEvent!=null) {
            onWriteFileFailureEvent(name, errorCode);
    }
    }

    /// <summary>
    /// Same parsing as the read-failure path, raising the write-failure event instead.
    /// </summary>
    private void onWriteFileFailure(string json )
    {
        if(onWriteFileFailureEvent!=null) {
            IcloudFileData result = new IcloudFileData(json);
            onWriteFileFailureEvent(result.name, result.errorCode);
        }
    }

}
