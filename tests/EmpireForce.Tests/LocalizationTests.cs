/*
 * Checks the localization tables: GetString returns an entry with its {0} and {1} slots left as
 * they are, and SetLanguage moves both GetString and the L fields from the English table to the CN
 * one and back.
 */
using COCLocalization;
using Xunit;

public class LocalizationTests
{
    [Fact]
    public void GetStringFillsNamedTokensAndKeepsNumberSlots()
    {
        L.SetLanguage("EN");
        Assert.Equal("Town Hall Level {0}-{1}", L.GetString("IBT_CITYWAR_SUIT"));
    }

    [Fact]
    public void SetLanguageSwitchesToTheTableAndBack()
    {
        L.SetLanguage("CN");
        Assert.Equal("需要宫殿{0}级-{1}级", L.GetString("IBT_CITYWAR_SUIT"));
        Assert.Equal("宫殿", L.BN_TOWNCENTER);
        L.SetLanguage("EN");
        Assert.Equal("Town Hall", L.BN_TOWNCENTER);
    }
}
