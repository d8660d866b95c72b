/*
 * Emits the source text of two wrapper classes in the NodePipeline.Engine.Generated namespace,
 * DiNodeFactory and DiNodeValidator. Each wrapper implements the same interface as the inner
 * instance it is given and forwards every method call to it unchanged. Its constructor stores the
 * service provider and the inner instance. If a localization provider is passed, it copies that
 * provider into the inner instance. It then writes one registration per type that needs the
 * container into the inner instance's dictionaries. The wrapper's own NodeFactories,
 * NodeValidators and NodeFieldValidators stay empty, so the inner instance does all the work with
 * those entries. As Program.cs shows, the consuming project must register those node and validator
 * types with the service collection before constructing the wrappers.
 */
using System.Linq;
using System.Text;
using NodePipeline.Engine.CodeGeneration.Abstractions;

namespace NodePipeline.Engine.DependencyInjection.CodeGeneration;

/// <summary>
/// Writes <c>DiNodeFactory</c>, which wraps an <c>INodeFactory</c> and lets the service provider
/// create the nodes that have no parameterless constructor.
/// </summary>
internal static class NodeFactoryGenerator
{
    /// <summary>
    /// Returns the complete source of DiNodeFactory. Only the nodes that lack a parameterless
    /// constructor add lines to InitializeNodeFactories; if every node has one, the method is still
    /// emitted with an empty body.
    /// </summary>
    public static string Generate(NodeModelBuilder.NodesModel model)
    {
        var sb = new StringBuilder();
        // Needed because the emitted code uses nullable annotations such as
        // IPipelineLocalizationProvider? and object?.
        sb.AppendLine("#nullable enable");
        sb.AppendLine("using System;");
        sb.AppendLine("using System.Collections.Generic;");
        sb.AppendLine("using Microsoft.Extensions.DependencyInjection;");
        sb.AppendLine("using NodePipeline.Abstractions.Interfaces;");
        sb.AppendLine("using NodePipeline.Abstractions.Interfaces.Nodes;");
        sb.AppendLine("using NodePipeline.Configuration.Abstractions.Models.Execute;");
        sb.AppendLine("using NodePipeline.Engine.Abstractions;");
        sb.AppendLine("using NodePipeline.Engine.Abstractions.Validation;");
        sb.AppendLine();
        sb.AppendLine("namespace NodePipeline.Engine.Generated;");
        sb.AppendLine();
        sb.AppendLine("public class DiNodeFactory : INodeFactory");
        sb.AppendLine("{");
        sb.AppendLine("    private readonly INodeFactory _nodeFactory;");
        sb.AppendLine("    private readonly IServiceProvider _serviceProvider;");
        sb.AppendLine();
        // The global:: qualifier keeps the name from binding to a namespace or type of the same
        // name that the consuming compilation declares.
        sb.AppendLine("    public IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; } = new global::NodePipeline.Abstractions.PipelineLocalizationProvider();");
        sb.AppendLine("    public Dictionary<string, Func<INode>> NodeFactories { get; set; } = [];");
        sb.AppendLine();
        sb.AppendLine("    public DiNodeFactory(IServiceProvider serviceProvider, INodeFactory inner, IPipelineLocalizationProvider? validationLocalizationProvider = null)");
        sb.AppendLine("    {");
        sb.AppendLine("        _serviceProvider = serviceProvider;");
        sb.AppendLine("        _nodeFactory = inner;");
        sb.AppendLine();
        // When no provider is passed, the wrapper keeps its own default instance and the inner
        // factory keeps whatever provider it already had.
        sb.AppendLine("        if (validationLocalizationProvider != null)");
        sb.AppendLine("        {");
        sb.AppendLine("            PipelineLocalizationProvider = validationLocalizationProvider;");
        sb.AppendLine("            _nodeFactory.PipelineLocalizationProvider = PipelineLocalizationProvider;");
        sb.AppendLine("        }");
        sb.AppendLine();
        // Runs on every construction, so each DiNodeFactory built over the same inner factory adds
        // its entries again.
        sb.AppendLine("        InitializeNodeFactories();");
        sb.AppendLine("    }");
        sb.AppendLine();
        sb.AppendLine("    private void InitializeNodeFactories()");
        sb.AppendLine("    {");
        // Nodes with a parameterless constructor are created by the inner factory itself.
        foreach (var n in model.Nodes.Where(n => !n.HasParameterlessConstructor))
        {
            // Dictionary.Add throws ArgumentException if the inner factory already holds this key,
            // for example when a second wrapper is built over the same inner instance.
            sb.AppendLine("        _nodeFactory.NodeFactories.Add(");
            // Whatever GetNodeName returns is pasted in as the key expression, so it must be valid
            // C# of type string.
            sb.AppendLine($"            {NodeGeneratorHelper.GetNodeName(n, false)},");
            // The lambda resolves the node each time it is called, so a transient registration
            // yields a new node per creation. GetRequiredService throws at creation time, not at
            // construction, if the type is not registered.
            sb.AppendLine($"            () => _serviceProvider.GetRequiredService<{n.TypeNameFull}>());");
        }
        sb.AppendLine("    }");
        sb.AppendLine();
        // This and all the following members only forward to the inner factory.
        sb.AppendLine("    public INode CreateNode(string pipelineId, NodeConfig config)");
        sb.AppendLine("        => _nodeFactory.CreateNode(pipelineId, config);");
        sb.AppendLine();
        sb.AppendLine("    public IEnumerable<string> GetParameterCodes(string nodeType)");
        sb.AppendLine("        => _nodeFactory.GetParameterCodes(nodeType);");
        sb.AppendLine();
        sb.AppendLine("    public Dictionary<NodePortKey, NodePortInfo> GetAllPorts(string pipelineId, HashSet<string> nodeTypes, Dictionary<string, IEnumerable<string>> nodeList)");
        sb.AppendLine("        => _nodeFactory.GetAllPorts(pipelineId, nodeTypes, nodeList);");
        sb.AppendLine();
        sb.AppendLine("    public IEnumerable<NodePortInfo> GetNodeInputPorts(string pipelineId, string nodeType, string nodeId)");
        sb.AppendLine("        => _nodeFactory.GetNodeInputPorts(pipelineId, nodeType, nodeId);");
        sb.AppendLine();
        sb.AppendLine("    public object? ReadParameterValue(string pipelineId, string nodeId, string nodeType, string parameterName, string? valueString)");
        sb.AppendLine("        => _nodeFactory.ReadParameterValue(pipelineId, nodeId, nodeType, parameterName, valueString);");
        sb.AppendLine();
        sb.AppendLine("    public object? GetParameterDefaultValue(string nodeType, string parameterName)");
        sb.AppendLine("        => _nodeFactory.GetParameterDefaultValue(nodeType, parameterName);");
        sb.AppendLine();
        sb.AppendLine("    public void SetNodeParametersValues<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, object?> parameters) where TNode : INode");
        sb.AppendLine("        => _nodeFactory.SetNodeParametersValues(pipelineId, node, nodeId, parameters);");
        sb.AppendLine();
        sb.AppendLine("    public void ConnectPorts<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes) where TNode : INode");
        sb.AppendLine("        => _nodeFactory.ConnectPorts(pipelineId, node, nodeId, inputs, createdNodes);");
        sb.AppendLine("}");
        return sb.ToString();
    }
}

