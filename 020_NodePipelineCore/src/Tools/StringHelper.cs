/*
 * Converts a name to a chosen casing with System.Text.Json naming policies, using camelCase when
 * no option is given.
 */
using System.Text.Json;
using NodePipeline.Core.Configuration;

namespace NodePipeline.Core.Tools;

internal static class StringHelper
{
    /// <summary>
    /// None returns the name unchanged; an undefined enum value throws ArgumentOutOfRangeException.
    /// </summary>
    internal static string ConvertString(string name, CaseOptions? caseOptions) =>
        (caseOptions ?? CaseOptions.CamelCase) switch
        {
            CaseOptions.CamelCase => ToCamelCase(name),
            CaseOptions.PascalCase => ToPascalCase(name),
            CaseOptions.KebabCase => ToKebabCase(name),
            CaseOptions.KebabCaseUpper => ToKebabCase(name, true),
            CaseOptions.SnakeCase => ToSnakeCase(name),
            CaseOptions.SnakeCaseUpper => ToSnakeCase(name, true),
            CaseOptions.None => name,
            _ => throw new ArgumentOutOfRangeException(nameof(caseOptions), caseOptions, null)
        };

    /// <summary>
    /// Leaves empty strings and names that already start uppercase untouched.
    /// </summary>
    static string FirstCharToUpper(string str) =>
        string.IsNullOrEmpty(str) || char.IsUpper(str[0])
            ? str
            : char.ToUpper(str[0]) + str[1..];

    public static string ToCamelCase(string name) => JsonNamingPolicy.CamelCase.ConvertName(name);

    /// <summary>
    /// Example: "HTTPServer" camel-cases to "httpServer", then becomes "HttpServer".
    /// </summary>
    public static string ToPascalCase(string name)
    {
        var result = JsonNamingPolicy.CamelCase.ConvertName(name);
        return FirstCharToUpper(result);
    }

    /// <summary>
    /// Example: "MyValue" gives "my-value", or "MY-VALUE" when upperCase is set.
    /// </summary>
    public static string ToKebabCase(string name, bool upperCase = false) => (upperCase
        ? JsonNamingPolicy.KebabCaseUpper
        : JsonNamingPolicy.KebabCaseLower).ConvertName(name);

    public static string ToSnakeCase(string name, bool upperCase = false) => (upperCase
        ? JsonNamingPolicy.SnakeCaseUpper
        : JsonNamingPolicy.SnakeCaseLower).ConvertName(name);
}
