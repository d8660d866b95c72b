/*
 * Resolves message templates from two per-locale tables, where explicit overrides win over
 * bulk-registered localizations and the key itself is the last fallback. Locale names match
 * case-insensitively, while message keys inside a locale match exactly. Lookup walks from the
 * requested culture up through its parents to the invariant culture, so a message registered for a
 * neutral language serves all its regional cultures.
 */
using System.Globalization;
using NodePipeline.Abstractions.Interfaces;

namespace NodePipeline.Abstractions;

public class PipelineLocalizationProvider : IPipelineLocalizationProvider
{
    private readonly Dictionary<string, Dictionary<string, string>> _localizations = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, Dictionary<string, string>> _overrides = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Registering the same key and locale again replaces the earlier message.
    /// </summary>
    public void RegisterOverride(string key, string message, string locale)
        => GetMessages(_overrides, locale)[key] = message;

    /// <summary>
    /// Merges into any existing table for the locale; duplicate keys take the newly given message.
    /// </summary>
    public void RegisterLocalization(Dictionary<string, string> localization, string locale)
    {
        var messages = GetMessages(_localizations, locale);
        foreach (var (key, message) in localization)
        {
            messages[key] = message;
        }
    }

    public string GetMessage(string key, CultureInfo culture, params object[] args)
    {
        var template = Find(_overrides, key, culture) ?? Find(_localizations, key, culture) ?? key;
        // With no arguments the template is returned as is, so braces in it are not read as
        // placeholders; otherwise it is formatted with the culture, e.g. "{0} items" with 3 gives
        // "3 items".
        return args is null || args.Length == 0 ? template : string.Format(culture, template, args);
    }

    private static Dictionary<string, string> GetMessages(Dictionary<string, Dictionary<string, string>> source, string locale)
    {
        if (!source.TryGetValue(locale, out var messages))
        {
            messages = new Dictionary<string, string>();
            source[locale] = messages;
        }

        return messages;
    }

    private static string? Find(Dictionary<string, Dictionary<string, string>> source, string key, CultureInfo culture)
    {
        // Walks e.g. de-AT, then de, then the invariant culture; the invariant check ends the loop
        // because the invariant culture is its own parent.
        for (var current = culture; ; current = current.Parent)
        {
            if (source.TryGetValue(current.Name, out var messages) && messages.TryGetValue(key, out var message))
            {
                return message;
            }

            if (current.Equals(CultureInfo.InvariantCulture))
            {
                return null;
            }
        }
    }
}
