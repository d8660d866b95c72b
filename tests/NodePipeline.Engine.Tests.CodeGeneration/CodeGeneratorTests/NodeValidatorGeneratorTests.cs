/*
 * Runs NodeValidatorGenerator.Generate over models from TestNodeModelFactory and checks the
 * emitted C# as plain text. Most tests search for one member signature as an exact substring.
 * Where the generator may wrap a long parameter list, they accept either the one-line form or a
 * form broken with Environment.NewLine plus fixed indentation. Later tests cut single methods out
 * of the output with TestHelper.ExtractMethod. They then check the ValidateNode switch and the
 * per-node Validate__X__Node methods for required, string-length and number-range checks. Because
 * matching is exact, any change in spacing, line endings or naming in the generator breaks these
 * tests.
 */
using System;
using NodePipeline.Engine.Analyzers.CodeGeneration;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;
using System.Linq;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using Xunit;
using System.Collections.Generic;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

/// <summary>
/// No fields are shared: each test builds its own model and regenerates the code, so the tests can
/// run in any order.
/// </summary>
public class NodeValidatorGeneratorTests
{
    [Fact]
    public void GetAllPortsMethod_ShouldExistInGeneratedCode()
    {
        // The one-line form and the form wrapped after nodeFactory are both accepted; the wrapped
        // one expects eight spaces of indentation after the break.
        var firstVariation = "private IReadOnlyDictionary<NodePortKey, NodePortInfo> GetAllPorts(string pipelineId, INodeFactory nodeFactory, List<NodeConfig> allNodes)";
        // Environment.NewLine makes the expected break platform-specific, so the generator must
        // emit the same line ending as the machine running the tests.
        var secondVariation = $"private IReadOnlyDictionary<NodePortKey, NodePortInfo> GetAllPorts(string pipelineId, INodeFactory nodeFactory,{Environment.NewLine}        List<NodeConfig> allNodes)";
        // Arrange

        var multipleNodesModel = TestNodeModelFactory.CreateMultipleNodesModel();

        // Act

        var generatedCode =  NodeValidatorGenerator.Generate(multipleNodesModel);

        // Assert

        Assert.True(generatedCode.Contains(firstVariation) || generatedCode.Contains(secondVariation));
    }
    [Fact]
    public void GetNodeFieldValidatorMethod_ShouldExistInGeneratedCode()
    {
        // Only the one-line form is accepted here, so wrapping this signature would fail the test.
        var expectedSignature = "private INodeFieldValidator<T> GetNodeFieldValidator<T>(Type validatorType)";

        var multipleNodesModel = TestNodeModelFactory.CreateMultipleNodesModel();

        var generatedCode =  NodeValidatorGenerator.Generate(multipleNodesModel);

        Assert.Contains(expectedSignature, generatedCode);
    }
    [Fact]
    public void ValidateNodePortsMethod_ShouldExistInGeneratedCode()
    {
        var firstPossibleSignature = "private ValidationResult ValidateNodePorts(string pipelineId, INodeFactory nodeFactory, string nodeType, string nodeId, IReadOnlyDictionary<string, InputSource> nodePortConnections, IReadOnlyDictionary<NodePortKey, NodePortInfo> ports, out Dictionary<string, NodeFieldValidationResult> inputPortValidationResults, CultureInfo cultureInfo)";
        // The wrapped form breaks in two places, after nodeId and after ports, each time followed
        // by eight spaces.
        var secondPossibleSignature = $"private ValidationResult ValidateNodePorts(string pipelineId, INodeFactory nodeFactory, string nodeType, string nodeId,{Environment.NewLine}        IReadOnlyDictionary<string, InputSource> nodePortConnections, IReadOnlyDictionary<NodePortKey, NodePortInfo> ports,{Environment.NewLine}        out Dictionary<string, List<NodeFieldValidationResult>> inputPortValidationResults, CultureInfo cultureInfo)";

        var multipleNodesModel = TestNodeModelFactory.CreateMultipleNodesModel();

        var generatedCode =  NodeValidatorGenerator.Generate(multipleNodesModel);

        Assert.True(generatedCode.Contains(firstPossibleSignature) || generatedCode.Contains(secondPossibleSignature));
    }
    [Fact]
    public void ValidateInputPortMethod_ShouldExistInGeneratedCode()
    {
        var firstPossibleSignature = "private NodeFieldValidationResult ValidateInputPort(string nodeId, NodePortInfo inputPort, InputSource connection, IReadOnlyDictionary<NodePortKey, NodePortInfo> ports, CultureInfo cultureInfo)";
        // Here the wrap falls after the connection parameter.
        var secondPossibleSignature = $"private NodeFieldValidationResult ValidateInputPort(string nodeId, NodePortInfo inputPort, InputSource connection,{Environment.NewLine}        IReadOnlyDictionary<NodePortKey, NodePortInfo> ports, CultureInfo cultureInfo)";

        var multipleNodesModel = TestNodeModelFactory.CreateMultipleNodesModel();

        var generatedCode = NodeValidatorGenerator.Generate(multipleNodesModel);

        Assert.True(generatedCode.Contains(firstPossibleSignature) || generatedCode.Contains(secondPossibleSignature));
    }
    [Fact]
    public void GetNodeValidatorMethod_ShouldExistInGeneratedCode()
    {
        var expectedSignature = "private INodeValidator GetNodeValidator(Type validatorType)";

        var multipleNodesModel = TestNodeModelFactory.CreateMultipleNodesModel();

        var generatedCode =  NodeValidatorGenerator.Generate(multipleNodesModel);

        Assert.Contains(expectedSignature, generatedCode);
    }
    [Fact]
    public void CheckRequiredNodeParameterMethod_ShouldExistInGeneratedCode()
    {
        var expectedSignature = "private NodeFieldValidationResult CheckRequiredNodeParameter<T>(string nodeId, NodeField<T> nodeField, string nodeParameterName, CultureInfo cultureInfo)";

        var multipleNodesModel = TestNodeModelFactory.CreateMultipleNodesModel();

        var generatedCode =  NodeValidatorGenerator.Generate(multipleNodesModel);

        Assert.Contains(expectedSignature, generatedCode);
    }
    [Fact]
    public void SuccessNodeValidationResultMethod_ShouldExistInGeneratedCode()
    {
        // The helper must be emitted as static; an instance method with the same parameters would
        // not match.
        var expectedSignature = "private static NodeValidationResult SuccessNodeValidationResult(bool hasWarnings, Dictionary<string, List<NodeFieldValidationResult>> fieldResults, Dictionary<string, List<NodeFieldValidationResult>> portResults)";

        var multipleNodesModel = TestNodeModelFactory.CreateMultipleNodesModel();

        var generatedCode =  NodeValidatorGenerator.Generate(multipleNodesModel);

        Assert.Contains(expectedSignature, generatedCode);
    }
    [Fact]
    public void GetErrorValidationResultMethod_ShouldExistInGeneratedCode()
    {
        var expectedSignature = "private NodeValidationResult GetErrorValidationResult(ValidationResult validationResult, string nodeId, Dictionary<string, List<NodeFieldValidationResult>> fieldResults, Dictionary<string, List<NodeFieldValidationResult>> portResults, CultureInfo cultureInfo)";

        var multipleNodesModel = TestNodeModelFactory.CreateMultipleNodesModel();

        var generatedCode =  NodeValidatorGenerator.Generate(multipleNodesModel);

        Assert.Contains(expectedSignature, generatedCode);
    }
    [Fact]
    public void SuccessNodeFieldValidationResultMethod_ShouldExistInGeneratedCode()
    {
        // Parameterless and static, so the generated code can call it from any other generated
        // member.
        var expectedSignature = "private static NodeFieldValidationResult SuccessNodeFieldValidationResult()";

        var multipleNodesModel = TestNodeModelFactory.CreateMultipleNodesModel();

        var generatedCode =  NodeValidatorGenerator.Generate(multipleNodesModel);

        Assert.Contains(expectedSignature, generatedCode);
    }
    [Fact]
    public void UpdateValidationResultMethod_ShouldExistInGeneratedCode()
    {
        var firstPossibleSignature = "private static void UpdateValidationResult(ValidationResult validationResult, ref ValidationResult parametersValidationResult)";
        // The wrapped form breaks before the ref parameter.
        var secondPossibleSignature = $"private static void UpdateValidationResult(ValidationResult validationResult,{Environment.NewLine}        ref ValidationResult parametersValidationResult)";

        var multipleNodesModel = TestNodeModelFactory.CreateMultipleNodesModel();

        var generatedCode =  NodeValidatorGenerator.Generate(multipleNodesModel);

        Assert.True(generatedCode.Contains(firstPossibleSignature) || generatedCode.Contains(secondPossibleSignature));
    }
    [Fact]
    public void ValidateNodeMethod_ShouldExistInGeneratedCode()
    {
        var firstPossibleSignature = "public NodeValidationResult ValidateNode(string pipelineId, INodeFactory nodeFactory, NodeConfig nodeConfig, List<NodeConfig> allNodes, Dictionary<string, object?> parameters, CultureInfo cultureInfo)";
        // Unlike the other wrapped forms, this one has no indentation before List after the break.
        var secondPossibleSignature = $"public NodeValidationResult ValidateNode(string pipelineId, INodeFactory nodeFactory, NodeConfig nodeConfig,{Environment.NewLine}List<NodeConfig> allNodes, Dictionary<string, object?> parameters, CultureInfo cultureInfo)";

        var multipleNodesModel = TestNodeModelFactory.CreateMultipleNodesModel();

        var generatedCode =  NodeValidatorGenerator.Generate(multipleNodesModel);

        Assert.True(generatedCode.Contains(firstPossibleSignature) || generatedCode.Contains(secondPossibleSignature));
    }

