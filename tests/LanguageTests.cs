/*
 * Checks that a language choice is kept across a relaunch, that each language brings its font and
 * style, and how the chosen language falls back when unsupported. The choice is made by setting
 * selectedLanguage on the localization document, and the device language is changed through
 * Application.systemLanguage.
 */
using UnityEngine;
using Xunit;

public class LanguageTests
{
    /// <summary>
    /// Reaches the localization document through the title's Seeds label.
    /// </summary>
    static LocalizedDocument Document()
    {
        return Play.Find("Main.Title/Seeds").GetComponent<LocalizedText>().localizedItem.document;
    }

    [Fact]
    public void Languages_ChoiceKeptAcrossRelaunchWithArgumentsAndFonts()
    {
        Play.Boot();
        Assert.Equal("Roboto", Play.Find("Main.Title/Seeds").GetComponent<LocalizedText>().font.name);
        // The scene has no language menu: the choice goes straight to the document.
        Document().selectedLanguage = SystemLanguage.Spanish;

        Play.Boot(keepSaves: true);
        LocalizedText seeds = Play.Find("Main.Title/Seeds").GetComponent<LocalizedText>();
        // After the relaunch with saves kept, Spanish is still chosen and the Seeds label uses
        // Roboto Slab in bold.
        Assert.Equal("Roboto Slab", seeds.font.name);
        Assert.Equal(FontStyle.Bold, seeds.fontStyle);

        // A Japanese phone: the title text takes its own font when the title shows again.
        Application.systemLanguage = SystemLanguage.Japanese;
        Play.Click("Main.Title/Play");
        Play.Frames(0.5f);
        Play.Click("Main.Map/Back");
        Play.Frames(0.5f);
        Assert.Equal("Noto Sans JP", Play.Find("Main.Title/Title Text").GetComponent<UnityEngine.UI.Text>().font.name);
        // Only the title text switches to the Japanese font; the Seeds label keeps the Spanish
        // one.
        Assert.Equal("Roboto Slab", seeds.font.name);

        Play.StartStage("Jungle 1");
        // The stage's story tip and loading text come out in Spanish.
        Assert.Equal("¡Dale de comer antes de que te atrape!", Play.Text("Story.Vignettes/Tip 1/Text"));
        Assert.Equal("Cargando 100%", Play.Text("Main.Loading/Progress/Text"));
    }

    [Theory]
    [InlineData(SystemLanguage.Japanese, new SystemLanguage[0], SystemLanguage.English)]
    [InlineData(SystemLanguage.English, new[] { SystemLanguage.Spanish, SystemLanguage.Unknown }, SystemLanguage.English)]
    [InlineData(SystemLanguage.English, new[] { SystemLanguage.Spanish, SystemLanguage.Japanese }, SystemLanguage.Spanish)]
    public void Languages_FallBackToSupportedLanguage(SystemLanguage device, SystemLanguage[] choices, SystemLanguage expected)
    {
        // Rows: a Japanese device with no choice gives English; after Spanish, setting Unknown
        // ends at English; after Spanish, setting Japanese leaves Spanish.
        Play.Boot();
        Application.systemLanguage = device;
        foreach (SystemLanguage choice in choices)
            Document().selectedLanguage = choice;

        Assert.Equal(expected, Document().selectedLanguage);
    }
}
