using UnityEngine;
using SolvaVo;
#if UNITY_IOS && !UNITY_EDITOR
using System;
using System.Runtime.InteropServices;
#endif

public class MassPackAppleWatch : MonoBehaviour {
	public static void SaveSharedDataAsString( string _groupName, string _dataName, string _data ) {
		#if UNITY_IOS && !UNITY_EDITOR
		MassPackAppleWatchNative.massPackAppleWatchNativeSaveSharedDataAsString( _groupName, _dataName, _data );
		#endif
	}

	public static string LoadSharedDataAsString( string _groupName, string _dataName ) {
		string data = null;

		#if UNITY_IOS && !UNITY_EDITOR
		IntPtr valueToNativePtr = MassPackAppleWatchNative.massPackAppleWatchNativeLoadSharedDataAsString( _groupName, _dataName );
		data = Marshal.PtrToStringAuto( valueToNativePtr );
		Marshal.FreeHGlobal( valueToNativePtr );
		#endif

		return data;
	}
}
