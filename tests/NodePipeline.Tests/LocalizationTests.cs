/*
 * Tests PipelineLocalizationProvider. It picks the text for a key by the culture's language and
 * fills in the arguments; per-language overrides and newly registered languages change only their
 * own language; and an unknown key or culture falls back to the key followed by its arguments.
 */
using System.Globalization;
using NodePipeline.Abstractions;
using NodePipeline.Constants.ValidationResults;
using Xunit;

namespace NodePipeline.Tests;

public class LocalizationTests
{
    private static readonly CultureInfo En = CultureInfo.GetCultureInfo("en-US");
    private static readonly CultureInfo Ru = CultureInfo.GetCultureInfo("ru-RU");

    [Fact]
    public void FormatsTheTextOfTheCultureWithItsArguments()
    {
        var provider = new PipelineLocalizationProvider();

        Assert.Equal("Node 'n1' is not valid.", provider.GetLocalizedString(ErrorMessages.NodeValidationError, En, "n1"));
        Assert.Equal("Узел 'n1' не прошёл проверку.", provider.GetLocalizedString(ErrorMessages.NodeValidationError, Ru, "n1"));
    }

    [Fact]
    public void OverridesReplaceTheTextForTheirLanguageOnly()
    {
        var provider = new PipelineLocalizationProvider();
        provider.RegisterOverride(ErrorMessages.NodeValidationError, "Bad node {0}", "en");
        provider.RegisterLocalization(new Dictionary<string, string> { ["Custom"] = "Eigene {0}" }, "de");

        Assert.Equal("Bad node n1", provider.GetLocalizedString(ErrorMessages.NodeValidationError, En, "n1"));
        Assert.Equal("Узел 'n1' не прошёл проверку.", provider.GetLocalizedString(ErrorMessages.NodeValidationError, Ru, "n1"));
        Assert.Equal("Eigene 1", provider.GetLocalizedString("Custom", CultureInfo.GetCultureInfo("de-DE"), 1));
    }

    [Fact]
    public void UnknownKeyOrCultureFallsBackToTheKeyAndItsArguments()
    {
        var provider = new PipelineLocalizationProvider();

        // The fallback format is the key, then "; ", then each argument in brackets, joined by ",
        // ".
        Assert.Equal("Unknown; [1], [a]", provider.GetLocalizedString("Unknown", En, 1, "a"));
        // A culture with no texts falls back like this even for a key that does exist.
        Assert.Equal("NodeValidationError; [n1]", provider.GetLocalizedString(ErrorMessages.NodeValidationError, CultureInfo.GetCultureInfo("de-DE"), "n1"));
    }
}