    [Fact]
    public void InitializeNodeFieldsMethod_ContainsSwitchCases()
    {
        // Arrange
        var nodesModel = TestNodeModelFactory.CreateMultipleNodesModel();
        // Counts how often each descriptor appears among the model's nodes, keyed by
        // NodeDescriptor equality; the final assertion requires every count to stay at 1, so no
        // node may be listed twice.
        var distinctMethodCallReferences = new Dictionary<NodeDescriptor, int>();
        var methodName = "ValidateNode";

        // Act
        var generatedCode = NodeValidatorGenerator.Generate(nodesModel);
        // Later checks search only this method's text, so a matching string elsewhere in the
        // output cannot satisfy them.
        var validateNodeMethod = TestHelper.ExtractMethod(generatedCode, methodName);

        // Assert
        var variation1 = "var node = nodeFactory.CreateNode(pipelineId, nodeConfig);" + Environment.NewLine +
"        nodeFactory.SetNodeParametersValues(pipelineId, node, nodeConfig.Id, parameters);" + Environment.NewLine +
"        var nodeConnections = allNodes.SelectMany(q => q.Inputs" + Environment.NewLine +
"                .Select(x => new KeyValuePair<string, InputSource>(GetNodeInputKey(q.Id, x.Key), x.Value))" + Environment.NewLine +
"            ).ToDictionary(q => q.Key, q => q.Value);" + Environment.NewLine +
"        var ports = GetAllPorts(pipelineId, nodeFactory, allNodes);";

        // The generator may emit the SelectMany and ToDictionary chain on one line or on three. Node
        // creation and parameter setting must come before GetAllPorts in both forms.
        var variation2 = "var node = nodeFactory.CreateNode(pipelineId, nodeConfig);" + Environment.NewLine +
"        nodeFactory.SetNodeParametersValues(pipelineId, node, nodeConfig.Id, parameters);" + Environment.NewLine +
"        var nodeConnections = allNodes.SelectMany(q => q.Inputs).ToDictionary(q => q.Key, q => q.Value);" + Environment.NewLine +
"        var ports = GetAllPorts(pipelineId, nodeFactory, allNodes);";

        // Either variation pins the order: the node is created and its parameters set before
        // connections and ports are gathered.
        Assert.True(validateNodeMethod.Contains(variation1) || validateNodeMethod.Contains(variation2));

        foreach (var node in nodesModel.Nodes)
        {
            // Each case is expected to use a pattern variable starting with t; any suffix after it
            // is read from the output below.
            var caseMarker = "case " + node.TypeNameFull + " t";
            // Takes the text from the marker up to the next colon. For example, "case Mocks.A t2:"
            // gives "case Mocks.A t2", so the suffix is "2". If the marker is missing, IndexOf
            // returns -1, which the range rejects with an exception, and the test fails there.
            var caseTail = validateNodeMethod[validateNodeMethod.IndexOf(caseMarker, StringComparison.Ordinal)..].Split(':')[0];
            var tTailVariable = caseTail[caseMarker.Length..];
            // Pulls out the statements of that case label, which the assertions below inspect.
            var block = TestHelper.ExtractSwitchCase(validateNodeMethod, caseMarker);

            Assert.False(string.IsNullOrEmpty(block), $"Case block for node {node.Name} not found.");
            // Each case must hand its pattern variable, with the same suffix, to that node type's
            // own Validate__Sanitized__Node method.
            Assert.Contains($"return Validate__{node.TypeNameShortSanitized}__Node(pipelineId, nodeFactory, t{tTailVariable}, nodeConfig.Id, nodeConnections, ports, cultureInfo);", block);

            // The first sighting stores 1; any repeat raises the count above 1 and fails the final
            // assertion.
            if (!distinctMethodCallReferences.TryGetValue(node, out var references))
                distinctMethodCallReferences.Add(node, 1);
            else distinctMethodCallReferences[node] = references + 1;

        }
        // default throw case validation:
        Assert.Contains("default:" + Environment.NewLine + "                throw new UnknownNodeTypeException(nodeConfig.Type, nodeConfig.Id);", validateNodeMethod);

        // distinct references validation:
        Assert.DoesNotContain(distinctMethodCallReferences.Values, q => q > 1);
    }

