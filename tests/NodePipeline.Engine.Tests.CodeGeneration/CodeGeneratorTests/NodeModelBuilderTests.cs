/*
 * Checks that NodeModelBuilder.Build turns a Roslyn type symbol, parsed from the mock node
 * sources, into a model holding that node's name and constructor flag.
 */
using System;
using System.Linq;
using System.Collections.Immutable;
using System.IO;
using Xunit;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

public class NodeModelBuilderTests
{
    /// <summary>
    /// Climbs from the test binary folder back up to the project's mock node source files, which
    /// the Roslyn helper parses.
    /// </summary>
    private static readonly string SourceDir = Path.Combine(
        AppContext.BaseDirectory, "..", "..", "..", "CodeGeneratorTests", "Fixtures", "MockNodes");

    [Fact]
    public void ModelContainsNode()
    {
        // Arrange
        string classFullName = typeof(SimpleNamedNode).FullName;
        var namedTypeSymbol = RoslynTestHelpers.GetNamedTypeSymbolFromSource(classFullName, SourceDir);
        var symbols = ImmutableArray.Create(namedTypeSymbol);

        // Act
        var model = NodePipeline.Engine.CodeGeneration.Abstractions.NodeModelBuilder.Build(symbols);

        // Assert
        var node = model.Nodes.FirstOrDefault(n => n.Name == "NamedNode");

        // The node is looked up as NamedNode rather than by its class name SimpleNamedNode, so the
        // model's name differs from the class name.
        Assert.NotNull(node);
        Assert.Equal("NamedNode", node.Name);
        Assert.True(node.HasParameterlessConstructor);
    }
}
