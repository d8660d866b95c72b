/*
 * Tests the C# source text that EngineCodeGeneratorService.GenerateAllNodesFactory returns for
 * lists of mock node types. The tests use only substring, regex and index searches on that text,
 * and the output is never compiled or run. Each test builds its own generator, so no state carries
 * over between tests. The expected strings fix the generated layout: dispatch switches with a
 * "case typeof(Node):" label per node type, which forward to per-node helpers named after the
 * class, such as Create{Name}Model, Initialize{Name}ModelFields and Initialize{Name}ModelPorts.
 * The layout also includes shared members such as PortConnectionInfo, GetDefaultValue and
 * ParseParameter.
 */
using System.Reflection;
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.Node;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using NodePipeline.Engine.CodeGeneration.Abstractions;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using Xunit;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

public class NodeFactoryGeneratorTests
{
    /// <summary>
    /// Five node types go into one generated create switch. Four of the cases must return
    /// Create{Name}Model() directly. For OneParameterWithoutParameterlessConstructorNode, whose
    /// parameter holds a SomeComplexClass, only the label is matched, so any body after it passes.
    /// </summary>
    [Fact]
    public void CreateNodeMethod_ContainsAllNodeCases()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(OneParameterNode),
            typeof(ThreeParameterNode),
            typeof(ThreePortNode),
            typeof(OneParameterWithoutParameterlessConstructorNode),
            typeof(SimpleNamedNode)
        };
            
        // Act
        var generator = new EngineCodeGeneratorService();
        // The expected case lines use the bare class name, not the FullName that the DI
        // registration tests use.
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert
        Assert.Contains("case typeof(OneParameterNode): return CreateOneParameterNodeModel();", result);
        Assert.Contains("case typeof(ThreeParameterNode): return CreateThreeParameterNodeModel();", result);
        Assert.Contains("case typeof(ThreePortNode): return CreateThreePortNodeModel();", result);
        Assert.Contains("case typeof(SimpleNamedNode): return CreateSimpleNamedNodeModel();", result);
        Assert.Contains("case typeof(OneParameterWithoutParameterlessConstructorNode):", result);            
    }

    /// <summary>
    /// This check and the other existence checks below pass when the name occurs anywhere in the
    /// output, whether as a declaration, as a call or as part of a longer identifier.
    /// </summary>
    [Fact]
    public void GetAllPortsMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("GetAllPorts", result);
    }

    /// <summary>
    /// The input is a single node whose only field is a parameter, so GetNodeInputPorts must be
    /// generated even when no listed node has an input field.
    /// </summary>
    [Fact]
    public void GetNodeInputPortsMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("GetNodeInputPorts", result);
    }

    /// <summary>
    /// The trailing parenthesis means the name must be followed by an argument list or a parameter
    /// list, rather than appear only as a bare word.
    /// </summary>
    [Fact]
    public void ConnectPortsStruct_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("ConnectPorts(", result);
    }

    [Fact]
    public void ConnectPortsClass_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("ConnectPorts(", result);
    }

    /// <summary>
    /// TryConnectPorts must likewise be emitted for a node that has no input or output fields at
    /// all.
    /// </summary>
    [Fact]
    public void TryConnectPorts_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("TryConnectPorts", result);
    }

    /// <summary>
    /// GetDefaultValue is required even though OneParameterNode declares no default-value
    /// attribute.
    /// </summary>
    [Fact]
    public void GetDefaultValue_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("GetDefaultValue", result);
    }

    /// <summary>
    /// The search includes the struct keyword, so PortConnectionInfo must be declared in this
    /// output as a struct. The connect helpers tested later key their portMappings dictionary by
    /// it.
    /// </summary>
    [Fact]
    public void PortConnectionInfo_ShouldBeDeclaredInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("struct PortConnectionInfo", result);
    }

    /// <summary>
    /// InitializeNodeFields must appear for a single parameter node; its per-node cases are covered
    /// by the tests that follow.
    /// </summary>
    [Fact]
    public void InitializeNodeFieldsMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("InitializeNodeFields", result);
    }
        
    /// <summary>
    /// Only the start of each forwarding line is matched here; the arguments passed to
    /// Initialize{Name}ModelFields are checked by the theory below.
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
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains("case typeof(OneParameterNode): return InitializeOneParameterNodeModelFields", result);
        Assert.Contains("case typeof(ThreeParameterNode): return InitializeThreeParameterNodeModelFields", result);
        Assert.Contains("case typeof(ThreePortNode): return InitializeThreePortNodeModelFields", result);
    }
        
    /// <summary>
    /// For each row, the generated case must pass fieldAbstractions and a freshly created model.
    /// For example, the ThreePortNode row expects "case typeof(ThreePortNode): return
    /// InitializeThreePortNodeModelFields(fieldAbstractions, CreateThreePortNodeModel());", with
    /// the helper taking the pair as (nodeField nodeFields, ThreePortNode model).
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificInitializeNodeFieldsMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type> { mockNodeType };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
            
        // Assert 
        Assert.Contains($"case typeof({mockNodeType.Name}): return Initialize{mockNodeType.Name}ModelFields(fieldAbstractions, {factoryMethod}());", result);
        // Assert.Matches treats the text as a regular expression, so the parentheses are escaped.
        // The class name is inserted unescaped, which works because these names hold only letters
        // and digits.
        Assert.Matches($@"{mockNodeType.Name}ModelFields\(nodeField nodeFields, {mockNodeType.Name} model\)", result);
    }
        
    /// <summary>
    /// Cross-checks the generated helper against the node's real properties, found by reflection.
    /// Every property carrying NodeFieldAttribute must be assigned on the model inside the helper
    /// and read from fieldAbstractions after the case line.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificInitializeNodeFieldsMethod_InitializesAllFields(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type> { mockNodeType };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        var setMethodHeaderIndex = result.IndexOf($"private static void Initialize{mockNodeType.Name}ModelFields(nodeField nodeFields, {mockNodeType.Name} model)", StringComparison.Ordinal);
        // Ordinal comparison keeps both searches exact and independent of the current culture.
        var getMethodLineIndex = result.IndexOf($"return Initialize{mockNodeType.Name}ModelFields(fieldAbstractions, {factoryMethod}());", StringComparison.Ordinal);
        
        // IndexOf returns -1 when the text is absent. These asserts fail first, so the Substring
        // calls below never receive a negative start index.
        Assert.NotEqual(-1, setMethodHeaderIndex);
        Assert.NotEqual(-1, getMethodLineIndex);

        // Each slice runs from the found position to the end of the output, so a match anywhere
        // later in the text also satisfies the loop's checks.
        var setMethod = result.Substring(setMethodHeaderIndex);
        var getMethod = result.Substring(getMethodLineIndex);
        
        // GetProperties returns public properties, and the loop uses the property name rather than
        // any custom code. ThreeParameterNode therefore yields Parameter1, Parameter2 and
        // Parameter3, while SimpleNamedNode yields none, so the loop body never runs for it.
        var nodeTypeFields = mockNodeType.GetProperties()
            .Where(x => x.GetCustomAttribute<NodeFieldAttribute>() != null)
            .ToArray();
        
        foreach (var field in nodeTypeFields)
        {
            // For ThreeParameterNode, this expects "model.Parameter1 = " in the helper and
            // "fieldAbstractions.Parameter1" after the case line, and the same for the other two
            // fields.
            Assert.Contains($"model.{field.Name} = ", setMethod);
            Assert.Contains($"fieldAbstractions.{field.Name}", getMethod);
        }
    }

    /// <summary>
    /// Parameter codes come only from fields whose direction is Parameter, listed in declaration
    /// order. A node without such fields, like the input/output node or SimpleNamedNode, gets
    /// Array.Empty&lt;string&gt;(). OneParameterNode's single parameter gives a one-element array.
    /// </summary>
    [Fact]
    public void GetParameterCodesMethod_ContainsAllNodeCases()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(OneParameterNode),
            typeof(OneInputAndOneOutputPortSimpleNode),
            typeof(NodeWithEnumParameter1),
            typeof(NodeWithEnumParameter2),
            typeof(NodeWithoutParameterlessConstructor),
            typeof(SimpleNamedNode)
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains("case typeof(OneParameterNode): return new string[] { \"Parameter\" };", result);
        Assert.Contains("case typeof(OneInputAndOneOutputPortSimpleNode): return Array.Empty<string>();", result);
        // A custom code given in the NodeField attribute replaces the property name, so the third
        // codes are "p3" and "p3abc".
        Assert.Contains("case typeof(NodeWithEnumParameter1): return new string[] { \"Parameter1\", \"Parameter2\", \"p3\" };", result);
        Assert.Contains("case typeof(NodeWithEnumParameter2): return new string[] { \"Parameter1\", \"Parameter2\", \"p3abc\" };", result);
        Assert.Contains("case typeof(SimpleNamedNode): return Array.Empty<string>();", result);
    }
        
    /// <summary>
    /// Besides the case lines, this test fixes the dispatch method's parameter list: it receives
    /// the node's fields as an IReadOnlyDictionary&lt;string, object?&gt; named
    /// nodeFieldsAsDictionary.
    /// </summary>
    [Fact]
    public void Generate_GetParameterCodesMethod_ContainsAllNodeCasesWithCorrectReturnMethods()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(OneParameterNode),
            typeof(NodeWithEnumParameter1),
            typeof(NodeWithEnumParameter2)
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
            
        // Assert 
        Assert.Contains("GetParameterCodes(IReadOnlyDictionary<string, object?> nodeFieldsAsDictionary)", result);
        Assert.Contains("case typeof(OneParameterNode): return new string[] { \"Parameter\" };", result);
        Assert.Contains("case typeof(NodeWithEnumParameter1): return new string[] { \"Parameter1\", \"Parameter2\", \"p3\" };", result);
        Assert.Contains("case typeof(NodeWithEnumParameter2): return new string[] { \"Parameter1\", \"Parameter2\", \"p3abc\" };", result);
    }
        
    /// <summary>
    /// The list holds the row's type plus OneParameterNode, so the OneParameterNode row hands the
    /// generator the same type twice. The assertion only needs the case label to occur at least
    /// once.
    /// </summary>
    [Theory]
    [InlineData(typeof(OneParameterNode), "CreateMultipleNodesModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificGetParameterCodesMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            mockNodeType,
            typeof(OneParameterNode),
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
            
        // Assert 
        Assert.Contains($"case typeof({mockNodeType.Name}): ", result);
    }

    /// <summary>
    /// Inside an interpolated string, {{ and }} produce single braces, so the expected text is the
    /// same line that the non-interpolated tests look for.
    /// </summary>
    [Fact]
    public void SpecificGetParameterCodesMethod_HasCorrectName()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(OneParameterNode),
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
            
        // Assert
        Assert.Contains($"case typeof(OneParameterNode): return new string[] {{ \"Parameter\" }};", result);
    }
        
    /// <summary>
    /// Both enum nodes are in one list. Each case must list all three codes in declaration order,
    /// with the attribute's code in third place.
    /// </summary>
    [Fact]
    public void SpecificGetParameterCodesMethod_ContainsAllParameters()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(NodeWithEnumParameter1),
            typeof(NodeWithEnumParameter2),
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
            
        // Assert
        Assert.Contains($"case typeof(NodeWithEnumParameter1): return new string[] {{ \"Parameter1\", \"Parameter2\", \"p3\" }};", result);
        Assert.Contains($"case typeof(NodeWithEnumParameter2): return new string[] {{ \"Parameter1\", \"Parameter2\", \"p3abc\" }};", result);
    }
        
    /// <summary>
    /// With NodeWithEnumParameter2 alone, the third code must still be the attribute value p3abc,
    /// so the codes do not depend on the other nodes in the list.
    /// </summary>
    [Fact]
    public void SpecificGetParameterCodesMethod_ContainsAllParameterNamesWithAttributeSupport()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(NodeWithEnumParameter2)
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
            
        // Assert 
        Assert.Contains("case typeof(NodeWithEnumParameter2): return new string[] { \"Parameter1\", \"Parameter2\", \"p3abc\" };", result);
    }

    /// <summary>
    /// GetNodePorts is required even when the only listed node has a parameter field and no input
    /// or output fields.
    /// </summary>
    [Fact]
    public void GetNodePortsMethod_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("GetNodePorts", result);
    }
        
    /// <summary>
    /// Mixes nodes that have parameter fields, an input field, input and output fields, and no
    /// fields at all. Each must appear as a case label, with any body after it.
    /// </summary>
    [Fact]
    public void GetNodePortsMethod_ContainsAllNodeCases()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(OneParameterNode),
            typeof(OneInputPortSimpleNode),
            typeof(OneInputAndOneOutputPortSimpleNode),
            typeof(ThreeParameterNode),
            typeof(ThreePortNode),
            typeof(SimpleNamedNode)
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains("case typeof(OneParameterNode):", result);
        Assert.Contains("case typeof(OneInputPortSimpleNode):", result);
        Assert.Contains("case typeof(OneInputAndOneOutputPortSimpleNode):", result);
        Assert.Contains("case typeof(ThreeParameterNode):", result);
        Assert.Contains("case typeof(ThreePortNode):", result);
        Assert.Contains("case typeof(SimpleNamedNode):", result);
    }
        
    /// <summary>
    /// The regex matches the {Name}NodePorts part followed by (nodeField nodeFields, {Name} model),
    /// so any prefix may come before the class name. For ThreeParameterNode, the matched name part
    /// reads ThreeParameterNodeNodePorts.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificGetNodePortsMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type> { mockNodeType };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
            
        // Assert 
        Assert.Contains($"case typeof({mockNodeType.Name}):", result);
        Assert.Matches($@"{mockNodeType.Name}NodePorts\(nodeField nodeFields, {mockNodeType.Name} model\)", result);
    }
        
    /// <summary>
    /// Each ports case creates a new model with Create{Name}Model() and passes it, together with
    /// fieldAbstractions, to Initialize{Name}ModelPorts. For example, OneParameterNode expects
    /// InitializeOneParameterNodeModelPorts(fieldAbstractions, CreateOneParameterNodeModel()).
    /// </summary>
    [Fact]
    public void SpecificGetNodePortsMethod_ContainsAllNodeCases()
    {
        // Arrange
        var nodeTypes = new List<Type> { typeof(ThreeParameterNode), typeof(OneParameterNode) };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains($"case typeof(ThreeParameterNode): return InitializeThreeParameterNodeModelPorts(fieldAbstractions, CreateThreeParameterNodeModel());", result);
        Assert.Contains($"case typeof(OneParameterNode): return InitializeOneParameterNodeModelPorts(fieldAbstractions, CreateOneParameterNodeModel());", result);
    }

    /// <summary>
    /// Compares a node with an input field against a node that has only a parameter: the input
    /// assignment must appear for the first and be absent for the second.
    /// </summary>
    [Fact]
    public void SpecificGetNodePortsMethod_ContainsCorrectInputProperty()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(OneInputPortSimpleNode),
            typeof(OneParameterNode),
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains($"private static ValueTask<nodePorts> InitializeOneInputPortSimpleNodeModelPorts(nodeFieldAbstractions nodeFields, OneInputPortSimpleNode model)", result);
        Assert.Matches($@"model\.Input = portModel\.IsInput;", result);
        // The ports helpers return ValueTask<nodePorts> and take nodeFieldAbstractions nodeFields
        // together with the typed model.
        Assert.Matches($@"private static ValueTask<nodePorts> InitializeOneParameterNodeModelPorts\(nodeFieldAbstractions nodeFields, OneParameterNode model\)", result);
        // The slice runs from the first mention of InitializeOneParameterNodeModelPorts to the end
        // of the output. The test therefore passes only if every copy of the input assignment sits
        // before that first mention.
        Assert.DoesNotMatch($@"model\.Input = portModel\.IsInput;", result.Substring(result.IndexOf("InitializeOneParameterNodeModelPorts")));
    }

    /// <summary>
    /// The port value type is the field's type made nullable: int becomes int? and bool becomes
    /// bool?, while int? and string? stay as they are. The key is the attribute code when one is
    /// given, so Parameter3 of ThreeParameterNode is looked up as TryGetPort&lt;bool?&gt;("p3").
    /// </summary>
    [Fact]
    public void SpecificGetNodePortsMethod_ContainsCorrectPortValueType()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(ThreeParameterNode),
            typeof(OneParameterNode),
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains("nodeFields.TryGetPort<int?>(\"Parameter1\")", result);
        Assert.Contains("nodeFields.TryGetPort<string?>(\"Parameter2\")", result);
        Assert.Contains("nodeFields.TryGetPort<bool?>(\"p3\")", result);
        Assert.Contains("nodeFields.TryGetPort<int?>(\"Parameter\")", result);
    }
        
    /// <summary>
    /// Each assertion searches from the first mention of a helper name to the end of the output.
    /// ThreePortNode2's section must set Input1 and Input2 from portModel.IsInput. ThreePortNode's
    /// section must set Input1 to null. Neither section may assign model.Parameter, the field name
    /// of OneParameterNode, which is in the same list.
    /// </summary>
    [Theory]
    [InlineData("CreateThreePortNodeModel")]
    [InlineData("CreateThreePortNode2Model")]
    public void SpecificGetNodePortsMethod_ContainsCorrectRequiredProperty(string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(ThreePortNode),
            typeof(ThreePortNode2),
            typeof(OneParameterNode),
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
            
        // Assert 
        Assert.Contains($"model.Input1 = portModel.IsInput;", result.Substring(result.IndexOf("InitializeThreePortNode2ModelPorts")));
        Assert.Contains($"model.Input1 = null;",result.Substring(result.IndexOf("InitializeThreePortNodeModelPorts")));
        Assert.Contains($"model.Input2 = portModel.IsInput;",result.Substring(result.IndexOf("InitializeThreePortNode2ModelPorts")));
        Assert.Contains($"model.Input2 = portModel.IsInput;", result.Substring(result.IndexOf("InitializeThreePortNode2ModelPorts")));
        Assert.DoesNotContain($"model.Parameter = ", result.Substring(result.IndexOf("InitializeThreePortNode2ModelPorts")));
        Assert.DoesNotContain($"model.Parameter = ", result.Substring(result.IndexOf("InitializeThreePortNodeModelPorts")));
    }
        
    /// <summary>
    /// Sections are sliced the same way as above. Here they confirm that ThreePortNode keeps Input1
    /// set to null, while ThreePortNode2 reads both Input1 and Input2 from portModel.IsInput.
    /// </summary>
    [Theory]
    [InlineData("CreateThreePortNodeModel")]
    [InlineData("CreateThreePortNode2Model")]
    public void SpecificGetNodePortsMethod_ContainsCorrectDisallowNullableInputProperty(string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(ThreePortNode),
            typeof(ThreePortNode2),
            typeof(OneParameterNode),
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
    
        // Assert    
        Assert.Contains($"model.Input1 = portModel.IsInput;", result.Substring(result.IndexOf("InitializeThreePortNode2ModelPorts")));
        Assert.Contains($"model.Input1 = null;",result.Substring(result.IndexOf("InitializeThreePortNodeModelPorts")));
        Assert.Contains($"model.Input2 = portModel.IsInput;",result.Substring(result.IndexOf("InitializeThreePortNode2ModelPorts")));
        Assert.Contains($"model.Input2 = portModel.IsInput;", result.Substring(result.IndexOf("InitializeThreePortNode2ModelPorts")));
        Assert.DoesNotContain($"model.Parameter = ", result.Substring(result.IndexOf("InitializeThreePortNode2ModelPorts")));
        Assert.DoesNotContain($"model.Parameter = ", result.Substring(result.IndexOf("InitializeThreePortNodeModelPorts")));
    }
        
    /// <summary>
    /// The shared ReadParameterValue entry point must be emitted for a one-node list; its per-node
    /// helpers are checked below.
    /// </summary>
    [Fact]
    public void ReadParameterValue_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("ReadParameterValue", result);
    }
    
    /// <summary>
    /// SimpleNamedNode has no parameter fields, yet it is expected to appear as a case label like
    /// the two parameter nodes.
    /// </summary>
    [Fact]
    public void ReadParameterValue_ContainsAllNodeCases()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(OneParameterNode),
            typeof(ThreeParameterNode),
            typeof(SimpleNamedNode)
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains("case typeof(OneParameterNode):", result);
        Assert.Contains("case typeof(ThreeParameterNode):", result);
        Assert.Contains("case typeof(SimpleNamedNode):", result);
    }
        
    /// <summary>
    /// The ReadParameterValue helper takes the parameter name first, then the nodeField fields and
    /// the typed model. SimpleNamedNode must get one even though it has no parameters.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificReadParameterValueMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type> { mockNodeType };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
            
        // Assert 
        Assert.Contains($"case typeof({mockNodeType.Name}):", result);
        Assert.Matches($@"ReadParameterValue\(string parameterName, nodeField nodeFields, {mockNodeType.Name} model\)", result);
    }
        
    /// <summary>
    /// Per-node read helpers are named Read{Name}ModelParameterValue, for example
    /// ReadThreeParameterNodeModelParameterValue.
    /// </summary>
    [Fact]
    public void SpecificReadParameterValueMethod_ContainsAllParameters()
    {
        // Arrange
        var nodeTypes = new List<Type> { typeof(ThreeParameterNode), typeof(OneParameterNode) };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains($"ReadThreeParameterNodeModelParameterValue", result);
        Assert.Contains($"ReadOneParameterNodeModelParameterValue", result);
    }
        
    /// <summary>
    /// Here, the text ending in ModelParameterValue is expected to be followed directly by
    /// (nodeField nodeFields, {Name} model).
    /// </summary>
    [Fact]
    public void SpecificReadParameterValueMethod_ReturnsCallsMethodWithAppropriateType()
    {
        // Arrange
        var nodeTypes = new List<Type> { typeof(ThreeParameterNode), typeof(OneParameterNode) };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains($"ThreeParameterNodeModelParameterValue(nodeField nodeFields, ThreeParameterNode model)", result);
        Assert.Contains($"OneParameterNodeModelParameterValue(nodeField nodeFields, OneParameterNode model)", result);
    }

    /// <summary>
    /// GetNodeOutputs must exist even though OneParameterNode has no output field.
    /// </summary>
    [Fact]
    public void GetNodeOutputs_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("GetNodeOutputs", result);
    }
    
    /// <summary>
    /// All three listed types must show up as case labels, including SimpleNamedNode, which has
    /// neither parameters nor outputs.
    /// </summary>
    [Fact]
    public void GetNodeOutputs_ContainsAllNodeCases()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(OneParameterNode),
            typeof(ThreeParameterNode),
            typeof(SimpleNamedNode)
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains("case typeof(OneParameterNode):", result);
        Assert.Contains("case typeof(ThreeParameterNode):", result);
        Assert.Contains("case typeof(SimpleNamedNode):", result);
    }
        
    /// <summary>
    /// The outputs helper name ends in {Name}NodeOutputs and takes the usual nodeField and
    /// typed-model pair. SimpleNamedNode must still get one.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificGetNodeOutputsMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type>{ mockNodeType };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
            
        // Assert 
        Assert.Contains($"case typeof({mockNodeType.Name}):", result);
        Assert.Matches($@"{mockNodeType.Name}NodeOutputs\(nodeField nodeFields, {mockNodeType.Name} model\)", result);
    }
        
    /// <summary>
    /// The expected text has no trailing semicolon, so anything may follow the closing parenthesis
    /// of Initialize{Name}ModelOutputs(fieldAbstractions, Create{Name}Model()).
    /// </summary>
    [Fact]
    public void SpecificGetNodeOutputsMethod_ContainsAllOutputPorts()
    {
        // Arrange
        var nodeTypes = new List<Type> { typeof(ThreeParameterNode), typeof(OneParameterNode) };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains($"return InitializeThreeParameterNodeModelOutputs(fieldAbstractions, CreateThreeParameterNodeModel())", result);
        Assert.Contains($"return InitializeOneParameterNodeModelOutputs(fieldAbstractions, CreateOneParameterNodeModel())", result);
    }
        
    /// <summary>
    /// SetNodeParametersValues is required for a single parameter node.
    /// </summary>
    [Fact]
    public void SetNodeParametersValues_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("SetNodeParametersValues", result);
    }
    
    /// <summary>
    /// All three types must appear as case labels, including SimpleNamedNode, which has no
    /// parameter values to set.
    /// </summary>
    [Fact]
    public void SetNodeParametersValues_ContainsAllNodeCases()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(OneParameterNode),
            typeof(ThreeParameterNode),
            typeof(SimpleNamedNode)
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains("case typeof(OneParameterNode):", result);
        Assert.Contains("case typeof(ThreeParameterNode):", result);
        Assert.Contains("case typeof(SimpleNamedNode):", result);
    }
        
    /// <summary>
    /// The regex begins with an escaped "model.", so the call must be made on the model variable.
    /// The pattern stops after values, which leaves the remaining arguments open.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificSetNodeParametersValuesMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type>{ mockNodeType };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
            
        // Assert 
        Assert.Contains($"case typeof({mockNodeType.Name}):", result);
        Assert.Matches($@"model\.{mockNodeType.Name}NodeParametersValues\(nodeFields, values", result);
    }
        
    /// <summary>
    /// The helper name appends NodeParametersValues to the class name, so ThreeParameterNode gives
    /// "model.ThreeParameterNodeNodeParametersValues(nodeFields, values", with Node repeated.
    /// </summary>
    [Fact]
    public void SpecificSetNodeParametersValuesMethod_ContainsAllParameters()
    {
        // Arrange
        var nodeTypes = new List<Type> { typeof(ThreeParameterNode), typeof(OneParameterNode) };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains($"model.ThreeParameterNodeNodeParametersValues(nodeFields, values", result);
        Assert.Contains($"model.OneParameterNodeNodeParametersValues(nodeFields, values", result);
    }
        
    /// <summary>
    /// GetParameterDefaultValue must appear for OneParameterNode, which declares no default.
    /// </summary>
    [Fact]
    public void GetParameterDefaultValue_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("GetParameterDefaultValue", result);
    }
    
    /// <summary>
    /// Only NodeWithEnumParameter1's case is checked in full: it forwards the parameter name to
    /// GetNodeWithEnumParameter1DefaultValue.
    /// </summary>
    [Fact]
    public void GetParameterDefaultValue_ContainsAllNodeCases()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(NodeWithEnumParameter1),
            typeof(OneParameterNode),
            typeof(ThreeParameterNode),
            typeof(SimpleNamedNode)
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains("case typeof(OneParameterNode):", result);
        Assert.Contains("case typeof(NodeWithEnumParameter1): return GetNodeWithEnumParameter1DefaultValue(parameterName);", result);
        Assert.Contains("case typeof(ThreeParameterNode):", result);
        Assert.Contains("case typeof(SimpleNamedNode):", result);
    }
        
    /// <summary>
    /// In the regex, the ? after string is escaped. An unescaped ? would make the final g optional
    /// instead of matching the nullable marker.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreeParameterNode), "CreateThreeParameterNodeModel")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificGetParameterDefaultValueMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type>{ mockNodeType };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
            
        // Assert 
        Assert.Contains($"case typeof({mockNodeType.Name}):", result);
        Assert.Matches($@"public static string\? Get{mockNodeType.Name}DefaultValue\(string parameterName\)", result);
    }
        
    /// <summary>
    /// Defaults are emitted as string literals: HasDefaultValue(3) on ThreeParameterNode.Parameter2
    /// becomes "Parameter2" =&gt; "3". Parameter1, which has no default attribute, maps to default.
    /// </summary>
    [Fact]
    public void SpecificGetParameterDefaultValueMethod_ContainsAllParameters()
    {
        // Arrange
        var nodeTypes = new List<Type> { typeof(ThreeParameterNode), typeof(OneParameterNode) };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains($"\"Parameter1\" => default", result);
        Assert.Contains($"\"Parameter2\" => \"3\"", result);
    }
        
    [Fact]
    public void SpecificGetParameterDefaultValueMethod_CallMethodWithAppropriateType()
    {
        // Arrange
        var nodeTypes = new List<Type> { typeof(ThreeParameterNode), typeof(OneParameterNode) };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains($"\"Parameter1\" => default", result);
        Assert.Contains($"\"Parameter2\" => \"3\"",result);
    }

    /// <summary>
    /// Each node gets a public static string? Get{Name}DefaultValue(string parameterName), so a
    /// switch arm of default returns null.
    /// </summary>
    [Fact]
    public void SpecificGetParameterDefaultValueMethod_ReturnsCallsMethodWithAppropriateType()
    {
        // Arrange
        var nodeTypes = new List<Type> { typeof(ThreeParameterNode), typeof(OneParameterNode) };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains($"public static string? GetThreeParameterNodeDefaultValue(string parameterName)", result);
        Assert.Contains($"public static string? GetOneParameterNodeDefaultValue(string parameterName)", result);
    }
        
    /// <summary>
    /// GetNodeType must be emitted even for a list of one.
    /// </summary>
    [Fact]
    public void GetNodeType_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("GetNodeType", result);
    }
    
    /// <summary>
    /// OneParameterNode and ThreeParameterNode must return their own class names. SimpleNamedNode
    /// must return the value of its NodeName attribute, NamedNode, instead of its class name.
    /// </summary>
    [Fact]
    public void GetNodeType_ContainsAllNodeCases()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(OneParameterNode),
            typeof(ThreeParameterNode),
            typeof(SimpleNamedNode),
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains("case typeof(OneParameterNode): return \"OneParameterNode\";", result);
        Assert.Contains("case typeof(ThreeParameterNode): return \"ThreeParameterNode\";", result);
        Assert.Contains("case typeof(SimpleNamedNode): return \"NamedNode\";", result);
    }
        
    /// <summary>
    /// ConnectPorts must appear in the output even though, as the next test shows, OneParameterNode
    /// itself gets no connect case.
    /// </summary>
    [Fact]
    public void ConnectPorts_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode)]);

        // Assert
        Assert.Contains("ConnectPorts", result);
    }
    
    /// <summary>
    /// Each connect case casts both source and destination to the node's own type and passes them,
    /// with portMappings, to Connect{Name}ModelPortss. SimpleNamedNode, which declares no fields,
    /// still gets such a case, while OneParameterNode, whose only field is a parameter, must not.
    /// </summary>
    [Fact]
    public void ConnectPorts_ContainsAllNodeCases()
    {
        // Arrange
        var nodeTypes = new List<Type>
        {
            typeof(OneParameterNode),
            typeof(ThreePortNode),
            typeof(ThreePortNode2),
            typeof(SimpleNamedNode),
        };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains("case typeof(ThreePortNode): return ConnectThreePortNodeModelPortss(portMappings, (ThreePortNode)source, (ThreePortNode)destination);", result);
        Assert.Contains("case typeof(ThreePortNode2): return ConnectThreePortNode2ModelPortss(portMappings, (ThreePortNode2)source, (ThreePortNode2)destination);", result);
        Assert.Contains("case typeof(SimpleNamedNode): return ConnectSimpleNamedNodeModelPortss(portMappings, (SimpleNamedNode)source, (SimpleNamedNode)destination);", result);
        Assert.DoesNotContain("case typeof(OneParameterNode): return ConnectOneParameterNodeModelPortss(", result);
    }
    
    /// <summary>
    /// The connect helper takes the Dictionary&lt;PortConnectionInfo, PortConnectionInfo&gt;
    /// portMappings and two models of the same node type.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(ThreePortNode2), "CreateThreePortNode2Model")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificConnectPortsMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type> { mockNodeType };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
    
        // Assert
        Assert.Contains($"case typeof({mockNodeType.Name}):", result);
        // The connect method name ends in "Portss", as in the case lines of the test above.
        Assert.Matches($@"Connect{mockNodeType.Name}ModelPortss\(Dictionary<PortConnectionInfo, PortConnectionInfo> portMappings, {mockNodeType.Name} source, {mockNodeType.Name} destination\)", result);
    }
    
    /// <summary>
    /// Binding is emitted as plain property assignments from a source output to a destination
    /// input. The three pairs may come from any of the listed nodes.
    /// </summary>
    [Fact]
    public void SpecificMethod_CallsBindingMethodForAllNodeOutputPorts()
    {
        // Arrange
        var nodeTypes = new List<Type> { typeof(ThreePortNode), typeof(ThreePortNode2), typeof(SimpleNamedNode), };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
    
        // Assert
        Assert.Contains("destination.Input1 = source.Output1", result);
        Assert.Contains("destination.Input2 = source.Output2", result);
        Assert.Contains("destination.Input3 = source.Output3", result);
    }
    
    /// <summary>
    /// The list is the same for every row. The first assertion slices from the first mention of
    /// ThreePortNode, which is also the start of the name ThreePortNode2. The other assertions
    /// require that no Input1 binding occurs from the first mention of ThreePortNode2 or of
    /// SimpleNamedNode onward, so the binding must be generated before both.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(ThreePortNode2), "CreateThreePortNode2Model")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificMethod_ConnectPortsMethodCallOfRequiredInputPortShouldHaveIsRequiredParameterSet(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type> { typeof(ThreePortNode), typeof(ThreePortNode2), typeof(SimpleNamedNode), };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains($"destination.Input1 = source.Output1", result.Substring(result.IndexOf(nameof(ThreePortNode))));
        Assert.DoesNotContain($"destination.Input1 = source.Output1", result.Substring(result.IndexOf(nameof(ThreePortNode2))));
        Assert.DoesNotContain($"destination.Input1 = source.Output1", result.Substring(result.IndexOf(nameof(SimpleNamedNode))));
        Assert.DoesNotContain($"destination.Input1 = source.Output1", result.Substring(result.IndexOf(nameof(SimpleNamedNode))));
    }
    
    /// <summary>
    /// Uses the same slicing as the previous theory: the Input1 binding has to come before the
    /// first mentions of ThreePortNode2 and SimpleNamedNode.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(ThreePortNode2), "CreateThreePortNode2Model")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificMethod_ConnectPortsMethodCallOfRequiredInputPortShouldHaveDisallowNullableOutputParameterSet(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type> { typeof(ThreePortNode), typeof(ThreePortNode2), typeof(SimpleNamedNode), };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);

        // Assert 
        Assert.Contains($"destination.Input1 = source.Output1", result.Substring(result.IndexOf(nameof(ThreePortNode))));
        Assert.DoesNotContain($"destination.Input1 = source.Output1", result.Substring(result.IndexOf(nameof(ThreePortNode2))));
        Assert.DoesNotContain($"destination.Input1 = source.Output1", result.Substring(result.IndexOf(nameof(SimpleNamedNode))));
        Assert.DoesNotContain($"destination.Input1 = source.Output1", result.Substring(result.IndexOf(nameof(SimpleNamedNode))));
    }

    /// <summary>
    /// Adds ThreePortNodeWithReferenceAndStructInputs at the end of the list and applies the same
    /// ordering rule to the Input2 binding. The binding must be present after the first
    /// ThreePortNode mention and absent from the first ThreePortNode2 or SimpleNamedNode mention
    /// onward.
    /// </summary>
    [Theory]
    [InlineData(typeof(ThreePortNodeWithReferenceAndStructInputs), "CreateThreePortNodeWithReferenceAndStructInputsModel")]
    [InlineData(typeof(ThreePortNode), "CreateThreePortNodeModel")]
    [InlineData(typeof(ThreePortNode2), "CreateThreePortNode2Model")]
    [InlineData(typeof(SimpleNamedNode), "CreateSimpleNamedNodeModel")]
    public void SpecificMethod_CallAppropriateConnectPortsMethodBasedOnPortValueType(Type mockNodeType, string factoryMethod)
    {
        // Arrange
        var nodeTypes = new List<Type> { typeof(ThreePortNode), typeof(ThreePortNode2), typeof(SimpleNamedNode), typeof(ThreePortNodeWithReferenceAndStructInputs) };

        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory(nodeTypes);
    
        // Assert 
        Assert.Contains($"destination.Input2 = source.Output2", result.Substring(result.IndexOf(nameof(ThreePortNode))));
        Assert.DoesNotContain($"destination.Input2 = source.Output2", result.Substring(result.IndexOf(nameof(ThreePortNode2))));
        Assert.DoesNotContain($"destination.Input2 = source.Output2", result.Substring(result.IndexOf(nameof(SimpleNamedNode))));
    }
    
    /// <summary>
    /// Mixes int, string, bool and enum parameters; only the name ParseParameter is required.
    /// </summary>
    [Fact]
    public void ParseParameter_ShouldExistInGeneratedCode()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(OneParameterNode), typeof(NodeWithEnumParameter2), typeof(ThreeParameterNode)]);

        // Assert
        Assert.Contains("ParseParameter", result);
    }
    
    /// <summary>
    /// Each enum parameter gets a case keyed by class name and property name joined by a dot, even
    /// where an attribute code exists, as for NodeWithEnumParameter1.Parameter3 with its code p3.
    /// The parse target is nullable for every listed field except
    /// NodeWithEnumParameter1.Parameter2, which parses as Enum1. The result variable is named r_
    /// followed by the class name, a double underscore and the property name, and a failed parse
    /// yields null.
    /// </summary>
    [Fact]
    public void ParseParameter_ShouldContainAllEnumsMentionedInModelNodes()
    {
        // Act
        var generator = new EngineCodeGeneratorService();
        var result = generator.GenerateAllNodesFactory([typeof(NodeWithEnumParameter2), typeof(NodeWithEnumParameter1), typeof(OneEnumParameterNode)]);

        // Assert
        Assert.Contains("case \"NodeWithEnumParameter2.Parameter2\": Enum.TryParse<Enum3?>(value, out var r_NodeWithEnumParameter2__Parameter2) ? r_NodeWithEnumParameter2__Parameter2 : null;", result);
        Assert.Contains("case \"NodeWithEnumParameter1.Parameter1\": Enum.TryParse<Enum1?>(value, out var r_NodeWithEnumParameter1__Parameter1) ? r_NodeWithEnumParameter1__Parameter1 : null;", result);
        Assert.Contains("case \"NodeWithEnumParameter1.Parameter2\": Enum.TryParse<Enum1>(value, out var r_NodeWithEnumParameter1__Parameter2) ? r_NodeWithEnumParameter1__Parameter2 : null;", result);
        Assert.Contains("case \"NodeWithEnumParameter1.Parameter3\": Enum.TryParse<Enum2?>(value, out var r_NodeWithEnumParameter1__Parameter3) ? r_NodeWithEnumParameter1__Parameter3 : null;", result);
        Assert.Contains("case \"OneEnumParameterNode.Parameter\": Enum.TryParse<Enum4?>(value, out var r_OneEnumParameterNode__Parameter) ? r_OneEnumParameterNode__Parameter : null;", result);
    }
}
