/*
 * Converts identifiers between naming styles. SplitWords breaks a name into words at whitespace,
 * hyphens, underscores and at each uppercase letter that follows a non-uppercase one. Each
 * converter then rejoins the words with its own casing or separator. A run of capitals stays in
 * one word, so ToSnakeCase("myXMLValue") gives "my_xmlvalue".
 */
using System.Text;

namespace NodePipeline.Core.Tools;

internal static class StringHelper
{
    public static string ToCamelCase(string name)
    {
        List<string> words = SplitWords(name);
        // Input that is empty or contains only separators returns here, before words[0] is read.
        if (words.Count == 0) return string.Empty;

        StringBuilder sb = new();
        sb.Append(words[0].ToLowerInvariant());

        for (int i = 1; i < words.Count; i++)
        {
            // The lowered word goes through ToPascalCase, stays one word and gains a capital, so
            // "get_user_id" becomes "getUserId".
            sb.Append(ToPascalCase(words[i].ToLowerInvariant()));
        }

        return sb.ToString();
    }

    public static string ToPascalCase(string name)
    {
        List<string> words = SplitWords(name);
        StringBuilder sb = new();

        foreach (string word in words)
        {
            if (word.Length > 0)
            {
                _ = sb.Append(char.ToUpperInvariant(word[0]));
                _ = sb.Append(word.Substring(1).ToLowerInvariant());
            }
        }

        return sb.ToString();
    }
    public static string ToKebabCase(string name, bool upperCase = false) =>
        ConvertSeparated(name, '-', upperCase);

    public static string ToSnakeCase(string name, bool upperCase = false) =>
        ConvertSeparated(name, '_', upperCase);

    private static List<string> SplitWords(string name)
    {
        List<string> words = [];
        StringBuilder currentWord = new();

        foreach (char c in name)
        {
            // The boundary check runs before the append, so an uppercase letter starts a new word
            // rather than closing the old one.
            AddIfWordEnds();
            if (char.IsWhiteSpace(c) || c is '-' or '_') continue;
            _ = currentWord.Append(c);
            continue;

            void AddIfWordEnds()
            {
                if (char.IsWhiteSpace(c) || c is '-' or '_')
                {
                    Add();
                    return;
                }
                // Splits only where lowercase changes to uppercase: "myXMLValue" gives "my" and
                // "XMLValue".
                if (!char.IsUpper(c) ||
                    currentWord.Length == 0 ||
                    char.IsUpper(currentWord[^1]))
                    return;
                Add();
            }

            void Add()
            {
                // Consecutive separators produce no empty words.
                if (currentWord.Length == 0) return;
                words.Add(currentWord.ToString());
                _ = currentWord.Clear();
            }
        }

        // Flushes the final word, which no separator closed.
        if (currentWord.Length > 0)
            words.Add(currentWord.ToString());

        return words;
    }

    private static string ConvertSeparated(string name, char separator, bool upperCase)
    {
        List<string> words = SplitWords(name);
        // ToKebabCase("userName", true) gives "USER-NAME".
        return upperCase
            ? string.Join(separator, words.Select(w => w.ToUpperInvariant()))
            : string.Join(separator, words.Select(w => w.ToLowerInvariant()));
    }
}
