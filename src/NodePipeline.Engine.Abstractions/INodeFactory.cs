using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions.Validation;

namespace NodePipeline.Engine.Abstractions;

/// <summary>
/// Creates nodes by their type name, reads and sets their parameters and connects their ports; the
/// generator writes one for the node classes of a compilation.
/// </summary>
public interface INodeFactory
{
    Dictionary<string, Func<INode>> NodeFactories { get; set; }
    IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; }

    INode CreateNode(string pipelineId, NodeConfig config);
    IEnumerable<string> GetParameterCodes(string nodeType);
    object? ReadParameterValue(string pipelineId, string nodeId, string nodeType, string parameterName, string? valueString);
    object? GetParameterDefaultValue(string nodeType, string parameterName);
    Dictionary<NodePortKey, NodePortInfo> GetAllPorts(string pipelineId, HashSet<string> nodeTypes, Dictionary<string, IEnumerable<string>> nodeList);
    IEnumerable<NodePortInfo> GetNodeInputPorts(string pipelineId, string nodeType, string nodeId);
    void SetNodeParametersValues<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, object?> parameters) where TNode : INode;
    void ConnectPorts<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes) where TNode : INode;
}
