/*
 * Text and reflection helpers for code-generation tests. ExtractMethod cuts a method body out of
 * generated source, and ExtractSwitchCase cuts one case out of such a body. GetNodeModel and
 * GetNodeDescriptorFromMockNode invoke static factory methods found by name, and NumberToString
 * renders a missing number as the text null.
 */
using NodePipeline.Engine.CodeGeneration.Abstractions;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using System.Reflection;
using System.Text.RegularExpressions;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;

internal static class TestHelper
{
    internal static string ExtractMethod(string code, string methodName)
    {
        // The pattern matches type characters (word characters, brackets, whitespace, ?), then the
        // method name, optional generic arguments, a parameter list without nested parentheses, an
        // optional where clause and the opening brace. The first match wins.
        string pattern = @"\b[\w\<\>

\[\]

\s\?]+?\s+" + methodName + @"(\s*\<[^>]+\>)?\s*\([^)]*\)\s*(where[^{\r\n]*)?\s*\{";
        Regex regex = new(pattern);
        Match match = regex.Match(code);
        if (!match.Success) return string.Empty;
        // The match ends on the opening brace, so searching from its last character finds that
        // same brace.
        int bodyStart = code.IndexOf('{', match.Index + match.Length - 1);
        if (bodyStart == -1) return string.Empty;
        int braceCount = 1;
        int i = bodyStart + 1;
        while (i < code.Length && braceCount > 0)
        {
            if (code[i] == '{') braceCount++;
            else if (code[i] == '}') braceCount--;
            i++;
        }
        // Both outer braces are kept: 'void F() { if (x) { y(); } }' yields '{ if (x) { y(); } }'.
        // An unclosed body gives an empty string.
        return braceCount == 0 ? code.Substring(bodyStart, i - bodyStart) : string.Empty;
    }

    internal static string ExtractSwitchCase(string methodCode, string caseLabel)
    {
        // The first occurrence of the label is used, together with the nearest switch keyword
        // before it, so a label inside a nested switch resolves to the inner switch.
        int caseStart = methodCode.IndexOf(caseLabel, StringComparison.Ordinal);
        if (caseStart == -1) return string.Empty;
        int switchKeyword = methodCode.LastIndexOf("switch", caseStart, StringComparison.Ordinal);
        if (switchKeyword == -1) return string.Empty;
        int openBrace = methodCode.IndexOf('{', switchKeyword);
        if (openBrace == -1) return string.Empty;
        int braceCount = 1;
        int i = openBrace + 1;
        while (i < methodCode.Length && braceCount > 0)
        {
            if (methodCode[i] == '{') braceCount++;
            else if (methodCode[i] == '}') braceCount--;
            i++;
        }
        // i ends one past the closing brace, so subtracting two drops both braces of the switch.
        string switchBody = methodCode.Substring(openBrace + 1, i - openBrace - 2);
        int caseStartInBody = switchBody.IndexOf(caseLabel, StringComparison.Ordinal);
        if (caseStartInBody == -1) return string.Empty;
        int searchFrom = caseStartInBody + caseLabel.Length;
        int nextCaseIndex = switchBody.IndexOf("case ", searchFrom, StringComparison.Ordinal);
        int defaultCaseIndex = switchBody.IndexOf("default:", searchFrom, StringComparison.Ordinal);
        // The case ends at the next 'case ' or 'default:', whichever comes first, or else at the
        // end of the body. For example, 'case A: x(); break; case B:' gives 'case A: x(); break;'.
        int caseEndIndex = nextCaseIndex != -1 
            ? defaultCaseIndex != -1 ? Math.Min(nextCaseIndex, defaultCaseIndex) : nextCaseIndex 
            : defaultCaseIndex != -1 ? defaultCaseIndex : switchBody.Length;
        return switchBody.Substring(caseStartInBody, caseEndIndex - caseStartInBody).Trim();
    }

    internal static NodeModelBuilder.NodesModel GetNodeModel(string factoryMethodName)
    {
        // Only static, non-public, parameterless methods are found; a missing method or a result
        // that is not a NodesModel throws.
        MethodInfo? factoryMethod = typeof(TestNodeModelFactory).GetMethod(factoryMethodName, BindingFlags.Static | BindingFlags.NonPublic, Type.EmptyTypes);
        if (factoryMethod == null) throw new Exception($"Method {factoryMethodName} was not found in TestNodeModelFactory");
        return factoryMethod.Invoke(null, null) as NodeModelBuilder.NodesModel ?? throw new Exception("Method result is not NodeModelBuilder.NodesModel");
    }

    internal static NodeDescriptor GetNodeDescriptorFromMockNode(Type mockNodeType)
    {
        MethodInfo? method = mockNodeType.GetMethod("GetDescriptor", BindingFlags.Static | BindingFlags.NonPublic, Type.EmptyTypes);
        if (method == null) throw new Exception($"Method GetDescriptor was not found for type {mockNodeType.FullName}");
        return method.Invoke(null, null) as NodeDescriptor ?? throw new Exception($"Method result is not GetDescriptor");
    }

    private const string NullString = "null";

    /// <summary>
    /// A null value becomes the literal text null, and any other value uses its default ToString.
    /// </summary>
    internal static string NumberToString(int? value) => value?.ToString() ?? NullString;
    internal static string NumberToString(decimal? value) => value?.ToString() ?? NullString;
}
