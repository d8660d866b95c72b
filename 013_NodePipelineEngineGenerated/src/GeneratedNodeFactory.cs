/*
 * Registers node constructors by type name and links typed port fields between pipeline nodes.
 * CreateNode looks up NodeConfig.Type in NodeFactories. Per-node lookups for fields, ports,
 * outputs, parameters and node type throw a not-found exception, so GetAllPorts and
 * GetNodeInputPorts throw once they reach a matching node. A connection starts in TryConnectPorts,
 * which resolves an input's source through inputs and createdNodes and links fields of the same
 * type directly. If it does not link them, ConnectPortsStruct or ConnectPortsClass tries nullable
 * conversions and otherwise throws a type-mismatch exception. ParseParameter and GetDefaultValue
 * convert parameter strings and supply defaults for a small set of primitive types.
 */
using System;
using System.Collections.Generic;
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Exceptions.NodeFactory;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Abstractions.Validation;
using NodePipeline.Engine.NodeFields;

namespace NodePipeline.Engine.Generated;

/// <summary>
/// Implements INodeFactory over a string-keyed registry of node constructors; lookups with no match
/// end in NodeNotFoundException, NodeTypeNotFoundException or NodeParameterNotFoundException rather
/// than an empty result.
/// </summary>
public sealed class GeneratedNodeFactory : INodeFactory
{
    /// <summary>
    /// Keys are matched against NodeConfig.Type with the dictionary's default ordinal,
    /// case-sensitive comparer; a delegate runs once per CreateNode call, so whether nodes are
    /// shared depends on what it returns.
    /// </summary>
    public Dictionary<string, Func<INode>> NodeFactories { get; set; } = [];

