/*
 * Checks the text of the node validator source that the generator emits. As in the factory tests,
 * each test first calls the Given step with node types and then reads _generatedCode, asserting
 * fragments either anywhere or, through ShouldWithin with a ScopeEndLocatorNodeValidator built
 * from this instance, inside each located scope. The expected blocks show the generated pattern
 * for a field: a comment naming it, checks derived from its attributes, and UpdateValidationResult
 * calls that gather each result into one shared list.
 */
using Microsoft.CodeAnalysis;
using NFluent;
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes.Validation.NodeField;
using NodePipeline.Engine.CodeGeneration;
using NodePipeline.Engine.CodeGeneration.Descriptors.Validation;
using NodePipeline.Engine.CodeGeneration.Utilities;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using System.ComponentModel.DataAnnotations;
using ValidationAttributes = NodePipeline.Abstractions.Attributes.Validation.NodeField;
using NodePipeline.Engine.Node.CodeGeneration;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Xunit;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

public partial class NodeValidatorGeneratorTests
{
    /// <summary>
    /// Expects the same PortConnectionInfo class followed by the GetAllPorts declaration as the
    /// factory tests do, so the validator output must carry that pair too.
    /// </summary>
    [Fact]
    public void GetAllPortsMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
@"
    private sealed class PortConnectionInfo
    {
        public string PropertyName { get; set; }

        public ConnectionPortType PortType { get; set; }

        public Guid PortId { get; set; }
        public string PortValueType { get; set; }
        public bool IsRequired { get; set; }
    }

    public static List<PortConnectionInfo> GetAllPorts(Engine.Model.NodeModel node);");
    }


    /// <summary>
    /// This literal ends with a line break after the semicolon, unlike the GetNodeValidator test
    /// below, which stops at the semicolon.
    /// </summary>
    [Fact]
    public void GetNodeFieldValidatorMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
@"
    public static List<ValidationResult> GetNodeFieldValidator(Engine.Model.NodeModel node, string fieldName);
");
    }

    /// <summary>
    /// ValidateNodePorts returns a list of ValidationResult for a whole node model.
    /// </summary>
    [Fact]
    public void ValidateNodePortsMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
@"
    public static List<ValidationResult> ValidateNodePorts(Engine.Model.NodeModel node);");
    }

    /// <summary>
    /// ValidateInputPort takes the node plus a type and a value, both as strings, and returns a
    /// bool.
    /// </summary>
    [Fact]
    public void ValidateInputPortMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
