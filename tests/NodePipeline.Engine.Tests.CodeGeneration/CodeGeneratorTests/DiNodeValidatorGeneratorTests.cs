/*
 * Checks the C# text produced by NodeValidatorGenerator.Generate for the multiple-nodes fixture
 * model. One test looks for the InitializeNodeValidators declaration. The other extracts that
 * method and inspects the custom validators gathered from every node. It expects each validator
 * with CanBeInitialized false to be added by type and resolved from the service provider.
 */
using System.Linq;
using NodePipeline.Engine.DependencyInjection.CodeGeneration;
using Xunit;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

public class DiNodeValidatorGeneratorTests
{
    [Fact]
    public void InitializeNodeValidatorsMethod_ShouldExistInGeneratedCode()
    {
        //------------ ARRANGE --------------
        const string MethodPattern = $"private void InitializeNodeValidators()";

        var nodesModel = Fixtures.TestNodeModelFactory.CreateMultipleNodesModel();

        //------------ ACT -----------------
        var actual = NodeValidatorGenerator.Generate(nodesModel);

        //------------ ASSERT --------------
        Assert.Contains(MethodPattern, actual);
    }

    [Fact]
    public void InitializeNodeValidatorsMethod_RegistersAllNodeValidators()
    {
        //------------ ARRANGE --------------
        var nodesModel = Fixtures.TestNodeModelFactory.CreateMultipleNodesModel();

        const string MethodName = "InitializeNodeValidators";

        //------------ ACT -----------------
        var generated = NodeValidatorGenerator.Generate(nodesModel);
        var actualMethod = Fixtures.TestHelper.ExtractMethod(generated, MethodName);

        //------------ ASSERT --------------
        var customValidators = nodesModel.Nodes.SelectMany(n => n.CustomValidators);
        foreach (var validator in customValidators)
        {
            // Validators that can be initialized are skipped, so nothing is asserted about them
            // here.
            if (validator.CanBeInitialized)
            {
                continue;
            }
            var expected = $"_validator.NodeValidators.TryAdd(typeof({validator.ValidatorType}),";
            Assert.Contains(expected, actualMethod);

            // This is a separate Contains check, so it passes even if the resolution call is not
            // next to the TryAdd key above.
            var expectedValidatorInit = $"_serviceProvider.GetRequiredService<{validator.ValidatorType}>()";
            Assert.Contains(expectedValidatorInit, actualMethod);
        }
    }
}
