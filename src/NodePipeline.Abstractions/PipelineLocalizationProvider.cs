using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Constants.Exceptions;
using NodePipeline.Constants.ValidationResults;
using System.Globalization;

namespace NodePipeline.Abstractions;

/// <summary>
/// In-memory localization provider with default dictionaries and runtime overrides.
/// Merges keys from all validation domains and falls back to the key and its arguments if no message is found.
/// </summary>
public class PipelineLocalizationProvider : IPipelineLocalizationProvider
{
    // Base dictionaries per locale
    private readonly Dictionary<string, Dictionary<string, string>> _messages = new(StringComparer.OrdinalIgnoreCase);

    // Manual overrides (e.g. RegisterOverride)
    private readonly Dictionary<string, string> _overrides = [];

    public PipelineLocalizationProvider()
    {
        InitDefaultDictionaries();
    }

    private void InitDefaultDictionaries()
    {
        // Only "en" and "ru" have base texts. Other languages get messages only through overrides
        // or the key fallback.
        _messages["en"] = Merge(
            NodeFactory.MessagesEn,
            NodeValidation.MessagesEn,
            PipelineRegistry.MessagesEn,
            PipelineValidation.MessagesEn,
            ErrorMessages.MessagesEn
        );

        _messages["ru"] = Merge(
            NodeFactory.MessagesRu,
            NodeValidation.MessagesRu,
            PipelineRegistry.MessagesRu,
            PipelineValidation.MessagesRu,
            ErrorMessages.MessagesRu
        );
    }

    /// <summary>
    /// Register a runtime override for a specific key and locale.
    /// </summary>
    public void RegisterOverride(string key, string message, string locale)
        => _overrides[locale + ":" + key] = message;

    /// <summary>
    /// Register a full dictionary of overrides for a specific locale.
    /// </summary>
    public void RegisterLocalization(Dictionary<string, string> localization, string locale)
    {
        foreach (var kvp in localization)
        {
            // Entries are added to the existing overrides and replace ones with the same key.
            // Nothing is cleared first.
            _overrides[locale + ":" + kvp.Key] = kvp.Value;
        }
    }

    /// <summary>
    /// Retrieve a localized message, applying args using format-string placeholders.
    /// </summary>
    public string GetLocalizedString(string key, CultureInfo culture, params object[] args)
    {
        // Only the two-letter language is used, so "ru-RU" and "ru" resolve alike. An override
        // registered with locale "en-US" never matches, because lookups build "en:" keys.
        string lang = culture.TwoLetterISOLanguageName;
        bool returnParams = true;

        // Check manual override
        if (_overrides.TryGetValue(lang + ":" + key, out var overridden))
        {
            return string.Format(culture, overridden, args);
        }

        // Check merged base dictionary
        if (_messages.TryGetValue(lang, out var dict) &&
            dict.TryGetValue(key, out var template))
        {
            return TryGetFormattedString(key, culture, template, returnParams, args);
        }

        return GetKey(key, returnParams, args);
    }

    private string TryGetFormattedString(string key, CultureInfo culture, string template, bool returnParams, params object[] args)
    {
        try
        {
            return string.Format(culture, template, args);
        }
        catch (FormatException ex)
        {
            // The text names the template, the parser error and the key fallback, so the caller
            // still gets a string instead of an exception.
            return 
                "Invalid template format: " + 
                template + 
                "\r\n" + 
                ex.Message + 
                "\r\n" + 
                GetKey(key, returnParams, args);
        }
    }

    private static string GetKey(string key, bool returnParams, params object[] args)
    {
        // Fallback example: key "K" with args 1 and "a" gives "K; [1], [a]". With no args it gives
        // "K; []".
        return returnParams ?
            key + "; [" + string.Join("], [", args) + "]" :
            key;
    }

    /// <summary>
    /// Merge multiple dictionaries into one.
    /// Later dictionaries override earlier ones.
    /// </summary>
    private static Dictionary<string, string> Merge(params Dictionary<string, string>[] dicts)
    {
        var result = new Dictionary<string, string>();
        foreach (var dict in dicts)
        {
            foreach (var kvp in dict)
            {
                // A duplicate key takes the value from the later dictionary, so ErrorMessages wins
                // over the earlier domains. Keys compare case-sensitively here, unlike the locale
                // lookup.
                result[kvp.Key] = kvp.Value;
            }
        }
        return result;
    }
}
