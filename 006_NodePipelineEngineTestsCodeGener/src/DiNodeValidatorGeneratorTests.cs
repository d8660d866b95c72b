/*
 * Checks the C# text from EngineCodeGeneratorService.GenerateDiNodeValidators for one node type.
 * The text must mention InitializeNodeValidators and must register a keyed transient
 * INodeValidator under the node's typeof key.
 */
using NodePipeline.Engine.CodeGeneration.Abstractions;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using Xunit;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

public class DiNodeValidatorGeneratorTests
{
    [Fact]
    public void InitializeNodeValidatorsMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateDiNodeValidators([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("InitializeNodeValidators", result);
    }
    
    [Fact]
    public void InitializeNodeValidatorsMethod_RegistersAllNodeValidators()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateDiNodeValidators([typeof(OneParameterNode)]);

        // Assert
        var nodeType = typeof(OneParameterNode);
        var nodeKey = $"typeof({nodeType.FullName})";
        var factoryKey = $"new NodeValidator({nodeKey})";

        // The registration uses a static lambda that discards both of its arguments and returns a
        // new NodeValidator built from the same typeof key, so each resolve of this transient
        // creates a fresh validator.
        Assert.Contains($"collection.AddKeyedTransient<INodeValidator>({nodeKey}, static (_, _) => {factoryKey});", result);
    }
}
