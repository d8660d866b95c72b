/*
 * Compiles a folder of C# sources with Roslyn and returns the type symbol that has a given fully
 * qualified name.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using System.Reflection;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;

public static class RoslynTestHelpers
{
    public static INamedTypeSymbol GetNamedTypeSymbolFromSource(string fullTypeName, string sourceFilesDirectory)
    {
        // Appending four .. segments to the assembly file path climbs three folders above the
        // assembly's directory. Only the top-level .cs files in the target folder are read.
        var sourceFiles = Directory.GetFiles(Path.Combine(Assembly.GetExecutingAssembly().Location, $"../../../../{sourceFilesDirectory}"), "*.cs");
        
        var syntaxTrees = sourceFiles.Select(path => 
            CSharpSyntaxTree.ParseText(
                File.ReadAllText(path), 
                new CSharpParseOptions(LanguageVersion.CSharp12), 
                path));

        // The compilation references only this test assembly, and it is queried for symbols
        // without ever being emitted.
        var compilation = CSharpCompilation.Create("Test",
            syntaxTrees,
            [MetadataReference.CreateFromFile(typeof(RoslynTestHelpers).Assembly.Location)],
            new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
        
        // Candidates are found by the short name after the last dot and then narrowed by display
        // string. Single throws unless exactly one candidate matches.
        return compilation
            .GetSymbolsWithName(fullTypeName.Substring(fullTypeName.LastIndexOf('.') + 1))
            .OfType<INamedTypeSymbol>()
            .Single(x => x.ToDisplayString() == fullTypeName);
    }
}
