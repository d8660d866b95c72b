/*
 * Helps Roslyn incremental generators find node classes and emit C# source text for node names.
 * GetNodeSymbols collects every class declaration whose symbol implements an interface named
 * INode. The two string helpers render either a fixed name literal or a call that trims the name
 * at runtime, depending on whether the name was set in an attribute.
 */
using System.Collections.Immutable;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;

namespace NodePipeline.Engine.CodeGeneration.Abstractions;

public static class NodeGeneratorHelper
{
    public static string GetNodeNameCaseString(NodeDescriptor node)
    {
        // A name from an attribute is a constant, so the generator emits case "Foo":. Otherwise
        // the trimmed name is only known at runtime, so it emits a var pattern with a when guard,
        // because a case label cannot call a method.
        string caseString = node.IsNameDefinedInAttribute
            ? $@"""{node.Name}"""
            : $@"var t when t == NodeNamePrefixSettings.TrimNodeName(""{node.Name}"")";
        return $"case {caseString}:";
    }

    /// <summary>
    /// addSemicolon only has an effect in the TrimNodeName branch. The literal branch never gets a
    /// semicolon.
    /// </summary>
    public static string GetNodeName(NodeDescriptor node, bool addSemicolon = false)
        => node.IsNameDefinedInAttribute
        ? $@"""{node.Name}"""
        : $@"NodeNamePrefixSettings.TrimNodeName(""{node.Name}""){(addSemicolon ? ";" : string.Empty)}";

    public static IncrementalValueProvider<ImmutableArray<INamedTypeSymbol>> GetNodeSymbols(this IncrementalGeneratorInitializationContext context)
    {
        var nodes = context.SyntaxProvider
            .CreateSyntaxProvider(
                static (s, _) => s is ClassDeclarationSyntax,
                static (ctx, _) =>
                {
                    // The interface is matched by simple name only, so an INode from any namespace
                    // qualifies. Indirect implementations also qualify, because AllInterfaces
                    // includes inherited interfaces.
                    if (ctx.SemanticModel.GetDeclaredSymbol(ctx.Node) is INamedTypeSymbol symbol &&
                        symbol.AllInterfaces.Any(i => i.Name == "INode"))
                    {
                        return symbol;
                    }
                    return null;
                })
            .Where(static s => s != null);
      
        // The Where step above has removed the nulls, so the null-forgiving operator only adjusts
        // the element type's nullability.
        return nodes.Collect()!;
    }
}
