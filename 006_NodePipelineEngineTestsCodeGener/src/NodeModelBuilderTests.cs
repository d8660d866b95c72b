/*
 * Turns mock node sources into Roslyn symbols and passes each symbol's short name and display
 * string, with a fresh SyntaxWalker, to NodeModelSchemaBuilder. Each test checks that Build
 * returns a schema echoing both strings as NodeName and NodeFullName. One of the two cases uses a
 * node whose only constructor is private.
 */
using NodePipeline.Engine.CodeGeneration.Abstractions;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using Xunit;
using Xunit.Abstractions;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

public class NodeModelBuilderTests
{
    [Fact]
    public void ModelContainsNode()
    {
        // Arrange
        var namedTypeSymbol = RoslynTestHelpers.GetNamedTypeSymbolFromSource("NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.OneInputPortSimpleNode", "MockNodes");
        
        // The symbol lookup compiles every .cs file in the MockNodes folder and needs exactly one
        // type with the given full name among them.
        var syntaxWalker = new SyntaxWalker();
        var builder = new NodeModelSchemaBuilder(syntaxWalker, namedTypeSymbol.Name, namedTypeSymbol.ToString());
        
        // Act
        var info = builder.Build();

        // Assert
        Assert.NotNull(info);
        Assert.Equal(namedTypeSymbol.Name, info.NodeName);
        // A type symbol's ToString gives its namespace-qualified display string, which equals the
        // full name passed to the lookup.
        Assert.Equal(namedTypeSymbol.ToString(), info.NodeFullName);
    }
    
    [Fact]
    public void ModelContainsNodeWithoutParameterlessConstructor()
    {
        // Arrange
        var namedTypeSymbol = RoslynTestHelpers.GetNamedTypeSymbolFromSource("NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.NodeWithoutParameterlessConstructor", "MockNodes");
        
        var syntaxWalker = new SyntaxWalker();
        var builder = new NodeModelSchemaBuilder(syntaxWalker, namedTypeSymbol.Name, namedTypeSymbol.ToString());
        
        // Act
        var info = builder.Build();

        // Assert
        Assert.NotNull(info);
        Assert.Equal(namedTypeSymbol.Name, info.NodeName);
        Assert.Equal(namedTypeSymbol.ToString(), info.NodeFullName);
    }
}
