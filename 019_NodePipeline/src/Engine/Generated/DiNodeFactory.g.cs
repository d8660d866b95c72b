#nullable enable
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Abstractions.Validation;

namespace NodePipeline.Engine.Generated;


public class DiNodeFactory : INodeFactory
{
    private readonly INodeFactory _nodeFactory;
    private readonly IServiceProvider _serviceProvider;
    
    public IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; } = new global::NodePipeline.Abstractions.PipelineLocalizationProvider();
    public Dictionary<string, Func<INode>> NodeFactories { get; set; } = [];

    public DiNodeFactory(IServiceProvider serviceProvider, INodeFactory inner, IPipelineLocalizationProvider? validationLocalizationProvider = null)
    {
        _serviceProvider = serviceProvider;
        _nodeFactory = inner;

        if (validationLocalizationProvider != null)
        {
            PipelineLocalizationProvider = validationLocalizationProvider;
            _nodeFactory.PipelineLocalizationProvider = PipelineLocalizationProvider;
        }
                
        InitializeNodeFactories();

    }
    
    private void InitializeNodeFactories()
    {
    _nodeFactory.NodeFactories.Add(NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource2"), () => _serviceProvider.GetRequiredService<global::NodePipeline.Application.Nodes.FileImageSource2Node>());
    _nodeFactory.NodeFactories.Add(NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.SaveImage2"), () => _serviceProvider.GetRequiredService<global::NodePipeline.Application.Nodes.SaveImage2Node>());

    }


    public INode CreateNode(string pipelineId, NodeConfig config)
    {
        return _nodeFactory.CreateNode(pipelineId, config);
    }


    public IEnumerable<string> GetParameterCodes(string nodeType)
    {
        return _nodeFactory.GetParameterCodes(nodeType);
    }

    public Dictionary<NodePortKey, NodePortInfo> GetAllPorts(
        string pipelineId, 
        HashSet<string> nodeTypes, 
        Dictionary<string, IEnumerable<string>> nodeList)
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

    public void SetNodeParametersValues<TNode>(
        string pipelineId, 
        TNode node, 
        string nodeId, 
        Dictionary<string, object?> parameters) where TNode : INode
    {
        _nodeFactory.SetNodeParametersValues(pipelineId, node, nodeId, parameters);
    }

    public void ConnectPorts<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes) where TNode : INode
    {
        _nodeFactory.ConnectPorts(pipelineId, node, nodeId, inputs, createdNodes);
    }
}
