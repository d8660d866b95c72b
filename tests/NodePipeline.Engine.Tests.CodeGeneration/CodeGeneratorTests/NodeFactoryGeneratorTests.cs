/*
 * Checks the C# text that NodeFactoryGenerator.Generate produces from models built by
 * TestNodeModelFactory, by searching the generated string rather than compiling or running it.
 * Each test builds a model, generates code, and usually narrows it with TestHelper.ExtractMethod
 * and TestHelper.ExtractSwitchCase before asserting exact substrings, so spacing, indentation and
 * Environment.NewLine breaks in the generator output all matter. Dispatcher methods are expected
 * to hold one case per node descriptor that forwards to a per-node helper named with
 * TypeNameShortSanitized between double underscores, plus a default case that throws. Two private
 * helpers split NodePortInfo constructor calls into argument lists for position-based checks.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.Analyzers.CodeGeneration;
using NodePipeline.Engine.CodeGeneration.Abstractions;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using System.Reflection;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests
{
    /// <summary>
    /// Holds only xUnit facts and theories with no shared fields, so every test regenerates its own
    /// code from a freshly built model; the two private static helpers in the middle only parse
    /// text and never touch the generator.
    /// </summary>
    public class NodeFactoryGeneratorTests
    {
        /// <summary>
        /// Walks every descriptor in the multi-node model and requires a CreateNode case for it:
        /// descriptors with a parameterless constructor must be built with new and leave the switch
        /// with break, the others must throw NodeCanNotBeInitializedWithoutFactoryException with
        /// pipeline id, config type and config id.
        /// </summary>
        [Fact]
        public void CreateNodeMethod_ContainsAllNodeCases()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            // Narrowing to the CreateNode body keeps the case checks from matching text in other
            // generated methods; an empty result means the method was not found and fails the next
            // assertion.
            string createNodeMethod = TestHelper.ExtractMethod(code, "CreateNode");
            Assert.False(String.IsNullOrEmpty(createNodeMethod), "CreateNode method not found in generated code.");

            foreach (var nodeDescriptor in derivedModel.Nodes)
            {
                // The case label comes from the same helper the generator uses, so a change to the
                // label format is followed here without editing the expected text.
                string nodeCase = NodeGeneratorHelper.GetNodeNameCaseString(nodeDescriptor);
                string caseBlock = TestHelper.ExtractSwitchCase(createNodeMethod, nodeCase);
                Assert.False(String.IsNullOrEmpty(caseBlock), $"Case block for node {nodeDescriptor.Name} not found.");
                // HasParameterlessConstructor selects which of the two case shapes is expected;
                // only the constructing branch is also required to contain break.
                if (nodeDescriptor.HasParameterlessConstructor)
                {
                    Assert.Contains($"node = new {nodeDescriptor.TypeNameFull}();", caseBlock);
                    Assert.Contains("break;", caseBlock);
                }
                else
                {
                    Assert.Contains("throw new NodeCanNotBeInitializedWithoutFactoryException(pipelineId, config.Type, config.Id);", caseBlock);
                }
            }


            // These two checks search the whole generated code, not just the CreateNode body:
            // after the switch the node's fields are initialized, and a node still null at the end
            // is turned into NodeWasNotInitializedException.
            Assert.Contains("InitializeNodeFields(pipelineId, node, config.Id);", code);
            Assert.Contains("return node ?? throw new NodeWasNotInitializedException(pipelineId, config.Type, config.Id);", code);

        }

        /// <summary>
        /// Presence check of the public GetAllPorts signature only; parameter types, names and
        /// spacing must match character for character, but the body is not examined.
        /// </summary>
        [Fact]
        public void GetAllPortsMethod_ShouldExistInGeneratedCode()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains("public Dictionary<NodePortKey, NodePortInfo> GetAllPorts(string pipelineId, HashSet<string> nodeTypes, Dictionary<string, IEnumerable<string>> nodeList)", code);
        }

        [Fact]
        public void GetNodeInputPortsMethod_ShouldExistInGeneratedCode()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains("public IEnumerable<NodePortInfo> GetNodeInputPorts(string pipelineId, string nodeType, string nodeId)", code);
        }

        /// <summary>
        /// ConnectPortsStruct may be emitted on one line or with its parameter list and where
        /// clause wrapped, so three layouts are accepted: all on one line, wrapped with a bare line
        /// feed plus indent, or wrapped with Environment.NewLine and eight spaces as in
        /// expectedMethod.
        /// </summary>
        [Fact]
        public void ConnectPortsStruct_ShouldExistInGeneratedCode()
        {
            // All three forms have no space after "nodeId,", so the generator output must
            // reproduce that spacing for any of them to match.
            string expectedMethod =
"private void ConnectPortsStruct<T>(string pipelineId, string nodeId,string nodeType, INodeField<T>? nodeInput, string nodeInputName, Dictionary<string, InputSource> inputs," + Environment.NewLine +
"        string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool disallowNullableOutput = false, bool isRequired = false)" + Environment.NewLine +
"        where T : struct";

            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.True(code.Contains("private void ConnectPortsStruct<T>(string pipelineId, string nodeId,string nodeType, INodeField<T>? nodeInput, string nodeInputName, Dictionary<string, InputSource> inputs, string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool disallowNullableOutput = false, bool isRequired = false) where T : struct") || 
                        code.Contains("private void ConnectPortsStruct<T>(string pipelineId, string nodeId,string nodeType, INodeField<T>? nodeInput, string nodeInputName, Dictionary<string, InputSource> inputs, string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool disallowNullableOutput = false, bool isRequired = false)\n         where T : struct") ||
                        code.Contains(expectedMethod));
        }


        /// <summary>
        /// Same check as the struct variant for ConnectPortsClass, differing only in the where T :
        /// class constraint; the same three layouts are accepted.
        /// </summary>
        [Fact]
        public void ConnectPortsClass_ShouldExistInGeneratedCode()
        {
            string expectedMethod =
"private void ConnectPortsClass<T>(string pipelineId, string nodeId,string nodeType, INodeField<T>? nodeInput, string nodeInputName, Dictionary<string, InputSource> inputs," + Environment.NewLine +
"        string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool disallowNullableOutput = false, bool isRequired = false)" + Environment.NewLine +
"        where T : class";

            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.True(code.Contains("private void ConnectPortsClass<T>(string pipelineId, string nodeId,string nodeType, INodeField<T>? nodeInput, string nodeInputName, Dictionary<string, InputSource> inputs, string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool disallowNullableOutput = false, bool isRequired = false) where T : class") ||
                        code.Contains("private void ConnectPortsClass<T>(string pipelineId, string nodeId,string nodeType, INodeField<T>? nodeInput, string nodeInputName, Dictionary<string, InputSource> inputs, string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool disallowNullableOutput = false, bool isRequired = false)\n        where T : class") ||
                        code.Contains(expectedMethod));
        }

        /// <summary>
        /// TryConnectPorts returns PortConnectionInfo?, has no disallowNullableOutput parameter and
        /// carries a notnull constraint; its wrapped layout breaks after nodeInputName, so the
        /// expected line split sits at a different place than in the two ConnectPorts helpers.
        /// </summary>
        [Fact]
        public void TryConnectPorts_ShouldExistInGeneratedCode()
        {
            string expectedMethod =
"private PortConnectionInfo? TryConnectPorts<T>(string pipelineId, string nodeId, string nodeType, INodeField<T>? nodeInput, string nodeInputName," + Environment.NewLine +
"        Dictionary<string, InputSource> inputs, string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool isRequired = false)" + Environment.NewLine +
"        where T : notnull";

            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.True(code.Contains("private PortConnectionInfo? TryConnectPorts<T>(string pipelineId, string nodeId, string nodeType, INodeField<T>? nodeInput, string nodeInputName, Dictionary<string, InputSource> inputs, string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool isRequired = false) where T : notnull") ||
                        code.Contains("private PortConnectionInfo? TryConnectPorts<T>(string pipelineId, string nodeId, string nodeType, INodeField<T>? nodeInput, string nodeInputName, Dictionary<string, InputSource> inputs, string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool isRequired = false)\n        where T : notnull") ||
                        code.Contains(expectedMethod));
        }

        /// <summary>
        /// Only the declaration of the generic default-value helper is checked here; the per-node
        /// default lookups are expected to call it for parameters without a declared default, as
        /// tested further down.
        /// </summary>
        [Fact]
        public void GetDefaultValue_ShouldExistInGeneratedCode()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains("private static T? GetDefaultValue<T>()", code);

        }

        /// <summary>
        /// The record must carry exactly these five positional members in this order and types,
        /// since the match is a plain substring search over the whole generated code.
        /// </summary>
        [Fact]
        public void PortConnectionInfo_ShouldBeDeclaredInGeneratedCode()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains("private record PortConnectionInfo(bool Connected, object? OutputFieldObj, string FromPortName, string FromNodeType, string FromNodeId);", code);
        }


        /// <summary>
        /// Checks the signature of the dispatcher that CreateNode calls once a node has been
        /// constructed.
        /// </summary>
        [Fact]
        public void InitializeNodeFieldsMethod_ShouldExistInGeneratedCode()
        {
            string expectedText = "private void InitializeNodeFields(string pipelineId, INode node, string nodeId)";

            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains(expectedText, code);
        }

        /// <summary>
        /// Requires a type-pattern case beginning "case &lt;full type&gt; t" for each descriptor in
        /// InitializeNodeFields and a default case that throws NodeNotFoundException with the
        /// runtime type name; matching only the prefix leaves room for any suffix after t.
        /// </summary>
        [Fact]
        public void InitializeNodeFieldsMethod_ContainsSwitchCases()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var methodName = "InitializeNodeFields";
            // Keyed by NodeDescriptor, so two entries count as one key only when NodeDescriptor
            // equality says so; the tally grows each time the loop visits a descriptor in the
            // model's node list.
            var countPerType = new Dictionary<NodeDescriptor, int>();

            // Retrieve the generated code once for all subtests
            var generatedCode = NodeFactoryGenerator.Generate(derivedModel);
            // The method is extracted once and reused for every descriptor in the loop below.
            string method = TestHelper.ExtractMethod(generatedCode, methodName);

            // Ensure that at least one case exists per node type
            foreach (var nodeDescriptor in derivedModel.Nodes)
            {
                Assert.Contains($"case {nodeDescriptor.TypeNameFull} t", method); // Check for presence of case

                // Count the number of cases per node type
                if (!countPerType.TryGetValue(nodeDescriptor, out var value))
                {
                    countPerType.Add(nodeDescriptor, 1);
                }
                else
                {
                    // Pre-increment stores the new count: a descriptor visited a second time goes
                    // from 1 to 2, which the final DoesNotContain rejects.
                    countPerType[nodeDescriptor] = ++value;
                }
            }

            // Check that the default case is present
            Assert.Contains($"default:" + Environment.NewLine + 
                "                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);", method);

            // Ensure no node had more than one case
            Assert.DoesNotContain(countPerType.Values, q => q > 1);
        }

        /// <summary>
        /// Runs once per mock node with its matching model factory; the per-node initializer must
        /// be private static and take the node as its full type name plus the node id.
        /// </summary>
        [Theory]
        [InlineData(typeof(ThreeParameterNode), nameof(TestNodeModelFactory.CreateThreeParameterNodeModel))]
        [InlineData(typeof(ThreePortNode), nameof(TestNodeModelFactory.CreateThreePortNodeModel))]
        [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
        public void SpecificInitializeNodeFieldsMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
        {
            // The descriptor supplies both the sanitized short name used inside the method name
            // and the full type name used as the parameter type.
            var descriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);
            string expectedText = $"private static void Initialize__{descriptor.TypeNameShortSanitized}__NodeFields({descriptor.TypeNameFull} node, string nodeId)";

            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains(expectedText, code);
        }

        /// <summary>
        /// For every field of the mock node, the per-node initializer must assign a new NodeField
        /// with Name, Code from NodeFieldCodeGenerator and Direction, laid out with eight spaces
        /// before the braces and twelve before each member.
        /// </summary>
        [Theory]
        [InlineData(typeof(ThreeParameterNode), nameof(TestNodeModelFactory.CreateThreeParameterNodeModel))]
        [InlineData(typeof(ThreePortNode), nameof(TestNodeModelFactory.CreateThreePortNodeModel))]
        [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
        public void SpecificInitializeNodeFieldsMethod_InitializesAllFields(Type mockNodeType, string factoryMethod)
        {
            // The descriptor is taken from the mock type itself, while the generated code comes
            // from the named factory model, so the two must describe the same node.
            var descriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);
            var methodName = $"Initialize__{descriptor.TypeNameShortSanitized}__NodeFields";

            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            string generatedCode = NodeFactoryGenerator.Generate(derivedModel);
            // Extracting the method body from the generated code
            string method = TestHelper.ExtractMethod(generatedCode, methodName);


            // Fields is not filtered by direction, so inputs, outputs and parameters all need an
            // initializer in the generated method.
            foreach (var field in descriptor.Fields)
            {
                // Build expected field initializations
                var expectedField = $"node.{field.PropertyName} = new NodeField<{field.ValueType + (field.IsNullableValueType ? "?" : string.Empty)}>()" + Environment.NewLine +
                                    "        {" + Environment.NewLine +
                                    "            Name = \"" + field.FieldName + "\"," + Environment.NewLine +
                                    $"            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, \"{field.FieldName}\", FieldDirection.{field.Direction.ToString()})," + Environment.NewLine +
                                    $"            Direction = FieldDirection.{field.Direction}," + Environment.NewLine +
                                    "        };";

                // Second accepted form: the same block with an extra comment line before the
                // closing brace; either passes. The generic argument gets a trailing ? only when
                // IsNullableValueType is set, so a field with ValueType int and that flag true
                // expects NodeField<int?>.
                var expectedField_runtime = $"node.{field.PropertyName} = new NodeField<{field.ValueType + (field.IsNullableValueType ? "?" : string.Empty)}>()" + Environment.NewLine +
                                    "        {" + Environment.NewLine +
                                    "            Name = \"" + field.FieldName + "\"," + Environment.NewLine +
                                    $"            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, \"{field.FieldName}\", FieldDirection.{field.Direction.ToString()})," + Environment.NewLine +
                                    $"            Direction = FieldDirection.{field.Direction}," + Environment.NewLine +
                                    "            // Description intentionally omitted for runtime" + Environment.NewLine +
                                    "        };";

                Assert.True(method.Contains(expectedField) || method.Contains(expectedField_runtime));
            }
        }





        /// <summary>
        /// Each descriptor's GetParameterCodes case must return the parameterless per-node helper;
        /// the failure message falls back to the full type name when Name is empty.
        /// </summary>
        [Fact]
        public void GetParameterCodesMethod_ContainsAllNodeCases()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            string mtd = TestHelper.ExtractMethod(code, "GetParameterCodes");
            Assert.False(string.IsNullOrEmpty(mtd), "GetParameterCodes method not found in generated code.");

            // Verify each node type has a corresponding case with a return of GetParameterCodesFor__{Type}
            foreach (var nodeDescriptor in derivedModel.Nodes)
            {
                string nodeCase = NodeGeneratorHelper.GetNodeNameCaseString(nodeDescriptor);
                string caseBlock = TestHelper.ExtractSwitchCase(mtd, nodeCase);
                Assert.False(string.IsNullOrEmpty(caseBlock), $"Case block for node {(string.IsNullOrEmpty(nodeDescriptor.Name) ? nodeDescriptor.TypeNameFull : nodeDescriptor.Name)} not found.");
                // The per-node helper takes no arguments, so the case body is a bare call with the
                // sanitized short name between double underscores.
                Assert.Contains($"return GetParameterCodesFor__{nodeDescriptor.TypeNameShortSanitized}__Node();", caseBlock);
            }
        }

        /// <summary>
        /// Repeats the per-case check above and adds that the default case throws
        /// NodeTypeNotFoundException with the node type as its only argument.
        /// </summary>
        [Fact]
        public void Generate_GetParameterCodesMethod_ContainsAllNodeCasesWithCorrectReturnMethods()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            string mtd = TestHelper.ExtractMethod(code, "GetParameterCodes");
            Assert.False(string.IsNullOrEmpty(mtd), "GetParameterCodes method not found in generated code.");

            foreach (var nodeDescriptor in derivedModel.Nodes)
            {
                string nodeCase = NodeGeneratorHelper.GetNodeNameCaseString(nodeDescriptor);
                string caseBlock = TestHelper.ExtractSwitchCase(mtd, nodeCase);
                Assert.False(string.IsNullOrEmpty(caseBlock), $"Case block for node {(string.IsNullOrEmpty(nodeDescriptor.Name) ? nodeDescriptor.TypeNameFull : nodeDescriptor.Name)} not found.");

                string returnStatement = $"return GetParameterCodesFor__{nodeDescriptor.TypeNameShortSanitized}__Node();";
                Assert.Contains(returnStatement, caseBlock);
            }

            // The default label and the throw must be one Environment.NewLine and sixteen spaces
            // apart, the indentation of statements inside the generated switch.
            Assert.Contains($"default:" + Environment.NewLine +
                "                throw new NodeTypeNotFoundException(nodeType);", mtd);
        }



        /// <summary>
        /// OneParameterNode is looked up in the multi-node model, so its helper must be generated
        /// even when other nodes share the same output.
        /// </summary>
        [Theory]
        [InlineData(typeof(OneParameterNode), nameof(TestNodeModelFactory.CreateMultipleNodesModel))]
        [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
        public void SpecificGetParameterCodesMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
        {
            var descriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);
            string expectedText = $"private IEnumerable<string> GetParameterCodesFor__{descriptor.TypeNameShortSanitized}__Node()"; // parameterless
            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains(expectedText, code);
        }

        /// <summary>
        /// Takes the descriptor straight from SimpleNamedNode.GetDescriptor rather than through
        /// TestHelper, so the helper name is checked against the mock's own descriptor.
        /// </summary>
        [Fact]
        public void SpecificGetParameterCodesMethod_HasCorrectName()
        {
            var descriptor = SimpleNamedNode.GetDescriptor();
            string expectedText = $"private IEnumerable<string> GetParameterCodesFor__{descriptor.TypeNameShortSanitized}__Node()"; // parameterless

            var derivedModel = TestNodeModelFactory.CreateSimpleNamedNodeModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains(expectedText, code);
        }

        /// <summary>
        /// Requires every parameter's field name, as a quoted string literal, inside the per-node
        /// GetParameterCodes helper; fields with other directions are not checked.
        /// </summary>
        [Fact]
        public void SpecificGetParameterCodesMethod_ContainsAllParameters()
        {
            var nodeType = ThreeParameterNode.GetDescriptor().TypeNameShortSanitized;
            string methodName = $"GetParameterCodesFor__{nodeType}__Node";
            
            var code = NodeFactoryGenerator.Generate(TestNodeModelFactory.CreateThreeParameterNodeModel());

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"{methodName} method not found.");

            // The model is built a second time to read the expected fields, so the test relies on
            // the factory producing the same node fields on each call.
            var derivedModel = TestNodeModelFactory.CreateThreeParameterNodeModel();
            // First throws when no node is named ThreeParameterNode, which fails the test before
            // the NotNull check is reached.
            var targetNode = derivedModel.Nodes.First(n => n.Name == "ThreeParameterNode");
            Assert.NotNull(targetNode);

            var parameters = targetNode.Fields.Where(q => q.Direction == FieldDirection.Parameter);
            foreach (var param in parameters)
            {
                Assert.Contains($"\"{param.FieldName}\"", mtd);
            }
        }

        [Fact]
        public void SpecificGetParameterCodesMethod_ContainsAllParameterNamesWithAttributeSupport()
        {
            var derivedModel = TestNodeModelFactory.CreateThreeParameterNodeModel();

            // Takes the first node of the model instead of searching by name, so it depends on the
            // three-parameter model listing that node first.
            var targetNode = derivedModel.Nodes[0];
            string methodName = $"GetParameterCodesFor__{targetNode.TypeNameShortSanitized}__Node";

            var code = NodeFactoryGenerator.Generate(derivedModel);

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"Method {methodName} not found in generated code.");

            var parameters = targetNode.Fields.Where(q => q.Direction == FieldDirection.Parameter);
            foreach (var param in parameters)
            {
                Assert.Contains($"\"{param.FieldName}\"", mtd);
            }
        }


        [Fact]
        public void GetNodePortsMethod_ShouldExistInGeneratedCode()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            // The private dispatcher maps a node type string and node id to that node's port
            // dictionary, separate from the public GetAllPorts.
            Assert.Contains("private Dictionary<NodePortKey, NodePortInfo> GetNodePorts(string pipelineId, string nodeType, string nodeId)", code);
        }

        /// <summary>
        /// Each descriptor's case in GetNodePorts must forward to the per-node port builder, and an
        /// unknown type must throw NodeNotFoundException with pipeline id, node type and node id.
        /// </summary>
        [Fact]
        public void GetNodePortsMethod_ContainsAllNodeCases()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            string getNodePortsMethod = TestHelper.ExtractMethod(code, "GetNodePorts");
            Assert.False(String.IsNullOrEmpty(getNodePortsMethod), "GetNodePorts method not found in generated code.");

            foreach (var nodeDescriptor in derivedModel.Nodes)
            {
                string nodeCase = NodeGeneratorHelper.GetNodeNameCaseString(nodeDescriptor);
                string caseBlock = TestHelper.ExtractSwitchCase(getNodePortsMethod, nodeCase);
                Assert.False(String.IsNullOrEmpty(caseBlock), $"Case block for node {nodeDescriptor.Name} not found.");
                // Only nodeId is forwarded, matching the per-node builder's single-parameter
                // static signature checked below.
                Assert.Contains($"return Get__{nodeDescriptor.TypeNameShortSanitized}__NodePorts(nodeId);", caseBlock);
            }

            Assert.Contains($"default:" + Environment.NewLine +
                $"                throw new NodeNotFoundException(pipelineId, nodeType, nodeId);", getNodePortsMethod);
        }


        /// <summary>
        /// The per-node port builder must be private static, return the same dictionary type as the
        /// dispatcher and take only the node id.
        /// </summary>
        [Theory]
        [InlineData(typeof(ThreeParameterNode), nameof(TestNodeModelFactory.CreateThreeParameterNodeModel))]
        [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
        public void SpecificGetNodePortsMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
        {
            var descriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);

            string expectedMethod = $"private static Dictionary<NodePortKey, NodePortInfo> Get__{descriptor.TypeNameShortSanitized}__NodePorts(string nodeId)";
            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains(expectedMethod, code);
        }

        /// <summary>
        /// Same checks as GetNodePortsMethod_ContainsAllNodeCases, with a failure message that
        /// names the full type when Name is empty.
        /// </summary>
        [Fact]
        public void SpecificGetNodePortsMethod_ContainsAllNodeCases()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            string getNodePortsMethod = TestHelper.ExtractMethod(code, "GetNodePorts");
            Assert.False(String.IsNullOrEmpty(getNodePortsMethod), "GetNodePorts method not found in generated code.");

            foreach (var nodeDescriptor in derivedModel.Nodes)
            {
                // Falls back to the full type name in the message when Name is empty.
                var description = String.IsNullOrEmpty(nodeDescriptor.Name) ? nodeDescriptor.TypeNameFull : nodeDescriptor.Name;
                string nodeCase = NodeGeneratorHelper.GetNodeNameCaseString(nodeDescriptor);
                string caseBlock = TestHelper.ExtractSwitchCase(getNodePortsMethod, nodeCase);
                Assert.False(String.IsNullOrEmpty(caseBlock), $"Case block for node {description} not found.");
                Assert.Contains($"return Get__{nodeDescriptor.TypeNameShortSanitized}__NodePorts(nodeId);", caseBlock);
            }

            Assert.Contains($"default:" + Environment.NewLine +
                $"                throw new NodeNotFoundException(pipelineId, nodeType, nodeId);", getNodePortsMethod);
        }

        /// <summary>
        /// For each input and output port of each node, the per-node builder must key the port by
        /// nodeId, field name and a lowercase bool that is true for inputs, and the sixth
        /// NodePortInfo argument must carry the same bool.
        /// </summary>
        [Fact]
        public void SpecificGetNodePortsMethod_ContainsCorrectInputProperty()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);

            foreach (var node in derivedModel.Nodes)
            {
                string methodName = $"Get__{node.TypeNameShortSanitized}__NodePorts";
                string mtd = TestHelper.ExtractMethod(code, methodName);
                Assert.False(String.IsNullOrEmpty(mtd), $"Method {methodName} not found in generated code.");

                // Parameter fields are excluded because only inputs and outputs are ports.
                var nodePorts = node.Fields.Where(f => f.Direction == FieldDirection.Input || f.Direction == FieldDirection.Output);

                foreach (var port in nodePorts)
                {
                    bool isInputPort = port.Direction == FieldDirection.Input;
                    // bool.ToString yields True or False; lowering it gives the C# literal the
                    // generated code contains, so an output port expects false in both places.
                    string fieldDirection = $"{isInputPort.ToString().ToLower()}";

                    Assert.Contains($"new NodePortKey(nodeId, \"{port.FieldName}\", {fieldDirection})", mtd);

                    // Arguments are read by position: index 1 is the typeof value type, 2 the
                    // nullability flag, 3 required, 4 disallow-nullable-output and 5 the input
                    // flag, as this and the following tests use them.
                    var valueParameters = ExtractNodePortInfoParametersFromMethodCode(mtd, port.FieldName);

                    // ElementAtOrDefault returns null when fewer than six arguments were found, so
                    // a short argument list fails the equality instead of throwing.
                    Assert.Equal(fieldDirection, valueParameters.ElementAtOrDefault(5));
                }
            }
        }

        /// <summary>
        /// Checks positions 1 and 2 of each NodePortInfo: typeof of the port's ValueType and its
        /// lowercase nullability flag, e.g. a nullable int port expects typeof(int) and true.
        /// </summary>
        [Fact]
        public void SpecificGetNodePortsMethod_ContainsCorrectPortValueType()
        {
            var derivedModel = TestNodeModelFactory.CreateThreePortNodeModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);

            foreach (var node in derivedModel.Nodes)
            {
                string methodName = $"Get__{node.TypeNameShortSanitized}__NodePorts";
                string mtd = TestHelper.ExtractMethod(code, methodName);
                Assert.False(String.IsNullOrEmpty(mtd), $"Method {methodName} not found in generated code.");

                var nodePorts = node.Fields.Where(f => f.Direction == FieldDirection.Input || f.Direction == FieldDirection.Output);

                foreach (var port in nodePorts)
                {
                    var valueParameters = ExtractNodePortInfoParametersFromMethodCode(mtd, port.FieldName);

                    Assert.Equal($"typeof({port.ValueType})", valueParameters.ElementAtOrDefault(1));
                    Assert.Equal($"{port.IsNullableValueType.ToString().ToLower()}", valueParameters.ElementAtOrDefault(2));
                }
            }
        }

        /// <summary>
        /// A port with no Metadata is treated as not required and expects false at index 3; one
        /// with IsRequired set expects true.
        /// </summary>
        [Theory]
        [InlineData(nameof(TestNodeModelFactory.CreateThreePortNodeModel))]
        [InlineData(nameof(TestNodeModelFactory.CreateThreePortNode2Model))]
        public void SpecificGetNodePortsMethod_ContainsCorrectRequiredProperty(string factoryMethod)
        {
            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);

            foreach (var node in derivedModel.Nodes)
            {
                string methodName = $"Get__{node.TypeNameShortSanitized}__NodePorts";
                string mtd = TestHelper.ExtractMethod(code, methodName);
                Assert.False(String.IsNullOrEmpty(mtd), $"Method {methodName} not found in generated code.");

                var nodePorts = node.Fields.Where(f => f.Direction == FieldDirection.Input || f.Direction == FieldDirection.Output);

                foreach (var port in nodePorts)
                {
                    // The null-conditional plus ?? gives false both when Metadata is missing and
                    // when IsRequired is false.
                    bool isRequired = port.Metadata?.IsRequired ?? false;
                    var valueParameters = ExtractNodePortInfoParametersFromMethodCode(mtd, port.FieldName);
                    Assert.Equal($"{isRequired.ToString().ToLower()}", valueParameters.ElementAtOrDefault(3));
                }
            }
        }

        /// <summary>
        /// Same pattern as the required check, for DisallowNullableOutput at index 4, with missing
        /// Metadata again meaning false.
        /// </summary>
        [Theory]
        [InlineData(nameof(TestNodeModelFactory.CreateThreePortNodeModel))]
        [InlineData(nameof(TestNodeModelFactory.CreateThreePortNode2Model))]
        public void SpecificGetNodePortsMethod_ContainsCorrectDisallowNullableInputProperty(string factoryMethod)
        {
            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);

            foreach (var node in derivedModel.Nodes)
            {
                string methodName = $"Get__{node.TypeNameShortSanitized}__NodePorts";
                string mtd = TestHelper.ExtractMethod(code, methodName);
                Assert.False(String.IsNullOrEmpty(mtd), $"Method {methodName} not found in generated code.");

                var nodePorts = node.Fields.Where(f => f.Direction == FieldDirection.Input || f.Direction == FieldDirection.Output);

                foreach (var port in nodePorts)
                {
                    bool disallowNullableOutput = port.Metadata?.DisallowNullableOutput ?? false;

                    var valueParameters = ExtractNodePortInfoParametersFromMethodCode(mtd, port.FieldName);

                    Assert.Equal($"{disallowNullableOutput.ToString().ToLower()}", valueParameters.ElementAtOrDefault(4));
                }
            }
        }

        /// <summary>
        /// Cuts a fixed-length prefix off a NodePortInfo call and splits the remaining arguments on
        /// commas; it does not look inside the text to find the parentheses.
        /// </summary>
        private static string[] ExtractNodePortInfoParameters(string nodePortInfoCode)
        {
            const string prefix = "new NodePortInfo(";

            // A string shorter than the prefix plus two characters is rejected with a bare
            // Exception, which fails the calling test.
            if (nodePortInfoCode.Length < prefix.Length + 2)
                throw new Exception();

            // Starts after the 17-character prefix and drops the final character: for "new
            // NodePortInfo(a, b)" of length 22 the slice is Substring(17, 4), which gives "a, b".
            var valueParametersString = nodePortInfoCode.Substring(prefix.Length, nodePortInfoCode.Length - (prefix.Length + 1));

            // TrimEntries strips the space after each comma and RemoveEmptyEntries drops empty
            // pieces, so "a, b" yields the two items "a" and "b".
            return valueParametersString.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        }

        private static string[] ExtractNodePortInfoParametersFromMethodCode(string methodCode, string fieldName)
        {
            // The closing quote after the field name is part of the search, so a field named In
            // does not match the NodePortInfo of a field named Input; Ordinal keeps the match
            // culture-independent.
            var startIndex = methodCode.IndexOf("new NodePortInfo(\"" + fieldName + "\"", StringComparison.Ordinal);
            // endIndex is the first line break after the match, so only the rest of that generated
            // line is examined and each NodePortInfo is expected to end its own line.
            var endIndex = methodCode.IndexOf(Environment.NewLine, startIndex + 1, StringComparison.Ordinal);
            // The slice starts one character past the match and stops before the line break; after
            // ExtractNodePortInfoParameters removes 17 leading characters, the opening quote of
            // the field name goes with them, and only arguments from index 1 on are compared.
            var nodeInputPortInfo = methodCode.Substring(startIndex + 1, endIndex - startIndex - 1);

            return ExtractNodePortInfoParameters(nodeInputPortInfo);
        }



        [Fact]
        public void ReadParameterValue_ShouldExistInGeneratedCode()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            // The public reader takes the raw parameter text as a nullable string and returns the
            // parsed value as object.
            Assert.Contains("public object? ReadParameterValue(string pipelineId, string nodeId, string nodeType, string parameterName, string? valueString)", code);
        }

        /// <summary>
        /// Each descriptor's case in ReadParameterValue must forward to its per-node reader, and an
        /// unknown type must throw NodeTypeNotFoundException with the node type alone.
        /// </summary>
        [Fact]
        public void ReadParameterValue_ContainsAllNodeCases()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            string readParameterValueMethod = TestHelper.ExtractMethod(code, "ReadParameterValue");
            Assert.False(String.IsNullOrEmpty(readParameterValueMethod), "ReadParameterValue method not found in generated code.");

            foreach (var nodeDescriptor in derivedModel.Nodes)
            {
                string nodeCase = NodeGeneratorHelper.GetNodeNameCaseString(nodeDescriptor);

                string caseBlock = TestHelper.ExtractSwitchCase(readParameterValueMethod, nodeCase);
                Assert.False(String.IsNullOrEmpty(caseBlock), $"Case block for node {nodeDescriptor.Name} not found.");
                // The dispatcher receives nodeId before nodeType, but the per-node reader is
                // called with nodeType before nodeId, matching that reader's own signature checked
                // below.
                Assert.Contains($"return ReadParameterValueFrom__{nodeDescriptor.TypeNameShortSanitized}__Node(pipelineId, nodeType, nodeId, parameterName, valueString);", caseBlock);
            }
            
            Assert.Contains($"default:" + Environment.NewLine + "                throw new NodeTypeNotFoundException(nodeType);", readParameterValueMethod);
        }


        /// <summary>
        /// The per-node reader must be private static and keep the five-parameter order used in the
        /// dispatcher's forwarding call.
        /// </summary>
        [Theory]
        [InlineData(typeof(ThreeParameterNode), nameof(TestNodeModelFactory.CreateThreeParameterNodeModel))]
        [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
        public void SpecificReadParameterValueMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
        {
            var descriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);
            string expectedText = $"private static object? ReadParameterValueFrom__{descriptor.TypeNameShortSanitized}__Node(string pipelineId, string nodeType, string nodeId, string parameterName, string? valueString)";

            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains(expectedText, code);
        }

        /// <summary>
        /// Each parameter needs its own string-literal case in the per-node reader, and an unknown
        /// name must throw NodeParameterNotFoundException with pipeline id, parameter name, node
        /// type and node id.
        /// </summary>
        [Fact]
        public void SpecificReadParameterValueMethod_ContainsAllParameters()
        {
            var descriptor = ThreeParameterNode.GetDescriptor();
            string methodName = $"ReadParameterValueFrom__{descriptor.TypeNameShortSanitized}__Node";

            var derivedModel = TestNodeModelFactory.CreateThreeParameterNodeModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"{methodName} method not found in generated code.");

            var parameters = descriptor.Fields.Where(f => f.Direction == FieldDirection.Parameter);

            foreach (var param in parameters)
            {
                // The closing quote and colon are part of the label, so a parameter whose name
                // starts another parameter's name still matches only its own case.
                string caseLabel = $"case \"{param.FieldName}\":";
                string caseBlock = TestHelper.ExtractSwitchCase(mtd, caseLabel);
                Assert.False(string.IsNullOrEmpty(caseBlock), $"Case block for parameter {param} not found.");
            }

            Assert.Contains($"default:" + Environment.NewLine +
                "                throw new NodeParameterNotFoundException(pipelineId, parameterName, nodeType, nodeId);", mtd);
        }

        /// <summary>
        /// Each parameter case must return ParseParameter instantiated with the parameter's
        /// ValueType alone, without the ? that field initializers add for IsNullableValueType.
        /// </summary>
        [Fact]
        public void SpecificReadParameterValueMethod_ReturnsCallsMethodWithAppropriateType()
        {
            var descriptor = ThreeParameterNode.GetDescriptor();
            string methodName = $"ReadParameterValueFrom__{descriptor.TypeNameShortSanitized}__Node";

            var derivedModel = TestNodeModelFactory.CreateThreeParameterNodeModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"{methodName} method not found in generated code.");

            var parameters = descriptor.Fields.Where(f => f.Direction == FieldDirection.Parameter);

            foreach (var param in parameters)
            {
                string caseLabel = $"case \"{param.FieldName}\":";
                string caseBlock = TestHelper.ExtractSwitchCase(mtd, caseLabel);
                Assert.False(string.IsNullOrEmpty(caseBlock), $"Case block for parameter {param} not found.");

                Assert.Contains($"return ParseParameter<{param.ValueType}>(valueString);", caseBlock);
            }
        }





        [Fact]
        public void GetNodeOutputs_ShouldExistInGeneratedCode()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            // GetNodeOutputs dispatches on the node instance rather than on a type string, which
            // is why its cases are type patterns.
            Assert.Contains("private IReadOnlyDictionary<string, object> GetNodeOutputs(string pipelineId, string nodeId, INode node)", code);
        }

        /// <summary>
        /// Each descriptor's case in GetNodeOutputs must pass the typed pattern variable to the
        /// per-node output helper, and an unmatched node must throw NodeNotFoundException with its
        /// runtime type name.
        /// </summary>
        [Fact]
        public void GetNodeOutputs_ContainsAllNodeCases()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            string getNodeOutputsMethod = TestHelper.ExtractMethod(code, "GetNodeOutputs");
            Assert.False(String.IsNullOrEmpty(getNodeOutputsMethod), "ReadParameterValue method not found in generated code.");

            foreach (var nodeDescriptor in derivedModel.Nodes)
            {
                string nodeCaseFirstPart = $"case {nodeDescriptor.TypeNameFull} t";
                // Cutting at the first colon recovers the whole label with its variable suffix:
                // for "case Sample.Node t2: ..." codePart is "case Sample.Node t2" and varName is
                // "2", so the expected call passes t2.
                var codePart = getNodeOutputsMethod.Substring(getNodeOutputsMethod.IndexOf(nodeCaseFirstPart, StringComparison.Ordinal)).Split(':')[0];
                var varName = codePart.Substring(nodeCaseFirstPart.Length);
                // The full label, including the variable, is what ExtractSwitchCase is given, so
                // the case body is found even when the suffix varies between nodes.
                string caseBlock = TestHelper.ExtractSwitchCase(getNodeOutputsMethod, codePart);

                Assert.False(String.IsNullOrEmpty(caseBlock), $"Case block for node {nodeDescriptor.Name} not found.");
                Assert.Contains($"return Get__{nodeDescriptor.TypeNameShortSanitized}__NodeOutputs(nodeId, t{varName});", caseBlock);
            }

            Assert.Contains($"default:" + Environment.NewLine + "                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);", getNodeOutputsMethod);
        }


        /// <summary>
        /// Unlike the per-node port builder, the output helper is expected without static and takes
        /// the node as its full type name.
        /// </summary>
        [Theory]
        [InlineData(typeof(ThreeParameterNode), nameof(TestNodeModelFactory.CreateThreeParameterNodeModel))]
        [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
        public void SpecificGetNodeOutputsMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
        {
            var descriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);
            string expectedText = $"private IReadOnlyDictionary<string, object> Get__{descriptor.TypeNameShortSanitized}__NodeOutputs(string nodeId, {descriptor.TypeNameFull} node)";

            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains(expectedText, code);
        }

        /// <summary>
        /// Each output port must appear as a dictionary entry whose key is the output's field code
        /// and whose value is the node property itself; the doubled braces produce literal braces
        /// and the trailing comma is required.
        /// </summary>
        [Fact]
        public void SpecificGetNodeOutputsMethod_ContainsAllOutputPorts()
        {
            var descriptor = ThreePortNode.GetDescriptor();
            string methodName = $"Get__{descriptor.TypeNameShortSanitized}__NodeOutputs";

            var derivedModel = TestNodeModelFactory.CreateThreePortNodeModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"{methodName} method not found in generated code.");

            // Only outputs are listed; inputs and parameters are not expected in the returned
            // dictionary.
            var outputs = descriptor.Fields.Where(f => f.Direction == FieldDirection.Output);
            foreach (var output in outputs)
            {
                Assert.Contains($"{{ NodeFieldCodeGenerator.GenerateFieldCode(nodeId, \"{output.FieldName}\", FieldDirection.Output), node.{output.PropertyName} }},", mtd);
            }
        }



        [Fact]
        public void SetNodeParametersValues_ShouldExistInGeneratedCode()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            // The public setter is generic over TNode constrained to INode and takes parameter
            // values already parsed to object.
            Assert.Contains("public void SetNodeParametersValues<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, object?> parameters) where TNode : INode", code);
        }

        /// <summary>
        /// Each descriptor's case in SetNodeParametersValues must call the per-node setter with the
        /// typed pattern variable and then break; an unmatched node throws NodeNotFoundException.
        /// </summary>
        [Fact]
        public void SetNodeParametersValues_ContainsAllNodeCases()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            string setNodeParametersValuesMethod = TestHelper.ExtractMethod(code, "SetNodeParametersValues");
            Assert.False(String.IsNullOrEmpty(setNodeParametersValuesMethod), "SetNodeParametersValues method not found in generated code.");

            foreach (var nodeDescriptor in derivedModel.Nodes)
            {
                string nodeCaseFirstPart = $"case {nodeDescriptor.TypeNameFull} t";
                var codePart = setNodeParametersValuesMethod.Substring(setNodeParametersValuesMethod.IndexOf(nodeCaseFirstPart, StringComparison.Ordinal)).Split(':')[0];
                var varName = codePart.Substring(nodeCaseFirstPart.Length);
                string caseBlock = TestHelper.ExtractSwitchCase(setNodeParametersValuesMethod, codePart);

                Assert.False(String.IsNullOrEmpty(caseBlock), $"Case block for node {nodeDescriptor.Name} not found.");

                // The call and break must sit on consecutive lines, break indented by sixteen
                // spaces, so the expected text spans a line break.
                var expectedCode = $"Set__{nodeDescriptor.TypeNameShortSanitized}__NodeParametersValues(t{varName}, nodeId, parameters);" + Environment.NewLine + "                break;";
                Assert.Contains(expectedCode, caseBlock);
            }

            Assert.Contains("default:" + Environment.NewLine + "                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);", setNodeParametersValuesMethod);
        }


        /// <summary>
        /// The per-node setter must be private static and take the node as its full type name, the
        /// node id and the parameter dictionary.
        /// </summary>
        [Theory]
        [InlineData(typeof(ThreeParameterNode), nameof(TestNodeModelFactory.CreateThreeParameterNodeModel))]
        [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
        public void SpecificSetNodeParametersValuesMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
        {
            var descriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);
            string expectedText = $"private static void Set__{descriptor.TypeNameShortSanitized}__NodeParametersValues({descriptor.TypeNameFull} node, string nodeId, Dictionary<string, object?> parameters)";

            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains(expectedText, code);
        }

        /// <summary>
        /// For each parameter the per-node setter must read the dictionary entry, check it against
        /// the parameter's ValueType with an is pattern and assign it to the property's Value.
        /// </summary>
        [Fact]
        public void SpecificSetNodeParametersValuesMethod_ContainsAllParameters()
        {
            var descriptor = ThreeParameterNode.GetDescriptor();
            string methodName = $"Set__{descriptor.TypeNameShortSanitized}__NodeParametersValues";

            var derivedModel = TestNodeModelFactory.CreateThreeParameterNodeModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"{methodName} method not found in generated code.");

            var parameters = descriptor.Fields.Where(f => f.Direction == FieldDirection.Parameter);

            foreach (var parameter in parameters)
            {
                // Locates the TryGetValue line for this parameter by its quoted name and keeps
                // only that line by splitting on Environment.NewLine.
                var tryGetValNameBlock = mtd.Substring(mtd.IndexOf($"if (parameters.TryGetValue(\"{parameter.FieldName}\", out var val", StringComparison.Ordinal))
                    .Split(Environment.NewLine)[0];

                // Taking the text from "out var " up to the first closing parenthesis gives a
                // token such as "out var val3".
                var outVarToken = tryGetValNameBlock.Substring(tryGetValNameBlock.IndexOf("out var ", StringComparison.Ordinal))
                    .Split(')')[0];

                // Skipping the eleven characters of "out var val" leaves the numeric suffix, "3"
                // in that example; Int32.Parse fails the test if the suffix is not a number.
                var varNamePart = outVarToken.Substring(11);
                int varName = Int32.Parse(varNamePart);

                var targetType = parameter.ValueType;

                // With suffix 3 the expected block reads val3 and typedVal3, and the assignment to
                // the property's Value follows on the next line indented by twelve spaces.
                var expectedTryGetValBlock = $"if (parameters.TryGetValue(\"{parameter.FieldName}\", out var val{varName}) && val{varName} is {targetType} typedVal{varName})" +
                    Environment.NewLine +
                    $"            node.{parameter.PropertyName}.Value = typedVal{varNamePart};";

                Assert.Contains(expectedTryGetValBlock, mtd);
            }
        }



        [Fact]
        public void GetParameterDefaultValue_ShouldExistInGeneratedCode()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            // The public default lookup takes only a node type and parameter name, with no
            // pipeline or node id.
            Assert.Contains("public object? GetParameterDefaultValue(string nodeType, string parameterName)", code);
        }

        [Fact]
        public void GetParameterDefaultValue_ContainsAllNodeCases()
        {
            var derivedModelFull = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModelFull);
            // ExtractMethod is given only the text from the public signature onward, so earlier
            // text starting with the same name, such as the per-node GetParameterDefaultValueFor__
            // helpers, cannot be picked instead.
            var targetMethodIndex = code.IndexOf("public object? GetParameterDefaultValue(", StringComparison.Ordinal);
            var remainingCodeToCheck = code.Substring(targetMethodIndex);
            string mtd = TestHelper.ExtractMethod(remainingCodeToCheck, "GetParameterDefaultValue");
            Assert.False(String.IsNullOrEmpty(mtd), "GetParameterDefaultValue method not found in generated code.");

            foreach (var nodeDescriptor in derivedModelFull.Nodes)
            {
                string nodeCase = NodeGeneratorHelper.GetNodeNameCaseString(nodeDescriptor);

                string caseBlock = TestHelper.ExtractSwitchCase(mtd, nodeCase);
                Assert.False(string.IsNullOrEmpty(caseBlock), $"Case block for node {nodeDescriptor.Name} not found.");
                // Each case forwards only the parameter name, since defaults depend on the node
                // type and not on a node instance.
                Assert.Contains($"return GetParameterDefaultValueFor__{nodeDescriptor.TypeNameShortSanitized}__Node(parameterName);", caseBlock);
            }

            // This default throws NodeParameterNotFoundException with parameter name and node
            // type, a shorter overload than the one used by the per-node reader.
            Assert.Contains("default:" + Environment.NewLine + "                throw new NodeParameterNotFoundException(parameterName, nodeType);", mtd);
        }


        /// <summary>
        /// The per-node default helper must be private static and take only the parameter name.
        /// </summary>
        [Theory]
        [InlineData(typeof(ThreeParameterNode), nameof(TestNodeModelFactory.CreateThreeParameterNodeModel))]
        [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
        public void SpecificGetParameterDefaultValueMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
        {
            var descriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);
            string expectedText = $"private static object? GetParameterDefaultValueFor__{descriptor.TypeNameShortSanitized}__Node(string parameterName)";

            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains(expectedText, code);
        }

        /// <summary>
        /// Each parameter needs its own case in the per-node default helper, and an unknown name
        /// throws with the descriptor's Name written into the generated code as a string literal.
        /// </summary>
        [Fact]
        public void SpecificGetParameterDefaultValueMethod_ContainsAllParameters()
        {
            var descriptor = ThreeParameterNode.GetDescriptor();
            string methodName = $"GetParameterDefaultValueFor__{descriptor.TypeNameShortSanitized}__Node";

            var derivedModel = TestNodeModelFactory.CreateThreeParameterNodeModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"{methodName} method not found in generated code.");

            var parameters = descriptor.Fields.Where(f => f.Direction == FieldDirection.Parameter);

            foreach (var param in parameters)
            {
                string caseLabel = $"case \"{param.FieldName}\":";
                string caseBlock = TestHelper.ExtractSwitchCase(mtd, caseLabel);
                Assert.False(string.IsNullOrEmpty(caseBlock), $"Case block for parameter {param} not found.");
            }

            Assert.Contains("default:" + Environment.NewLine + $"                throw new NodeParameterNotFoundException(parameterName, \"{descriptor.Name}\");", mtd);
        }

        /// <summary>
        /// Only parameters without a DefaultValue in Metadata, including those with no Metadata,
        /// are checked: they must fall back to GetDefaultValue, with ? added for nullable value
        /// types, e.g. int? for a nullable int.
        /// </summary>
        [Fact]
        public void SpecificGetParameterDefaultValueMethod_CallMethodWithAppropriateType()
        {
            var descriptor = ThreeParameterNode.GetDescriptor();
            string methodName = $"GetParameterDefaultValueFor__{descriptor.TypeNameShortSanitized}__Node";

            var derivedModel = TestNodeModelFactory.CreateThreeParameterNodeModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"{methodName} method not found in generated code.");

            var parameters = descriptor.Fields.Where(f => f.Direction == FieldDirection.Parameter);

            foreach (var param in parameters)
            {
                string caseLabel = $"case \"{param.FieldName}\":";
                string caseBlock = TestHelper.ExtractSwitchCase(mtd, caseLabel);

                var typeName = param.ValueType + (param.IsNullableValueType ? "?" : string.Empty);

                if (param.Metadata?.DefaultValue == null)
                    Assert.Contains($"return GetDefaultValue<{typeName}>();", caseBlock);
            }
        }

        /// <summary>
        /// Inspects the per-node ReadParameterValueFrom helper, limited to parameters whose
        /// Metadata declares a DefaultValue.
        /// </summary>
        [Fact]
        public void SpecificGetParameterDefaultValueMethod_ReturnsCallsMethodWithAppropriateType()
        {
            var descriptor = ThreeParameterNode.GetDescriptor();
            string methodName = $"ReadParameterValueFrom__{descriptor.TypeNameShortSanitized}__Node";

            var derivedModel = TestNodeModelFactory.CreateThreeParameterNodeModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"{methodName} method not found in generated code.");

            var parameters = descriptor.Fields.Where(f => f.Direction == FieldDirection.Parameter && f.Metadata?.DefaultValue != null);

            foreach (var param in parameters)
            {
                string caseLabel = $"case \"{param.FieldName}\":";
                string caseBlock = TestHelper.ExtractSwitchCase(mtd, caseLabel);

                // A parameter with a declared default is still parsed as its own value type.
                Assert.Contains($"return ParseParameter<{param.ValueType}>(valueString);", caseBlock);
            }
        }




        [Fact]
        public void GetNodeType_ShouldExistInGeneratedCode()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            // GetNodeType is private static and maps a node instance back to its node type string.
            Assert.Contains("private static string GetNodeType(string pipelineId, string nodeId, INode node)", code);
        }

        /// <summary>
        /// Each descriptor must have a plain type case, without a pattern variable, returning the
        /// node name; an unmatched node throws NodeNotFoundException with its runtime type name.
        /// </summary>
        [Fact]
        public void GetNodeType_ContainsAllNodeCases()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            string getNodeTypeMethod = TestHelper.ExtractMethod(code, "GetNodeType");
            Assert.False(String.IsNullOrEmpty(getNodeTypeMethod), "GetNodeType method not found in generated code.");

            foreach (var nodeDescriptor in derivedModel.Nodes)
            {
                // Because the label already ends with a colon, cutting at the first colon yields
                // "case <full type>", the form passed to ExtractSwitchCase.
                string nodeCase = $"case {nodeDescriptor.TypeNameFull}:";
                var codePart = getNodeTypeMethod.Substring(getNodeTypeMethod.IndexOf(nodeCase, StringComparison.Ordinal))
                    .Split(':')[0];

                string caseBlock = TestHelper.ExtractSwitchCase(getNodeTypeMethod, codePart);

                Assert.False(String.IsNullOrEmpty(caseBlock), $"Case block for node {nodeDescriptor.Name} not found.");
                // The returned expression is whatever GetNodeName yields for the descriptor with
                // its second argument false, taken from the same helper the generator uses.
                Assert.Contains($"return {NodeGeneratorHelper.GetNodeName(nodeDescriptor, false)};", caseBlock);
            }

            Assert.Contains($"default:" + Environment.NewLine + "                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);", getNodeTypeMethod);
        }


        [Fact]
        public void ConnectPorts_ShouldExistInGeneratedCode()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            // ConnectPorts takes the input sources of one node and the nodes already created,
            // generic over TNode constrained to INode.
            Assert.Contains("public void ConnectPorts<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes) where TNode : INode", code);
        }

        /// <summary>
        /// Each descriptor's case in ConnectPorts must call its per-node connector with the typed
        /// pattern variable and then break; an unmatched node throws NodeNotFoundException.
        /// </summary>
        [Fact]
        public void ConnectPorts_ContainsAllNodeCases()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            string connectPortsMethod = TestHelper.ExtractMethod(code, "ConnectPorts");
            Assert.False(String.IsNullOrEmpty(connectPortsMethod), "ConnectPorts method not found in generated code.");

            foreach (var nodeDescriptor in derivedModel.Nodes)
            {
                string nodeCaseFirstPart = $"case {nodeDescriptor.TypeNameFull} t";
                var codePart = connectPortsMethod.Substring(connectPortsMethod.IndexOf(nodeCaseFirstPart, StringComparison.Ordinal)).Split(':')[0];
                var varName = codePart.Substring(nodeCaseFirstPart.Length);

                string caseBlock = TestHelper.ExtractSwitchCase(connectPortsMethod, codePart);

                Assert.False(String.IsNullOrEmpty(caseBlock), $"Case block for node {nodeDescriptor.Name} not found.");

                // Forwards pipelineId, the typed node t plus its suffix, nodeId, inputs and
                // createdNodes, with break on the next line indented by sixteen spaces.
                var expectedCode = $"Connect__{nodeDescriptor.TypeNameShortSanitized}__NodePorts(pipelineId, t{varName}, nodeId, inputs, createdNodes);" + Environment.NewLine + "                break;";
                Assert.Contains(expectedCode, caseBlock);
            }

            Assert.Contains("default:" + Environment.NewLine + "                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);", connectPortsMethod);
        }


        /// <summary>
        /// The per-node connector is an instance method, not static, taking the node as its full
        /// type name along with inputs and the created nodes.
        /// </summary>
        [Theory]
        [InlineData(typeof(ThreePortNode), nameof(TestNodeModelFactory.CreateThreePortNodeModel))]
        [InlineData(typeof(ThreePortNode2), nameof(TestNodeModelFactory.CreateThreePortNode2Model))]
        [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
        public void SpecificConnectPortsMethod_ShouldExistInGeneratedCode(Type mockNodeType, string factoryMethod)
        {
            var descriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);
            string expectedText = $"private void Connect__{descriptor.TypeNameShortSanitized}__NodePorts(string pipelineId, {descriptor.TypeNameFull} node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes)";

            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);
            Assert.Contains(expectedText, code);
        }

        /// <summary>
        /// Input ports must be bound through ConnectPortsStruct or ConnectPortsClass in the
        /// per-node connector, while output ports must not appear in either call form.
        /// </summary>
        [Fact]
        public void SpecificMethod_CallsBindingMethodForAllNodeOutputPorts()
        {
            var descriptor = ThreePortNode.GetDescriptor();
            string methodName = $"Connect__{descriptor.TypeNameShortSanitized}__NodePorts";

            var derivedModel = TestNodeModelFactory.CreateThreePortNodeModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"{methodName} method not found in generated code.");

            var relevantFields = descriptor.Fields.Where(f => f.Direction == FieldDirection.Input || f.Direction == FieldDirection.Output);
            foreach (var field in relevantFields)
            {
                // Each call begins with the pipeline and node ids, the short type name as a
                // literal, the property, its nameof, inputs, the field name and createdNodes; the
                // text stops there so trailing named arguments may follow.
                var structText = $"ConnectPortsStruct(pipelineId, nodeId, \"{descriptor.TypeNameShort}\", node.{field.PropertyName}, nameof(node.{field.PropertyName}), inputs, \"{field.FieldName}\", createdNodes";
                var classText = $"ConnectPortsClass(pipelineId, nodeId, \"{descriptor.TypeNameShort}\", node.{field.PropertyName}, nameof(node.{field.PropertyName}), inputs, \"{field.FieldName}\", createdNodes";
                
                // Only the two call shapes are searched, so an output port is allowed to appear
                // elsewhere in the method in any other form.
                if (field.Direction == FieldDirection.Input)
                    Assert.True(mtd.Contains(structText) || mtd.Contains(classText) );
                else
                    Assert.False(mtd.Contains(structText) || mtd.Contains(classText));
            }
        }




        /// <summary>
        /// For every input port marked IsRequired, the connector call must pass isRequired: true as
        /// a named argument.
        /// </summary>
        [Theory]
        [InlineData(typeof(ThreePortNode), nameof(TestNodeModelFactory.CreateThreePortNodeModel))]
        [InlineData(typeof(ThreePortNode2), nameof(TestNodeModelFactory.CreateThreePortNode2Model))]
        [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
        public void SpecificMethod_ConnectPortsMethodCallOfRequiredInputPortShouldHaveIsRequiredParameterSet(Type mockNodeType, string factoryMethod)
        {
            var descriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);
            string methodName = $"Connect__{descriptor.TypeNameShortSanitized}__NodePorts";

            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"{methodName} method not found in generated code.");

            var relevantFields = descriptor.Fields.Where(f => f.Direction == FieldDirection.Input);
            foreach (var field in relevantFields)
            {
                // The call is looked up in its ConnectPortsStruct or its ConnectPortsClass form.
                var structText = $"ConnectPortsStruct(pipelineId, nodeId, \"{descriptor.TypeNameShort}\", node.{field.PropertyName}, nameof(node.{field.PropertyName}), inputs, \"{field.FieldName}\", createdNodes";
                var classText = $"ConnectPortsClass(pipelineId, nodeId, \"{descriptor.TypeNameShort}\", node.{field.PropertyName}, nameof(node.{field.PropertyName}), inputs, \"{field.FieldName}\", createdNodes";
                // If the struct form is absent the class form is assumed; the Contains assertion
                // then fails the test when neither form is present.
                var portCallStartText = mtd.Contains(structText) ? structText : classText;
                Assert.Contains(portCallStartText, mtd);
                // The index points just past createdNodes, so what follows are the call's
                // remaining arguments.
                int portCallStartIndex = mtd.IndexOf(portCallStartText, StringComparison.Ordinal) + portCallStartText.Length;
                
                // Cutting at the first semicolon keeps only this call's trailing arguments, e.g.
                // ", isRequired: true);" for a required port.
                var portCall = mtd.Substring(portCallStartIndex, mtd.Length - portCallStartIndex).Split(";")[0];
                
                // Only required ports are checked; for optional ones the call may or may not name
                // isRequired.
                if (field.Metadata?.IsRequired ?? false)
                    Assert.Contains("isRequired: true", portCall);
            }
        }



        /// <summary>
        /// For every input port with DisallowNullableOutput set, the connector call must pass
        /// disallowNullableOutput as true.
        /// </summary>
        [Theory]
        [InlineData(typeof(ThreePortNode), nameof(TestNodeModelFactory.CreateThreePortNodeModel))]
        [InlineData(typeof(ThreePortNode2), nameof(TestNodeModelFactory.CreateThreePortNode2Model))]
        [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
        public void SpecificMethod_ConnectPortsMethodCallOfRequiredInputPortShouldHaveDisallowNullableOutputParameterSet(Type mockNodeType, string factoryMethod)
        {
            var descriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);
            string methodName = $"Connect__{descriptor.TypeNameShortSanitized}__NodePorts";

            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"{methodName} method not found in generated code.");

            var relevantFields = descriptor.Fields.Where(f => f.Direction == FieldDirection.Input);
            foreach (var field in relevantFields)
            {
                var structText = $"ConnectPortsStruct(pipelineId, nodeId, \"{descriptor.TypeNameShort}\", node.{field.PropertyName}, nameof(node.{field.PropertyName}), inputs, \"{field.FieldName}\", createdNodes";
                var classText = $"ConnectPortsClass(pipelineId, nodeId, \"{descriptor.TypeNameShort}\", node.{field.PropertyName}, nameof(node.{field.PropertyName}), inputs, \"{field.FieldName}\", createdNodes";

                // Unlike the isRequired test, a missing call is tolerated: portCall becomes empty,
                // which fails only when the port has DisallowNullableOutput set.
                var portCallStartText = mtd.Contains(structText) ? structText : (mtd.Contains(classText) ? classText : null);
                var remainingCode = portCallStartText == null ? null : mtd.Substring(mtd.IndexOf(portCallStartText, StringComparison.Ordinal) + portCallStartText.Length);
                var portCall = remainingCode?.Split(";")[0] ?? string.Empty;

                // Both spacings after the colon of the named argument are accepted.
                if (field.Metadata?.DisallowNullableOutput ?? false)
                    Assert.True(portCall.Contains("disallowNullableOutput:true") || portCall.Contains("disallowNullableOutput: true"));
            }        
        }



        /// <summary>
        /// Checks that each input port picks the connect helper matching its value kind, with a
        /// mock that mixes reference and struct inputs among the cases.
        /// </summary>
        [Theory]
        [InlineData(typeof(ThreePortNodeWithReferenceAndStructInputs), nameof(TestNodeModelFactory.CreateThreePortNodeWithReferenceAndStructInputsModel))]
        [InlineData(typeof(ThreePortNode), nameof(TestNodeModelFactory.CreateThreePortNodeModel))]
        [InlineData(typeof(ThreePortNode2), nameof(TestNodeModelFactory.CreateThreePortNode2Model))]
        [InlineData(typeof(SimpleNamedNode), nameof(TestNodeModelFactory.CreateSimpleNamedNodeModel))]
        public void SpecificMethod_CallAppropriateConnectPortsMethodBasedOnPortValueType(Type mockNodeType, string factoryMethod)
        {
            var descriptor = TestHelper.GetNodeDescriptorFromMockNode(mockNodeType);
            string methodName = $"Connect__{descriptor.TypeNameShortSanitized}__NodePorts";

            var derivedModel = TestHelper.GetNodeModel(factoryMethod);
            var code = NodeFactoryGenerator.Generate(derivedModel);

            string mtd = TestHelper.ExtractMethod(code, methodName);
            Assert.False(string.IsNullOrEmpty(mtd), $"{methodName} method not found in generated code.");

            var relevantFields = descriptor.Fields.Where(f => f.Direction == FieldDirection.Input);
            foreach (var field in relevantFields)
            {
                // IsValueReferenceType true selects ConnectPortsClass and false selects
                // ConnectPortsStruct, matching the class and struct constraints of the two
                // helpers.
                var fieldType = field.IsValueReferenceType ? "Class" : "Struct";

                var connectPortsCallText = $"ConnectPorts{fieldType}(pipelineId, nodeId, \"{descriptor.TypeNameShort}\", node.{field.PropertyName}, nameof(node.{field.PropertyName}), inputs, \"{field.FieldName}\", createdNodes";

                Assert.Contains(connectPortsCallText, mtd);
            }
        }







        [Fact]
        public void ParseParameter_ShouldExistInGeneratedCode()
        {
            var derivedModel = TestNodeModelFactory.CreateMultipleNodesModel();
            var code = NodeFactoryGenerator.Generate(derivedModel);
            // ParseParameter is private static, generic, and returns T? from nullable input text.
            Assert.Contains("private static T? ParseParameter<T>(string? valueString)", code);
        }

        /// <summary>
        /// Every enum type used by a parameter in the enum-parameter model must have its own
        /// parsing branch in ParseParameter.
        /// </summary>
        [Fact]
        public void ParseParameter_ShouldContainAllEnumsMentionedInModelNodes()
        {
            var model = TestNodeModelFactory.CreateMultipleNodesWithEnumParametersModel();
            var code = NodeFactoryGenerator.Generate(model);

            var mtd = TestHelper.ExtractMethod(code, "ParseParameter");

            // Collects the FullName of every enum type defined in this test assembly; the set is
            // used only for membership lookups.
            var assemblyEnumTypes = Assembly.GetAssembly(GetType())!.GetTypes().Where(q => q.IsEnum)
                .Select(q => q.FullName)
                .Distinct()
                .ToHashSet();

            // Keeps only parameter fields whose ValueType string equals one of those full names,
            // so enum-typed ports and enums from other assemblies are not checked.
            var usedEnumTypes = model.Nodes.SelectMany(q => q.Fields)
                .Where(q => q.Direction == FieldDirection.Parameter && assemblyEnumTypes.Contains(q.ValueType)).Select(q => q.ValueType)
                .Distinct();

            foreach (var usedEnumType in usedEnumTypes)
            {
                // Each used enum needs a branch comparing type to typeof of that enum and parsing
                // with Enum.Parse of it, casting through object to T so the generic return
                // compiles.
                var enumCall = $"if (type == typeof({usedEnumType})) return (T)(object)Enum.Parse<{usedEnumType}>(valueString);";
                Assert.Contains(enumCall, mtd);

            }
        }

    }
}
