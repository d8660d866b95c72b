/*
 * Creates pipeline nodes from NodeConfig entries through factory delegates keyed by node type, and
 * wires each node's input fields to output fields of nodes created earlier. CreateNode runs a
 * delegate and then initializes the node's fields. ConnectPortsStruct and ConnectPortsClass call
 * TryConnectPorts, which finds the source node in createdNodes, reads its outputs by generated
 * field code and links the fields with PortConnector, so a source node must exist before its
 * consumers are connected. ParseParameter and GetDefaultValue turn parameter strings into typed
 * values. Every per-type dispatch switch has only a default branch, so any node or type that
 * reaches one raises a not-found exception.
 */
using System.Globalization;
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Exceptions.NodeFactory;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Interfaces.Nodes.Collections;
using NodePipeline.Abstractions.Interfaces.Nodes.HandlerNodes;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Abstractions.Validation;
using NodePipeline.Engine.NodeFields;
using NodePipeline.Engine.Utils;

namespace NodePipeline.Engine.Generated;

public sealed class GeneratedNodeFactory : INodeFactory
{
    /// <summary>
    /// Maps a node type string, as found in NodeConfig.Type, to a delegate that builds a fresh
    /// node; the dictionary uses the default case-sensitive string comparer, so "Add" and "add" are
    /// different types.
    /// </summary>
    public Dictionary<string, Func<INode>> NodeFactories { get; set; } = new Dictionary<string, Func<INode>>();

