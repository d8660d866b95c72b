using NodePipeline.Engine.CodeGeneration.Abstractions;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using Xunit;
using Xunit.Abstractions;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

/// <summary>
/// Tests that build node schemas from Roslyn symbols read from the MockNodes source folder, not
/// from reflection.
/// </summary>
public class NodeModelBuilderTests
{
    [Fact]
    public void ModelContainsNode()
    {
        // Arrange
        var symbols = RoslynTestHelpers.GetNamedTypeSymbolFromSource("NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.OneInputPortSimpleNode", "MockNodes");
        
        var role = new SyntaxWalker();
        // The builder takes the short name and the display name; the asserts check that both come
        // back unchanged.
        var model = new NodeModelSchemaBuilder(role, symbols.Name, symbols.ToString());
        
        // Act
        var info = model.Build();

        // Assert
        Assert.NotNull(info);
        Assert.Equal(symbols.Name, info.NodeName);
        Assert.Equal(symbols.ToString(), info.NodeFullName);
    }
    
    /// <summary>
    /// A private-only constructor must not stop the schema from being built.
    /// </summary>
    [Fact]
    public void ModelContainsNodeWithoutParameterlessConstructor()
    {
        // Arrange
        var symbols = RoslynTestHelpers.GetNamedTypeSymbolFromSource("NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.NodeWithoutParameterlessConstructor", "MockNodes");
        
        var role = new SyntaxWalker();
        var model = new NodeModelSchemaBuilder(role, symbols.Name, symbols.ToString());
        
        // Act
        var info = model.Build();

        // Assert
        Assert.NotNull(info);
        Assert.Equal(symbols.Name, info.NodeName);
        Assert.Equal(symbols.ToString(), info.NodeFullName);
    }
}
