using System.IO;
using System.Runtime.CompilerServices;
using BrataDor.Utils;
using UnityEngine;

// ZalteVio fixes its save file from persistentDataPath once per process, so it gets one folder, emptied and bound before any test runs.
static class SaveFolder
{
    public static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "freeblades-tests", "zaltevio");
    public static string SaveFile { get { return System.IO.Path.Combine(Path, "AdvancedZalteVio.txt"); } }

    [ModuleInitializer]
    internal static void Bind()
    {
        if (Directory.Exists(Path)) Directory.Delete(Path, true);
        Application.persistentDataPath = Path;
        RuntimeHelpers.RunClassConstructor(typeof(ZalteVio).TypeHandle);
    }
}
