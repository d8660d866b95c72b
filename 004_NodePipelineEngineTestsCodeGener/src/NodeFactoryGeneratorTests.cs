/*
 * Checks the text of the node factory source that the code generator emits for fixture node types.
 * Each test first calls the Given step with one or more node types and only then reads
 * _generatedCode, so that call must come first. An assertion either looks for a literal fragment
 * anywhere in the output, or uses ShouldWithin with a scope-end locator built from this instance
 * to look inside each scope that opens with a given signature, ending the chain with
 * UnderEachScope. Some tests instead pass a method name and stub node types to shared assertion
 * helpers.
 */
using NFluent;
using NodePipeline.Abstractions;
using NodePipeline.Engine.CodeGeneration;
using NodePipeline.Engine.CodeGeneration.Utilities;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using Xunit;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

// These tests are related to code generation for actual node model
public partial class NodeFactoryGeneratorTests
{
    /// <summary>
    /// Only the factory signature is matched; its name is Create, then the node's simple type name,
    /// then Model, so OneParameterNode gives CreateOneParameterNodeModel.
    /// </summary>
    [Fact]
    public void CreateNodeMethod_ContainsAllNodeCases()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain("public static Engine.Model.NodeModel CreateOneParameterNodeModel(Engine.Model.NodePosition nodePosition)");
    }

    /// <summary>
    /// The PortConnectionInfo class must be followed directly by the GetAllPorts declaration.
    /// Because the literal holds both, it also fixes their order, the blank line between them and
    /// the closing semicolon.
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
    /// The full body is fixed here: GetNodeInputPorts calls GetAllPorts and collects the
    /// PropertyName of each port whose PortType is Input, keeping GetAllPorts order. A node with no
    /// input ports therefore yields an empty list.
    /// </summary>
    [Fact]
    public void GetNodeInputPortsMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(@"
    public static List<string> GetNodeInputPorts(Engine.Model.NodeModel node)
    {
        var result = new List<string>();

        var ports = GetAllPorts(node);
        foreach (var port in ports)
        {
            if (port.PortType == ConnectionPortType.Input)
                result.Add(port.PropertyName);
        }

        return result;
    }");
    }

    /// <summary>
    /// ConnectPorts&lt;TPort&gt; pairs an input property and port with an output property and port.
    /// The struct, IConvertible constraint on its own line and the trailing space after the type
    /// name are both part of the expected text, so whitespace changes in the generator break this
    /// match.
    /// </summary>
    [Fact]
    public void ConnectPortsStruct_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
@"
    public struct ConnectPorts<TPort> 
        where TPort : struct, IConvertible
    {
        public string InputPropertyName { get; set; }
        public TPort FromPort { get; set; }

        public string OutputPropertyName { get; set; }
        public TPort ToPort { get; set; }
    }");
    }

    /// <summary>
    /// The single-port counterpart of ConnectPorts: a sealed class holding one property name and
    /// one port, with the same TPort constraint and the same trailing space.
    /// </summary>
    [Fact]
    public void ConnectPortsClass_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
@"
    public sealed class ConnectPort<TPort> 
        where TPort : struct, IConvertible
    {
        public string PropertyName { get; set; }
        public TPort FromPort { get; set; }
    }");
    }

    /// <summary>
    /// Only the TryConnectPorts declaration is matched: its where clause sits on the following line
    /// and the statement ends in a semicolon.
    /// </summary>
    [Fact]
    public void TryConnectPorts_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
@"
    public static bool TryConnectPorts<TPort>(Engine.Model.NodeModel node, ConnectPorts<TPort> ports) 
        where TPort : struct, IConvertible;");
    }

    /// <summary>
    /// Matches the GetDefaultValue&lt;T&gt; declaration on its own, at four-space indentation after
    /// a line break.
    /// </summary>
    [Fact]
    public void GetDefaultValue_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
@"
    public static T GetDefaultValue<T>();");
    }

    /// <summary>
    /// This expects the PortConnectionInfo class text, the same declaration the GetAllPorts test
    /// checks ahead of GetAllPorts.
    /// </summary>
    [Fact]
    public void PortConnectionInfo_ShouldBeDeclaredInGeneratedCode()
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
    }");
    }

    /// <summary>
    /// InitializeNodeFields receives the model and a list of field values and switches on
    /// node.GetType().Name, so it dispatches on the simple name of the runtime model type. The
    /// literal stops at the opening brace of the switch.
    /// </summary>
    [Fact]
    public void InitializeNodeFieldsMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
