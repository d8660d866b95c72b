using System;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.Analyzers.CodeGeneration;
using NodePipeline.Engine.NodeFields;
using Xunit;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

public class GeneratorDiagnosticsTests
{
    [Theory]
    [InlineData("[HasDefaultValue<int>(5)]", true)]
    [InlineData("[HasDefaultValue<string>(\".jpg\")]", false)]
    public void DefaultValueThatDoesNotFitFieldType_IsReportedAsNP0001(string defaultAttribute, bool expectError)
    {
        // Arrange
        var source = $$"""
            using NodePipeline.Abstractions.Attributes;
            using NodePipeline.Abstractions.Interfaces.Nodes;
            using NodePipeline.Engine.NodeFields;

            public class ExtensionNode : INode
            {
                [NodeField(FieldDirection.Parameter)]
                {{defaultAttribute}}
                public NodeField<string> Extension { get; set; } = null!;

                public void Execute() { }
            }
            """;
        var references = AppDomain.CurrentDomain.GetAssemblies()
            .Append(typeof(INode).Assembly).Append(typeof(NodeField<>).Assembly).Distinct()
            .Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location))
            .Select(a => MetadataReference.CreateFromFile(a.Location));
        var compilation = CSharpCompilation.Create("DiagnosticsTest", [CSharpSyntaxTree.ParseText(source)], references,
            new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));

        // Act
        CSharpGeneratorDriver.Create(new NodeProviderGenerator())
            .RunGeneratorsAndUpdateCompilation(compilation, out _, out var diagnostics);

        // Assert
        Assert.Equal(expectError, diagnostics.Any(d => d.Id == "NP0001" && d.Severity == DiagnosticSeverity.Error));
    }
}