@"
    public static bool ValidateInputPort(Engine.Model.NodeModel node, string type, string value);");
    }

    /// <summary>
    /// Matches the same GetNodeFieldValidator declaration as the earlier test, without the trailing
    /// line break.
    /// </summary>
    [Fact]
    public void GetNodeValidatorMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
        @"
    public static List<ValidationResult> GetNodeFieldValidator(Engine.Model.NodeModel node, string fieldName);");
    }

    /// <summary>
    /// The required-field helper is declared to return a nullable ValidationResult.
    /// </summary>
    [Fact]
    public void CheckRequiredNodeParameterMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
          @"
    private static ValidationResult? CheckRequiredNodeParameter(string name, object? field, string displayName, string customMessage);");
    }

    /// <summary>
    /// Returns a list for a member name, as opposed to the single nullable result of the
    /// field-level success helper.
    /// </summary>
    [Fact]
    public void SuccessNodeValidationResultMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
          @"
    private static List<ValidationResult> SuccessNodeValidationResult(string memberName);");
    }

    /// <summary>
    /// Builds a result list from an error message and a member name.
    /// </summary>
    [Fact]
    public void GetErrorValidationResultMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
          @"
    private static List<ValidationResult> GetErrorValidationResult(string errorMessage, string memberName);");
    }

    /// <summary>
    /// The field-level success helper returns a single nullable ValidationResult, which
    /// UpdateValidationResult can take directly.
    /// </summary>
    [Fact]
    public void SuccessNodeFieldValidationResultMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
          @"
    private static ValidationResult? SuccessNodeFieldValidationResult(string memberName);");
    }

    /// <summary>
    /// UpdateValidationResult takes the shared result list and a nullable result; the expected
    /// blocks below feed every non-required check through it.
    /// </summary>
    [Fact]
    public void UpdateValidationResultMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
          @"
    private static void UpdateValidationResult(List<ValidationResult> result, ValidationResult? validationResult);");
    }

    /// <summary>
    /// ValidateNode dispatches on the model's runtime type name through a switch expression; the
    /// literal stops at the switch keyword.
    /// </summary>
    [Fact]
    public void ValidateNodeMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
        @"
    public static List<ValidationResult> ValidateNode(Engine.Model.NodeModel node)
    {
        return node.GetType().Name switch");
    }

    /// <summary>
    /// Passes ValidateNodeMethodName and the two stub types to the switch-case assertion helper,
    /// while the output itself is generated for OneParameterNode.
    /// </summary>
    [Fact]
    public void InitializeNodeFieldsMethod_ContainsSwitchCases()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        AssertMethodCallForAllNodesWithSwitchCaseWhereValidFieldValueOfTheNodeIsPassedToTheParameter("ValidateNodeMethodName", typeof(StubbingNodes.Node1Stub), typeof(StubbingNodes.Node2Stub));
    }



    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificValidateNodeMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        // The scope start appends Model to the factory name inside nameof, so
        // CreateThreeParameterNodeModel gives the line if (fieldName ==
        // nameof(CreateThreeParameterNodeModelModel)) at eight-space indentation.
        var startScope = $"        if (fieldName == nameof({factoryMethod}Model))";

        _generatedCode.ShouldWithin(startScope, new ScopeEndLocatorNodeValidator(this))
                      .ShouldContain($@"
            result = ValidateNodeMethod(node);
            return result;")
                      .UnderEachScope();
    }


    /// <summary>
    /// For Parameter2, the required check is added straight to result, then a success entry for the
    /// field, then the max-length check carrying 13 from the attribute. Inside the verbatim literal
    /// each doubled quote is one quote, so the arguments are an empty string, node_Value and
    /// Parameter2 in quotes, a line at column zero holding an empty interpolated verbatim string
    /// with a // T1 or // T2 comment, and another empty string.
    /// </summary>
    [Fact]
    public void SpecificValidateNodeMethod_ShouldContainAppropriateValidatorAtPropertyWithRequiredConstraint()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode));

        _generatedCode.ShouldWithin(@"
    public static List<ValidationResult> ValidateNode(Engine.Model.NodeModel node)", new ScopeEndLocatorNodeValidator(this))
                      .ShouldContain(@"
        // Parameter2
        result.Add(CheckRequiredNodeParameter(
            nameof(((NodeModel<ThreeParameterNode>)node).Instance.Parameter2),
            ((NodeModel<ThreeParameterNode>)node).Instance.Parameter2,
            """",
            ""node_Value"",
            ""Parameter2"",
$@"""",   // T1
            """"
        ));

        UpdateValidationResult(result, SuccessNodeFieldValidationResult(nameof(((NodeModel<ThreeParameterNode>)node).Instance.Parameter2)));

        UpdateValidationResult(result, GetMaxLengthValidationResult(
            nameof(((NodeModel<ThreeParameterNode>)node).Instance.Parameter2),
            ((NodeModel<ThreeParameterNode>)node).Instance.Parameter2,
            13,
            """",
            ""node_Value"",
            ""Parameter2"",
$@"""",   // T2
            """"
        ));")
                      .UnderEachScope();
    }



    /// <summary>
    /// Parameter3 of ThreeParameterNode2 carries only a minimum length of 2, so its block starts
    /// directly with the min-length check, labeled // T1, with no required check or success entry
    /// before it.
    /// </summary>
    [Fact]
    public void SpecificValidateNodeMethod_ShouldContainAppropriateValidatorAtPropertyWithStringLengthConstraint()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode2));

        _generatedCode.ShouldWithin(@"
    public static List<ValidationResult> ValidateNode(Engine.Model.NodeModel node)", new ScopeEndLocatorNodeValidator(this))
                      .ShouldContain(@"
        // Parameter3
        UpdateValidationResult(result, GetMinLengthValidationResult(
            nameof(((NodeModel<ThreeParameterNode2>)node).Instance.Parameter3),
            ((NodeModel<ThreeParameterNode2>)node).Instance.Parameter3,
            2,
            """",
            ""node_Value"",
            ""Parameter3"",
$@"""",   // T1
            """"
        ));")
                      .UnderEachScope();
    }

    /// <summary>
    /// Parameter1's block must start with a required check and a success entry, followed by the
    /// value-between check labeled // T2, whose bounds 2 and 8 come from
    /// HasValueBetweenAttribute(2, 8) on the fixture.
    /// </summary>
    [Fact]
    public void SpecificValidateNodeMethod_ShouldContainAppropriateValidatorAtPropertyWithIntValidationConstraint()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode));

        _generatedCode.ShouldWithin(@"
    public static List<ValidationResult> ValidateNode(Engine.Model.NodeModel node)", new ScopeEndLocatorNodeValidator(this))
                      .ShouldContain(@"
        // Parameter1
        result.Add(CheckRequiredNodeParameter(
            nameof(((NodeModel<ThreeParameterNode>)node).Instance.Parameter1),
            ((NodeModel<ThreeParameterNode>)node).Instance.Parameter1,
            """",
            ""node_Value"",
            ""Parameter1"",
$@"""",   // T1
            """"
        ));

        UpdateValidationResult(result, SuccessNodeFieldValidationResult(nameof(((NodeModel<ThreeParameterNode>)node).Instance.Parameter1)));

        UpdateValidationResult(result, GetValueBetweenValidationResult(
            nameof(((NodeModel<ThreeParameterNode>)node).Instance.Parameter1),
            ((NodeModel<ThreeParameterNode>)node).Instance.Parameter1,
            2,
            8,
            """",
            ""node_Value"",
            ""Parameter1"",
$@"""",   // T2
            """"
        ));")
                      .UnderEachScope();
    }
}