@"
    private static void InitializeNodeFields(Engine.Model.NodeModel node, List<string> fieldValues)
    {
        switch (node.GetType().Name)
        {");
    }

    /// <summary>
    /// The output is generated for OneParameterNode, while the key InitializeNodeFieldsMethodName
    /// and the two stub node types are handed to the shared switch-case assertion helper.
    /// </summary>
    [Fact]
    public void InitializeNodeFieldsMethod_ContainsSwitchCases()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        AssertMethodCallForAllNodesWithSwitchCaseWhereValidFieldValueOfTheNodeIsPassedToTheParameter("InitializeNodeFieldsMethodName", typeof(StubbingNodes.Node1Stub), typeof(StubbingNodes.Node2Stub));
    }

    /// <summary>
    /// For each node type, every scope found from that node's factory signature must contain the
    /// call InitializeNodeFields(model, fields). The factory name from the inline data is
    /// substituted into the signature that opens the scope.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificInitializeNodeFieldsMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        _generatedCode.ShouldWithin(@$"
    public static Engine.Model.NodeModel {factoryMethod}(Engine.Model.NodePosition nodePosition)", new ScopeEndLocatorNodeModelFactory(this))
                      .ShouldContain($@"
        InitializeNodeFields(model, fields);")
                      .UnderEachScope();
    }

    /// <summary>
    /// Checks the other half of the same factory scopes: the list of field names that
    /// InitializeNodeFields later receives.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificInitializeNodeFieldsMethod_InitializesAllFields(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        // In this interpolated verbatim literal, {{ and }} stand for single braces, so the
        // expected line is var fields = new List<string> { nameof(model.Instance.Value) };, and it
        // is the same for all three node types.
        _generatedCode.ShouldWithin(@$"
    public static Engine.Model.NodeModel {factoryMethod}(Engine.Model.NodePosition nodePosition)", new ScopeEndLocatorNodeModelFactory(this))
                      .ShouldContain($@"
        var fields = new List<string> {{ nameof(model.Instance.Value) }};")
                           .UnderEachScope();
    }

    /// <summary>
    /// Matches only the public GetParameterCode signature, which returns a ParameterCode array for
    /// any node model.
    /// </summary>
    [Fact]
    public void GetParameterCodesMethod_ContainsAllNodeCases()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain("public static ParameterCode[] GetParameterCode(Engine.Model.NodeModel node)");
    }

    /// <summary>
    /// Fixes the whole dispatcher for NodeModelWithAllParameterTypes. Its one arm compares the
    /// runtime type name with nameof of the node type, which evaluates to the simple name, casts to
    /// NodeModel&lt;T&gt; to reach Instance, and calls the per-node GetParameterCodeOf method. Any
    /// other name reaches the default arm and throws InvalidOperationException. Because the literal
    /// is verbatim, each doubled quote stands for one quote, so the generated message is an
    /// interpolated string that puts the type name in single quotes.
    /// </summary>
    [Fact]
    public void Generate_GetParameterCodesMethod_ContainsAllNodeCasesWithCorrectReturnMethods()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(NodeModelWithAllParameterTypes));

        _generatedCode.ShouldContain(@"
    public static ParameterCode[] GetParameterCode(Engine.Model.NodeModel node)
    {
        return node.GetType().Name switch
        {
            nameof(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.NodeModelWithAllParameterTypes) => GetParameterCodeOfNodeModelWithAllParameterTypes(((Engine.Model.NodeModel<NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.NodeModelWithAllParameterTypes>)node).Instance),
            _ => throw new InvalidOperationException($""'{node.GetType().Name}' does not exist"")
        };
    }");
    }

    /// <summary>
    /// The per-node method name is GetParameterCodeOf followed by the simple type name, and its
    /// parameter is the node typed with its full namespace. Both come from mockNodeType.Name, so
    /// SimpleNamedNode is expected under its class name, not under its NodeName attribute value.
    /// </summary>
    [Theory]
    [InlineData(typeof(OneParameterNode), "CreateMultipleNodesModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificGetParameterCodesMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        _generatedCode.ShouldContain(@$"
    private static ParameterCode[] GetParameterCodeOf{mockNodeType.Name}(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.{mockNodeType.Name} node)");
    }

    /// <summary>
    /// Only ShouldWithin is called here, with no ShouldContain or UnderEachScope after it, so the
    /// check rests on whatever ShouldWithin itself verifies about locating the scope that opens
    /// with this signature.
    /// </summary>
    [Fact]
    public void SpecificGetParameterCodesMethod_HasCorrectName()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode));

        _generatedCode.ShouldWithin(@"
    private static ParameterCode[] GetParameterCodeOfThreeParameterNode(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.ThreeParameterNode node)", new ScopeEndLocatorNodeParameterCodesConstructor(this));
    }

    /// <summary>
    /// The three ParameterCode entries must appear in declaration order. Each passes the property
    /// name, Value, Direction, Name, Description and the expression wrapped by EnableAppendString,
    /// and the last entry has no comma before the array closes.
    /// </summary>
    [Fact]
    public void SpecificGetParameterCodesMethod_ContainsAllParameters()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode));

        _generatedCode.ShouldWithin(@"
    private static ParameterCode[] GetParameterCodeOfThreeParameterNode(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.ThreeParameterNode node)", new ScopeEndLocatorNodeParameterCodesConstructor(this))
                         .ShouldContain(@"
            new ParameterCode(nameof(node.Parameter1), node.Parameter1.Value, node.Parameter1.Direction, node.Parameter1.Name, node.Parameter1.Description, EnableAppendString(node.Parameter1.GetExpression())),
            new ParameterCode(nameof(node.Parameter2), node.Parameter2.Value, node.Parameter2.Direction, node.Parameter2.Name, node.Parameter2.Description, EnableAppendString(node.Parameter2.GetExpression())),
            new ParameterCode(nameof(node.Parameter3), node.Parameter3.Value, node.Parameter3.Direction, node.Parameter3.Name, node.Parameter3.Description, EnableAppendString(node.Parameter3.GetExpression()))
        };")
                             .UnderEachScope();
    }

    /// <summary>
    /// Same expected entries as the previous test. The first argument always comes from
    /// nameof(node.ParameterN), so the explicit name in Parameter3's field attribute does not
    /// change it; node.Parameter3.Name is passed as a separate argument.
    /// </summary>
    [Fact]
    public void SpecificGetParameterCodesMethod_ContainsAllParameterNamesWithAttributeSupport()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode));

        _generatedCode.ShouldWithin(@"
    private static ParameterCode[] GetParameterCodeOfThreeParameterNode(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.ThreeParameterNode node)", new ScopeEndLocatorNodeParameterCodesConstructor(this))
                         .ShouldContain(@"
            new ParameterCode(nameof(node.Parameter1), node.Parameter1.Value, node.Parameter1.Direction, node.Parameter1.Name, node.Parameter1.Description, EnableAppendString(node.Parameter1.GetExpression())),
            new ParameterCode(nameof(node.Parameter2), node.Parameter2.Value, node.Parameter2.Direction, node.Parameter2.Name, node.Parameter2.Description, EnableAppendString(node.Parameter2.GetExpression())),
            new ParameterCode(nameof(node.Parameter3), node.Parameter3.Value, node.Parameter3.Direction, node.Parameter3.Name, node.Parameter3.Description, EnableAppendString(node.Parameter3.GetExpression()))
        };")
                         .UnderEachScope();
    }

    /// <summary>
    /// Matches only the public GetNodePorts signature, which returns a NodePortInfo.
    /// </summary>
    [Fact]
    public void GetNodePortsMethod_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain("public static NodePortInfo GetNodePorts(Engine.Model.NodeModel node)");
    }

    /// <summary>
    /// With a single node type in the output, the switch is expected to hold exactly two arms: one
    /// that casts to NodeModel&lt;OneParameterNode&gt; and calls GetNodePortsOfOneParameterNode,
    /// and the default arm that throws InvalidOperationException.
    /// </summary>
    [Fact]
    public void GetNodePortsMethod_ContainsAllNodeCases()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(
@"
    public static NodePortInfo GetNodePorts(Engine.Model.NodeModel node)
    {
        return node.GetType().Name switch
        {
            nameof(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.OneParameterNode) => GetNodePortsOfOneParameterNode(((Engine.Model.NodeModel<NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.OneParameterNode>)node).Instance),
            _ => throw new InvalidOperationException($""'{node.GetType().Name}' does not exist"")
        };
    }");
    }

    /// <summary>
    /// The per-node port method is named GetNodePortsOf followed by the simple type name, and its
    /// parameter is the namespace-qualified node type, as for the parameter-code methods.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificGetNodePortsMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        _generatedCode.ShouldContain(@$"
    private static NodePortInfo GetNodePortsOf{mockNodeType.Name}(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.{mockNodeType.Name} node)");
    }

    /// <summary>
    /// The expected NodePortInfo sets Input from the node's single Parameter field, passing three
    /// booleans and nameof(Int32), which evaluates to the text Int32 in the generated code.
    /// </summary>
    [Fact]
    public void SpecificGetNodePortsMethod_ContainsAllNodeCases()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldWithin(@"
    private static NodePortInfo GetNodePortsOfOneParameterNode(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.OneParameterNode node)", new ScopeEndLocatorConstructorOfNodePortsInfo(this))
                         .ShouldContain(@"
            new NodePortInfo {
                Input = new NodePortInfo.Port(nameof(node.Parameter), true, false, false, nameof(Int32))
            };")
                         .UnderEachScope();
    }

    /// <summary>
    /// Expects the same block, inside the same scope, as the test above.
    /// </summary>
    [Fact]
    public void SpecificGetNodePortsMethod_ContainsCorrectInputProperty()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldWithin(@"
    private static NodePortInfo GetNodePortsOfOneParameterNode(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.OneParameterNode node)", new ScopeEndLocatorConstructorOfNodePortsInfo(this))
                         .ShouldContain(@"
            new NodePortInfo {
                Input = new NodePortInfo.Port(nameof(node.Parameter), true, false, false, nameof(Int32))
            };")
                         .UnderEachScope();
    }

    /// <summary>
    /// Generates code for five port fixture types at once, then searches the whole output rather
    /// than one scope for a block whose Input port is built from node.Parameter with nameof(Int32).
    /// </summary>
    [Fact]
    public void SpecificGetNodePortsMethod_ContainsCorrectPortValueType()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(new[] { typeof(OneInputAndOneOutputPortWithDifferentValueTypesNode), typeof(OneInputAndOneOutputPortWithSameValueTypesNode), typeof(ThreePortNode2), typeof(ThreePortNode), typeof(ThreePortNodeWithReferenceAndStructInputs) });

        _generatedCode.ShouldContain(@"
            new NodePortInfo {
                Input = new NodePortInfo.Port(nameof(node.Parameter), true, false, false, nameof(Int32))
            };");
    }

    /// <summary>
    /// Both three-port nodes are generated together, and each theory case locates its own node's
    /// port method. Both must describe Parameter1 as Input with Int32, and Parameter2 and
    /// Parameter3 as Output1 and Output2 with Int32 and String.
    /// </summary>
    [Theory]
    [InlineData("CreateThreePortNodeModel")]
    [InlineData("CreateThreePortNode2Model")]
    public void SpecificGetNodePortsMethod_ContainsCorrectRequiredProperty(string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreePortNode), typeof(ThreePortNode2));

        // Each case expects the fully qualified node type that its factory name stands for.
        _generatedCode.ShouldWithin(@$"
    private static NodePortInfo GetNodePortsOf{factoryMethod.Replace("Create", "").Replace("Model", "")}(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.{factoryMethod.Replace("Create", "").Replace("Model", "")} node)", new ScopeEndLocatorConstructorOfNodePortsInfo(this))
                         .ShouldContain(@"
            new NodePortInfo
            {
                Input = new NodePortInfo.Port(nameof(node.Parameter1), true, false, false, nameof(Int32)),
                Output1 = new NodePortInfo.Port(nameof(node.Parameter2), false, false, false, nameof(Int32)),
                Output2 = new NodePortInfo.Port(nameof(node.Parameter3), false, false, false, nameof(String))
            };")
                         .UnderEachScope();
    }

    /// <summary>
    /// Expects the same port block as the previous theory, located the same way for each three-port
    /// node.
    /// </summary>
    [Theory]
    [InlineData("CreateThreePortNodeModel")]
    [InlineData("CreateThreePortNode2Model")]
    public void SpecificGetNodePortsMethod_ContainsCorrectDisallowNullableInputProperty(string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreePortNode), typeof(ThreePortNode2));

        // Each pair of Replace calls strips the factory prefix and suffix, so
        // CreateThreePortNode2Model becomes ThreePortNode2 and the scope opens at
        // GetNodePortsOfThreePortNode2 taking a MockNodes.ThreePortNode2. Replace removes every
        // occurrence, so a node name that itself contained Create or Model would be shortened as
        // well.
        _generatedCode.ShouldWithin(@$"
    private static NodePortInfo GetNodePortsOf{factoryMethod.Replace("Create", "").Replace("Model", "")}(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.{factoryMethod.Replace("Create", "").Replace("Model", "")} node)", new ScopeEndLocatorConstructorOfNodePortsInfo(this))
                         .ShouldContain(@"
            new NodePortInfo
            {
                Input = new NodePortInfo.Port(nameof(node.Parameter1), true, false, false, nameof(Int32)),
                Output1 = new NodePortInfo.Port(nameof(node.Parameter2), false, false, false, nameof(Int32)),
                Output2 = new NodePortInfo.Port(nameof(node.Parameter3), false, false, false, nameof(String))
            };")
                         .UnderEachScope();
    }

    /// <summary>
    /// ReadParameterValue looks up a getter in ParameterPropertyGetters under the model's runtime
    /// type name followed directly by the parameter name, then calls that getter with the node. For
    /// a type name ThreeParameterNode and a parameter Parameter1, the key is
    /// ThreeParameterNodeParameter1. The literal is verbatim but not interpolated, so its braces
    /// stay as written and each doubled quote stands for one.
    /// </summary>
    [Fact]
    public void ReadParameterValue_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(@"
    public static object ReadParameterValue(Engine.Model.NodeModel node, string parameterName)
    {
        var nodeType = node.GetType().Name;
        var propertyGetter = ParameterPropertyGetters[$""{nodeType}{parameterName}""];
        return propertyGetter(node);
    }");
    }

    /// <summary>
    /// Passes ReadParameterValue and the two stub types to the dictionary-dispatch assertion
    /// helper, which is also used for SetNodeParametersValues, GetParameterDefaultValue and
    /// ConnectPorts.
    /// </summary>
    [Fact]
    public void ReadParameterValue_ContainsAllNodeCases()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        AssertMethodCallForAllNodesWithSwitchCaseWhereResultOfPropertyGetterByPassingTheNodeThatExistInDictionaryAndEqualsToParameterName(
            "ReadParameterValue",
            typeof(StubbingNodes.Node1Stub),
            typeof(StubbingNodes.Node2Stub));
    }

    /// <summary>
    /// The scope opens at the ReadParameterValue signature and is closed by the factory locator.
    /// Because lookup goes through the getter dictionary, the three-line body is the same for every
    /// node type, and the test checks that it is present under each scope.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificReadParameterValueMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        _generatedCode.ShouldWithin(@$"
    public static object ReadParameterValue(Engine.Model.NodeModel node, string parameterName)", new ScopeEndLocatorNodeModelFactory(this))
                      .ShouldContain(@"
        var nodeType = node.GetType().Name;
        var propertyGetter = ParameterPropertyGetters[$""{nodeType}{parameterName}""];
        return propertyGetter(node);")
                      .UnderEachScope();
    }

    /// <summary>
    /// Same scope and body as the previous theory, fixed to ThreeParameterNode. No parameter names
    /// appear in the expected body, because the per-parameter behavior is reached only through
    /// dictionary keys.
    /// </summary>
    [Fact]
    public void SpecificReadParameterValueMethod_ContainsAllParameters()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode));

        _generatedCode.ShouldWithin(@"
    public static object ReadParameterValue(Engine.Model.NodeModel node, string parameterName)", new ScopeEndLocatorNodeModelFactory(this))
                         .ShouldContain(@"
        var nodeType = node.GetType().Name;
        var propertyGetter = ParameterPropertyGetters[$""{nodeType}{parameterName}""];
        return propertyGetter(node);")
                         .UnderEachScope();
    }

    /// <summary>
    /// The same body is expected once more; the choice of a type-specific getter happens through
    /// the dictionary entry, not in this method's text.
    /// </summary>
    [Fact]
    public void SpecificReadParameterValueMethod_ReturnsCallsMethodWithAppropriateType()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode));

        _generatedCode.ShouldWithin(@"
    public static object ReadParameterValue(Engine.Model.NodeModel node, string parameterName)", new ScopeEndLocatorNodeModelFactory(this))
                         .ShouldContain(@"
        var nodeType = node.GetType().Name;
        var propertyGetter = ParameterPropertyGetters[$""{nodeType}{parameterName}""];
        return propertyGetter(node);")
                         .UnderEachScope();
    }

    /// <summary>
    /// Declares GetNodeOutputs as returning a nullable object array.
    /// </summary>
    [Fact]
    public void GetNodeOutputs_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        // The expected text runs into the switch on the node type name that dispatches to each
        // node's outputs.
        _generatedCode.ShouldContain(@"
    public static object[]? GetNodeOutputs(Engine.Model.NodeModel node)
    {
        return node.GetType().Name switch
        {");
    }

    /// <summary>
    /// Within GetNodeOutputs, there must be an arm that matches nameof of OneParameterNode's full
    /// name and calls GetNodeOutputsOfOneParameterNode on the cast instance. The nameof part is
    /// built from typeof(OneParameterNode).FullName while the cast part is written out, so moving
    /// the fixture to another namespace changes only the first half of the expected text.
    /// </summary>
    [Fact]
    public void GetNodeOutputs_ContainsAllNodeCases()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldWithin(@"
    public static object[]? GetNodeOutputs(Engine.Model.NodeModel node)
    {
        return node.GetType().Name switch
        {", new ScopeEndLocatorNodeOuputMethod(this))
                      .ShouldContain($"  nameof({typeof(OneParameterNode).FullName}) => GetNodeOutputsOfOneParameterNode(((Engine.Model.NodeModel<NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.OneParameterNode>)node).Instance),")
                      .UnderEachScope();
    }

    /// <summary>
    /// The per-node outputs method returns a non-nullable object array, unlike the public
    /// GetNodeOutputs. The {{ in this interpolated literal matches the single opening brace of its
    /// body.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificGetNodeOutputsMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        _generatedCode.ShouldContain(@$"
    private static object[] GetNodeOutputsOf{mockNodeType.Name}(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.{mockNodeType.Name} node)
    {{");
    }

    /// <summary>
    /// Expects node.Parameter1, node.Parameter2 and node.Parameter3 listed in declaration order,
    /// with no trailing comma, in ThreeParameterNode's outputs method; all three are
    /// parameter-direction fields.
    /// </summary>
    [Fact]
    public void SpecificGetNodeOutputsMethod_ContainsAllOutputPorts()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode));

        _generatedCode.ShouldWithin(@"
    private static object[] GetNodeOutputsOfThreeParameterNode(NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes.ThreeParameterNode node)", new ScopeEndLocatorNodeOutputsMethod(this))
                         .ShouldContain(@"
            node.Parameter1,
            node.Parameter2,
            node.Parameter3")
                         .UnderEachScope();
    }

    /// <summary>
    /// SetNodeParametersValues takes a callback that receives a name, an optional Type and an
    /// INodeField. It looks up ParameterSetters by the model's type name alone, with no parameter
    /// name in the key, so one entry handles all of a node's parameters.
    /// </summary>
    [Fact]
    public void SetNodeParametersValues_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(@"
    public static void SetNodeParametersValues(Engine.Model.NodeModel node, Action<string, Type?, NodeFields.INodeField> setter)
    {
        var nodeType = node.GetType().Name;
        ParameterSetters[nodeType](node, setter);
    }");
    }

    /// <summary>
    /// Passes SetNodeParametersValues and the two stub types to the same dictionary-dispatch
    /// helper.
    /// </summary>
    [Fact]
    public void SetNodeParametersValues_ContainsAllNodeCases()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        AssertMethodCallForAllNodesWithSwitchCaseWhereResultOfPropertyGetterByPassingTheNodeThatExistInDictionaryAndEqualsToParameterName(
            "SetNodeParametersValues",
            typeof(StubbingNodes.Node1Stub),
            typeof(StubbingNodes.Node2Stub));
    }

    /// <summary>
    /// The SetNodeParametersValues body found under the factory-located scope must be the two-line
    /// dictionary dispatch for each node type.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificSetNodeParametersValuesMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        _generatedCode.ShouldWithin(@$"
    public static void SetNodeParametersValues(Engine.Model.NodeModel node, Action<string, Type?, NodeFields.INodeField> setter)", new ScopeEndLocatorNodeModelFactory(this))
                         .ShouldContain(@"
        var nodeType = node.GetType().Name;
        ParameterSetters[nodeType](node, setter);")
                         .UnderEachScope();
    }

    /// <summary>
    /// Same expectation as the previous theory, fixed to ThreeParameterNode.
    /// </summary>
    [Fact]
    public void SpecificSetNodeParametersValuesMethod_ContainsAllParameters()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode));

        _generatedCode.ShouldWithin(@"
    public static void SetNodeParametersValues(Engine.Model.NodeModel node, Action<string, Type?, NodeFields.INodeField> setter)", new ScopeEndLocatorNodeModelFactory(this))
                         .ShouldContain(@"
        var nodeType = node.GetType().Name;
        ParameterSetters[nodeType](node, setter);")
                         .UnderEachScope();
    }

    /// <summary>
    /// GetParameterDefaultValue follows the same pattern as ReadParameterValue but reads
    /// ParameterDefaultValueBindings and returns a nullable object. Its key is again the type name
    /// followed directly by the parameter name.
    /// </summary>
    [Fact]
    public void GetParameterDefaultValue_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(@"
    public static object? GetParameterDefaultValue(Engine.Model.NodeModel node, string parameterName)
    {
        var nodeType = node.GetType().Name;
        var bindingMethod = ParameterDefaultValueBindings[$""{nodeType}{parameterName}""];
        return bindingMethod(node);
    }");
    }

    /// <summary>
    /// Passes GetParameterDefaultValue and the stub types to the dictionary-dispatch helper.
    /// </summary>
    [Fact]
    public void GetParameterDefaultValue_ContainsAllNodeCases()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        AssertMethodCallForAllNodesWithSwitchCaseWhereResultOfPropertyGetterByPassingTheNodeThatExistInDictionaryAndEqualsToParameterName(
            "GetParameterDefaultValue",
            typeof(StubbingNodes.Node1Stub), typeof(StubbingNodes.Node2Stub));
    }

    /// <summary>
    /// The default-value body must appear under each scope located from the
    /// GetParameterDefaultValue signature.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificGetParameterDefaultValueMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        _generatedCode.ShouldWithin(@$"
    public static object? GetParameterDefaultValue(Engine.Model.NodeModel node, string parameterName)", new ScopeEndLocatorNodeModelFactory(this))
                         .ShouldContain(@"
        var nodeType = node.GetType().Name;
        var bindingMethod = ParameterDefaultValueBindings[$""{nodeType}{parameterName}""];
        return bindingMethod(node);")
                         .UnderEachScope();
    }

    /// <summary>
    /// Same scope and body for ThreeParameterNode; no parameter is named in the body, since each
    /// one is reached through its dictionary key.
    /// </summary>
    [Fact]
    public void SpecificGetParameterDefaultValueMethod_ContainsAllParameters()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode));

        _generatedCode.ShouldWithin(@"
    public static object? GetParameterDefaultValue(Engine.Model.NodeModel node, string parameterName)", new ScopeEndLocatorNodeModelFactory(this))
                         .ShouldContain(@"
        var nodeType = node.GetType().Name;
        var bindingMethod = ParameterDefaultValueBindings[$""{nodeType}{parameterName}""];
        return bindingMethod(node);")
                         .UnderEachScope();
    }

    /// <summary>
    /// Expects the same body yet again; the type-specific binding is chosen by the dictionary
    /// entry.
    /// </summary>
    [Fact]
    public void SpecificGetParameterDefaultValueMethod_CallMethodWithAppropriateType()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode));

        _generatedCode.ShouldWithin(@"
    public static object? GetParameterDefaultValue(Engine.Model.NodeModel node, string parameterName)", new ScopeEndLocatorNodeModelFactory(this))
                         .ShouldContain(@"
        var nodeType = node.GetType().Name;
        var bindingMethod = ParameterDefaultValueBindings[$""{nodeType}{parameterName}""];
        return bindingMethod(node);")
                         .UnderEachScope();
    }

    /// <summary>
    /// Identical expectation to the test above, for the same node type.
    /// </summary>
    [Fact]
    public void SpecificGetParameterDefaultValueMethod_ReturnsCallsMethodWithAppropriateType()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(ThreeParameterNode));

        _generatedCode.ShouldWithin(@"
    public static object? GetParameterDefaultValue(Engine.Model.NodeModel node, string parameterName)", new ScopeEndLocatorNodeModelFactory(this))
                         .ShouldContain(@"
        var nodeType = node.GetType().Name;
        var bindingMethod = ParameterDefaultValueBindings[$""{nodeType}{parameterName}""];
        return bindingMethod(node);")
                         .UnderEachScope();
    }

    /// <summary>
    /// Matches only the GetNodeType signature.
    /// </summary>
    [Fact]
    public void GetNodeType_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(@"
    public static Type GetNodeType(Engine.Model.NodeModel node)");
    }

    /// <summary>
    /// Expects an arm that maps nameof of the node type to typeof of the same type, both written
    /// with the full name from typeof(OneParameterNode).FullName, and ending in a comma.
    /// </summary>
    [Fact]
    public void GetNodeType_ContainsAllNodeCases()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldWithin(@"
    public static Type GetNodeType(Engine.Model.NodeModel node)
    {
        return node.GetType().Name switch
        {", new ScopeEndLocatorGetNodeTypeMethod(this))
                      .ShouldContain($@"
            nameof({typeof(OneParameterNode).FullName}) => typeof({typeof(OneParameterNode).FullName}),")
                      .UnderEachScope();
    }

    /// <summary>
    /// ConnectPorts chooses the binder by the first model's type name only, so node1 decides which
    /// per-node binder runs and node2's type plays no part in the lookup.
    /// </summary>
    [Fact]
    public void ConnectPorts_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(@"
    public static bool ConnectPorts(Engine.Model.NodeModel node1, Engine.Model.NodeModel node2, Engine.NodeBinder.ConnectionRequest request)
    {
        var nodeType = node1.GetType().Name;
        return PortBinders[nodeType](node1, node2, request);
    }");
    }

    [Fact]
    public void ConnectPorts_ContainsAllNodeCases()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        // ConnectPorts dispatches through the PortBinders dictionary, so every node must have its
        // entry there, as for the other dictionary-dispatched methods.
        AssertMethodCallForAllNodesWithSwitchCaseWhereResultOfPropertyGetterByPassingTheNodeThatExistInDictionaryAndEqualsToParameterName(
            "ConnectPorts",
            typeof(StubbingNodes.Node1Stub),
            typeof(StubbingNodes.Node2Stub));
    }

    /// <summary>
    /// For each three-port node, the TryConnectPortsOf method must contain two if blocks that bind
    /// Parameter1 to the value read by reflection from the output named in
    /// request.OutputPropertyName. The first block accepts any NodeModel as node2; the second
    /// requires node2 to be the same NodeModel&lt;T&gt;. Each binds and returns true only when
    /// ValidateObjectType accepts that value and the requested output is Parameter2. The second
    /// expectation also includes the final return false, and Repeat(3) is chained onto it before
    /// UnderEachScope.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(ThreePortNode2), "CreateThreePortNode2Model")]
    [InlineData(typeof(ThreePortNodeWithReferenceAndStructInputs), "CreateThreePortNodeWithReferenceAndStructInputsModel")]
    public void SpecificConnectPortsMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        // The scope opens at the comment line emitted just above the method, eight spaces deep, so
        // the exact wording of that comment is part of the match. In the expected bodies, {{ and
        // }} become single braces.
        _generatedCode.ShouldWithin(@$"
        // requires incoming node models (node1 maps to model.From)
        private static bool TryConnectPortsOf{mockNodeType.Name}(Engine.Model.NodeModel node1, Engine.Model.NodeModel node2, Engine.NodeBinder.ConnectionRequest request)", new ScopeEndLocatorConnectPortsOfNodeMethod(this))
                         .ShouldContain(@$"
                if (node1 is NodeModel<{mockNodeType.Name}> nodePipelineNodeModel1 && node2 is NodeModel nodePipelineNodeModel2 && ValidateObjectType(nodePipelineNodeModel1.Instance.Parameter1, TryGetIConvertibleFromObject(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance))) && request.OutputPropertyName == nameof({mockNodeType.Name}.Parameter2))
                {{
                    nodePipelineNodeModel1.Instance.Parameter1.Bind(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance)!);
                    return true;
                }}")
                         .ShouldContain(@$"
                if (node1 is NodeModel<{mockNodeType.Name}> nodePipelineNodeModel1 && node2 is NodeModel<{mockNodeType.Name}> nodePipelineNodeModel2 && ValidateObjectType(nodePipelineNodeModel1.Instance.Parameter1, TryGetIConvertibleFromObject(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance))) && request.OutputPropertyName == nameof({mockNodeType.Name}.Parameter2))
                {{
                    nodePipelineNodeModel1.Instance.Parameter1.Bind(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance)!);
                    return true;
                }}

                return false;")
                         .Repeat(3)
                         .UnderEachScope();
    }

    [Fact]
    public void SpecificMethod_CallsBindingMethodForAllNodeOutputPorts()
    {
        // Every output of every node type must produce its own if block in that node type's own
        // method, so ThreePortNode2 and the reference-and-struct node each appear once per output,
        // Parameter2 and Parameter3.
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneInputAndOneOutputPortWithDifferentValueTypesNode), typeof(ThreePortNode2), typeof(ThreePortNode), typeof(ThreePortNodeWithReferenceAndStructInputs));

        // This scope-start literal is interpolated but has no holes, and the expected blocks below
        // are plain verbatim literals, so their braces are single and the node names are written
        // out.
        _generatedCode.ShouldWithin(@$"
        // requires incoming node models (node1 maps to model.From)
        private static bool TryConnectPortsOfOneInputAndOneOutputPortWithDifferentValueTypesNode(Engine.Model.NodeModel node1, Engine.Model.NodeModel node2, Engine.NodeBinder.ConnectionRequest request)", new ScopeEndLocatorConnectPortsOfNodeMethod(this))
                         .ShouldContain(@"
                if (node1 is NodeModel<OneInputAndOneOutputPortWithDifferentValueTypesNode> nodePipelineNodeModel1 && node2 is NodeModel nodePipelineNodeModel2 && ValidateObjectType(nodePipelineNodeModel1.Instance.Parameter, TryGetIConvertibleFromObject(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance))) && request.OutputPropertyName == nameof(OneInputAndOneOutputPortWithDifferentValueTypesNode.Parameter2))
                {
                    nodePipelineNodeModel1.Instance.Parameter.Bind(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance)!);
                    return true;
                }")
                         .UnderEachScope();

        // ThreePortNode2 must have two blocks that both bind Parameter1; they differ only in
        // whether the requested output is Parameter2 or Parameter3.
        _generatedCode.ShouldWithin(@$"
        // requires incoming node models (node1 maps to model.From)
        private static bool TryConnectPortsOfThreePortNode2(Engine.Model.NodeModel node1, Engine.Model.NodeModel node2, Engine.NodeBinder.ConnectionRequest request)", new ScopeEndLocatorConnectPortsOfNodeMethod(this))
                         .ShouldContain(@"
                if (node1 is NodeModel<ThreePortNode2> nodePipelineNodeModel1 && node2 is NodeModel nodePipelineNodeModel2 && ValidateObjectType(nodePipelineNodeModel1.Instance.Parameter1, TryGetIConvertibleFromObject(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance))) && request.OutputPropertyName == nameof(ThreePortNode2.Parameter2))
                {
                    nodePipelineNodeModel1.Instance.Parameter1.Bind(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance)!);
                    return true;
                }")
                         .ShouldContain(@"
                if (node1 is NodeModel<ThreePortNode2> nodePipelineNodeModel1 && node2 is NodeModel nodePipelineNodeModel2 && ValidateObjectType(nodePipelineNodeModel1.Instance.Parameter1, TryGetIConvertibleFromObject(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance))) && request.OutputPropertyName == nameof(ThreePortNode2.Parameter3))
                {
                    nodePipelineNodeModel1.Instance.Parameter1.Bind(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance)!);
                    return true;
                }")
                         .UnderEachScope();

        // For ThreePortNode, only the Parameter2 block is expected in this test.
        _generatedCode.ShouldWithin(@$"
        // requires incoming node models (node1 maps to model.From)
        private static bool TryConnectPortsOfThreePortNode(Engine.Model.NodeModel node1, Engine.Model.NodeModel node2, Engine.NodeBinder.ConnectionRequest request)", new ScopeEndLocatorConnectPortsOfNodeMethod(this))
                         .ShouldContain(@"
                if (node1 is NodeModel<ThreePortNode> nodePipelineNodeModel1 && node2 is NodeModel nodePipelineNodeModel2 && ValidateObjectType(nodePipelineNodeModel1.Instance.Parameter1, TryGetIConvertibleFromObject(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance))) && request.OutputPropertyName == nameof(ThreePortNode.Parameter2))
                {
                    nodePipelineNodeModel1.Instance.Parameter1.Bind(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance)!);
                    return true;
                }")
                         .UnderEachScope();

        // Like ThreePortNode2, the reference-and-struct node must have separate blocks for
        // Parameter2 and Parameter3, both binding Parameter1.
        _generatedCode.ShouldWithin(@$"
        // requires incoming node models (node1 maps to model.From)
        private static bool TryConnectPortsOfThreePortNodeWithReferenceAndStructInputs(Engine.Model.NodeModel node1, Engine.Model.NodeModel node2, Engine.NodeBinder.ConnectionRequest request)", new ScopeEndLocatorConnectPortsOfNodeMethod(this))
                         .ShouldContain(@"
                if (node1 is NodeModel<ThreePortNodeWithReferenceAndStructInputs> nodePipelineNodeModel1 && node2 is NodeModel nodePipelineNodeModel2 && ValidateObjectType(nodePipelineNodeModel1.Instance.Parameter1, TryGetIConvertibleFromObject(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance))) && request.OutputPropertyName == nameof(ThreePortNodeWithReferenceAndStructInputs.Parameter2))
                {
                    nodePipelineNodeModel1.Instance.Parameter1.Bind(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance)!);
                    return true;
                }")
                         .ShouldContain(@"
                if (node1 is NodeModel<ThreePortNodeWithReferenceAndStructInputs> nodePipelineNodeModel1 && node2 is NodeModel nodePipelineNodeModel2 && ValidateObjectType(nodePipelineNodeModel1.Instance.Parameter1, TryGetIConvertibleFromObject(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance))) && request.OutputPropertyName == nameof(ThreePortNodeWithReferenceAndStructInputs.Parameter3))
                {
                    nodePipelineNodeModel1.Instance.Parameter1.Bind(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance)!);
                    return true;
                }")
                         .UnderEachScope();
    }

    /// <summary>
    /// Expects the same two blocks, the same closing return false and the same Repeat(3) chain as
    /// the earlier connect-ports theory, for the same three node types.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(ThreePortNode2), "CreateThreePortNode2Model")]
    [InlineData(typeof(ThreePortNodeWithReferenceAndStructInputs), "CreateThreePortNodeWithReferenceAndStructInputsModel")]
    public void SpecificMethod_ConnectPortsMethodCallOfRequiredInputPortShouldHaveIsRequiredParameterSet(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        _generatedCode.ShouldWithin(@$"
        // requires incoming node models (node1 maps to model.From)
        private static bool TryConnectPortsOf{mockNodeType.Name}(Engine.Model.NodeModel node1, Engine.Model.NodeModel node2, Engine.NodeBinder.ConnectionRequest request)", new ScopeEndLocatorConnectPortsOfNodeMethod(this))
                         .ShouldContain(@$"
                if (node1 is NodeModel<{mockNodeType.Name}> nodePipelineNodeModel1 && node2 is NodeModel nodePipelineNodeModel2 && ValidateObjectType(nodePipelineNodeModel1.Instance.Parameter1, TryGetIConvertibleFromObject(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance))) && request.OutputPropertyName == nameof({mockNodeType.Name}.Parameter2))
                {{
                    nodePipelineNodeModel1.Instance.Parameter1.Bind(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance)!);
                    return true;
                }}")
                         .ShouldContain(@$"
                if (node1 is NodeModel<{mockNodeType.Name}> nodePipelineNodeModel1 && node2 is NodeModel<{mockNodeType.Name}> nodePipelineNodeModel2 && ValidateObjectType(nodePipelineNodeModel1.Instance.Parameter1, TryGetIConvertibleFromObject(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance))) && request.OutputPropertyName == nameof({mockNodeType.Name}.Parameter2))
                {{
                    nodePipelineNodeModel1.Instance.Parameter1.Bind(nodePipelineNodeModel2.Instance.GetType().GetProperty(request.OutputPropertyName)?.GetValue(nodePipelineNodeModel2.Instance)!);
                    return true;
                }}

                return false;")
                         .Repeat(3)
                         .UnderEachScope();
    }

    /// <summary>
    /// Only the per-node TryConnectPortsOf declaration with its preceding comment line is matched.
    /// SimpleNamedNode, which has no fields, is expected to have one as well.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(ThreePortNode2), "CreateThreePortNode2Model")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificMethod_ConnectPortsMethodCallOfRequiredInputPortShouldHaveDisallowNullableOutputParameterSet(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        _generatedCode.ShouldContain(@$"
        // requires incoming node models (node1 maps to model.From)
        private static bool TryConnectPortsOf{mockNodeType.Name}(Engine.Model.NodeModel node1, Engine.Model.NodeModel node2, Engine.NodeBinder.ConnectionRequest request)");
    }

    /// <summary>
    /// The public ConnectPorts wrapper for each node returns true when TryConnectPortsOf succeeds
    /// and false otherwise. It must be followed by a blank line and the private method's comment
    /// and signature, so the literal also fixes that the wrapper comes directly before its helper,
    /// at four-space rather than eight-space indentation.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreePortNodeWithReferenceAndStructInputs), "CreateThreePortNodeWithReferenceAndStructInputsModel")]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(ThreePortNode2), "CreateThreePortNode2Model")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificMethod_CallAppropriateConnectPortsMethodBasedOnPortValueType(Type mockNodeType, string factoryMethod)
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(mockNodeType);

        _generatedCode.ShouldContain(@$"
    public static bool ConnectPorts{mockNodeType.Name}(Engine.Model.NodeModel node1, Engine.Model.NodeModel node2, Engine.NodeBinder.ConnectionRequest request)
    {{
        if (TryConnectPortsOf{mockNodeType.Name}(node1, node2, request))
        {{
            return true;
        }}
        return false;
    }}

        // requires incoming node models (node1 maps to model.From)
        private static bool TryConnectPortsOf{mockNodeType.Name}(Engine.Model.NodeModel node1, Engine.Model.NodeModel node2, Engine.NodeBinder.ConnectionRequest request)");
    }

    /// <summary>
    /// ParseParameter takes a type's full name and a string value and returns a nullable object.
    /// </summary>
    [Fact]
    public void ParseParameter_ShouldExistInGeneratedCode()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode));

        _generatedCode.ShouldContain(@"public static object? ParseParameter(string typeFullName, string value)");
    }

    /// <summary>
    /// Generates code for OneParameterNode and two model types, then expects one typeFullName
    /// comparison for each enum from Enum through Enum4, with the full enum name in double quotes.
    /// </summary>
    [Fact]
    public void ParseParameter_ShouldContainAllEnumsMentionedInModelNodes()
    {
        GivenGeneratedCodeOfNodeModelsLocatedAheadOfTypeInInvokingProject(typeof(OneParameterNode), typeof(NodeModelWithEnumParameter), typeof(MultipleNodesModelAndOtherNodeModel));

        // The closing quote in each expected string keeps checks from overlapping: the text ending
        // in TestEnums.Enum followed by a quote cannot be matched by the Enum1 comparison.
        _generatedCode.ShouldContain("typeFullName == \"NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums.Enum\"");
        _generatedCode.ShouldContain("typeFullName == \"NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums.Enum1\"");
        _generatedCode.ShouldContain("typeFullName == \"NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums.Enum2\"");
        _generatedCode.ShouldContain("typeFullName == \"NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums.Enum3\"");
        _generatedCode.ShouldContain("typeFullName == \"NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums.Enum4\"");
    }
}
