/*
 * Implements IPipelineNodeValidator with empty validator dictionaries and a ValidateNode that
 * throws for every node config. PipelineRegistry.TryRegister rejects a validator whose
 * NodeValidators is empty, so this dictionary has to be filled before registration.
 */
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;
using System.Globalization;

namespace NodePipeline.Engine.Generated;

public sealed class GeneratedNodeValidator : IPipelineNodeValidator
{
    public Dictionary<Type, NodePipeline.Abstractions.Interfaces.Validation.INodeValidator> NodeValidators { get; set; } = [];
    public Dictionary<Type, NodePipeline.Abstractions.Interfaces.Validation.INodeFieldValidator> NodeFieldValidators { get; set; } = [];
    public NodePipeline.Abstractions.Interfaces.IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; }

    public NodeValidationResult ValidateNode(string pipelineId, INodeFactory nodeFactory, NodeConfig nodeConfig, List<NodeConfig> allNodes, Dictionary<string, object?> parameters, CultureInfo cultureInfo) =>
        throw new ArgumentException($"Unknown node type: {nodeConfig.NodeType}");
}
