/*
 * Tests the C# source text from EngineCodeGeneratorService.GenerateAllNodesValidator, using
 * substring and regex searches only. One group checks that shared members are emitted for a single
 * parameter node, including GetNodeFieldValidator, ValidateNodePorts, CheckRequiredNodeParameter
 * and the validation-result helpers. The rest fix the per-node output: a lookup switch that
 * returns {Name}ModelValidator with a throwing fallback case, the Validate{Name}Model and
 * Validate{Name}ModelNodeFields signatures, required-parameter checks, and constraint-rule lookups
 * that follow from attributes such as HasMaxLength and HasValueBetween.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes.Validation.Node;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using NodePipeline.Engine.CodeGeneration.Abstractions;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using Xunit;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

public class NodeValidatorGeneratorTests
{
    /// <summary>
    /// The validator output carries its own GetAllPorts, checked here separately from the factory
    /// output.
    /// </summary>
    [Fact]
    public void GetAllPortsMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("GetAllPorts", result);
    }
    
    [Fact]
    public void GetNodeFieldValidatorMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("GetNodeFieldValidator", result);
    }
    
    /// <summary>
    /// ValidateNodePorts is required even for a node that has no input or output fields.
    /// </summary>
    [Fact]
    public void ValidateNodePortsMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("ValidateNodePorts", result);
    }
    
    /// <summary>
    /// ValidateInputPort is required although OneParameterNode has no input field.
    /// </summary>
    [Fact]
    public void ValidateInputPortMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("ValidateInputPort", result);
    }
    
    [Fact]
    public void GetNodeValidatorMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("GetNodeValidator", result);
    }
    
    /// <summary>
    /// CheckRequiredNodeParameter must be emitted. The per-node test further down expects it as an
    /// if (!...) guard whose first argument is the parameter name.
    /// </summary>
    [Fact]
    public void CheckRequiredNodeParameterMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("CheckRequiredNodeParameter", result);
    }
    
    /// <summary>
    /// This test and the next two each require one result helper by name: success for a node,
    /// error, and success for a single field.
    /// </summary>
    [Fact]
    public void SuccessNodeValidationResultMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("SuccessNodeValidationResult", result);
    }
    [Fact]
    public void GetErrorValidationResultMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("GetErrorValidationResult", result);
    }
    [Fact]
    public void SuccessNodeFieldValidationResultMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("SuccessNodeFieldValidationResult", result);
    }
    [Fact]
    public void UpdateValidationResultMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("UpdateValidationResult", result);
    }

    [Fact]
    public void ValidateNodeMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("ValidateNode", result);
    }

    /// <summary>
    /// For each node type, the lookup switch returns a member named {Name}ModelValidator; types not
    /// listed fall through to a fallback case.
    /// </summary>
    [Fact]
    public void InitializeNodeFieldsMethod_ContainsSwitchCases()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(OneParameterNode),
            typeof(ThreeParameterNode),
            typeof(ThreePortNode),
            typeof(SimpleNamedNode)
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator(nodeTypes);

        // Assert 
        Assert.Contains("case typeof(OneParameterNode): return OneParameterNodeModelValidator;", result);
        Assert.Contains("case typeof(ThreeParameterNode): return ThreeParameterNodeModelValidator;", result);
        Assert.Contains("case typeof(ThreePortNode): return ThreePortNodeModelValidator;", result);
        // The discard pattern case _ catches every type without its own case and throws
        // NotImplementedException.
        Assert.Contains("case _: throw new NotImplementedException();", result);
    }
    
    /// <summary>
    /// Two entry points per node share one parameter list (nodeFieldAbstractions nodeFields, the
    /// typed model, NodeFieldValidationRegistry nodeValidator). One is a private
    /// Validate{Name}Model returning nodeValidationResult, and the other is a public
    /// Validate{Name}ModelNodeFields.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificValidateNodeMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type> { mockNodeType };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator(nodeTypes);

        // Assert 
        Assert.Contains($"private static nodeValidationResult Validate{mockNodeType.Name}Model(nodeFieldAbstractions nodeFields, {mockNodeType.Name} model, NodeFieldValidationRegistry nodeValidator)", result);
        // Matches is used here, so the parentheses in the pattern are escaped.
        Assert.Matches($@"public static nodeValidationResult Validate{mockNodeType.Name}ModelNodeFields\(nodeFieldAbstractions nodeFields, {mockNodeType.Name} model, NodeFieldValidationRegistry nodeValidator\)", result);
    }
    
    /// <summary>
    /// Each slice runs from a helper's header to the end of the output, so it also covers any
    /// helpers generated after it. OneParameterNode's Parameter, a non-nullable int without
    /// Required, must get a required check. ThreeParameterNode must check Parameter2, its Required
    /// field, but must not check the nullable Parameter1.
    /// </summary>
    [Fact]
    public void SpecificValidateNodeMethod_ShouldCallCheckRequiredNodeParameterOnlyForRequiredFields()
    {
        // Arrange & Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(ThreeParameterNode), typeof(OneParameterNode)]);
        
        var oneParameterNodeMethod = result.Substring(result.IndexOf("private static nodeValidationResult ValidateOneParameterNodeModel"));
        var threeParameterNodeMethod = result.Substring(result.IndexOf("private static nodeValidationResult ValidateThreeParameterNodeModel"));
        
        // Assert 
        Assert.Contains($"if (!CheckRequiredNodeParameter(\"Parameter\"", oneParameterNodeMethod);
        Assert.Contains($"if (!CheckRequiredNodeParameter(\"Parameter2\"", threeParameterNodeMethod);
        Assert.DoesNotContain($"if (!CheckRequiredNodeParameter(\"Parameter1\"", threeParameterNodeMethod);
        Assert.DoesNotContain($"if (!CheckRequiredNodeParameter(\"Parameter3\"", threeParameterNodeMethod);
    }
    
    /// <summary>
    /// Parameter2 of ThreeParameterNode, a string with HasMaxLength(13), must get lookups for both
    /// the max-length rule and the min-length rule. Each lookup finds the rule with FirstOrDefault
    /// by ParameterName and rule type and then tests it with an is pattern. OneParameterNode's int
    /// Parameter must get no min-length lookup.
    /// </summary>
    [Fact]
    public void SpecificValidateNodeMethod_ShouldContainAppropriateValidatorAtPropertyWithStringLengthConstraint()
    {
        // Arrange & Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(OneParameterNode), typeof(SimpleNamedNode), typeof(ThreeParameterNode)]);

        // Assert 
        Assert.Contains($"if (nodeValidator.FirstOrDefault(x => x.ParameterName == \"Parameter2\" && x is NodeFieldConstraintValidationRuleMaxLength) is", result);
        Assert.Contains($"if (nodeValidator.FirstOrDefault(x => x.ParameterName == \"Parameter2\" && x is NodeFieldConstraintValidationRuleMinLength) is", result);
        Assert.DoesNotContain($"if (nodeValidator.FirstOrDefault(x => x.ParameterName == \"Parameter\" && x is NodeFieldConstraintValidationRuleMinLength) is", result);
    }
    
    /// <summary>
    /// HasValueBetween(2, 8) on Parameter1 must produce lookups for both the maximum-value and
    /// minimum-value rules, while the string Parameter2 gets neither.
    /// </summary>
    [Fact]
    public void SpecificValidateNodeMethod_ShouldContainAppropriateValidatorAtPropertyWithIntValidationConstraint()
    {
        // Arrange & Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesValidator([typeof(ThreeParameterNode)]);

        // Assert 
        Assert.Contains("if (nodeValidator.FirstOrDefault(x => x.ParameterName == \"Parameter1\" && x is NodeFieldConstraintValidationRuleMaximumValue) is", result);
        Assert.Contains("if (nodeValidator.FirstOrDefault(x => x.ParameterName == \"Parameter1\" && x is NodeFieldConstraintValidationRuleMinimumValue) is", result);
        Assert.DoesNotContain("if (nodeValidator.FirstOrDefault(x => x.ParameterName == \"Parameter2\" && x is NodeFieldConstraintValidationRuleMinimumValue) is", result);
        Assert.DoesNotContain("if (nodeValidator.FirstOrDefault(x => x.ParameterName == \"Parameter2\" && x is NodeFieldConstraintValidationRuleMaximumValue) is", result);
    }
}