    public IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; } =
            new PipelineLocalizationProvider();

    /// <summary>
    /// Result of TryConnectPorts: Connected is true only when the fields had the same
    /// INodeField&lt;T&gt; type and were linked statically; otherwise OutputFieldObj keeps the raw
    /// output so the caller can try a nullable or runtime connection.
    /// </summary>
    private record PortConnectionInfo(bool Connected, object OutputFieldObj, string FromPortName, string FromNodeType,
        string FromNodeId);

    /// <summary>
    /// The factory runs before InitializeNodeFields, so field setup always sees the node's config
    /// Id; an unregistered type throws NodeNotFoundException before any node is built.
    /// </summary>
    public INode CreateNode(string pipelineId, NodeConfig config)
    {
        if (NodeFactories.TryGetValue(config.Type, out var nodeFactory))
        {
            var node = nodeFactory();
            InitializeNodeFields(pipelineId, node, config.Id);
            return node;
        }

        throw new NodeNotFoundException(pipelineId, config.Type, config.Id);
    }

    /// <summary>
    /// The switch has only a default branch, so every node passed here raises NodeNotFoundException
    /// carrying its runtime type name.
    /// </summary>
    private void InitializeNodeFields(string pipelineId, INode node, string nodeId)
    {
        switch (node)
        {
            default: throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);
        }
    }

    /// <summary>
    /// With only a default branch, every node type raises NodeTypeNotFoundException.
    /// </summary>
    public IEnumerable<string> GetParameterCodes(string nodeType)
    {
        switch (nodeType)
        {
            default: throw new NodeTypeNotFoundException(nodeType);
        }
    }

    /// <summary>
    /// Any nodeType raises NodeTypeNotFoundException, whatever the parameter name or value string.
    /// </summary>
    public object? ReadParameterValue(string pipelineId, string nodeId, string nodeType,
        string parameterName, string? valueString)
    {
        switch (nodeType)
        {
            default: throw new NodeTypeNotFoundException(nodeType);
        }
    }

    /// <summary>
    /// Only types present in both nodeTypes and nodeList are visited; types with no nodeList entry
    /// are skipped without error.
    /// </summary>
    public Dictionary<NodePortKey, NodePortInfo> GetAllPorts(string pipelineId,
        HashSet<string> nodeTypes, Dictionary<string, IEnumerable<string>> nodeList)
    {
        var result = new Dictionary<NodePortKey, NodePortInfo>();
        foreach (var nodeType in nodeTypes)
        {
            if (!nodeList.TryGetValue(nodeType, out var nodeIds))
                continue;

            foreach (var nodeId in nodeIds)
            {
                var ports = GetNodePorts(pipelineId, nodeType, nodeId);
                // Dictionary.Add throws ArgumentException if two nodes yield the same NodePortKey,
                // so duplicate ports stop the whole collection instead of overwriting.
                foreach (var kv in ports)
                    result.Add(kv.Key, kv.Value);
            }
        }

        return result;
    }

    /// <summary>
    /// As an iterator, this calls GetNodePorts only when enumeration starts, so a not-found
    /// exception surfaces on the first MoveNext rather than at the call.
    /// </summary>
    public IEnumerable<NodePortInfo> GetNodeInputPorts(string pipelineId, string nodeType,
        string nodeId)
    {
        var ports = GetNodePorts(pipelineId, nodeType, nodeId);
        foreach (var kv in ports)
            if (kv.Key.Input)
                yield return kv.Value;
    }

    /// <summary>
    /// Every nodeType reaching this switch raises NodeNotFoundException, which also aborts
    /// GetAllPorts and GetNodeInputPorts.
    /// </summary>
    private Dictionary<NodePortKey, NodePortInfo> GetNodePorts(string pipelineId, string nodeType,
        string nodeId)
    {
        switch (nodeType)
        {
            default: throw new NodeNotFoundException(pipelineId, nodeType, nodeId);
        }
    }

    /// <summary>
    /// Given any node, the switch falls to default and raises NodeNotFoundException naming the
    /// node's runtime type.
    /// </summary>
    private IReadOnlyDictionary<string, object?> GetNodeOutputs(string pipelineId, string nodeId,
        INode node)
    {
        switch (node)
        {
            default: throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);
        }
    }

    /// <summary>
    /// TNode is generic, so node.GetType() in the exception reports the concrete runtime type, not
    /// TNode.
    /// </summary>
    public void ConnectPorts<TNode>(string pipelineId, TNode node, string nodeId,
        Dictionary<string, InputSource> inputs,
        IReadOnlyDictionary<string, INode> createdNodes) where TNode : INode
    {
        switch (node)
        {
            default: throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);
        }
    }

    /// <summary>
    /// Checks run in a fixed order: configured source, existing input field, created source node,
    /// named output, then type match; each failure has its own exception.
    /// </summary>
    private PortConnectionInfo? TryConnectPorts<T>(string pipelineId, string nodeId, string nodeType,
        INodeField<T>? nodeInput,
        string nodeInputName, Dictionary<string, InputSource> inputs, string inputKey,
        IReadOnlyDictionary<string, INode> createdNodes, bool isRequired = false)
    {
        // No entry in inputs means the port is unconnected: fine unless isRequired, in which case
        // InputPortHasNoRequiredConnectionException is thrown.
        if (!inputs.TryGetValue(inputKey, out var source))
        {
            if (isRequired)
            {
                throw new InputPortHasNoRequiredConnectionException(pipelineId, inputKey, nodeId, nodeType);
            }

            return null;
        }

        var fromNodeId = source.NodeId;
        var fromPortName = source.OutputName;

        // A missing input field is only an error once a connection to it is configured;
        // unconnected missing inputs already returned above.
        if (nodeInput is null)
        {
            throw new InputPortNotFoundException(pipelineId, inputKey, nodeId,
                nodeType);
        }

        // The source node must already be in createdNodes, so nodes have to be created in
        // dependency order before their consumers are connected.
        if (!createdNodes.TryGetValue(fromNodeId, out var outputNodeObj))
        {
            throw new OutputPortNodeNotFoundException(pipelineId, fromNodeId, nodeId);
        }

        var outputs = GetNodeOutputs(pipelineId, fromNodeId, outputNodeObj);

        // Outputs are keyed by a code built from the source node id, port name and
        // FieldDirection.Output, so the lookup must use the same generator as the outputs
        // dictionary.
        var code = NodeFieldCodeGenerator.GenerateFieldCode(fromNodeId,
            fromPortName,
            FieldDirection.Output);

        if (!outputs.TryGetValue(code, out var outputValue))
        {
            throw new OutputPortNotFoundException(pipelineId, fromPortName, fromNodeId,
                nodeId);
        }

        var outputNodeType = GetNodeType(pipelineId, fromNodeId, outputNodeObj);

        // An exact INodeField<T> match connects statically below; anything else returns Connected
        // = false so the struct or class helper can try nullable variants.
        if (outputValue is not INodeField<T> outputField || nodeInput is not { } inputField)
        {
            return new PortConnectionInfo(false, outputValue, fromPortName, outputNodeType, fromNodeId);
        }

        PortConnector.ConnectStatic(outputField, inputField);
        return new PortConnectionInfo(true, outputValue, fromPortName, outputNodeType, fromNodeId);
    }

    private void ConnectPortsStruct<T>(string pipelineId, string nodeId, string nodeType,
        INodeField<T>? nodeInput, string nodeInputName,
        Dictionary<string, InputSource> inputs, string inputKey,
        IReadOnlyDictionary<string, INode> createdNodes,
        bool disallowNullableOutput = false, bool isRequired = false) where T : struct
    {
        var connectionInfo = TryConnectPorts(pipelineId, nodeId, nodeType, nodeInput, nodeInputName,
            inputs, inputKey, createdNodes, isRequired);

        // Null means no configured connection; Connected means the static link already succeeded,
        // so either way nothing is left to do.
        if(connectionInfo is null || connectionInfo.Connected)
            return;

        // With disallowNullableOutput false, any Nullable<T> output is linked to the T input at
        // runtime; later branches that test INodeField<T?> are reached only when
        // disallowNullableOutput is true.
        if (typeof(T).IsValueType && !disallowNullableOutput &&
            connectionInfo.OutputFieldObj is INodeField<T?> outputField)
        {
            PortConnector.ConnectRuntimeFromNullableStruct(outputField, nodeInput, nodeId, inputKey,
                connectionInfo.FromNodeId, connectionInfo.FromPortName);
            return;
        }

        // Reached only with disallowNullableOutput true: if the input object also implements
        // INodeField<T?>, both sides are nullable and are linked without throwing.
        if (connectionInfo.OutputFieldObj is INodeField<T?> outputFieldNullable && nodeInput is INodeField<T?> inputFieldNullable)
        {
            PortConnector.ConnectRuntimeBothNullable(outputFieldNullable, inputFieldNullable);
            return;
        }

        if (connectionInfo.OutputFieldObj is INodeField<T?> { } outputFieldNullableAny && nodeInput is not null)
        {
            // A non-nullable input that forbids nullable sources rejects the Nullable<T> output
            // with a dedicated exception instead of a type mismatch.
            if (disallowNullableOutput)
            {
                throw new NonNullableInputRestrictsConnectionToNullableOutputException(pipelineId, nodeId, nodeType,
                    inputKey,
                    connectionInfo.FromPortName,
                    connectionInfo.FromNodeId);
            }
            PortConnector.ConnectRuntimeFromNullableStruct(outputFieldNullableAny, nodeInput, nodeId, inputKey,
                connectionInfo.FromNodeId, connectionInfo.FromPortName);
            return;
        }

        // Covers a plain T output feeding an input that also implements INodeField<T?>, wrapping
        // values into the nullable form.
        if (connectionInfo.OutputFieldObj is INodeField<T> outputFieldAny &&
            nodeInput is INodeField<T?> inputFieldAnyNullable)
        {
            PortConnector.ConnectRuntimeToNullableStruct(outputFieldAny, inputFieldAnyNullable);
            return;
        }

        // No pairing matched, for example an int input fed by a string output, so the ports are
        // reported as mismatched with both node types.
        throw new PortsTypeMismatchException(pipelineId, inputKey, nodeType, nodeId, connectionInfo.FromPortName,
            connectionInfo.FromNodeType, connectionInfo.FromNodeId);
    }

    /// <summary>
    /// Mirrors ConnectPortsStruct for reference types, trying the same connection forms in the same
    /// order before reporting a type mismatch.
    /// </summary>
    private void ConnectPortsClass<T>(string pipelineId, string nodeId, string nodeType,
        INodeField<T>? nodeInput, string nodeInputName,
        Dictionary<string, InputSource> inputs, string inputKey,
        IReadOnlyDictionary<string, INode> createdNodes,
        bool disallowNullableOutput = false, bool isRequired = false) where T : class
    {
        var connectionInfo = TryConnectPorts(pipelineId, nodeId, nodeType, nodeInput, nodeInputName,
            inputs, inputKey, createdNodes, isRequired);

        if (connectionInfo is null || connectionInfo.Connected)
            return;

        if (!typeof(T).IsValueType &&
            connectionInfo.OutputFieldObj is INodeField<T> outputField)
        {
            PortConnector.ConnectRuntimeFromNullableClass(outputField, nodeInput, nodeId,
                inputKey,
                connectionInfo.FromNodeId, connectionInfo.FromPortName);
            return;
        }


        if (connectionInfo.OutputFieldObj is INodeField<T> outputField2 && nodeInput is { } inputField)
        {
            PortConnector.ConnectRuntimeBothNullable(outputField2, inputField);
            return;
        }

        if (connectionInfo.OutputFieldObj is INodeField<T> { } outputFieldNullableAny && nodeInput is not null)
        {
            // Same rule as the struct case: when nullable sources are forbidden, connecting this
            // output throws rather than linking.
            if (disallowNullableOutput)
            {
                throw new NonNullableInputRestrictsConnectionToNullableOutputException(pipelineId, nodeId, nodeType,
                    inputKey,
                    connectionInfo.FromPortName,
                    connectionInfo.FromNodeId);
            }

            PortConnector.ConnectRuntimeFromNullableClass(outputFieldNullableAny, nodeInput, nodeId,
                inputKey,
                connectionInfo.FromNodeId, connectionInfo.FromPortName);
            return;
        }

        if (connectionInfo.OutputFieldObj is INodeField<T> outputFieldAny && nodeInput is { } inputFieldAnyNullable)
        {
            PortConnector.ConnectRuntimeToNullableClass(outputFieldAny, inputFieldAnyNullable);
            return;
        }

        throw new PortsTypeMismatchException(pipelineId, inputKey, nodeType, nodeId, connectionInfo.FromPortName,
            connectionInfo.FromNodeType, connectionInfo.FromNodeId);
    }

    /// <summary>
    /// Strings are returned unchanged, including null and empty; for other types null or empty
    /// yields default(T), for example "" as int gives 0.
    /// </summary>
    private static T? ParseParameter<T>(string? valueString)
    {
        var type = typeof(T);

        if (type == typeof(string))
        {
            return (T?)(object?)valueString;
        }

        if (string.IsNullOrEmpty(valueString))
        {
            return default(T);
        }

        if (type == typeof(int))
        {
            // int.Parse uses the current culture and throws FormatException or OverflowException
            // on bad or out-of-range text.
            return (T)(object)int.Parse(valueString!);
        }

        if (type == typeof(double))
        {
            // Invariant culture means "3.5" parses as 3.5 even where the current culture uses a
            // comma separator.
            return (T)(object)double.Parse(valueString!, CultureInfo.InvariantCulture);
        }

        if (type == typeof(bool))
        {
            // bool.Parse accepts "true" or "false" in any letter case, ignoring surrounding
            // whitespace, and throws on "1" or "yes".
            return (T)(object)bool.Parse(valueString!);
        }

        // Only string, int, double and bool are parsed; any other T, such as decimal, throws
        // NotSupportedException with the type name.
        throw new NotSupportedException(type.Name);
    }

    /// <summary>
    /// Any nodeType raises NodeParameterNotFoundException, which takes the parameter name before
    /// the node type.
    /// </summary>
    public object GetParameterDefaultValue(string nodeType, string parameterName)
    {
        switch (nodeType)
        {
            default: throw new NodeParameterNotFoundException(parameterName, nodeType);
        }
    }

    /// <summary>
    /// Unlike ParseParameter, string yields string.Empty instead of null, and decimal, Guid and
    /// enums are also covered.
    /// </summary>
    private static T? GetDefaultValue<T>()
    {
        var type = typeof(T);

        if (type == typeof(string))
        {
            return (T)(object)string.Empty;
        }

        if (type == typeof(int))
        {
            return (T)(object)0;
        }

        if (type == typeof(double))
        {
            return (T)(object)0.0;
        }

        if (type == typeof(decimal))
        {
            return (T)(object)decimal.Zero;
        }

        if (type == typeof(bool))
        {
            return (T)(object)false;
        }

        if (type == typeof(Guid))
        {
            return (T)(object)Guid.Empty;
        }

        if (type.IsEnum)
        {
            // default(T) for an enum is the member with underlying value 0, even if the enum
            // declares no such member.
            return default(T);
        }

        throw new NotSupportedException(type.Name);
    }

    /// <summary>
    /// The switch has only a default branch, so parameters are never applied and every node raises
    /// NodeNotFoundException.
    /// </summary>
    public void SetNodeParametersValues<TNode>(string pipelineId,
        TNode node, string nodeId, Dictionary<string, object> parameters)
        where TNode : INode
    {
        switch (node)
        {
            default: throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);
        }
    }

    /// <summary>
    /// Used by TryConnectPorts to name the source node type; any node reaching its default branch
    /// raises NodeNotFoundException.
    /// </summary>
    private static string GetNodeType(string pipelineId, string nodeId, INode node)
    {
        switch (node)
        {
            default: throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);
        }
    }
}