    // Specific method tests:
    // Data:

    [Theory]
    [InlineData(typeof(ThreeParameterNode), nameof(TestNodeModelFactory.CreateThreeParameterNodeModel))]
    [InlineData(typeof(ThreePortNode), nameof(TestNodeModelFactory.CreateThreePortNodeModel))]
    [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
    public void SpecificValidateNodeMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        // The descriptor supplies the sanitized short name and the full type name used in both
        // expected forms.
        var nodeDescriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);
        // In this test the first form is the wrapped one: it breaks after the node parameter,
        // before nodeId.
        var firstPossibleSignature = $"private NodeValidationResult Validate__{nodeDescriptor.TypeNameShortSanitized}__Node(string pipelineId, INodeFactory nodeFactory, {nodeDescriptor.TypeNameFull} node," +
                                               Environment.NewLine + "        string nodeId, IReadOnlyDictionary<string, InputSource> nodePortConnections, IReadOnlyDictionary<NodePortKey, NodePortInfo> ports, CultureInfo cultureInfo)";

        var secondPossibleSignature = $"private NodeValidationResult Validate__{nodeDescriptor.TypeNameShortSanitized}__Node(string pipelineId, INodeFactory nodeFactory, {nodeDescriptor.TypeNameFull} node, string nodeId, IReadOnlyDictionary<string, InputSource> nodePortConnections, IReadOnlyDictionary<NodePortKey, NodePortInfo> ports, CultureInfo cultureInfo)";

