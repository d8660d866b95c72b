/*
 * Checks the C# text produced by NodeFactoryGenerator.Generate for the multiple-nodes fixture
 * model. One test looks for the InitializeNodeFactories declaration. The other extracts that
 * method's body with TestHelper.ExtractMethod. For each node without a parameterless constructor,
 * it then expects a factory registration that resolves the node type from the service provider.
 * Every check is an exact substring match, so spacing and line breaks in the generated code
 * matter.
 */
using System;
using NodePipeline.Engine.CodeGeneration.Abstractions;
using NodePipeline.Engine.DependencyInjection.CodeGeneration;
using Xunit;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

public class DiNodeFactoryGeneratorTests
{
    [Fact]
    public void InitializeNodeFactoriesMethod_ShouldExistInGeneratedCode()
    {
        //------------ ARRANGE --------------
        const string MethodPattern = $"private void InitializeNodeFactories()";

        var nodesModel = Fixtures.TestNodeModelFactory.CreateMultipleNodesModel();

        //------------ ACT -----------------
        var actual = NodeFactoryGenerator.Generate(nodesModel);

        //------------ ASSERT --------------
        Assert.Contains(MethodPattern, actual);
    }

    [Fact]
    public void InitializeNodeFactoriesMethod_ContainsFactoryRegistrations()
    {
        //------------ ARRANGE --------------
        var nodesModel = Fixtures.TestNodeModelFactory.CreateMultipleNodesModel();

        const string MethodName = "InitializeNodeFactories";

        //------------ ACT -----------------
        var generated = NodeFactoryGenerator.Generate(nodesModel);
        // Searching only the extracted method keeps a matching registration elsewhere in the
        // output from satisfying the test.
        var actualMethod = Fixtures.TestHelper.ExtractMethod(generated, MethodName);

        //------------ ASSERT --------------
        foreach (var node in nodesModel.Nodes)
        {
            // Nodes with a parameterless constructor are skipped, so this test asserts nothing
            // about how they are registered.
            if(node.HasParameterlessConstructor)
            {
                continue;
            }
            var nodeName = NodeGeneratorHelper.GetNodeName(node, false);
            // Built with Environment.NewLine and twelve spaces of indentation, this matches only
            // if the generator uses the same line endings and indentation.
            var expected = $"_nodeFactory.NodeFactories.Add(" +
                           $"{Environment.NewLine}            {nodeName}," +
                           $"{Environment.NewLine}            () => _serviceProvider.GetRequiredService<{node.TypeNameFull}>())";
            Assert.Contains(expected, actualMethod);
        }
    }
}
