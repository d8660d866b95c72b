/*
 * Validates pipeline configurations, builds a dependency graph from them and stores each accepted
 * one in the shared PipelineRegistryManager under its pipeline id, as cached node data plus an
 * execution order. TryRegister does the checks and the storing, and Register wraps its outcome in
 * a result object. Build later reads the cache by the same id, then creates and wires the nodes in
 * dependency order. It returns an executor that evaluates the nodes in that order, so registration
 * must come before Build.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Abstractions.Registry;
using NodePipeline.Abstractions.Validation;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Abstractions.Validation;
using NodePipeline.Engine.Exceptions.PipelineRegistry.Registration;
using NodePipeline.Engine.Graph;
using System.Globalization;
using static NodePipeline.Engine.Abstractions.PipelineNodeValidationFilter;

namespace NodePipeline.Engine.Execution;

public class PipelineRegistry
{
    /// <summary>
    /// Holds everything Build needs, computed once at registration: configs and parameter
    /// dictionaries keyed by node id, and the node ids ordered so that each node follows the nodes
    /// it reads from.
    /// </summary>
    record CachedPipeline(
        Dictionary<string, NodeConfig> NodeConfigCache,
        Dictionary<string, Dictionary<string, object?>> NodeParameterCache,
        List<string> TopologicalOrder
    );

    public bool TryRegister(
        INodeFactory nodeFactory,
        IPipelineNodeValidator nodeValidator,
        string pipelineId,
        PipelineConfig config,
        out Dictionary<string, NodeValidationResult> nodeValidationResults,
        bool treatWarningsAsErrors = false,
        CultureInfo? cultureInfo = null)
    {
        // A null culture falls back to the current thread culture, and the result is passed on to
        // validation.
        cultureInfo ??= CultureInfo.CurrentCulture;

        ArgumentNullException.ThrowIfNull(nodeFactory, nameof(nodeFactory));
        ArgumentNullException.ThrowIfNull(nodeValidator, nameof(nodeValidator)); 
        // A validator whose NodeValidators is null or empty is rejected before any pipeline work
        // is done.
        if (!(nodeValidator.NodeValidators?.Any() ?? false))
            throw new PrepareNodesException("NodeValidationService is not initialized"); 
        ArgumentException.ThrowIfNullOrWhiteSpace(pipelineId, nameof(pipelineId)); 
        ArgumentNullException.ThrowIfNull(config, nameof(config));
        ArgumentException.ThrowIfNullOrWhiteSpace(config.Name, nameof(config.Name)); 
        ArgumentNullException.ThrowIfNull(config.Nodes, nameof(config.Nodes));

        nodeValidationResults = [];

        // The registry key is the pipeline id, the same key Build looks up. An existing key
        // returns false with empty results.
        if (Contains(pipelineId))
            return false;

        // Strict node ID checking: ensure no duplicate node IDs
        nodeValidationResults = nodeValidator.ValidateAllNodes(
            pipelineId: pipelineId,
            nodeFactory: nodeFactory,
            nodes: config.Nodes,
            pipelineReferences: new Dictionary<string, object?>(),
            treatWarningsAsErrors: treatWarningsAsErrors,
            cultureInfo: cultureInfo);

        // Only nodes whose result has no duplicate-id error are kept for caching.
        var nodes = config.Nodes.Where(n => !nodeValidationResults[n.NodeId].Errors.Any(w => w.Code == EngineNodeIdsDuplicate)).ToList();

        // The first node flagged with the duplicate-id code aborts registration with an exception
        // rather than a false return, and its id becomes the exception string.
        foreach (var duplicateNode in config.Nodes.Where(n => nodeValidationResults[n.NodeId].Errors.Any(w => w.Code == EngineNodeIdsDuplicate)))
        {
            throw new DuplicateNodeIdsException("The pipeline contains duplicate node IDs that violate strict ID checking", duplicateNode.NodeId);
        }

        // Any other error on any node fails registration before anything is stored.
        if (nodeValidationResults.Any(v => v.Value.HasErrors))
            return false;

        // Each node's edges point to the source nodes of its inputs, and a cyclic graph is
        // reported as false rather than thrown.
        var graph = PipelineGraphBuilder.Build(config);

        if (CycleDetector.HasCycle(graph))
            return false;

        // Dependencies come before dependents, which is the order Build uses to create, wire and
        // evaluate the nodes.
        var order = TopologicalSorter.Sort(graph);

        var nodeConfigCache = new Dictionary<string, NodeConfig>();

        foreach (var node in nodes)
            nodeConfigCache[node.NodeId] = node;

        var nodeParameterCache = new Dictionary<string, Dictionary<string, object?>>();

        foreach (var node in nodes)
        {
            // A node without parameters gets an empty dictionary, so Build finds a dictionary
            // rather than null.
            nodeParameterCache[node.NodeId] = node.Parameters?
                .ToDictionary(p => p.Key, p => p.Value) ?? [];
        }

        var cached = new CachedPipeline(nodeConfigCache, nodeParameterCache, order);

        // Storing can still fail if the manager refuses the id, and that also returns false.
        if (!PipelineRegistryManager.TryAdd(pipelineId, cached))
            return false;

        return true;
    }

    public PipelineRegistrationResult Register(
        INodeFactory nodeFactory,
        IPipelineNodeValidator nodeValidator,
        string pipelineId,
        PipelineConfig config,
        bool treatWarningsAsErrors = false,
        CultureInfo? cultureInfo = null)
    {
        bool isRegistered =
            TryRegister(nodeFactory, nodeValidator, pipelineId, config, out Dictionary<string, NodeValidationResult> nodeValidationResults, treatWarningsAsErrors, cultureInfo);

        // Success needs both storage and validation free of errors, and the connector graph is
        // built from the config whatever the outcome.
        return new PipelineRegistrationResult(isRegistered  && !nodeValidationResults.Any(v => v.Value.HasErrors), nodeValidationResults, PipelineDefinitionBuilder.GetConnectorIdGraph(config));
    }

    public bool Remove(string name) => PipelineRegistryManager.TryRemove(name, out _);

    public bool Contains(string name) => PipelineRegistryManager.Contains(name);

    public IEnumerable<string> ListNames() => PipelineRegistryManager.ListNames();

    public PipelineExecutor Build(INodeFactory nodeFactory, string pipelineId)
    {
        // Looks up by the pipeline id, the key TryRegister stores the pipeline under.
        var cached = PipelineRegistryManager.GetPipelineRegistryValue(pipelineId) as CachedPipeline;

        if (cached is null)
            throw new InvalidOperationException($"Pipeline '{pipelineId}' not registered");

        // Holds the nodes created so far; ConnectPorts receives it so that inputs can bind to
        // source nodes that are already built.
        var nodes = new Dictionary<string, INode>();
        var executor = new PipelineExecutor();
        foreach (var nodeId in cached.TopologicalOrder)
        {
            // create node
            var nodeConfig = cached.NodeConfigCache[nodeId];
            var nodeParameters = cached.NodeParameterCache[nodeId];

            var node = nodeFactory.CreateNode(pipelineId, nodeConfig);
            // Parameters are applied to nodes that derive, directly or through intermediate
            // subclasses, from one of the two generic bases.
            var baseType = node.GetType().BaseType;
            // The walk starts at the direct base type. Example: Blur : Filter and Filter :
            // BaseParameterizableNode<X>; Filter fails the test, its base matches, so parameters
            // are set.
            while (baseType is not null && !(baseType.IsGenericType && (baseType.GetGenericTypeDefinition() == typeof(BaseParameterizableNode<>) || baseType.GetGenericTypeDefinition() == typeof(BaseSubgraphNode<,>))))
                baseType = baseType.BaseType;
            if (baseType is not null)
                try
                {
                    nodeFactory.SetNodeParametersValues(pipelineId, node, nodeId, nodeParameters);
                }
                catch (Exception ex)
                {
                    // A failure while setting parameters is rethrown with the node id and type
                    // attached.
                    throw new InvalidOperationException($"Error while setting parameters for node '{nodeId}' of type '{nodeConfig.NodeType}'", ex);
                }

            nodes[nodeId] = node;

            // connect ports
            nodeFactory.ConnectPorts(pipelineId, node, nodeId, nodeConfig.Inputs ?? [], nodes);
        }

        // execute steps
        foreach (var nodeId in cached.TopologicalOrder)
        {
            if (!nodes.TryGetValue(nodeId, out var node))
                throw new InvalidOperationException($"Execution.cs 170 Node '{nodeId}' not found");
            // Each iteration captures its own node, so each step evaluates a different node, and
            // nothing runs until Execute is called.
            executor.AddStep(() => node.Evaluate());
        }

        return executor;
    }
}
