using System.Globalization;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Validation;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Configuration.Abstractions.Models.Execute;

namespace NodePipeline.Engine.Abstractions;

/// <summary>
/// Validates one node of a pipeline with its parameters and connections; the generator writes one
/// for the node classes of a compilation.
/// </summary>
public interface IPipelineNodeValidator
{
    Dictionary<Type, INodeValidator> NodeValidators { get; set; }
    Dictionary<Type, INodeFieldValidator> NodeFieldValidators { get; set; }
    IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; }

    NodeValidationResult ValidateNode(string pipelineId, INodeFactory nodeFactory, NodeConfig nodeConfig, List<NodeConfig> allNodes, Dictionary<string, object?> parameters, CultureInfo cultureInfo);
}