    public IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; } =
        new PipelineLocalizationProvider();

    /// <summary>
    /// An unregistered type throws NodeNotFoundException carrying the pipeline id, the requested
    /// type and the node id; a registered one is built first and then passed to
    /// InitializeNodeFields with config.Id.
    /// </summary>
    public INode CreateNode(string pipelineId, NodeConfig config)
    {
        if (NodeFactories.TryGetValue(config.Type, out var factory))
        {
            var node = factory();
            InitializeNodeFields(pipelineId, node, config.Id);
            return node;
        }
        throw new NodeNotFoundException(pipelineId, config.Type, config.Id);
    }

    /// <summary>
    /// Throws NodeNotFoundException for every node, naming it by its runtime class name; CreateNode
    /// reaches this right after the factory call, so the exception propagates out of CreateNode.
    /// </summary>
    private void InitializeNodeFields(string pipelineId, INode node, string nodeId)
    {
        throw new NodeNotFoundException(pipelineId,node.GetType().Name,nodeId);
    }

    /// <summary>
    /// Throws NodeTypeNotFoundException for any type name.
    /// </summary>
    public IEnumerable<string> GetParameterCodes(string nodeType)
    {
        throw new NodeTypeNotFoundException(nodeType);
    }

    /// <summary>
    /// Throws NodeTypeNotFoundException before valueString is looked at.
    /// </summary>
    public object? ReadParameterValue(string pipelineId, string nodeId, string nodeType, string parameterName,
        string? valueString)
    {
        throw new NodeTypeNotFoundException(nodeType);
    }

    /// <summary>
    /// Only types present in both nodeTypes and nodeList are visited; an empty nodeTypes gives an
    /// empty dictionary. Dictionary.Add throws ArgumentException if two nodes report the same
    /// NodePortKey, and GetNodePorts throws for any visited node.
    /// </summary>
    public Dictionary<NodePortKey, NodePortInfo> GetAllPorts(string pipelineId, HashSet<string> nodeTypes,
        Dictionary<string, IEnumerable<string>> nodeList)
    {
        var result = new Dictionary<NodePortKey, NodePortInfo>();
        foreach (var nodeType in nodeTypes)
        {
            if (nodeList.TryGetValue(nodeType, out var nodeIds))
            {
                foreach (var nodeId in nodeIds)
                {
                    var nodePorts = GetNodePorts(pipelineId, nodeType, nodeId);
                    foreach (var info in nodePorts)
                        result.Add(info.Key, info.Value);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Iterator method: GetNodePorts is not called until the sequence is first enumerated, so its
    /// NodeNotFoundException surfaces at enumeration rather than at this call. Only ports whose key
    /// has Input set are yielded.
    /// </summary>
    public IEnumerable<NodePortInfo> GetNodeInputPorts(string pipelineId, string nodeType, string nodeId)
    {
        var nodePorts = GetNodePorts(pipelineId, nodeType, nodeId);
        foreach (var port in nodePorts)
            if (port.Key.Input)
                yield return port.Value;
    }

    /// <summary>
    /// Throws NodeNotFoundException for every type and id.
    /// </summary>
    private Dictionary<NodePortKey, NodePortInfo> GetNodePorts(string pipelineId, string nodeType, string nodeId)
    {
        throw new NodeNotFoundException(pipelineId,nodeType,nodeId);
    }

    /// <summary>
    /// Throws NodeNotFoundException, naming the source node by its runtime class name.
    /// </summary>
    private IReadOnlyDictionary<string,object?> GetNodeOutputs(string pipelineId, string nodeId, INode node)
    {
        throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);
    }

    /// <summary>
    /// Throws NodeNotFoundException for any node; inputs and createdNodes are not read.
    /// </summary>
    public void ConnectPorts<TNode>(string pipelineId, TNode node, string nodeId,
        Dictionary<string, InputSource>? inputs,
        IReadOnlyDictionary<string, INode> createdNodes) where TNode : INode
    {
        throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);
    }

    /// <summary>
    /// Result of TryConnectPorts: Connected is true once the fields are linked directly; otherwise
    /// OutputFieldObj holds the unlinked output field, and the From values name its port, node type
    /// and node for the conversion branches and error messages.
    /// </summary>
    private record PortConnectionInfo(bool Connected, object? OutputFieldObj, string? FromPortName,
        string? FromNodeType, string? FromNodeId);

    /// <summary>
    /// Shared first step of both connection helpers. An input with no entry in inputs returns null
    /// when optional and throws InputPortHasNoRequiredConnectionException when isRequired is set.
    /// </summary>
    private PortConnectionInfo? TryConnectPorts<T>(
        string pipelineId,
        string nodeId,
        string nodeType,
        INodeField<T>? nodeInput,
        string nodeInputName,
        Dictionary<string, InputSource>? inputs,
        string inputKey,
        IReadOnlyDictionary<string, INode> createdNodes,
        bool isRequired = false)
    {
        if (!inputs!.TryGetValue(inputKey, out var source))
        {
            if (isRequired) throw new InputPortHasNoRequiredConnectionException(pipelineId, inputKey, nodeId, nodeType);
            return null;
        }

        var fromNodeId = source.NodeId;
        var fromPortName = source.OutputName;

        // Checked only after a source is configured, so an unconnected optional port may lack a
        // field, but a configured connection to a missing port throws InputPortNotFoundException.
        if (nodeInput is null)
            throw new InputPortNotFoundException(pipelineId, inputKey, nodeId, nodeType);

        // The source node must already be in createdNodes, so producers have to be created before
        // their consumers are connected.
        if (!createdNodes.TryGetValue(fromNodeId, out var fromNode))
            throw new OutputPortNodeNotFoundException(pipelineId, fromNodeId, nodeId);

        var outputs = GetNodeOutputs(pipelineId, fromNodeId, fromNode);
        // The key combines the source node id, port name and FieldDirection.Output, so it only
        // finds entries keyed the same way.
        var outputKey = NodePipeline.Engine.Utils.NodeFieldCodeGenerator.GenerateFieldCode(
            fromNodeId,
            fromPortName,
            FieldDirection.Output);
        if (!outputs.TryGetValue(outputKey, out var outFieldObj))
            throw new OutputPortNotFoundException(pipelineId, fromPortName, fromNodeId, nodeId);
        var fromNodeType = GetNodeType(pipelineId, fromNodeId, fromNode);

        // Exact match: an INodeField<T> output feeding an INodeField<T> input is linked by
        // ConnectStatic; any other output comes back with Connected false.
        if (outFieldObj is INodeField<T> outField && nodeInput is not null)
        {
            PortConnector.ConnectStatic(outField, nodeInput);
            return new PortConnectionInfo(true, outFieldObj, fromPortName, fromNodeType, fromNodeId);
        }

        return new PortConnectionInfo(false, outFieldObj, fromPortName, fromNodeType, fromNodeId);
    }

    /// <summary>
    /// Value-type connection after TryConnectPorts declines a direct link. With T = int, an
    /// INodeField&lt;int?&gt; output goes through ConnectRuntimeFromNullableStruct when
    /// disallowNullableOutput is false; when it is true, the output is linked only if the input
    /// object also implements INodeField&lt;int?&gt;, and otherwise
    /// NonNullableInputRestrictsConnectionToNullableOutputException is thrown.
    /// </summary>
    private void ConnectPortsStruct<T>(
        string pipelineId,
        string nodeId,
        string nodeType,
        INodeField<T>? nodeInput,
        string nodeInputName,
        Dictionary<string, InputSource>? inputs,
        string inputKey,
        IReadOnlyDictionary<string, INode> createdNodes,
        bool disallowNullableOutput = false,
        bool isRequired = false)
        where T : struct
    {
        var connection = TryConnectPorts<T>(pipelineId, nodeId, nodeType, nodeInput, nodeInputName, inputs, inputKey, createdNodes,
            isRequired);
        // Null means an optional, unconfigured input; Connected means the exact-type link is
        // already made.
        if (connection is null || connection.Connected) return;

        // Any nullable-struct output is taken here, unless the input disallows nullable outputs;
        // that case goes on to the branch below that rejects it.
        if (typeof(T).IsValueType && !disallowNullableOutput &&
            connection.OutputFieldObj is INodeField<T?> outNullable)
        {
            // Output nullable struct -> input struct
            PortConnector.ConnectRuntimeFromNullableStruct(
                outNullable,
                nodeInput!,
                nodeId,
                inputKey,
                connection.FromNodeId!,
                connection.FromPortName!);
            return;
        }

        // Can only match when disallowNullableOutput is true, because with it false a nullable
        // output was already taken by the branch above.
        if (connection.OutputFieldObj is INodeField<T?> out2 &&
            nodeInput is INodeField<T?> inNullable)
        {
            PortConnector.ConnectRuntimeBothNullable(out2, inNullable);
            return;
        }

        if (connection.OutputFieldObj is INodeField<T?> outN2 && nodeInput is not null)
        {
            if (disallowNullableOutput)
                throw new NonNullableInputRestrictsConnectionToNullableOutputException(
                    pipelineId, nodeId, nodeType, inputKey, connection.FromPortName!, connection.FromNodeId!);
            PortConnector.ConnectRuntimeFromNullableStruct(
                outN2,
                nodeInput,
                nodeId,
                inputKey,
                connection.FromNodeId!,
                connection.FromPortName!);
            return;
        }

        // Output struct -> input nullable struct
        if (connection.OutputFieldObj is INodeField<T> outPlain &&
            nodeInput is INodeField<T?> inDst)
        {
            PortConnector.ConnectRuntimeToNullableStruct(outPlain, inDst);
            return;
        }
        // Reached when the output is neither INodeField<T> nor INodeField<T?>, e.g. an int input
        // fed by an INodeField<long> output.
        throw new PortsTypeMismatchException(pipelineId,inputKey,nodeType,nodeId,connection.FromPortName!,connection.FromNodeType!,connection.FromNodeId!);
    }

    /// <summary>
    /// Reference-type counterpart of ConnectPortsStruct; for reference types T? is only an
    /// annotation, so INodeField&lt;T?&gt; and INodeField&lt;T&gt; are the same runtime interface.
    /// </summary>
    private void ConnectPortsClass<T>(
    string pipelineId,
    string nodeId,
    string nodeType,
    INodeField<T?>? nodeInput,
    string nodeInputName,
    Dictionary<string, InputSource>? inputs,
    string inputKey,
    IReadOnlyDictionary<string, INode> createdNodes,
    bool disallowNullableOutput = false,
    bool isRequired = false)
    where T : class
{
    var connection = TryConnectPorts<T>(
        pipelineId,
        nodeId,
        nodeType,
         nodeInput,
        nodeInputName,
        inputs,
        inputKey,
        createdNodes,
        isRequired);
    // Same early exit as in ConnectPortsStruct.
    if (connection is null || connection.Connected) return;
    if (!typeof(T).IsValueType && connection.OutputFieldObj is INodeField<T> outClass)
    {
        PortConnector.ConnectRuntimeFromNullableClass(
            outClass,
             nodeInput!,
            nodeId,
            inputKey,
            connection.FromNodeId!,
            connection.FromPortName!);
        return;
    }

    if (connection.OutputFieldObj is INodeField<T> outClass2 && nodeInput is not null)
    {
        PortConnector.ConnectRuntimeBothNullable(outClass2, nodeInput!);
        return;
    }

    if (connection.OutputFieldObj is INodeField<T> outN2 && nodeInput is not null)
    {
        if (disallowNullableOutput)
            throw new NonNullableInputRestrictsConnectionToNullableOutputException(
                pipelineId, nodeId, nodeType, inputKey, connection.FromPortName!, connection.FromNodeId!);
        PortConnector.ConnectRuntimeFromNullableClass(
            outN2,
             nodeInput,
            nodeId,
            inputKey,
            connection.FromNodeId!,
            connection.FromPortName!);
        return;
    }

    if (connection.OutputFieldObj is INodeField<T> outClass3 && nodeInput is not null)
    {
        PortConnector.ConnectRuntimeToNullableClass(outClass3, nodeInput!);
        return;
    }
    // Reached when the output field is not an INodeField<T>, e.g. a string input fed by an
    // INodeField<int> output.
    throw new PortsTypeMismatchException(pipelineId, inputKey, nodeType, nodeId, connection.FromPortName!, connection.FromNodeType!, connection.FromNodeId!);
}

    /// <summary>
    /// Handles string, int, double and bool; any other type throws NotSupportedException with the
    /// type name. Strings pass through as given, null included, while the other types return
    /// default on null or empty, so ParseParameter&lt;int&gt;("") is 0 and
    /// ParseParameter&lt;bool&gt;(null) is false.
    /// </summary>
    private static T? ParseParameter<T>(string? valueString)
    {
        var t = typeof(T);

        if (t == typeof(string))
        {
            if (valueString is null) return default;
            return (T)(object)valueString;
        }

        if (string.IsNullOrEmpty(valueString))
            return default;

        // int.Parse uses the current culture and throws FormatException for "abc" or
        // OverflowException for "3000000000".
        if (t == typeof(int))
            return (T)(object)int.Parse(valueString);

        // Invariant culture makes "2.5" parse as 2.5 whatever the machine's locale.
        if (t == typeof(double))
            return (T)(object)double.Parse(valueString, System.Globalization.CultureInfo.InvariantCulture);

        // bool.Parse accepts "true" or "false" in any letter case and throws FormatException on
        // anything else, such as "1".
        if (t == typeof(bool))
            return (T)(object)bool.Parse(valueString);

        throw new NotSupportedException(t.Name);
    }

    /// <summary>
    /// Throws NodeParameterNotFoundException for every parameter and type.
    /// </summary>
    public object GetParameterDefaultValue(string nodeType, string parameterName)
    {
        throw new NodeParameterNotFoundException(parameterName, nodeType);
    }

    /// <summary>
    /// Unlike ParseParameter, returns string.Empty rather than null for string and also covers
    /// decimal, Guid and enums. An enum gets default, its zero value, which need not be a named
    /// member.
    /// </summary>
    private static T? GetDefaultValue<T>()
    {
        var t = typeof(T);

        if (t == typeof(string)) return (T)(object)string.Empty;
        if (t == typeof(int)) return (T)(object)0;
        if (t == typeof(double)) return (T)(object)0d;
        if (t == typeof(decimal)) return (T)(object)decimal.Zero;
        if (t == typeof(bool)) return (T)(object)false;
        if (t == typeof(Guid)) return (T)(object)Guid.Empty;
        if (t.IsEnum) return default;

        throw new NotSupportedException(t.Name);
    }

    /// <summary>
    /// Throws NodeNotFoundException for any node; parameters are not read.
    /// </summary>
    public void SetNodeParametersValues<TNode>(string pipelineId, TNode node, string nodeId,
        Dictionary<string, object?>? parameters) where TNode : INode
    {
        throw new NodeNotFoundException(pipelineId,node.GetType().Name,nodeId);
    }

    /// <summary>
    /// Throws NodeNotFoundException; TryConnectPorts calls this only after the output port lookup
    /// succeeds.
    /// </summary>
    private static string? GetNodeType(string pipelineId, string nodeId, INode node)
    {
        throw new NodeNotFoundException(pipelineId, node.GetType().Name,nodeId);
    }
}
