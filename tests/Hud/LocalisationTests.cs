/*
 * Checks that, with English chosen, a text pack and a text id looked up by name give the shipped
 * string for that entry.
 */
using Xunit;

public class LocalisationTests : EngineTest
{
    [Fact]
    public void MassTextGivesTheShippedTextOfAnIdInTheChosenLanguage()
    {
        MassText.SetLanguage("English");

        int pack = MassText.GetPackId("POPUP");
        int text = MassText.GetTextId(pack, "RESTART_TITLE");

        Assert.Equal("English", MassText.GetCurrentLanguage());
        Assert.Equal("Restart", MassText.Text(pack, text));
    }
}