        // nameof in the InlineData rows means a renamed factory method fails to compile instead of
        // failing at lookup time.
        var nodeModel = TestHelper.GetNodeModel(factoryMethod);

        var generatedCode = NodeValidatorGenerator.Generate(nodeModel);

        Assert.True(generatedCode.Contains(firstPossibleSignature) || generatedCode.Contains(secondPossibleSignature));
    }

    [Fact]
    public void SpecificValidateNodeMethod_ShouldContainAppropriateValidatorAtPropertyWithRequiredConstraint()
    {
        // Arrange
        var nodeDescriptor = ThreeParameterNode.GetDescriptor();
        // Per-node methods are named Validate__ plus the sanitized short type name plus __Node.
        var methodName = $"Validate__{nodeDescriptor.TypeNameShortSanitized}__Node";
        // In ThreeParameterNode only Parameter2 is declared required. Every other parameter must
        // produce no required-check call.
        HashSet<string> hasRequiredConstraint = ["Parameter2"];

        var model = TestNodeModelFactory.CreateThreeParameterNodeModel();
        var generated = NodeValidatorGenerator.Generate(model);

        // An empty result means the method was not generated, which the next assertion reports.
        var method = TestHelper.ExtractMethod(generated, methodName);

        // Assert
        Assert.False(string.IsNullOrEmpty(method), $"Method {methodName} not found in generated code.");

        // Only parameters are checked. Ports are checked by ValidateNodePorts, so they never get
        // a required check here.
        foreach (var property in nodeDescriptor.Fields.Where(q=>q.Direction == FieldDirection.Parameter))
        {
            // The call has no type argument and relies on T being inferred from the NodeField<T>
            // property.
            var checkForNullCall = $"CheckRequiredNodeParameter(nodeId, node.{property.PropertyName}, \"{property.FieldName}\", cultureInfo);";

            // A parameter without the required constraint must get no such call anywhere in the
            // method.
            if (!hasRequiredConstraint.Contains(property.FieldName))
            {
                Assert.DoesNotContain(checkForNullCall, method);
            }
            else
            {
                // Finds the last "var" before the call, which is the declaration that receives its
                // result. For example, in "var r3 = CheckRequiredNodeParameter(...)", indexEnd
                // points at that "var". If the call is absent, IndexOf returns -1 and Substring
                // throws, which also fails the test.
                var indexEnd = method.Substring(0, method.IndexOf(checkForNullCall, StringComparison.Ordinal))
                    .LastIndexOf("var", StringComparison.Ordinal);

                // Skips the five characters of "var r" and reads up to the "=": in the example, "3
                // " trims to 3. A name that does not have digits after r makes int.Parse throw.
                var variableIndex = int.Parse(method.Substring(indexEnd + "var r".Length,
                    method.IndexOf("=", indexEnd, StringComparison.Ordinal) -
                    (indexEnd + "var r".Length)).Trim());

                // Rebuilding the whole statement confirms that the call result is assigned to that
                // numbered variable, not merely mentioned nearby.
                var expectedStatement = $"var r{variableIndex} = CheckRequiredNodeParameter(nodeId, node.{property.PropertyName}, \"{property.FieldName}\", cultureInfo);";

                // Result variable numbering is expected to start above zero, so a variable named
                // r0 would fail.
                Assert.True(variableIndex > 0);
                Assert.Contains(expectedStatement, method);
            }
        }
    }

    [Fact]
    public void SpecificValidateNodeMethod_ShouldContainAppropriateValidatorAtPropertyWithStringLengthConstraint()
    {
        // Arrange
        string GetMethodName(NodeDescriptor node) => $"Validate__{node.TypeNameShortSanitized}__Node";

        // Expected text is built from each descriptor's own minimum and maximum lengths, formatted
        // by TestHelper.NumberToString. The leading "= " matches the right side of an assignment
        // whatever the variable is called.
        string GetValidatorCall(NodeFieldDescriptor property) => $"= new StringLengthValidator(PipelineLocalizationProvider, {TestHelper.NumberToString(property.Metadata.StringMinLength)}, {TestHelper.NumberToString(property.Metadata.StringMaxLength)}).Validate(node.{property.PropertyName});";

        // Three node types are covered so that each generated method is checked against its own
        // property's bounds.
        var nodeDescriptor2 = ThreeParameterNode2.GetDescriptor();
        var nodeDescriptor3 = ThreeParameterNode3.GetDescriptor();
        var nodeDescriptor = ThreeParameterNode.GetDescriptor();
        
        // One model holds all three nodes, so the test also shows each constraint ends up in the
        // right node's method and not in another's.
        var model = TestNodeModelFactory.CreateMultipleNodesWithStringParameterLengthConstraints();
        var generated = NodeValidatorGenerator.Generate(model);

        // Each extracted method is paired with the property of the same node that carries the
        // length constraint.
        var method2 = TestHelper.ExtractMethod(generated, GetMethodName(nodeDescriptor2));
        var property2 = nodeDescriptor2.Fields.First(q => q.PropertyName == "Parameter3");

        var method = TestHelper.ExtractMethod(generated, GetMethodName(nodeDescriptor));
        var property = nodeDescriptor.Fields.First(q => q.PropertyName == "Parameter2");

        var method3 = TestHelper.ExtractMethod(generated, GetMethodName(nodeDescriptor3));
        var property3 = nodeDescriptor3.Fields.First(q => q.PropertyName == "Parameter3");

        var propertyLengthValidatorCall2 = GetValidatorCall(property2);
        var propertyLengthValidatorCall1 = GetValidatorCall(property);
        var propertyLengthValidatorCall3 = GetValidatorCall(property3);

        // Assert
        Assert.Contains(propertyLengthValidatorCall2, method2);
        Assert.Contains(propertyLengthValidatorCall1, method);
        Assert.Contains(propertyLengthValidatorCall3, method3);
    }

    [Fact]
    public void SpecificValidateNodeMethod_ShouldContainAppropriateValidatorAtPropertyWithIntValidationConstraint()
    {
        // Arrange
        string GetMethodName(NodeDescriptor node) => $"Validate__{node.TypeNameShortSanitized}__Node";

        // The generic argument is the property's value type, so the emitted validator must match
        // the parameter's numeric type.
        string GetValidatorCall(NodeFieldDescriptor property) => $"= new NumberRangeValidator<{property.ValueType}>(PipelineLocalizationProvider, {TestHelper.NumberToString(property.Metadata.NumberMinBound)}, {TestHelper.NumberToString(property.Metadata.NumberMaxBound)}).Validate(node.{property.PropertyName});";

        var nodeDescriptor = ThreeParameterNode.GetDescriptor();
        var nodeDescriptor2 = ThreeParameterNode2.GetDescriptor();
        
        // The same model also supplies the number-range constraints checked here.
        var model = TestNodeModelFactory.CreateMultipleNodesWithStringParameterLengthConstraints();
        var generated = NodeValidatorGenerator.Generate(model);

        var method2 = TestHelper.ExtractMethod(generated, GetMethodName(nodeDescriptor2));
        var property2 = nodeDescriptor2.Fields.First(q => q.PropertyName == "Parameter1");

        // This lookup also uses ThreeParameterNode2, so method and method2 hold the same extracted
        // text, and Parameter1 and Parameter2 are both checked inside it.
        var method = TestHelper.ExtractMethod(generated, GetMethodName(nodeDescriptor2));
        var property = nodeDescriptor2.Fields.First(q => q.PropertyName == "Parameter2");

        // ThreeParameterNode's Parameter1 is checked in that node's own method.
        var method3 = TestHelper.ExtractMethod(generated, GetMethodName(nodeDescriptor));
        var property3 = nodeDescriptor.Fields.First(q => q.PropertyName == "Parameter1");

        var numberRangeValidatorCall2 = GetValidatorCall(property2);
        var numberRangeValidatorCall1 = GetValidatorCall(property);
        var numberRangeValidatorCall3 = GetValidatorCall(property3);

        // Assert
        Assert.Contains(numberRangeValidatorCall2, method2);
        Assert.Contains(numberRangeValidatorCall1, method);
        // Each assertion needs the exact bounds from the descriptor, so a validator with the right
        // type but wrong limits still fails.
        Assert.Contains(numberRangeValidatorCall3, method3);
    }
}
