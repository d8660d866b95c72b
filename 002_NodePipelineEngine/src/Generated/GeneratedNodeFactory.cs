/*
 * Implements INodeFactory with per-type switches that hold only a discard arm. Creating nodes,
 * reading parameter codes, values, defaults and input ports, and setting parameters all throw,
 * while ConnectPorts does nothing. GetAllPorts reads the shared NodeTypesRegistryManager for one
 * pipeline and builds a port table keyed by port name and node type. For types that are not
 * subgraphs it takes each port description from PipelineLocalizationProvider, which must be set
 * before such a call.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Registry;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Abstractions.Validation;
using NodePipeline.Engine.NodeFields;
using System.Collections;
using System.Globalization;

namespace NodePipeline.Engine.Generated;

public sealed class GeneratedNodeFactory : INodeFactory
{
    public Dictionary<string, Func<INode>> NodeFactories { get; set; } = [];
    public NodePipeline.Abstractions.Interfaces.IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; }

    public INode CreateNode(string pipelineId, NodeConfig config) => config.NodeType switch
    {
        _ => throw new ArgumentException($"Unknown node type: {config.NodeType}"),
    };
    public IEnumerable<string> GetParameterCodes(string nodeType) => nodeType switch
    {
        _ => throw new ArgumentException($"Unknown node type: {nodeType}"),
    };
    public object? ReadParameterValue(string pipelineId, string nodeId, string nodeType, string parameterName, string valueString) => nodeType switch
    {
        _ => throw new KeyNotFoundException($"Unknown node of type '{nodeType}'"),
    };
    /// <summary>
    /// Its properties are redeclared with init accessors and initialised from the positional
    /// parameters, so they hold exactly what the primary constructor receives.
    /// </summary>
    private record PortConnectionInfo(bool Connected, object? OutputFieldObj, string? FromPortName, string? FromNodeType, string? FromNodeId)
    {
        public bool Connected { get; init; } = Connected;
        public object? OutputFieldObj { get; init; } = OutputFieldObj;
        public string? FromPortName { get; init; } = FromPortName;
        public string? FromNodeType { get; init; } = FromNodeType;
        public string? FromNodeId { get; init; } = FromNodeId;
    }
    /// <summary>
    /// nodeTypes chooses which types to include, and nodeList gives port names for subgraph types
    /// only; an unknown pipeline or type throws KeyNotFoundException.
    /// </summary>
    public Dictionary<NodePortKey, NodePortInfo> GetAllPorts(string pipelineId, HashSet<string> nodeTypes, Dictionary<string, IEnumerable<string>> nodeList)
    {
        var result = new Dictionary<NodePortKey, NodePortInfo>();
        if (!NodeTypesRegistryManager.NodeTypes.TryGetValue(pipelineId, out var nodeTypesAll))
            throw new KeyNotFoundException($"Node types registry for pipeline '{pipelineId}' not found.");

        foreach (var nodeType in nodeTypes)
        {
            if (!nodeTypesAll.TryGetValue(nodeType, out var kind))
                throw new KeyNotFoundException($"NodeKind for '{nodeType}' not found in registry.");

            // Subgraph ports carry only a name. Example: nodeList["Sub"] = ["in", "out"] yields
            // the keys (in, Sub) and (out, Sub).
            if (kind == NodeKind.Subgraph)
            {
                if (!nodeList.TryGetValue(nodeType, out var ports))
                    throw new KeyNotFoundException($"Port list for subgraph '{nodeType}' not found.");

                foreach (var name in ports)
                    result[new NodePortKey(name, nodeType)] = new NodePortInfo(name);

                continue;
            }

            // This indexer throws if the metadata lacks the pipeline or type, even though the kind
            // lookup succeeded.
            var meta = NodeTypesRegistryManager.NodeMetadata[pipelineId][nodeType];
            // Each port is copied with a new ResourceMetadata whose Description is localised for
            // the current culture, the registry entry stays as it was, and a repeated key keeps
            // the last copy.
            foreach (var port in meta.Ports)
                result[new NodePortKey(port.Name, nodeType)] = port with { ResourceMetadata = port.ResourceMetadata with { Description = PipelineLocalizationProvider.GetLocalizedPortDescription(pipelineId, nodeType, port.Name, CultureInfo.CurrentCulture) } };
        }

        return result;
    }

    public IEnumerable<NodePortInfo> GetNodeInputPorts(string pipelineId, string nodeType, string nodeId)
    {
        return nodeType switch
        {
            _ => throw new ArgumentException($"Unknown node type: {nodeType}"),
        };
    }
    /// <summary>
    /// The body is empty, so calls from PipelineRegistry.Build leave node inputs unbound.
    /// </summary>
    public void ConnectPorts<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes) where TNode : INode
    {
    }

    public object? GetParameterDefaultValue(string nodeType, string parameterName) => nodeType switch
    {
        _ => throw new KeyNotFoundException($"Parameter '{parameterName}' not found on node '{nodeType}'")
    };

    /// <summary>
    /// Throws for every node, whatever its type or parameters.
    /// </summary>
    public void SetNodeParametersValues<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, object?> parameters) where TNode : INode =>
        throw new ArgumentException($"Unknown node type '{nodeId}'", nameof(node));
}
