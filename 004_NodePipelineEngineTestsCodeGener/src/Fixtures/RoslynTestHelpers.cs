/*
 * Compiles every .cs file in one directory into an in-memory Roslyn compilation and returns the
 * declared type whose display name equals the requested full name. The files are parsed and
 * compiled together so that a semantic model can resolve each declaration. The declared types are
 * then scanned in file order, and the types directly nested in each one are checked too. If
 * nothing matches, the method throws.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.IO;
using System.Linq;
using Xunit;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;

public static class RoslynTestHelpers
{
    public static INamedTypeSymbol GetNamedTypeSymbolFromSource(string fullTypeName, string sourceFilesDirectory)
    {
        // Only the top level of the directory is searched. Sorting the paths keeps the order of
        // the trees, and so which type is matched first, the same on every run.
        var sourceFilepaths = Directory.GetFiles(sourceFilesDirectory)
            .Where(x => x.EndsWith(".cs"))
            .OrderBy(x => x);

        var sourceTexts = sourceFilepaths.Select(File.ReadAllText);

        // The trees are materialized once because GetSemanticModel accepts only tree instances
        // that belong to the compilation; enumerating a lazy query twice would parse new trees
        // that the compilation does not hold.
        var syntaxTrees = sourceTexts.Select(t => CSharpSyntaxTree.ParseText(t)).ToList();
        // The compilation is created without metadata references, but declared types still resolve
        // to symbols from their syntax.
        var compilation = CSharpCompilation.Create("csharpSymbolCodeGeneratorTests", syntaxTrees);

        // Every type declared in each tree is taken, whatever namespace or type it is declared in.
        var typeSymbols = ( from t in syntaxTrees
                            let semanticModel = compilation.GetSemanticModel(t)
                            from typeSymbol in t.GetRoot().DescendantNodes().OfType<BaseTypeDeclarationSyntax>().Select(d => semanticModel.GetDeclaredSymbol(d))
                            where typeSymbol is INamedTypeSymbol
                            select typeSymbol ).OfType<INamedTypeSymbol>();

        foreach (var namedTypeSymbol in typeSymbols.ToList())
        {
            // ToDisplayString with the default format yields namespace-qualified names such as
            // NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.OneParameterNode,
            // and nested types are joined to their container with a dot.
            if (namedTypeSymbol.ToDisplayString() == fullTypeName)
                return namedTypeSymbol;

            foreach (var typeInSymbol in namedTypeSymbol.GetTypeMembers().ToList())
            {
                if (typeInSymbol is null)
                    continue;

                if (typeInSymbol.ToDisplayString() == fullTypeName)
                    return typeInSymbol;

                typeSymbols = typeSymbols.Append(typeInSymbol);
            }
        }

        // This is reached when no type declared in the source files matches the full name.
        throw new Exception($"{nameof(GetNamedTypeSymbolFromSource)} was unable to resolve {fullTypeName} from source files.");
    }
}