/// <summary>
/// Writes <c>DiNodeValidator</c>, which wraps an <c>IPipelineNodeValidator</c> and registers the
/// custom validators that generated code cannot create with <c>new</c>, resolved from the service
/// provider.
/// </summary>
internal static class NodeValidatorGenerator
{
    /// <summary>
    /// Collects custom node validators from every node, and field validators from every field's
    /// metadata.
    /// </summary>
    public static string Generate(NodeModelBuilder.NodesModel model)
    {
        var nodeValidators = model.Nodes.SelectMany(n => n.CustomValidators);
        var fieldValidators = model.Nodes.SelectMany(n => n.Fields)
            .SelectMany(f => f.Metadata?.CustomValidators ?? []);

        var sb = new StringBuilder();
        sb.AppendLine("#nullable enable");
        sb.AppendLine("using System;");
        sb.AppendLine("using System.Collections.Generic;");
        sb.AppendLine("using System.Globalization;");
        sb.AppendLine("using Microsoft.Extensions.DependencyInjection;");
        sb.AppendLine("using NodePipeline.Abstractions.Interfaces;");
        sb.AppendLine("using NodePipeline.Abstractions.Interfaces.Validation;");
        sb.AppendLine("using NodePipeline.Abstractions.Models.Validation;");
        sb.AppendLine("using NodePipeline.Configuration.Abstractions.Models.Execute;");
        sb.AppendLine("using NodePipeline.Engine.Abstractions;");
        sb.AppendLine();
        sb.AppendLine("namespace NodePipeline.Engine.Generated;");
        sb.AppendLine();
        sb.AppendLine("public class DiNodeValidator : IPipelineNodeValidator");
        sb.AppendLine("{");
        sb.AppendLine("    private readonly IServiceProvider _serviceProvider;");
        sb.AppendLine("    private readonly IPipelineNodeValidator _validator;");
        sb.AppendLine();
        sb.AppendLine("    public IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; } = new global::NodePipeline.Abstractions.PipelineLocalizationProvider();");
        sb.AppendLine("    public Dictionary<Type, INodeValidator> NodeValidators { get; set; } = [];");
        sb.AppendLine("    public Dictionary<Type, INodeFieldValidator> NodeFieldValidators { get; set; } = [];");
        sb.AppendLine();
        sb.AppendLine("    public DiNodeValidator(IServiceProvider serviceProvider, IPipelineNodeValidator inner, IPipelineLocalizationProvider? validationLocalizationProvider = null)");
        sb.AppendLine("    {");
        sb.AppendLine("        _serviceProvider = serviceProvider;");
        sb.AppendLine("        _validator = inner;");
        sb.AppendLine();
        sb.AppendLine("        if (validationLocalizationProvider != null)");
        sb.AppendLine("        {");
        sb.AppendLine("            PipelineLocalizationProvider = validationLocalizationProvider;");
        sb.AppendLine("            _validator.PipelineLocalizationProvider = PipelineLocalizationProvider;");
        sb.AppendLine("        }");
        sb.AppendLine();
        sb.AppendLine("        InitializeNodeValidators();");
        sb.AppendLine("        InitializeNodeFieldValidators();");
        sb.AppendLine("    }");
        sb.AppendLine();
        sb.AppendLine("    private void InitializeNodeValidators()");
        sb.AppendLine("    {");
        // Only validators that cannot be built with new are resolved here. Distinct keeps one line
        // per type even when several nodes share it. Each instance is resolved once, in the
        // constructor, and TryAdd leaves an entry that is already present in place instead of
        // throwing.
        foreach (var type in nodeValidators.Where(v => !v.CanBeInitialized).Select(v => v.ValidatorType).Distinct())
            sb.AppendLine($"        _validator.NodeValidators.TryAdd(typeof({type}), _serviceProvider.GetRequiredService<{type}>());");
        sb.AppendLine("    }");
        sb.AppendLine();
        sb.AppendLine("    private void InitializeNodeFieldValidators()");
        sb.AppendLine("    {");
        // Same as above, but the results go into the inner validator's separate field-validator
        // dictionary.
        foreach (var type in fieldValidators.Where(v => !v.CanBeInitialized).Select(v => v.ValidatorType).Distinct())
            sb.AppendLine($"        _validator.NodeFieldValidators.TryAdd(typeof({type}), _serviceProvider.GetRequiredService<{type}>());");
        sb.AppendLine("    }");
        sb.AppendLine();
        // Validation runs entirely in the inner validator, using the entries added above.
        sb.AppendLine("    public NodeValidationResult ValidateNode(string pipelineId, INodeFactory nodeFactory, NodeConfig nodeConfig, List<NodeConfig> allNodes, Dictionary<string, object?> parameters, CultureInfo cultureInfo)");
        sb.AppendLine("        => _validator.ValidateNode(pipelineId, nodeFactory, nodeConfig, allNodes, parameters, cultureInfo);");
        sb.AppendLine("}");
        return sb.ToString();
    }
}
