/*
 * Builds a model type for OneParameterNode with NodeModelBuilder and creates an instance of it
 * through reflection.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Enums;
using NodePipeline.Engine.Model;
using NodePipeline.Engine.Node.CodeGeneration;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using Xunit;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

// These tests are related to code generation for actual node model
public class NodeModelBuilderTests
{
    [Fact]
    public void ModelContainsNode()
    {
        var node = ((Func<object>)(() =>
        {
            var builder = new NodeModelBuilder(typeof(OneParameterNode));
            var nodeType = builder.BuildType();
            // The collection expressions become a Type array that selects the constructor taking
            // one NodePosition, and an object array holding the default position. The test has no
            // other assertion, so it passes as long as building, finding the constructor and
            // invoking it throw nothing.
            var instance = nodeType.GetConstructor([typeof(NodePosition)])!
                .Invoke([GenericUtils.DefaultPosition]);
            return instance ?? throw new InvalidOperationException("Node instance could not be created.");
        }))();
    }
}
