/*
 * Parses every .cs file under a directory into an in-memory Roslyn compilation and returns the
 * symbol of one named type from it, so that symbol-based code can run against source files instead
 * of loaded types. A missing directory or an unknown type name throws.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;

public static class RoslynTestHelpers
{
    public static INamedTypeSymbol GetNamedTypeSymbolFromSource(string fullTypeName, string sourceFilesDirectory)
    {
        if (!Directory.Exists(sourceFilesDirectory))
            throw new DirectoryNotFoundException($"Source files directory not found: {sourceFilesDirectory}");

        // Subdirectories are searched too, so every .cs file below the directory joins one
        // compilation and can refer to the others.
        string[] mockNodeFiles = Directory.GetFiles(sourceFilesDirectory, "*.cs", SearchOption.AllDirectories);

        List<SyntaxTree> syntaxTrees = [];
        foreach (string file in mockNodeFiles)
        {
            string code = File.ReadAllText(file);
            SyntaxTree tree = CSharpSyntaxTree.ParseText(code, path: file);
            syntaxTrees.Add(tree);
        }

        // References are the assemblies loaded in the test process. Dynamic assemblies and those
        // without a file location are left out, because CreateFromFile needs a path.
        List<MetadataReference> references = AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location))
            .Select(a => MetadataReference.CreateFromFile(a.Location))
            .Cast<MetadataReference>()
            .ToList();

        CSharpCompilation compilation = CSharpCompilation.Create(
            assemblyName: "MockNodesCompilation",
            syntaxTrees: syntaxTrees,
            references: references,
            options: new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));

        // GetTypeByMetadataName takes a metadata name, such as Namespace.Outer+Inner for a nested
        // type, and returns null when no type matches.
        INamedTypeSymbol? typeSymbol = compilation.GetTypeByMetadataName(fullTypeName);
        if (typeSymbol == null)
            throw new InvalidOperationException($"Type symbol '{fullTypeName}' not found in compilation.");

        return typeSymbol;
    }
}
