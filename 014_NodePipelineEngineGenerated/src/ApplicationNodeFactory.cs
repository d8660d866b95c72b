/*
 * Wraps another node factory and forwards every creation, parameter and port call to it unchanged.
 * On construction it optionally pushes a supplied localization provider into the inner factory,
 * then registers two node types in the inner factory's NodeFactories, each resolved from the
 * service provider. Registration writes to the inner factory's dictionary, so the inner CreateNode
 * can then build these types; this wrapper's own NodeFactories stays empty here.
 */
namespace NodePipeline.Engine.Generated;

using NodePipeline.Application.Nodes;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Abstractions.Validation;
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models.Parameters;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using Microsoft.Extensions.DependencyInjection;

public class ApplicationNodeFactory : INodeFactory
{
    private readonly INodeFactory _nodeFactory;

    private readonly IServiceProvider _serviceProvider;

    /// <summary>
    /// Replaced only when the constructor receives a non-null provider; otherwise this default
    /// stays in place.
    /// </summary>
    public IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; } = new PipelineLocalizationProvider();

    public Dictionary<string, Func<INode>> NodeFactories { get; set; } = new();

    public ApplicationNodeFactory(IServiceProvider serviceProvider, INodeFactory inner, IPipelineLocalizationProvider? validationLocalizationProvider = null)
    {
        _serviceProvider = serviceProvider;
        _nodeFactory = inner;

        // With null, the inner factory keeps its own provider while this property keeps the fresh
        // default, so the two can differ.
        if (validationLocalizationProvider != null)
        {
            PipelineLocalizationProvider = validationLocalizationProvider;
            _nodeFactory.PipelineLocalizationProvider = PipelineLocalizationProvider;
        }

        // Dictionary.Add throws ArgumentException if the inner factory already holds the same
        // trimmed key, for example when two wrappers are built over one inner factory.
        InitializeNodeFactories();
    }

    private void InitializeNodeFactories()
    {
        // The lambdas resolve lazily, so each creation follows the container's registered
        // lifetime, and GetRequiredService throws if the node type was never registered.
        _nodeFactory.NodeFactories.Add(NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource2"), () => _serviceProvider.GetRequiredService<FileImageSource2Node>());
        _nodeFactory.NodeFactories.Add(NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.SaveImage2"), () => _serviceProvider.GetRequiredService<SaveImage2Node>());
    }

    /// <summary>
    /// The node types registered above are found through the inner factory's lookup, because this
    /// method only delegates.
    /// </summary>
    public INode CreateNode(string pipelineId, NodeConfig config)
    {
        return _nodeFactory.CreateNode(pipelineId, config);
    }

    public IEnumerable<string> GetParameterCodes(string nodeType)
    {
        return _nodeFactory.GetParameterCodes(nodeType);
    }

    public Dictionary<NodePortKey, NodePortInfo> GetAllPorts(string pipelineId, HashSet<string> nodeTypes, Dictionary<string, IEnumerable<string>> nodeList)
    {
        return _nodeFactory.GetAllPorts(pipelineId, nodeTypes, nodeList);
    }

    public IEnumerable<NodePortInfo> GetNodeInputPorts(string pipelineId, string nodeType, string nodeId)
    {
        return _nodeFactory.GetNodeInputPorts(pipelineId, nodeType, nodeId);
    }

    public object? ReadParameterValue(string pipelineId, string nodeId, string nodeType, string parameterName, string valueString)
    {
        return _nodeFactory.ReadParameterValue(pipelineId, nodeId, nodeType, parameterName, valueString);
    }

    public object? GetParameterDefaultValue(string nodeType, string parameterName)
    {
        return _nodeFactory.GetParameterDefaultValue(nodeType, parameterName);
    }

    public void SetNodeParametersValues<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, object?> parameters) where TNode : INode
    {
        _nodeFactory.SetNodeParametersValues(pipelineId, node, nodeId, parameters);
    }

    public void ConnectPorts<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes) where TNode : INode
    {
        _nodeFactory.ConnectPorts(pipelineId, node, nodeId, inputs, createdNodes);
    }
}
