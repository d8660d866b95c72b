/*
 * Keeps pipeline definitions in a concurrent dictionary keyed by pipeline id and turns them into
 * runnable executors. Registration throws for blank ids, ids already cached, repeated node ids and
 * cyclic graphs, then computes a topological order, resolves each node's parameter values through
 * the node factory and runs the node validator on every node. Register throws when validation
 * fails, while TryRegister returns false; both store the pipeline only after it passes. Build
 * later reads a cached entry, creates node instances in topological order, wires their input ports
 * and returns a PipelineExecutor whose steps run the nodes in that order.
 */
using System.Collections.Concurrent;
using System.Globalization;
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Exceptions;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Exceptions.PipelineRegistry.Construction;
using NodePipeline.Engine.Exceptions.PipelineRegistry.Registration;
using NodePipeline.Engine.Graph;

namespace NodePipeline.Engine.Execution;

public class PipelineRegistry
{
    /// <summary>
    /// An entry is written only after validation passes, so Build never works from a pipeline whose
    /// nodes failed validation.
    /// </summary>
    private readonly ConcurrentDictionary<string, CachedPipeline> _cache;
    private readonly CultureInfo _cultureInfo;

    public PipelineRegistry(CultureInfo cultureInfo)
    {
        _cache = new ConcurrentDictionary<string, CachedPipeline>();
        // A null culture falls back to the invariant culture; it is used whenever a register call
        // passes no culture of its own.
        _cultureInfo = cultureInfo ?? CultureInfo.InvariantCulture;
    }

    /// <summary>
    /// Everything Build needs to recreate a pipeline, keyed by node id: the node config, the
    /// resolved parameter values and the execution order.
    /// </summary>
    private record CachedPipeline(
        Dictionary<string, NodeConfig> NodeConfigCache,
        Dictionary<string, Dictionary<string, object?>> NodeParameterCache,
        List<string> TopologicalOrder);

    /// <summary>
    /// Performs every check and precomputation but writes nothing to the cache; the caller decides
    /// whether to store cachedPipeline after looking at the results. Structural problems throw,
    /// while node-level problems only appear in nodeValidationResults.
    /// </summary>
    private void RegisterPipeline(
        INodeFactory nodeFactory,
        IPipelineNodeValidator nodeValidator,
        string pipelineId,
        PipelineConfig config,
        out CachedPipeline cachedPipeline,
        out Dictionary<string, NodeValidationResult> nodeValidationResults,
        CultureInfo cultureInfo)
    {
        if (string.IsNullOrWhiteSpace(pipelineId))
        {
            throw new NullPipelineIdException();
        }
        
        // Re-registering an existing id is refused; the old entry has to be removed with Remove
        // first.
        if (_cache.ContainsKey(pipelineId))
        {
            throw new PipelineAlreadyRegisteredException(pipelineId);
        }
        
        // GroupBy uses the default ordinal string comparison, so ids differing only in case are
        // not duplicates; for example ids a, b, a yield [a].
        var duplicates = config.Nodes
            .GroupBy(n => n.Id)
            .Where(g => g.Count() > 1)
            .Select(g => g.Key)
            .ToList();
        if (duplicates.Count > 0)
        {
            throw new DuplicateNodeIdsException(pipelineId, duplicates);
        }
        
        // The duplicate check must come first, because the graph is keyed by node id and repeated
        // ids would be merged into one entry.
        var graph = PipelineGraphBuilder.Build(config);
        if (CycleDetector.HasCycle(graph))
        {
            throw new CycleFoundException(pipelineId);
        }
        
        // Sorting only after the cycle check means the order holds every node, since Kahn's
        // algorithm leaves out nodes that sit on a cycle.
        var topoOrder = TopologicalSorter.Sort(graph);
        
        var nodeParameterCache = new Dictionary<string, Dictionary<string, object?>>();
        var nodeConfigCache = new Dictionary<string, NodeConfig>();
        nodeValidationResults = new Dictionary<string, NodeValidationResult>();
        foreach (var nodeConfig in config.Nodes)
        {
            //  read params
            var paramValues = new Dictionary<string, object?>();
            // Only parameter codes the factory declares for the node type are resolved, so extra
            // entries in nodeConfig.Parameters are ignored; a configured value is read through the
            // factory, otherwise the factory's default is taken.
            foreach (var paramCode in nodeFactory.GetParameterCodes(nodeConfig.Type))
            {
                if (nodeConfig.Parameters.TryGetValue(paramCode, out var typedValue))
                {
                    paramValues[paramCode] = nodeFactory.ReadParameterValue(pipelineId, nodeConfig.Id, nodeConfig.Type, paramCode, typedValue);
                }
                else
                {
                    paramValues[paramCode] = nodeFactory.GetParameterDefaultValue(nodeConfig.Type, paramCode);
                }
            }
            
            // Each node is validated with its resolved parameters, defaults included, plus the
            // whole node list; the result is stored under the node id.
            var nodeValidationResult = nodeValidator.ValidateNode(pipelineId,nodeFactory, nodeConfig, config.Nodes, paramValues, cultureInfo);
            nodeValidationResults[nodeConfig.Id] = nodeValidationResult;
            
            nodeParameterCache[nodeConfig.Id] = paramValues;
            nodeConfigCache[nodeConfig.Id] = nodeConfig;
        }

        // The topological order is computed once here and reused by every Build call.
        cachedPipeline = new CachedPipeline(nodeConfigCache, nodeParameterCache, topoOrder);
    }

