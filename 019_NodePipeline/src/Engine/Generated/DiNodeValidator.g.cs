#nullable enable
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Validation;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;

namespace NodePipeline.Engine.Generated;

public class DiNodeValidator : IPipelineNodeValidator
{
    private readonly IServiceProvider _serviceProvider;
    private readonly IPipelineNodeValidator _validator;
    
    public IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; } = new global::NodePipeline.Abstractions.PipelineLocalizationProvider();
    public Dictionary<Type, INodeValidator> NodeValidators { get; set; } = [];
    public Dictionary<Type, INodeFieldValidator> NodeFieldValidators { get; set; } = [];

    public DiNodeValidator(IServiceProvider serviceProvider, IPipelineNodeValidator inner, IPipelineLocalizationProvider? validationLocalizationProvider = null)
    {
        _serviceProvider = serviceProvider;
        _validator = inner;

        if (validationLocalizationProvider != null)
        {
            PipelineLocalizationProvider = validationLocalizationProvider;
            _validator.PipelineLocalizationProvider = PipelineLocalizationProvider;
        }

        InitializeNodeValidators();
        InitializeNodeFieldValidators();
    }

    private void InitializeNodeValidators()
    {
    _validator.NodeValidators.TryAdd(typeof(global::NodePipeline.Application.FileImageSourceNodeValidator), _serviceProvider.GetRequiredService<global::NodePipeline.Application.FileImageSourceNodeValidator>());
    }

    private void InitializeNodeFieldValidators()
    {
    _validator.NodeFieldValidators.TryAdd(typeof(global::NodePipeline.Application.ExtensionValidator), _serviceProvider.GetRequiredService<global::NodePipeline.Application.ExtensionValidator>());
    }

    public NodeValidationResult ValidateNode(
        string pipelineId, 
        INodeFactory nodeFactory, 
        NodeConfig nodeConfig, 
        List<NodeConfig> allNodes, 
        Dictionary<string, object?> parameters,
        CultureInfo cultureInfo)
    {
        return _validator.ValidateNode(pipelineId, nodeFactory, nodeConfig, allNodes, parameters, cultureInfo);
    }
}
