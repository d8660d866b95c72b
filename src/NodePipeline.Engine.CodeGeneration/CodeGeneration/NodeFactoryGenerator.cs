/*
 * Builds the complete C# source of a sealed GeneratedNodeFactory class that implements
 * INodeFactory for a model of node descriptors, and returns it as one string. Generate writes the
 * usings and the class header, appends the output of each Build* method, and closes the class with
 * a private PortConnectionInfo record. Node-specific logic sits in dispatchers that switch on a
 * node type name or on a node's runtime type and call per-node private methods. Each dispatcher
 * and the per-node bodies it calls take their method names from the same Get*MethodName helper. At
 * run time the generated CreateNode initializes a node's fields, and ConnectPorts later finds
 * those same field objects through GetNodeOutputs by NodeFieldCodeGenerator codes, so nodes are
 * expected to be created before they are connected.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.CodeAnalysis.CSharp;
using NodePipeline.Engine.CodeGeneration.Abstractions;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.Analyzers.CodeGeneration;

/// <summary>
/// Stateless: each builder takes the model, or nothing, and returns a fresh string. The builders
/// can therefore run in any order; only the order of concatenation in Generate sets the layout of
/// the emitted class.
/// </summary>
internal static class NodeFactoryGenerator
{
    /// <summary>
    /// The usings come first because the generated members refer to exception, field, localization
    /// and validation types by short name. Each Build* result is appended with AppendLine, so
    /// consecutive members end up separated by line breaks.
    /// </summary>
    public static string Generate(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine("using System.Globalization;");
        sb.AppendLine("using NodePipeline.Abstractions;");
        sb.AppendLine("using NodePipeline.Abstractions.Exceptions.NodeFactory;");
        sb.AppendLine("using NodePipeline.Abstractions.Interfaces;");
        sb.AppendLine("using NodePipeline.Abstractions.Interfaces.Nodes;");
        sb.AppendLine("using NodePipeline.Configuration.Abstractions.Models.Execute;");
        sb.AppendLine("using NodePipeline.Engine.Abstractions;");
        sb.AppendLine("using NodePipeline.Engine.NodeFields;");
        sb.AppendLine("using NodePipeline.Engine.Utils;");
        sb.AppendLine("using NodePipeline.Engine.Abstractions.Validation;");
        sb.AppendLine();
        sb.AppendLine("// ReSharper disable CheckNamespace");
        sb.AppendLine("// ReSharper disable ConvertTypeCheckPatternToNullCheck");
        sb.AppendLine("// ReSharper disable RedundantCast");
        sb.AppendLine("// ReSharper disable RedundantNameQualifier");
        sb.AppendLine("// ReSharper disable ReturnTypeCanBeNotNullable\n");
        sb.AppendLine("// ReSharper disable UnusedMember.Local");
        sb.AppendLine("// ReSharper disable UnusedParameter.Local");
        // Nullable annotations are turned on only inside the emitted file and restored by the
        // #nullable restore written before returning, so the generated INode? and T? annotations
        // do not depend on the consuming project's setting.
        sb.AppendLine("#nullable enable");
        sb.AppendLine();
        sb.AppendLine("namespace NodePipeline.Engine.Generated;");
        sb.AppendLine();
        sb.AppendLine("public sealed class GeneratedNodeFactory : INodeFactory");
        sb.AppendLine("{");
        // Callers can register a constructor delegate per node type name. CreateNode checks this
        // dictionary before its generated switch, so a registration overrides the parameterless
        // constructor and is the only way the generated factory can create a node type that has no
        // parameterless constructor.
        sb.AppendLine("    public Dictionary<string, Func<INode>> NodeFactories { get; set; } = new();");
        sb.AppendLine("    public IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; } = new PipelineLocalizationProvider();");
        sb.AppendLine();

        // CreateNode
        sb.AppendLine(BuildCreateNodeMethod(model));
        // Initialize fields (dispatcher + specific)
        sb.AppendLine(BuildInitializeNodeFieldsMethod(model));
        sb.AppendLine(BuildInitializeNodeFieldsSpecificMethods(model));
        // Parameters
        sb.AppendLine(BuildGetParameterCodesMethod(model));
        sb.AppendLine(BuildParameterCodesForMethods(model));
        sb.AppendLine(BuildReadParameterValueMethod(model));
        sb.AppendLine(BuildReadParameterValueForMethods(model));
        // Ports and connections
        sb.AppendLine(BuildGetNodePortsMethod(model));
        sb.AppendLine(BuildGetNodePortsSpecificMethods(model));
        sb.AppendLine(BuildGetNodeOutputsMethod(model));
        sb.AppendLine(BuildGetNodeOutputsSpecificMethods(model));
        sb.AppendLine(BuildConnectPortsMethod(model));
        sb.AppendLine(BuildConnectPortsSpecificMethods(model));
        // The generic connectors take no model argument because their text is the same for every
        // set of nodes; the per-node connect methods call them.
        sb.AppendLine(BuildConnectPortsStructGenericMethod());
        sb.AppendLine(BuildConnectPortsClassGenericMethod());

        // Helpers

        // Parameter values
        sb.AppendLine(BuildParseParameterMethod(model));
        sb.AppendLine(BuildGetParameterDefaultValueMethod(model));
        sb.AppendLine(BuildGetParameterDefaultValueSpecificMethods(model));
        sb.AppendLine(BuildSetNodeParametersValuesMethod(model));
        sb.AppendLine(BuildSetNodeParametersValuesSpecificMethods(model));
        
        // GetNodeType helper
        sb.AppendLine(BuildGetNodeTypeMethod(model));

        // Result of the generated TryConnectPorts. Connected is true when output and input were
        // the same INodeField<T> and were linked directly. Otherwise OutputFieldObj carries the
        // raw output field for the nullable-aware fallbacks, and the names and source type are
        // kept for exception messages.
        sb.AppendLine("    private record PortConnectionInfo(bool Connected, object? OutputFieldObj, string FromPortName, string FromNodeType, string FromNodeId);");
        sb.AppendLine("}");
        sb.AppendLine("#nullable restore");
        return sb.ToString();
    }

    /// <summary>
    /// The generated CreateNode has two paths, and both end in InitializeNodeFields: a registered
    /// factory delegate, or one switch case per model node. A node whose descriptor has no
    /// parameterless constructor gets a case that throws
    /// NodeCanNotBeInitializedWithoutFactoryException, and an unknown type name falls to
    /// NodeNotFoundException. Example: a config.Type for a node with a parameterless constructor
    /// and no registered factory runs new on that type, initializes its fields with config.Id and
    /// returns the node.
    /// </summary>
    private static string BuildCreateNodeMethod(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        sb.AppendLine($"    public INode CreateNode(string pipelineId, NodeConfig config)");
        sb.AppendLine("    {");
        sb.AppendLine("        INode? node;");
        sb.AppendLine("        if (NodeFactories.TryGetValue(config.Type, out var f))");
        sb.AppendLine("        {");
        sb.AppendLine("            node = f();");
        sb.AppendLine("            InitializeNodeFields(pipelineId, node, config.Id);");
        sb.AppendLine("            return node;");
        sb.AppendLine("        }");
        sb.AppendLine();
        
        sb.AppendLine("        switch (config.Type)");
        sb.AppendLine("        {");
        foreach (var n in model.Nodes)
        {
            // The label line comes from NodeGeneratorHelper and is compared with config.Type. The
            // same helper labels every other nodeType switch, so all the dispatchers accept the
            // same type names.
            sb.AppendLine($"            {NodeGeneratorHelper.GetNodeNameCaseString(n)}");
            if (n.HasParameterlessConstructor)
            {
                sb.AppendLine($"                node = new {n.TypeNameFull}();");
                sb.AppendLine($"                break;");
            }
            else
            {
                sb.AppendLine($"                throw new NodeCanNotBeInitializedWithoutFactoryException(pipelineId, config.Type, config.Id);");
            }
        }
        sb.AppendLine("            default:");
        sb.AppendLine("                throw new NodeNotFoundException(pipelineId, config.Type, config.Id);");
        sb.AppendLine("        }");
        // Every emitted case either assigns node or throws, so node holds the new instance here.
        // Its fields are initialized before it is returned, as on the factory path above.
        sb.AppendLine("        InitializeNodeFields(pipelineId, node, config.Id);");
        sb.AppendLine("        return node ?? throw new NodeWasNotInitializedException(pipelineId, config.Type, config.Id);");
        sb.AppendLine("    }");
        return sb.ToString();
    }
    
    /// <summary>
    /// Per-node method names put the sanitized short type name between double underscores. The
    /// dispatcher builder and the body builder both call this helper, which keeps the emitted call
    /// and the emitted definition in step.
    /// </summary>
    private static string GetSpecificInitializeNodeFieldsMethodName(NodeDescriptor node)
    {
        return $"Initialize__{node.TypeNameShortSanitized}__NodeFields";
    }
    
    /// <summary>
    /// The generated dispatcher switches on the node's runtime type, not on a type name, so it also
    /// handles nodes returned by registered factories. A factory that returns a type outside the
    /// model reaches the default branch and throws NodeNotFoundException, named by the CLR short
    /// type name.
    /// </summary>
    private static string BuildInitializeNodeFieldsMethod(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        sb.AppendLine("    private void InitializeNodeFields(string pipelineId, INode node, string nodeId)");
        sb.AppendLine("    {");
        sb.AppendLine("        switch (node)");
        sb.AppendLine("        {");
        
        // Pattern variables are numbered t1, t2 and so on in model order, so each case gets its
        // own name. Cases are tried from top to bottom, so a node type listed after a base type it
        // derives from would be a subsumed case, which the C# compiler rejects.
        var i = 1;
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"            case {n.TypeNameFull} t{i}:");
            sb.AppendLine($"                {GetSpecificInitializeNodeFieldsMethodName(n)}(t{i}, nodeId);");
            sb.AppendLine("                break;");
            i++;
        }
        
        sb.AppendLine("            default:");
        sb.AppendLine("                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);");
        sb.AppendLine("        }");
        sb.AppendLine("    }");
        return sb.ToString();
    }
    
    /// <summary>
    /// Emits one static method per node that replaces every field property with a fresh NodeField.
    /// Each NodeField carries its configuration name, its direction, and a code built from the node
    /// id, the name and the direction. GetNodeOutputs and TryConnectPorts rebuild output codes with
    /// the same NodeFieldCodeGenerator call, so these codes are what later lookups match.
    /// </summary>
    private static string BuildInitializeNodeFieldsSpecificMethods(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"    private static void {GetSpecificInitializeNodeFieldsMethodName(n)}({n.TypeNameFull} node, string nodeId)");
            sb.AppendLine("    {");
            foreach (var f in n.Fields)
            {
                // Only Input and Output are mapped explicitly; any other direction value is
                // emitted as Parameter.
                var dir = f.Direction switch { FieldDirection.Input => "FieldDirection.Input", FieldDirection.Output => "FieldDirection.Output", _ => "FieldDirection.Parameter" };
                // A nullable value-type field gets a ? on the type argument, e.g. ValueType int
                // with IsNullableValueType true yields NodeField<int?>.
                var typeParam = f.ValueType + (f.IsNullableValueType ? "?" : string.Empty);
                sb.AppendLine($"        node.{f.PropertyName} = new NodeField<{typeParam}>()");
                sb.AppendLine("        {");
                sb.AppendLine($"            Name = \"{f.FieldName}\",");
                sb.AppendLine($"            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, \"{f.FieldName}\", {dir}),");
                sb.AppendLine($"            Direction = {dir},");
                sb.AppendLine("            // Description intentionally omitted for runtime");
                sb.AppendLine("        };");
            }
            sb.AppendLine("    }");
            sb.AppendLine();
        }
        return sb.ToString();
    }

    private static string GetSpecificParameterCodesMethodName(NodeDescriptor node)
    {
        return $"GetParameterCodesFor__{node.TypeNameShortSanitized}__Node";
    }
    
    /// <summary>
    /// The generated GetParameterCodes returns only the parameter field names of the node type and
    /// leaves out inputs and outputs. An unknown type name throws NodeTypeNotFoundException; it
    /// does not return an empty sequence.
    /// </summary>
    private static string BuildGetParameterCodesMethod(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        sb.AppendLine($"    public IEnumerable<string> GetParameterCodes(string nodeType)");
        sb.AppendLine("    {");
        sb.AppendLine("        switch (nodeType)");
        sb.AppendLine("        {");
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"            {NodeGeneratorHelper.GetNodeNameCaseString(n)}");
            sb.AppendLine($"                return {GetSpecificParameterCodesMethodName(n)}();");
        }
        sb.AppendLine("            default:");
        sb.AppendLine("                throw new NodeTypeNotFoundException(nodeType);");
        sb.AppendLine("        }");
        sb.AppendLine("    }");
        return sb.ToString();
    }
    
    private static string BuildParameterCodesForMethods(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"    private IEnumerable<string> {GetSpecificParameterCodesMethodName(n)}()");
            sb.AppendLine("    {");
            // Parameters keep the order of n.Fields. With none, the body is return [];, a C# 12
            // collection expression that gives an empty sequence. Otherwise each name is written
            // as a string literal in a bracketed list with a trailing comma, which collection
            // expressions accept.
            var parameters = n.Fields.Where(f => f.Direction == FieldDirection.Parameter).ToList();
            sb.Append($"        return");
            if (parameters.Count == 0)
            {
                sb.AppendLine(" [];");
            }
            else
            {
                sb.AppendLine("        [");

                foreach (var f in n.Fields.Where(f => f.Direction == FieldDirection.Parameter))
                {
                    sb.AppendLine($"            \"{f.FieldName}\",");
                }

                sb.AppendLine("        ];");
            }

            sb.AppendLine("    }");
            sb.AppendLine();
        }
        return sb.ToString();
    }
    
    private static string GetSpecificReadParameterValueMethodName(NodeDescriptor node)
    {
        return $"ReadParameterValueFrom__{node.TypeNameShortSanitized}__Node";
    }
    
    /// <summary>
    /// The generated ReadParameterValue is a two-level switch. It first switches on the node type
    /// name, then the per-node method switches on parameterName and converts valueString with
    /// ParseParameter to the field's declared type.
    /// </summary>
    private static string BuildReadParameterValueMethod(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        sb.AppendLine($"    public object? ReadParameterValue(string pipelineId, string nodeId, string nodeType, string parameterName, string? valueString)");
        sb.AppendLine("    {");
        sb.AppendLine("        switch (nodeType)");
        sb.AppendLine("        {");
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"            {NodeGeneratorHelper.GetNodeNameCaseString(n)}");
            // The per-node methods take nodeType before nodeId, so the call passes them in that
            // order, even though the public signature lists nodeId first.
            sb.AppendLine($"                return {GetSpecificReadParameterValueMethodName(n)}(pipelineId, nodeType, nodeId, parameterName, valueString);");
        }
        sb.AppendLine("            default:");
        sb.AppendLine("                throw new NodeTypeNotFoundException(nodeType);");
        sb.AppendLine("        }");
        sb.AppendLine("    }");
        return sb.ToString();
    }

    private static string BuildReadParameterValueForMethods(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"    private static object? {GetSpecificReadParameterValueMethodName(n)}(string pipelineId, string nodeType, string nodeId, string parameterName, string? valueString)");
            sb.AppendLine("    {");
            sb.AppendLine("        switch (parameterName)");
            sb.AppendLine("        {");
            foreach (var f in n.Fields.Where(f => f.Direction == FieldDirection.Parameter))
            {
                sb.AppendLine($"            case \"{f.FieldName}\":");
                // The type argument is ValueType without a nullable marker, so ParseParameter sees
                // the plain type, and its result is boxed into the object? return.
                sb.AppendLine($"                return ParseParameter<{f.ValueType}>(valueString);");
            }
            // A name that is not one of this node's parameters, including an input or output field
            // name, throws NodeParameterNotFoundException.
            sb.AppendLine("            default:");
            sb.AppendLine("                throw new NodeParameterNotFoundException(pipelineId, parameterName, nodeType, nodeId);");
            sb.AppendLine("        }");
            sb.AppendLine("    }");
            sb.AppendLine();
        }
        return sb.ToString();
    }

    private static string GetSpecificNodePortsMethodName(NodeDescriptor node)
    {
        return $"Get__{node.TypeNameShortSanitized}__NodePorts";
    }
    
    /// <summary>
    /// The generated GetAllPorts walks only those entries of nodeTypes that also have an id list in
    /// nodeList, and skips the rest without error. It merges the ports of every listed node into
    /// one dictionary.
    /// </summary>
    private static string BuildGetNodePortsMethod(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        sb.AppendLine("    public Dictionary<NodePortKey, NodePortInfo> GetAllPorts(string pipelineId, HashSet<string> nodeTypes, Dictionary<string, IEnumerable<string>> nodeList)");
        sb.AppendLine("    {");
        sb.AppendLine("        var result = new Dictionary<NodePortKey, NodePortInfo>();");
        sb.AppendLine("        foreach (var nodeType in nodeTypes)");
        sb.AppendLine("        {");
        sb.AppendLine("            if (!nodeList.TryGetValue(nodeType, out var ids)) continue;");
        sb.AppendLine("            foreach (var nodeId in ids)");
        sb.AppendLine("            {");
        sb.AppendLine("                var ports = GetNodePorts(pipelineId, nodeType, nodeId);");
        // Dictionary.Add throws ArgumentException on a duplicate key, so a node id listed twice
        // whose ports carry the same names and directions stops the merge.
        sb.AppendLine("                foreach (var kv in ports) result.Add(kv.Key, kv.Value);");
        sb.AppendLine("            }");
        sb.AppendLine("        }");
        sb.AppendLine("        return result;");
        sb.AppendLine("    }");
        sb.AppendLine();
        sb.AppendLine("    public IEnumerable<NodePortInfo> GetNodeInputPorts(string pipelineId, string nodeType, string nodeId)");
        sb.AppendLine("    {");
        sb.AppendLine("        var ports = GetNodePorts(pipelineId, nodeType, nodeId);");
        // Uses yield return, so GetNodePorts, and its NodeNotFoundException for an unknown type,
        // runs only when the caller starts enumerating.
        sb.AppendLine("        foreach (var kv in ports) if (kv.Key.Input) yield return kv.Value;");
        sb.AppendLine("    }");
        sb.AppendLine();
        sb.AppendLine("    private Dictionary<NodePortKey, NodePortInfo> GetNodePorts(string pipelineId, string nodeType, string nodeId)");
        sb.AppendLine("    {");
        sb.AppendLine("        switch (nodeType)");
        sb.AppendLine("        {");
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"            {NodeGeneratorHelper.GetNodeNameCaseString(n)} return {GetSpecificNodePortsMethodName(n)}(nodeId);");
        }
        sb.AppendLine("            default:");
        sb.AppendLine("                throw new NodeNotFoundException(pipelineId, nodeType, nodeId);");
        sb.AppendLine("        }");
        sb.AppendLine("    }");
        return sb.ToString();
    }
    
    /// <summary>
    /// bool.ToString gives True or False; lowering turns them into the C# literals true and false
    /// for the emitted code.
    /// </summary>
    private static string BoolToString(bool value) => value.ToString().ToLower();
    
    private static string BuildGetNodePortsSpecificMethods(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"    private static Dictionary<NodePortKey, NodePortInfo> {GetSpecificNodePortsMethodName(n)}(string nodeId)");
            sb.AppendLine("    {");
            sb.AppendLine("        return new Dictionary<NodePortKey, NodePortInfo>()");
            sb.AppendLine("        {");
            foreach (var f in n.Fields.Where(f => f.Direction is FieldDirection.Input or FieldDirection.Output))
            {
                var isInput = f.Direction == FieldDirection.Input ? "true" : "false";
                sb.AppendLine("            {");
                sb.AppendLine($"                new NodePortKey(nodeId, \"{f.FieldName}\", {isInput}),");
                // A port key is the node id, the field name and an input flag, so an input and an
                // output with the same name get distinct keys. NodePortInfo receives, in order:
                // the field name; the field type with trailing ? trimmed (int? becomes
                // typeof(int)); the nullable flag; the required flag; the disallow-nullable-output
                // flag; and the input flag. Missing metadata counts as false.
                sb.AppendLine($"                new NodePortInfo(\"{f.FieldName}\", typeof({f.ValueType.TrimEnd('?')}), {BoolToString(f.IsNullableValueType)}, {BoolToString(f.Metadata?.IsRequired ?? false)}, {BoolToString(f.Metadata?.DisallowNullableOutput ?? false)}, {BoolToString(f.Direction == FieldDirection.Input)})");
                sb.AppendLine("            },");
            }
            sb.AppendLine("        };");
            sb.AppendLine("    }");
            sb.AppendLine();
        }
        return sb.ToString();
    }

    private static string GetGetNodeOutputsSpecificMethodName(NodeDescriptor node)
    {
        return $"Get__{node.TypeNameShortSanitized}__NodeOutputs";
    }

    /// <summary>
    /// The generated GetNodeOutputs maps field codes to the output field objects of an existing
    /// node, dispatching on its runtime type. TryConnectPorts calls it for the source node of each
    /// connection.
    /// </summary>
    private static string BuildGetNodeOutputsMethod(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        sb.AppendLine("    private IReadOnlyDictionary<string, object> GetNodeOutputs(string pipelineId, string nodeId, INode node)");
        sb.AppendLine("    {");
        sb.AppendLine("        switch (node)");
        sb.AppendLine("        {");
        var i = 1;
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"            case {n.TypeNameFull} t{i}:");
            sb.AppendLine($"                return {GetGetNodeOutputsSpecificMethodName(n)}(nodeId, t{i});");
            i++;
        }
        sb.AppendLine("            default:");
        sb.AppendLine("                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);");
        sb.AppendLine("        }");
        sb.AppendLine("    }");
        sb.AppendLine();
        return sb.ToString();
    }

    private static string BuildGetNodeOutputsSpecificMethods(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"    private IReadOnlyDictionary<string, object> {GetGetNodeOutputsSpecificMethodName(n)}(string nodeId, {n.TypeNameFull} node)");
            sb.AppendLine("    {");
            var outputs = n.Fields.Where(f => f.Direction == FieldDirection.Output).ToList();
            sb.Append($"        return new Dictionary<string, object>");
            if (outputs.Count == 0)
            {
                sb.AppendLine("();");
            }
            else
            {
                sb.AppendLine();
                sb.AppendLine("        {");
                foreach (var f in outputs)
                {
                    // Keys come from the same GenerateFieldCode call that InitializeNodeFields
                    // uses for outputs. Values are the node's current field objects, so the
                    // dictionary holds whatever fields were assigned at initialization. A node
                    // with no outputs gets an empty dictionary.
                    sb.AppendLine($"            {{ NodeFieldCodeGenerator.GenerateFieldCode(nodeId, \"{f.FieldName}\", FieldDirection.Output), node.{f.PropertyName} }},");
                }
                sb.AppendLine("        };");
            }
            sb.AppendLine("    }");
            sb.AppendLine();
        }
        return sb.ToString();
    }

    private static string GetConnectPortsMethodName(NodeDescriptor node)
    {
        return $"Connect__{node.TypeNameShortSanitized}__NodePorts";
    }
    
    /// <summary>
    /// The type parameter on the generated ConnectPorts only serves callers; the switch still tests
    /// runtime types. The per-node method then connects each input field through ConnectPortsClass
    /// or ConnectPortsStruct, which read the source from inputs keyed by that input's field name.
    /// </summary>
    private static string BuildConnectPortsMethod(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        sb.AppendLine($"    public void ConnectPorts<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes) where TNode : INode");
        sb.AppendLine("    {");
        sb.AppendLine("        switch (node)");
        sb.AppendLine("        {");
        var i = 1;
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"            case {n.TypeNameFull} t{i}:");
            sb.AppendLine($"                {GetConnectPortsMethodName(n)}(pipelineId, t{i}, nodeId, inputs, createdNodes);");
            sb.AppendLine("                break;");
            i++;
        }
        sb.AppendLine("            default:");
        sb.AppendLine("                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);");
        sb.AppendLine("        }");
        sb.AppendLine("    }");
        return sb.ToString();
    }
    
    private static string BuildConnectPortsSpecificMethods(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        // Helper TryConnectPorts method
        sb.AppendLine("    private PortConnectionInfo? TryConnectPorts<T>(string pipelineId, string nodeId, string nodeType, INodeField<T>? nodeInput, string nodeInputName, Dictionary<string, InputSource> inputs, string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool isRequired = false) where T : notnull");
        sb.AppendLine("    {");
        // Checks run in a fixed order. A missing inputs entry comes first: it returns null for an
        // optional input and throws for a required one, so an optional unconnected input is not
        // checked further. After that, a null input field, a source id absent from createdNodes,
        // and a source port absent from its outputs each throw their own exception.
        sb.AppendLine("        if (!inputs.TryGetValue(inputKey, out var connection))");
        sb.AppendLine("            return !isRequired ? null : throw new InputPortHasNoRequiredConnectionException(pipelineId, inputKey, nodeId, nodeType);");
        sb.AppendLine("        var fromNodeId = connection.NodeId;");
        sb.AppendLine("        var fromPortName = connection.OutputName;");
        sb.AppendLine("        if (nodeInput == null) throw new InputPortNotFoundException(pipelineId, inputKey, nodeId, nodeType);");
        sb.AppendLine("        if (!createdNodes.TryGetValue(fromNodeId, out var fromNode)) throw new OutputPortNodeNotFoundException(pipelineId, fromNodeId, nodeId);");
        sb.AppendLine("        var outputs = GetNodeOutputs(pipelineId, fromNodeId, fromNode);");
        sb.AppendLine("        var outputFieldKey = NodeFieldCodeGenerator.GenerateFieldCode(fromNodeId, fromPortName, FieldDirection.Output);");
        sb.AppendLine("        if (!outputs.TryGetValue(outputFieldKey, out var outputFieldObj)) throw new OutputPortNotFoundException(pipelineId, fromPortName, fromNodeId, nodeId);");
        // The source node's type name is looked up before the type test so that every result, and
        // any PortsTypeMismatchException in the callers, can name it.
        sb.AppendLine("        var fromNodeType = GetNodeType(pipelineId, fromNodeId, fromNode);");
        // Only an exact INodeField<T> match on both sides is linked here, with Connected true. Any
        // other combination returns Connected false with the raw output object, and the calling
        // overload tries its nullable bridges. Example: an int input fed by an int? output returns
        // false here, because INodeField<int?> is not INodeField<int>.
        sb.AppendLine("        if (outputFieldObj is INodeField<T> outStrict && nodeInput is INodeField<T> inStrict)");
        sb.AppendLine("        {");
        sb.AppendLine("            PortConnector.ConnectStatic(outStrict, inStrict);");
        sb.AppendLine("            return new PortConnectionInfo(true, outputFieldObj, fromPortName, fromNodeType, fromNodeId);");
        sb.AppendLine("        }");
        sb.AppendLine("        return new PortConnectionInfo(false, outputFieldObj, fromPortName, fromNodeType, fromNodeId);");
        sb.AppendLine("    }");
        sb.AppendLine();
        
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"    private void {GetConnectPortsMethodName(n)}(string pipelineId, {n.TypeNameFull} node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes)");
            sb.AppendLine("    {");
            // Only Input fields are connected. Each emitted call passes the unsanitized short type
            // name as nodeType for exception messages, the property name through nameof, and the
            // field name as the key into inputs.
            foreach (var f in n.Fields.Where(f => f.Direction == FieldDirection.Input))
            {
                // IsValueReferenceType chooses between the class helper and the struct helpers.
                // For struct inputs, overload resolution then picks one of the two
                // ConnectPortsStruct overloads from the field's declared type.
                var connectMethod = f.IsValueReferenceType ? "ConnectPortsClass" : "ConnectPortsStruct";
                // A required input without an entry in inputs throws
                // InputPortHasNoRequiredConnectionException; an optional one stays unconnected.
                sb.AppendLine($"        {connectMethod}(pipelineId, nodeId, \"{n.TypeNameShort}\", node.{f.PropertyName}, nameof(node.{f.PropertyName}), inputs, \"{f.FieldName}\", createdNodes, disallowNullableOutput: {BoolToString(f.Metadata?.DisallowNullableOutput ?? false)}, isRequired: {BoolToString(f.Metadata?.IsRequired ?? false)});");
            }
            sb.AppendLine("    }");
            sb.AppendLine();
        }
        return sb.ToString();
    }

    /// <summary>
    /// A string passes through unchanged, and null stays null. For every other type, null or empty
    /// text returns default(T) before any parsing, e.g. 0 for int and false for bool. Only double
    /// is parsed with the invariant culture, so "2.5" yields 2.5 on any machine. int and bool use
    /// the parameterless Parse overloads and throw FormatException on bad text.
    /// </summary>
    private static string BuildParseParameterMethod(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        sb.AppendLine("    private static T? ParseParameter<T>(string? valueString)");
        sb.AppendLine("    {");
        sb.AppendLine("        var type = typeof(T);");
        sb.AppendLine("        if (type == typeof(string)) return valueString is not null ? (T)(object)valueString : default;");
        sb.AppendLine("        if (string.IsNullOrEmpty(valueString)) return default;");
        sb.AppendLine("        if (type == typeof(int)) return (T)(object)int.Parse(valueString);");
        sb.AppendLine("        if (type == typeof(double)) return (T)(object)double.Parse(valueString, CultureInfo.InvariantCulture);");
        sb.AppendLine("        if (type == typeof(bool)) return (T)(object)bool.Parse(valueString);");
        // One line is emitted for each distinct enum type used by any parameter field across all
        // nodes, with types compared by their name text. Enum.Parse<T> accepts member names or
        // numeric strings and throws on anything else.
        foreach (var enumType in model.Nodes.SelectMany(n => n.Fields.Where(x => x.Direction == FieldDirection.Parameter && x.IsValueEnum)).Select(q => q.ValueType).Distinct())
        {
            sb.AppendLine($"        if (type == typeof({enumType})) return (T)(object)Enum.Parse<{enumType}>(valueString);");
        }
        // Any type not tested above, such as a non-enum struct parameter, ends in
        // NotSupportedException carrying the type name.
        sb.AppendLine("        throw new NotSupportedException(type.Name);");
        sb.AppendLine("    }");
        return sb.ToString();
    }

    private static string GetGetParameterDefaultValueMethodName(NodeDescriptor node)
    {
        return $"GetParameterDefaultValueFor__{node.TypeNameShortSanitized}__Node";
    }
    
    /// <summary>
    /// The generated GetParameterDefaultValue forwards to a per-node switch on the parameter name.
    /// An unknown node type throws NodeParameterNotFoundException with the parameter and type
    /// names.
    /// </summary>
    private static string BuildGetParameterDefaultValueMethod(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        sb.AppendLine("    public object? GetParameterDefaultValue(string nodeType, string parameterName)");
        sb.AppendLine("    {");
        sb.AppendLine("        switch (nodeType)");
        sb.AppendLine("        {");
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"            {NodeGeneratorHelper.GetNodeNameCaseString(n)}");
            sb.AppendLine($"                return {GetGetParameterDefaultValueMethodName(n)}(parameterName);");
        }
        sb.AppendLine("            default:");
        sb.AppendLine("                throw new NodeParameterNotFoundException(parameterName, nodeType);");
        sb.AppendLine("        }");
        sb.AppendLine("    }");
        return sb.ToString();
    }
    
    private static string BuildGetParameterDefaultValueSpecificMethods(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"    private static object? {GetGetParameterDefaultValueMethodName(n)}(string parameterName)");
            sb.AppendLine("    {");
            sb.AppendLine("        switch (parameterName)");
            sb.AppendLine("        {");
            foreach (var f in n.Fields.Where(f => f.Direction == FieldDirection.Parameter))
            {
                sb.AppendLine($"            case \"{f.FieldName}\":");
                var typeParam = f.ValueType + (f.IsNullableValueType ? "?" : string.Empty);
                // A parameter with no metadata default calls the runtime GetDefaultValue helper
                // for its type. A parameter with a default has its literal written into the
                // generated return statement by GetDefaultValueCode.
                if (f.Metadata?.DefaultValue == null)
                {
                    sb.AppendLine($"                return GetDefaultValue<{typeParam}>();");
                }
                else
                {
                    sb.AppendLine(GetDefaultValueCode(f, typeParam, "                "));
                }
            }
            sb.AppendLine("            default:");
            sb.AppendLine($"                throw new NodeParameterNotFoundException(parameterName, \"{n.Name}\");");
            sb.AppendLine("        }");
            sb.AppendLine("    }");
            sb.AppendLine();
        }
        
        // Emitted once, after all the per-node methods. A string defaults to the empty string, not
        // null; numbers default to zero, bool to false, Guid to Guid.Empty, and an enum to its
        // zero value. Any other type without a metadata default, e.g. a custom class, throws
        // NotSupportedException when asked.
        sb.AppendLine("    private static T? GetDefaultValue<T>()");
        sb.AppendLine("    {");
        sb.AppendLine("        var type = typeof(T);");
        sb.AppendLine("        if (type == typeof(string)) return (T)(object)string.Empty;");
        sb.AppendLine("        if (type == typeof(int)) return (T)(object)0;");
        sb.AppendLine("        if (type == typeof(double)) return (T)(object)0d;");
        sb.AppendLine("        if (type == typeof(decimal)) return (T)(object)0m;");
        sb.AppendLine("        if (type == typeof(bool)) return (T)(object)false;");
        sb.AppendLine("        if (type == typeof(Guid)) return (T)(object)Guid.Empty;");
        sb.AppendLine("        if (type.IsEnum) return default;");
        // A nullable value type that is not given defaults to null.
        sb.AppendLine("        if (Nullable.GetUnderlyingType(type) is not null) return default;");
        sb.AppendLine("        throw new NotSupportedException(type.Name);");
        sb.AppendLine("    }");
        
        return sb.ToString();
    }

    /// <summary>
    /// Turns a default value from field metadata into one line of C#, prefixed by the given
    /// indentation. The runtime type of the value picks the literal form. parameterType, the field
    /// type with its ? when nullable, is used only for enum casts and object construction.
    /// </summary>
    private static string GetDefaultValueCode(NodeFieldDescriptor parameterDescriptor, string parameterType, string tabs)
    {
        var codeBuilder = new StringBuilder();

        if (parameterDescriptor.Metadata?.DefaultValue != null)
        {
            var value = parameterDescriptor.Metadata.DefaultValue;
            codeBuilder.Append(tabs);
            switch (value)
            {
                case string s:
                    // FormatLiteral with quote set to true wraps the text in double quotes and
                    // escapes it, so a default containing a quote or a backslash still compiles.
                    codeBuilder.Append($"return {SymbolDisplay.FormatLiteral(s, true)};");
                    break;
                case char c:
                    // FormatLiteral escapes the char as well, so a quote or a backslash compiles.
                    codeBuilder.Append($"return {SymbolDisplay.FormatLiteral(c, true)};");
                    break;
                case bool b:
                    codeBuilder.Append($"return {b.ToString().ToLowerInvariant()};");
                    break;
                case int or long or short or byte or uint or ulong or ushort or sbyte:
                    // Integral values are emitted with their ToString form and no suffix. The
                    // literal then takes the type C# infers from its size, and the return converts
                    // it to object. An enum default arrives as its underlying number, so it is
                    // cast back to the field's enum type.
                    codeBuilder.Append(parameterDescriptor.IsValueEnum ? $"return ({parameterType})({value});" : $"return {value};");
                    break;
                case float f:
                    // Invariant formatting keeps the dot as the decimal separator whatever the
                    // build machine's culture, and the suffix fixes the literal type: 1.5 becomes
                    // 1.5f as a float, 1.5d as a double and 1.5m as a decimal.
                    codeBuilder.Append($"return {f.ToString(CultureInfo.InvariantCulture)}f;");
                    break;
                case double d:
                    codeBuilder.Append($"return {d.ToString(CultureInfo.InvariantCulture)}d;");
                    break;
                case decimal m:
                    codeBuilder.Append($"return {m.ToString(CultureInfo.InvariantCulture)}m;");
                    break;
                case null:
                    codeBuilder.Append("return null;");
                    break;
                default:
                    if (parameterDescriptor.Metadata?.CanDefaultValueBeInitialized == true) // Для объектов и других типов
                    {
                        // When metadata allows it, a default of any other type is emitted as
                        // construction with the parameterless constructor. Otherwise the generated
                        // method still compiles but throws NotSupportedException when that default
                        // is requested.
                        codeBuilder.Append($"return new {parameterType}();");
                    }
                    else
                    {
                        codeBuilder.Append($"throw new NotSupportedException(\"Cannot initialize default value for type {parameterType}\");");
                    }
                    break;
            }
        }
        else
        {
            codeBuilder.Append($"return GetDefaultValue<{parameterType}>();");
        }
        
        return codeBuilder.ToString();
    }

    private static string GetSetNodeParametersValuesMethodName(NodeDescriptor node)
    {
        return $"Set__{node.TypeNameShortSanitized}__NodeParametersValues";
    }
    
    private static string BuildSetNodeParametersValuesMethod(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        // The generated SetNodeParametersValues dispatches on the node's runtime type and copies
        // entries of parameters into the matching Parameter fields through their Value property.
        // The field objects must already exist, so the node's fields are initialized first, as
        // CreateNode does.
        sb.AppendLine("    public void SetNodeParametersValues<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, object?> parameters) where TNode : INode");
        sb.AppendLine("    {");
        sb.AppendLine("        switch (node)");
        sb.AppendLine("        {");
        var i = 1;
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"            case {n.TypeNameFull} t{i}:");
            sb.AppendLine($"                {GetSetNodeParametersValuesMethodName(n)}(t{i}, nodeId, parameters);");
            sb.AppendLine("                break;");
            i++;
        }
        sb.AppendLine("            default:");
        sb.AppendLine("                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);");
        sb.AppendLine("        }");
        sb.AppendLine("    }");
        return sb.ToString();
    }

    private static string BuildSetNodeParametersValuesSpecificMethods(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"    private static void {GetSetNodeParametersValuesMethodName(n)}({n.TypeNameFull} node, string nodeId, Dictionary<string, object?> parameters)");
            sb.AppendLine("    {");
            var paramsList = n.Fields.Where(f => f.Direction == FieldDirection.Parameter).ToList();
            var p = 1;
            foreach (var f in paramsList)
            {
                // A value is set only when its name is present and the boxed value is of the
                // field's ValueType. A missing name, null, or a value of another type, e.g. a long
                // for an int field, leaves the field unchanged without error. Variables declared
                // in an if condition stay in scope for the rest of the method, so the val and
                // typedVal names are numbered to keep them distinct.
                sb.AppendLine($"        if (parameters.TryGetValue(\"{f.FieldName}\", out var val{p}) && val{p} is {f.ValueType} typedVal{p})");
                sb.AppendLine($"            node.{f.PropertyName}.Value = typedVal{p};");
                p++;
            }
            sb.AppendLine("    }");
            sb.AppendLine();
        }
        return sb.ToString();
    }

    /// <summary>
    /// Both overloads run TryConnectPorts first and return when it finds no connection entry (null)
    /// or an exact match. What remains is either a nullability difference, bridged at run time by a
    /// PortConnector method, or a real type mismatch, which throws PortsTypeMismatchException
    /// naming both ends.
    /// </summary>
    private static string BuildConnectPortsStructGenericMethod()
    {
        var sb = new StringBuilder();
        sb.AppendLine("    private void ConnectPortsStruct<T>(string pipelineId, string nodeId,string nodeType, INodeField<T>? nodeInput, string nodeInputName, Dictionary<string, InputSource> inputs,");
        sb.AppendLine("        string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool disallowNullableOutput = false, bool isRequired = false)");
        sb.AppendLine("        where T : struct");
        sb.AppendLine("    {");
        sb.AppendLine("        var portConnectionInfo = TryConnectPorts(pipelineId, nodeId, nodeType, nodeInput, nodeInputName, inputs, inputKey, createdNodes, isRequired);");
        sb.AppendLine("        if (portConnectionInfo is null || portConnectionInfo.Connected) return;");
        // For T : struct, IsValueType is always true, so this branch takes every nullable output
        // for struct inputs through ConnectRuntimeFromNullableStruct, unless the input disallows
        // nullable outputs; that case goes on to the branch below that rejects it.
        sb.AppendLine("        if (typeof(T).IsValueType && !disallowNullableOutput && portConnectionInfo.OutputFieldObj is INodeField<T?> outputField)");
        sb.AppendLine("        {");
        sb.AppendLine("            PortConnector.ConnectRuntimeFromNullableStruct(outputField, nodeInput!,");
        sb.AppendLine("                nodeId, inputKey, portConnectionInfo.FromNodeId, portConnectionInfo.FromPortName);");
        sb.AppendLine("            return;");
        sb.AppendLine("        }");
        sb.AppendLine("        if (portConnectionInfo.OutputFieldObj is INodeField<T?> outNullable && nodeInput is INodeField<T?> inNullable)");
        sb.AppendLine("        {");
        sb.AppendLine("            PortConnector.ConnectRuntimeBothNullable(outNullable, inNullable);");
        sb.AppendLine("            return;");
        sb.AppendLine("        }");
        sb.AppendLine("        if (portConnectionInfo.OutputFieldObj is INodeField<T?> outNToStrict && nodeInput != null)");
        sb.AppendLine("        {");
        sb.AppendLine("            if (disallowNullableOutput)");
        sb.AppendLine("            {");
        sb.AppendLine("                throw new NonNullableInputRestrictsConnectionToNullableOutputException(pipelineId, nodeId, nodeType, inputKey, portConnectionInfo.FromPortName, portConnectionInfo.FromNodeId);");
        sb.AppendLine("            }");
        sb.AppendLine("            PortConnector.ConnectRuntimeFromNullableStruct(outNToStrict, nodeInput, currentNodeId: nodeId,");
        sb.AppendLine("                inputPortName: inputKey, sourceNodeId: portConnectionInfo.FromNodeId, outputPortName: portConnectionInfo.FromPortName);");
        sb.AppendLine("            return;");
        sb.AppendLine("        }");
        sb.AppendLine("        if (portConnectionInfo.OutputFieldObj is INodeField<T> outStrictToN && nodeInput is INodeField<T?> inNullable2)");
        sb.AppendLine("        {");
        sb.AppendLine("            PortConnector.ConnectRuntimeToNullableStruct(outStrictToN, inNullable2);");
        sb.AppendLine("            return;");
        sb.AppendLine("        }");
        sb.AppendLine("        throw new PortsTypeMismatchException(pipelineId, inputKey, nodeType, nodeId,");
        sb.AppendLine("            portConnectionInfo.FromPortName, portConnectionInfo.FromNodeType, portConnectionInfo.FromNodeId);");
        sb.AppendLine("    }");
        // A nullable value-type input, e.g. NodeField<int?>, binds to this overload with T = int,
        // since T = int? would break the struct constraint of the method above.
        sb.AppendLine("    private void ConnectPortsStruct<T>(string pipelineId, string nodeId,string nodeType, INodeField<T?>? nodeInput, string nodeInputName, Dictionary<string, InputSource> inputs,");
        sb.AppendLine("        string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool disallowNullableOutput = false, bool isRequired = false)");
        sb.AppendLine("        where T : struct");
        sb.AppendLine("    {");
        sb.AppendLine("        var portConnectionInfo = TryConnectPorts(pipelineId, nodeId, nodeType, nodeInput, nodeInputName, inputs, inputKey, createdNodes, isRequired);");
        sb.AppendLine("        if (portConnectionInfo is null || portConnectionInfo.Connected) return;");
        // Worked case: an int? input fed by an int output. TryConnectPorts runs with T = int?,
        // finds that the output is not INodeField<int?>, and returns Connected false. This branch
        // then bridges the int output into the int? input. An int? output feeding an int? input is
        // already linked inside TryConnectPorts.
        sb.AppendLine("        if (portConnectionInfo.OutputFieldObj is INodeField<T> outStrictToN && nodeInput != null)");
        sb.AppendLine("        {");
        sb.AppendLine("            PortConnector.ConnectRuntimeToNullableStruct(outStrictToN, nodeInput);");
        sb.AppendLine("            return;");
        sb.AppendLine("        }");
        sb.AppendLine("        throw new PortsTypeMismatchException(pipelineId, inputKey, nodeType, nodeId,");
        sb.AppendLine("            portConnectionInfo.FromPortName, portConnectionInfo.FromNodeType, portConnectionInfo.FromNodeId);");
        sb.AppendLine("    }");
        return sb.ToString();
    }

    /// <summary>
    /// The same flow, for inputs whose value type is a reference type: TryConnectPorts first, a
    /// return on null or an exact match, then the Class variants of the PortConnector bridges in
    /// order. If no bridge applies, it throws PortsTypeMismatchException.
    /// </summary>
    private static string BuildConnectPortsClassGenericMethod()
    {
        var sb = new StringBuilder();
        sb.AppendLine("    private void ConnectPortsClass<T>(string pipelineId, string nodeId,string nodeType, INodeField<T>? nodeInput, string nodeInputName, Dictionary<string, InputSource> inputs,");
        sb.AppendLine("        string inputKey, IReadOnlyDictionary<string, INode> createdNodes, bool disallowNullableOutput = false, bool isRequired = false)");
        sb.AppendLine("        where T : class");
        sb.AppendLine("    {");
        sb.AppendLine("        var portConnectionInfo = TryConnectPorts(pipelineId, nodeId, nodeType, nodeInput, nodeInputName, inputs, inputKey, createdNodes, isRequired);");
        sb.AppendLine("        if (portConnectionInfo is null || portConnectionInfo.Connected) return;");
        sb.AppendLine("        if (!typeof(T).IsValueType && portConnectionInfo.OutputFieldObj is INodeField<T?> outputField)");
        sb.AppendLine("        {");
        sb.AppendLine("            PortConnector.ConnectRuntimeFromNullableClass(outputField, nodeInput!,");
        sb.AppendLine("                nodeId, inputKey, portConnectionInfo.FromNodeId, portConnectionInfo.FromPortName);");
        sb.AppendLine("            return;");
        sb.AppendLine("        }");
        sb.AppendLine("        if (portConnectionInfo.OutputFieldObj is INodeField<T?> outNullable && nodeInput is INodeField<T?> inNullable)");
        sb.AppendLine("        {");
        sb.AppendLine("            PortConnector.ConnectRuntimeBothNullable(outNullable, (INodeField<T?>)inNullable);");
        sb.AppendLine("            return;");
        sb.AppendLine("        }");
        sb.AppendLine("        if (portConnectionInfo.OutputFieldObj is INodeField<T?> outNToStrict && nodeInput != null)");
        sb.AppendLine("        {");
        sb.AppendLine("            if (disallowNullableOutput)");
        sb.AppendLine("            {");
        sb.AppendLine("                throw new NonNullableInputRestrictsConnectionToNullableOutputException(pipelineId, nodeId, nodeType, inputKey, portConnectionInfo.FromPortName, portConnectionInfo.FromNodeId);");
        sb.AppendLine("            }");
        sb.AppendLine("            PortConnector.ConnectRuntimeFromNullableClass(outNToStrict, nodeInput, currentNodeId: nodeId,");
        sb.AppendLine("                inputPortName: inputKey, sourceNodeId: portConnectionInfo.FromNodeId, outputPortName: portConnectionInfo.FromPortName);");
        sb.AppendLine("            return;");
        sb.AppendLine("        }");
        sb.AppendLine("        if (portConnectionInfo.OutputFieldObj is INodeField<T> outStrictToN && nodeInput is INodeField<T?> inNullable2)");
        sb.AppendLine("        {");
        sb.AppendLine("            PortConnector.ConnectRuntimeToNullableClass(outStrictToN, (INodeField<T?>)inNullable2);");
        sb.AppendLine("            return;");
        sb.AppendLine("        }");
        sb.AppendLine("        throw new PortsTypeMismatchException(pipelineId, inputKey, nodeType, nodeId,");
        sb.AppendLine("            portConnectionInfo.FromPortName, portConnectionInfo.FromNodeType, portConnectionInfo.FromNodeId);");
        sb.AppendLine("    }");
        return sb.ToString();
    }

    /// <summary>
    /// Maps a node instance back to its type name for messages about the source end of a
    /// connection. The helper's text is emitted verbatim after return, so it must be a C#
    /// expression of type string. The cases need no pattern variable because they test only the
    /// type.
    /// </summary>
    private static string BuildGetNodeTypeMethod(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        sb.AppendLine("    private static string GetNodeType(string pipelineId, string nodeId, INode node)");
        sb.AppendLine("    {");
        sb.AppendLine("        switch (node)");
        sb.AppendLine("        {");
        foreach (var n in model.Nodes)
        {
            var typeName = NodeGeneratorHelper.GetNodeName(n, false);
            sb.AppendLine($"            case {n.TypeNameFull}:"); 
            sb.AppendLine($"                return {typeName};");
        }
        sb.AppendLine("            default:");
        sb.AppendLine("                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);");
        sb.AppendLine("        }");
        sb.AppendLine("    }");
        sb.AppendLine();
        return sb.ToString();
    }
}
