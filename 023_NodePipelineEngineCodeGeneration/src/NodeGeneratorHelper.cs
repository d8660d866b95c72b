/*
 * Produces C# source fragments that refer to a node by name, and an incremental provider that
 * collects node classes. The provider walks each referenced assembly plus the assembly being
 * compiled. It goes through every namespace recursively and every type with its nested types,
 * keeping classes that implement the INode interface looked up by metadata name. Names not set in
 * an attribute are emitted as a NodeNamePrefixSettings.TrimNodeName call, so the trimming runs in
 * the generated code.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.CodeAnalysis;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;

namespace NodePipeline.Engine.CodeGeneration.Abstractions
{
    public static class NodeGeneratorHelper
    {
        /// <summary>
        /// Attribute-defined names become a constant case label. Other names need a pattern case
        /// with a when guard, because a method call result is not a constant and cannot be a plain
        /// case label.
        /// </summary>
        public static string GetNodeNameCaseString(NodeDescriptor node) => node.IsNameDefinedInAttribute 
            ? $@"case ""{node.Name}"":" 
            : $@"case var t when t == NodeNamePrefixSettings.TrimNodeName(""{node.Name}""):";
        
        /// <summary>
        /// When requested, the semicolon is appended only to the TrimNodeName call form, not to the
        /// quoted literal.
        /// </summary>
        public static string GetNodeName(NodeDescriptor node, bool addSemicolon = false) => node.IsNameDefinedInAttribute 
            ? $@"""{node.Name}""" 
            : $@"NodeNamePrefixSettings.TrimNodeName(""{node.Name}""){(addSemicolon ? ";" : string.Empty)}";

        public static IncrementalValueProvider<ImmutableArray<INamedTypeSymbol>> GetNodeSymbols(IncrementalGeneratorInitializationContext context) =>
            context.CompilationProvider.Select((compilation, _) =>
            {
                var builder = ImmutableArray.CreateBuilder<INamedTypeSymbol>();

                var nodeInterface = compilation.GetTypeByMetadataName("NodePipeline.Abstractions.Interfaces.Nodes.INode");
                // If INode cannot be resolved in this compilation, the provider yields an empty
                // array.
                if (nodeInterface is null) return builder.ToImmutable();
                
                HashSet<INamedTypeSymbol> types = new(SymbolEqualityComparer.Default);

                foreach (var assembly in compilation.SourceModule.ReferencedAssemblySymbols.Concat(new[] { compilation.Assembly }))
                {
                    foreach (var type in GetAllTypesFromAssembly(assembly))
                    {
                        // Each type is recorded before the kind and interface checks, so a symbol
                        // reached more than once is added to the result at most once.
                        if (!types.Add(type)) continue;
                        if (type.TypeKind != TypeKind.Class) continue;
                        if (!type.AllInterfaces.Contains(nodeInterface)) continue;
                        
                        builder.Add(type);
                    }
                }

                return builder.ToImmutable();
            });
        
        private static IEnumerable<INamedTypeSymbol> GetAllTypesFromAssembly(IAssemblySymbol assembly)
        {
            foreach (var @namespace in GetNamespaces(assembly.GlobalNamespace))
            {
                foreach (var type in @namespace.GetTypeMembers())
                {
                    foreach (var nested in GetNested(type))
                    {
                        yield return nested;
                    }
                }
            }
        }

        private static IEnumerable<INamespaceSymbol> GetNamespaces(INamespaceSymbol ns)
        {
            yield return ns;
            foreach (var childNs in ns.GetNamespaceMembers())
            {
                foreach (var nested in GetNamespaces(childNs))
                {
                    yield return nested;
                }
            }
        }

        /// <summary>
        /// Walks depth-first, yielding the type itself, then each nested type followed by its own
        /// nested types.
        /// </summary>
        private static IEnumerable<INamedTypeSymbol> GetNested(INamedTypeSymbol type)
        {
            yield return type;
            foreach (var nestedType in type.GetTypeMembers())
            {
                foreach (var nested in GetNested(nestedType))
                {
                    yield return nested;
                }
            }
        }
    }
}