    /// <summary>
    /// Register pipeline
    /// </summary>
    /// <param name="nodeFactory">Node factory</param>
    /// <param name="nodeValidator">Node validator</param>
    /// <param name="pipelineId">Pipeline id</param>
    /// <param name="config">Pipeline config</param>
    /// <param name="nodeValidationResults">Node validation results</param>
    /// <param name="treatWarningsAsErrors">Whether to treat warnings as errors</param>
    /// <param name="cultureInfo">Culture info</param>
    /// <returns>True if the pipeline is registered successfully; otherwise, false.</returns>
    public bool TryRegister(
        INodeFactory nodeFactory, 
        IPipelineNodeValidator nodeValidator,
        string pipelineId, 
        PipelineConfig config, out Dictionary<string, NodeValidationResult> nodeValidationResults,
        bool treatWarningsAsErrors = false,
        CultureInfo? cultureInfo = null)
    {
        // Without an explicit culture the registry-wide culture from the constructor is used.
        if (cultureInfo == null)
        {
            cultureInfo = _cultureInfo;
        }

        // Structural errors such as a blank id, an id already registered, duplicate node ids or a
        // cycle still throw here; only validation failures turn into a false return.
        RegisterPipeline(nodeFactory, nodeValidator, pipelineId, config, out var cachedPipeline, out nodeValidationResults, cultureInfo);
        
        // Passing false keeps ValidatePipeline from throwing, so a failed validation comes back as
        // IsRegistered false while the per-node results still reach the caller through the out
        // parameter.
        var result = ValidatePipeline(pipelineId, nodeValidationResults, treatWarningsAsErrors, false);
        if (result.IsRegistered)
        {
            _cache[pipelineId] = cachedPipeline;
        }
        
        return result.IsRegistered;
    }
    
    /// <summary>
    /// Register pipeline
    /// </summary>
    /// <param name="nodeFactory">Node factory</param>
    /// <param name="nodeValidator">Node validator</param>
    /// <param name="pipelineId">Pipeline id</param>
    /// <param name="config">Pipeline config</param>
    /// <param name="treatWarningsAsErrors">Whether to treat warnings as errors</param>
    /// <param name="cultureInfo">Culture info</param>
    /// <returns>Pipeline registration result</returns>
    public PipelineRegistrationResult Register(
        INodeFactory nodeFactory, 
        IPipelineNodeValidator nodeValidator,
        string pipelineId, 
        PipelineConfig config,
        bool treatWarningsAsErrors = false,
        CultureInfo? cultureInfo = null)
    {
        if (cultureInfo == null)
        {
            cultureInfo = _cultureInfo;
        }
        
        // Unlike TryRegister, the validation results are not handed out separately; they travel
        // inside the returned PipelineRegistrationResult.
        RegisterPipeline(nodeFactory, nodeValidator, pipelineId, config, out var cachedPipeline, out var nodeValidationResults, cultureInfo);
        
        // Throws PipelineValidationException when any node is invalid, so the cache write below is
        // reached only for a valid pipeline.
        var result = ValidatePipeline(pipelineId, nodeValidationResults, treatWarningsAsErrors);
        
        _cache[pipelineId] = cachedPipeline;
        return result;
    }

