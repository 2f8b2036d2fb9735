/*
 * Declares static Crashlytics entry points whose bodies are currently empty.
 */
using UnityEngine;

public class CrashlyticsManager : MonoBehaviour
{

    public static void InitializeCrashlytics()
    {

    }

    public static void CrashlyticsCrash() 
    {

    }

}
