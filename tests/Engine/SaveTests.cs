/*
 * Checks that values of every stored type, cloud values included, survive a round trip through the
 * encrypted save file, even with separator characters in keys and strings. The constructor
 * initialises the save instance. The file appears only after a frame ends, and the culture changed
 * by the test is restored in Dispose.
 */
using System.Globalization;
using System.IO;
using BrataDor.Utils;
using UnityEngine;
using Xunit;

public class SaveTests : EngineTest
{
    readonly CultureInfo culture = CultureInfo.CurrentCulture;

    public SaveTests()
    {
        ZalteVioInstance.Init();
    }

    public override void Dispose()
    {
        CultureInfo.CurrentCulture = culture;
        base.Dispose();
    }

    [Fact]
    public void ValuesFlushedAtFrameEndComeBackFromTheEncryptedFile()
    {
        // German culture writes decimals with a comma, so floats must read back the same whatever
        // the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        ZalteVio.SetInt("level", 7);
        ZalteVio.SetFloat("volume", 0.25f);
        ZalteVio.SetBool("tutorial", true);
        ZalteVio.SetLong("played", 1L << 40);
        ZalteVio.SetString("hero;name : x", "a : b ; c\\d");
        ZalteVio.SetCloudInt("stars", 3);
        ZalteVio.SetCloudFloat("best", 1.5f);
        ZalteVio.Flush();
        // Flush alone has not written the file; it is written by the end of the next frame.
        Assert.False(File.Exists(SaveFolder.SaveFile));

        EngineLoop.Frame();
        string saved = File.ReadAllText(SaveFolder.SaveFile);
        Assert.DoesNotContain("level", saved);
        // Every value is cleared before loading, so each read below must come from the saved text.
        ZalteVio.DeleteAllFromAllTypes();
        ZalteVio.LoadFromEncryptedString(saved);

        Assert.Equal(7, ZalteVio.GetInt("level", 0));
        Assert.Equal(0.25f, ZalteVio.GetFloat("volume", 0f));
        Assert.True(ZalteVio.GetBool("tutorial", false));
        Assert.Equal(1L << 40, ZalteVio.GetLong("played", 0L));
        Assert.Equal("a : b ; c\\d", ZalteVio.GetString("hero;name : x", ""));
        Assert.Equal(3, ZalteVio.GetCloudInt("stars", 0));
        Assert.Equal(1.5f, ZalteVio.GetCloudFloat("best", 0f));
    }
}
