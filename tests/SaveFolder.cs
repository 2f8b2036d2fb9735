using System;
using System.IO;
using System.Runtime.CompilerServices;
using BrataDor.Utils;
using UnityEngine;

// ZalteVio fixes its save file from persistentDataPath once per process, so each test process binds it to its own cleared folder before any test runs.
static class SaveFolder
{
    public static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "freeblades-tests", "zaltevio-" + Environment.ProcessId);
    public static string SaveFile { get { return System.IO.Path.Combine(Path, "AdvancedZalteVio.txt"); } }

    [ModuleInitializer]
    internal static void Bind()
    {
        Directory.CreateDirectory(Path);
        File.Delete(SaveFile);
        File.Delete(System.IO.Path.Combine(Path, "PlayerPrefs.txt"));
        Application.persistentDataPath = Path;
        RuntimeHelpers.RunClassConstructor(typeof(ZalteVio).TypeHandle);
    }
}