    /// <summary>
    /// Folds the per-node results into one verdict: the pipeline counts as registered only when
    /// every node passes IsValid, and an empty result set counts as valid.
    /// </summary>
    private static PipelineRegistrationResult ValidatePipeline(string pipelineId, Dictionary<string, NodeValidationResult> nodeValidationResults, bool treatWarningsAsErrors, bool throwException = true)
    {
        var hasInvalidResult = nodeValidationResults.Any(kv => !IsValid(kv.Value.Result, treatWarningsAsErrors));
        if (hasInvalidResult)
        {
            if (throwException)
            {
                throw new PipelineValidationException(pipelineId, nodeValidationResults, treatWarningsAsErrors);
            }
        }

        return new PipelineRegistrationResult(pipelineId, !hasInvalidResult, nodeValidationResults, treatWarningsAsErrors);
    }
    
    /// <summary>
    /// Valid always passes, HasWarnings passes only when treatWarningsAsErrors is false, and any
    /// other result fails; for example HasWarnings with treatWarningsAsErrors true makes the whole
    /// pipeline invalid.
    /// </summary>
    private static bool IsValid(ValidationResult validationResult, bool treatWarningsAsErrors)
    {
        return validationResult == ValidationResult.Valid
               || (!treatWarningsAsErrors && validationResult == ValidationResult.HasWarnings);
    }

    /// <summary>
    /// Returns false when no pipeline with that id is cached.
    /// </summary>
    public bool Remove(string name)
    {
        return _cache.TryRemove(name, out _);
    }

    public bool Contains(string name)
    {
        return _cache.ContainsKey(name);
    }
    
    public IEnumerable<string> ListNames()
    {
        return _cache.Keys;
    }

    /// <summary>
    /// Each call asks the factory to create node instances again from the cached definition; an id
    /// that was never registered or was removed throws PipelineNotFoundException.
    /// </summary>
    public PipelineExecutor Build(INodeFactory nodeFactory, string pipelineId)
    {
        //  get from cache
        if (!_cache.TryGetValue(pipelineId, out var cachedPipeline))
        {
            throw new PipelineNotFoundException(pipelineId);
        }
        
        //  create node instances
        var nodeInstances = new Dictionary<string, INode>();
        var steps = new List<Action>();
        
        // Nodes are created in topological order and their Execute methods queued in the same
        // order, so a node runs only after every node feeding its inputs has run.
        foreach (var nodeId in cachedPipeline.TopologicalOrder)
        {
            var nodeConfig = cachedPipeline.NodeConfigCache[nodeId];
            var nodeInstance = nodeFactory.CreateNode(pipelineId, nodeConfig);
            
            //  set params
            nodeFactory.SetNodeParametersValues(pipelineId, nodeInstance, nodeConfig.Id, cachedPipeline.NodeParameterCache[nodeId]);

            nodeInstances[nodeId] = nodeInstance;
            steps.Add(nodeInstance.Execute);
        }

        //  bind ports
        foreach (var nodeId in cachedPipeline.TopologicalOrder)
        {
            // Ports are bound in a second pass after every instance exists, since ConnectPorts
            // receives the whole instance map.
            var nodeConfig = cachedPipeline.NodeConfigCache[nodeId];
            // Nodes without inputs have nothing to bind and are skipped.
            if (nodeConfig.Inputs.Count > 0)
            {
                nodeFactory.ConnectPorts(pipelineId, nodeInstances[nodeId],
                    nodeId, nodeConfig.Inputs, nodeInstances);
            }
        }
        
        // Steps are copied into the executor in creation order, which is the topological order.
        var pipelineExecutor = new PipelineExecutor();
        foreach (var step in steps)
        {
            pipelineExecutor.AddStep(step);
        }
        
        return pipelineExecutor;
    }
}
