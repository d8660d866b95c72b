/*
 * Supports the node source generator. It finds every class that implements the INode interface
 * across the compilation and its referenced assemblies. It also builds C# text that names a node
 * either by a string literal or by a run-time call to NodeNamePrefixSettings.TrimNodeName. The
 * emitted names must match what TrimNodeName returns at run time, so the generated code calls it
 * whenever the name did not come from an attribute.
 */
using Microsoft.CodeAnalysis;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace NodePipeline.Engine.CodeGeneration.Abstractions
{
    public static class NodeGeneratorHelper
    {
        /// <summary>
        /// Attribute-defined names become constant case labels. Other names need a pattern with a
        /// when guard, because the trimmed name is only known at run time. For example,
        /// "My.Nodes.Add" gives case var t when t ==
        /// NodeNamePrefixSettings.TrimNodeName("My.Nodes.Add"):.
        /// </summary>
        public static string GetNodeNameCaseString(NodeDescriptor node)
        {
            string @case = node.IsNameDefinedInAttribute
                   ? $"\"{node.Name}\""
                   : $"var t when t == NodeNamePrefixSettings.TrimNodeName(\"{node.Name}\")";

            return $"case {@case}:";
        }

        public static string GetNodeName(NodeDescriptor node, bool addSemicolon = false)
        {
            if (node.IsNameDefinedInAttribute)
                return $"\"{node.Name}\"";

            // The semicolon is appended only in this branch; the literal form above never gets
            // one.
            return $"NodeNamePrefixSettings.TrimNodeName(\"{node.Name}\")" + (addSemicolon ? ";" : string.Empty);
        }

        [System.Obsolete]
        public static IncrementalValueProvider<ImmutableArray<INamedTypeSymbol>> GetNodeSymbols_old(IncrementalGeneratorInitializationContext context)
        {
            // Scans class declarations in the current source and keeps those that have any
            // interface simply named INode, whatever its namespace.
            return context.SyntaxProvider.CreateSyntaxProvider(
                    (s, _) => s is Microsoft.CodeAnalysis.CSharp.Syntax.ClassDeclarationSyntax,
                    (ctx, _) =>
                    {
                        var symbol = ctx.SemanticModel.GetDeclaredSymbol(ctx.Node) as INamedTypeSymbol;
                        if (symbol != null)
                        {
                            if (symbol.AllInterfaces.Any(i => i.Name == "INode")) return symbol;
                        }
                        return null;
                    })
                .Where(s => s != null)
                .Collect();
        }

        public static IncrementalValueProvider<ImmutableArray<INamedTypeSymbol>> GetNodeSymbols(IncrementalGeneratorInitializationContext context)
        {
            return context.CompilationProvider.Select((compilation, _) =>
            {
                var result = ImmutableArray.CreateBuilder<INamedTypeSymbol>();

                // When the INode type is absent from the compilation there is nothing to match, so
                // an empty array is returned.
                var nodeType = compilation.GetTypeByMetadataName("NodePipeline.Abstractions.Interfaces.Nodes.INode");
                if (nodeType == null)
                    return result.ToImmutable();

                // Referenced assemblies are walked as well as the compilation's own, so node
                // classes from libraries are found too.
                var allAssemblySymbols = compilation.SourceModule.ReferencedAssemblySymbols.Concat(new[] { compilation.Assembly });

                foreach (var assembly in allAssemblySymbols)
                {
                    foreach (var type in GetAllTypes(assembly))
                    {
                        if (type.TypeKind != TypeKind.Class)
                            continue;

                        // AllInterfaces includes interfaces inherited through base classes and
                        // through other interfaces, so indirect implementers also qualify.
                        if (type.AllInterfaces.Contains(nodeType))
                            result.Add(type);
                    }
                }

                return result.ToImmutable();
            });
        }

        private static IEnumerable<INamedTypeSymbol> GetAllTypes(IAssemblySymbol assembly)
        {
            foreach (var module in assembly.Modules)
            {
                var globalNamespace = module.GlobalNamespace;

                foreach (var ns in GetNamespaces(globalNamespace))
                {
                    foreach (var type in ns.GetTypeMembers())
                        yield return type;

                    // The top-level types were yielded above; this adds their nested types at
                    // every depth through GetNestedTypes.
                    foreach (var type in ns.GetTypeMembers().SelectMany(t => GetNestedTypes(t)))
                        yield return type;
                }
            }
        }

        private static IEnumerable<INamespaceSymbol> GetNamespaces(INamespaceSymbol ns)
        {
            yield return ns;

            foreach (var subNs in ns.GetNamespaceMembers())
            {
                foreach (var nested in GetNamespaces(subNs))
                {
                    yield return nested;
                }
            }
        }

        private static IEnumerable<INamedTypeSymbol> GetNestedTypes(INamespaceOrTypeSymbol symbol)
        {
            foreach (var type in symbol.GetTypeMembers())
            {
                yield return type;

                foreach (var nested in GetNestedTypes(type))
                {
                    yield return nested;
                }
            }
        }
    }
}
