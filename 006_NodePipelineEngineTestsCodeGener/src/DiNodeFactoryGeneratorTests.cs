/*
 * Checks the C# text that EngineCodeGeneratorService.GenerateDiNodeFactory produces for a single
 * node type. The text must mention InitializeNodeFactories and must register a keyed transient
 * INodeFactory for that node, keyed by a typeof expression.
 */
using NodePipeline.Engine.CodeGeneration.Abstractions;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using Xunit;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

public class DiNodeFactoryGeneratorTests
{
    [Fact]
    public void InitializeNodeFactoriesMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateDiNodeFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("InitializeNodeFactories", result);
    }

    [Fact]
    public void InitializeNodeFactoriesMethod_ContainsFactoryRegistrations()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateDiNodeFactory([typeof(OneParameterNode)]);

        // Assert
        var nodeType = typeof(OneParameterNode);
        // FullName gives the namespace-qualified name, so the expected key reads
        // typeof(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.OneParameterNode).
        var nodeKey = $"typeof({nodeType.FullName})";
        var factoryType = typeof(NodeFactory);
        var factoryKey = factoryType.FullName;
            
        // The expected registration casts a variable named nodeFactory to the full name of
        // NodeFactory.
        Assert.Contains($"collection.AddKeyedTransient<INodeFactory>({nodeKey}, ({factoryKey})nodeFactory);", result);
    }
}
