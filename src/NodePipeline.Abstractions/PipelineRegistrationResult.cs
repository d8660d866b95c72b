using NodePipeline.Abstractions.Interfaces.Validation;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Abstractions;

/// <summary>
/// Represents the result of registering a pipeline, including node validation results.
/// </summary>
public class PipelineRegistrationResult
{
    /// <summary>
    /// Never reassigned and never exposed as mutable, so every lazy view derived from it stays
    /// consistent with it.
    /// </summary>
    private readonly Dictionary<string, NodeValidationResult> _nodeValidationResults;
    
    /// <summary>
    /// These caches stay null until their property is first read, are filled once, and are never
    /// cleared. This holds only while the source dictionary and TreatWarningsAsErrors cannot change
    /// after construction.
    /// </summary>
    private Dictionary<string, NodeValidationResult> _nodeErrors;
    private Dictionary<string, NodeValidationResult> _nodeWarnings;
    private Dictionary<string, NodeValidationResult> _invalidNodes;
    /// <summary>
    /// Nested views keep one entry per selected node even when none of its fields match, so an
    /// inner dictionary may be empty. For example, a node with HasErrors whose only failing field
    /// is a port still appears here with zero parameters.
    /// </summary>
    private Dictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> _errorParameters;
    /// <summary>
    /// The warning views select nodes whose result is anything but Valid, not only HasWarnings.
    /// Warning fields inside nodes with errors are therefore included.
    /// </summary>
    private Dictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> _warningParameters;
    /// <summary>
    /// The Invalid views keep what fails IsValid(TreatWarningsAsErrors), both per node and per field.
    /// Their content is fixed by the flag passed to the constructor.
    /// </summary>
    private Dictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> _invalidParameters;
    private Dictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> _errorPorts;
    private Dictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> _warningPorts;
    private Dictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> _invalidPorts;
    
    /// <summary>
    /// The totals are cached after the first read, which also fills the nested caches they sum.
    /// </summary>
    private int? _warningsCount;
    /// <summary>
    /// Errors are counted only inside nodes whose own result is HasErrors. An error field under a
    /// node marked otherwise adds nothing. For example, node A (HasErrors) has 2 error parameters
    /// and 1 warning port, and node B (HasWarnings) has 1 warning parameter. Then ErrorsCount is 2
    /// and WarningsCount is 1 + 1 = 2.
    /// </summary>
    private int? _errorsCount;
    
    /// <summary>
    /// Initializes a new instance of <see cref="PipelineRegistrationResult"/>.
    /// </summary>
    /// <param name="pipelineId">The unique identifier of the pipeline.</param>
    /// <param name="isRegistered">Whether the pipeline was successfully registered.</param>
    /// <param name="nodeValidationResults">Node validation results indexed by node ID.</param>
    /// <param name="treatWarningsAsErrors">Whether warnings should be treated as validation errors.</param>
    public PipelineRegistrationResult(
        string pipelineId,
        bool isRegistered,
        Dictionary<string, NodeValidationResult> nodeValidationResults,
        bool treatWarningsAsErrors)
    {
        // Copies the caller's dictionary so later changes to it cannot reach the cached views
        // below. The copy uses the default string comparer, not the source's, so a source built
        // with a case-insensitive comparer becomes case-sensitive here. Values are shared, not
        // cloned. A null argument throws from ToDictionary.
        _nodeValidationResults = nodeValidationResults.ToDictionary(x => x.Key, x => x.Value);
        PipelineId = pipelineId;
        IsRegistered = isRegistered;
        // Stored with the other inputs before any lazy property can run, since the Invalid views
        // read it on first access.
        TreatWarningsAsErrors = treatWarningsAsErrors;
    }

    /// <summary>
    /// Gets the unique identifier of the pipeline.
    /// </summary>
    public string PipelineId { get; }
    
    /// <summary>
    /// Gets a value indicating whether the pipeline was successfully registered.
    /// </summary>
    public bool IsRegistered { get; }
    
    /// <summary>
    /// Gets a dictionary where the key is the <see cref="NodeModel.Id"/> and the value is the node's validation result.
    /// </summary>
    public IReadOnlyDictionary<string, NodeValidationResult> NodeValidationResults => _nodeValidationResults.AsReadOnly();
    
    /// <summary>
    /// Gets whether validation warnings should be treated as errors.
    /// </summary>
    public bool TreatWarningsAsErrors { get; }

    /// <summary>
    /// Gets a dictionary of nodes with validation errors, keyed by <see cref="NodeModel.Id"/>.
    /// </summary>
    public IReadOnlyDictionary<string, NodeValidationResult> NodeErrors =>
        (_nodeErrors ??= _nodeValidationResults
            .Where(pair => pair.Value.Result == ValidationResult.HasErrors)
            .ToDictionary(pair => pair.Key, pair => pair.Value)).AsReadOnly();

    /// <summary>
    /// Gets a dictionary of nodes with validation warnings, keyed by <see cref="NodeModel.Id"/>.
    /// </summary>
    public IReadOnlyDictionary<string, NodeValidationResult> NodeWarnings =>
        (_nodeWarnings ??= _nodeValidationResults
            .Where(pair => pair.Value.Result == ValidationResult.HasWarnings)
            .ToDictionary(pair => pair.Key, pair => pair.Value)).AsReadOnly();

    /// <summary>
    /// Gets a dictionary of nodes selected by their validation results, keyed by <see cref="NodeModel.Id"/>.
    /// The selection depends on <see cref="TreatWarningsAsErrors"/>.
    /// </summary>
    public IReadOnlyDictionary<string, NodeValidationResult> InvalidNodes =>
        (_invalidNodes ??= _nodeValidationResults
            .Where(pair => !pair.Value.Result.IsValid(TreatWarningsAsErrors))
            .ToDictionary(pair => pair.Key, pair => pair.Value)).AsReadOnly();
    
    /// <summary>
    /// Gets a nested dictionary of parameter validation errors keyed by <see cref="NodeModel.Id"/> and then by parameter Key.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> ErrorParameters =>
        (_errorParameters ??= NodeErrors
            .ToDictionary(pair => pair.Key, pair =>
                    Select(pair.Value.ParameterResults, r => r == ValidationResult.HasErrors))).AsReadOnly();
    
    /// <summary>
    /// Gets a nested dictionary of parameter validation warnings keyed by <see cref="NodeModel.Id"/> and then by parameter Key.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> WarningParameters =>
        (_warningParameters ??= NodeValidationResults
            .Where(pair => pair.Value.Result != ValidationResult.Valid)
            .ToDictionary(pair => pair.Key, 
                pair => Select(pair.Value.ParameterResults, r => r == ValidationResult.HasWarnings))).AsReadOnly();

    /// <summary>
    /// Gets a dictionary of parameter validation results from <see cref="InvalidNodes"/>, keyed by <see cref="NodeModel.Id"/> and then by parameter Key.
    /// Depends on <see cref="TreatWarningsAsErrors"/> if warnings are considered.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> InvalidParameters =>
        (_invalidParameters ??= InvalidNodes
            .ToDictionary(pair => pair.Key, pair =>
                    Select(pair.Value.ParameterResults, r => !r.IsValid(TreatWarningsAsErrors)))).AsReadOnly();
    
    /// <summary>
    /// Gets a nested dictionary of port validation errors keyed by <see cref="NodeModel.Id"/> and then by port Key.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> ErrorPorts =>
        (_errorPorts ??= NodeErrors
            .ToDictionary(pair => pair.Key, pair =>
                Select(pair.Value.PortResults, r => r == ValidationResult.HasErrors))).AsReadOnly();
    
    /// <summary>
    /// Gets a nested dictionary of port validation warnings keyed by <see cref="NodeModel.Id"/> and then by port Key.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> WarningPorts =>
        (_warningPorts ??= NodeValidationResults
            .Where(pair => pair.Value.Result != ValidationResult.Valid)
            .ToDictionary(pair => pair.Key, 
                pair => Select(pair.Value.PortResults, r => r == ValidationResult.HasWarnings))).AsReadOnly();

    /// <summary>
    /// Gets a dictionary of port validation results from <see cref="InvalidNodes"/>, keyed by <see cref="NodeModel.Id"/> and then by port Key.
    /// Depends on <see cref="TreatWarningsAsErrors"/> if warnings are considered.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> InvalidPorts =>
        (_invalidPorts ??= InvalidNodes
            .ToDictionary(pair => pair.Key, pair =>
                    Select(pair.Value.PortResults, r => !r.IsValid(TreatWarningsAsErrors)))).AsReadOnly();

    /// <summary>
    /// Gets the total count of warning parameter and port results across all nodes, plus the nodes
    /// whose warning stands only at node level.
    /// </summary>
    public int WarningsCount =>
        _warningsCount ??= WarningParameters.Sum(pair => pair.Value.Values.Sum(x => x.Count)) +
                           WarningPorts.Sum(pair => pair.Value.Values.Sum(x => x.Count)) +
                           CountNodeLevel(NodeWarnings, WarningParameters, WarningPorts);
    
    /// <summary>
    /// Gets the total count of error parameter and port results across all nodes, plus the nodes
    /// whose error stands only at node level.
    /// </summary>
    public int ErrorsCount =>
        _errorsCount ??=ErrorParameters.Sum(pair => pair.Value.Values.Sum(x => x.Count)) +
                        ErrorPorts.Sum(pair => pair.Value.Values.Sum(x => x.Count)) +
                        CountNodeLevel(NodeErrors, ErrorParameters, ErrorPorts);

    /// <summary>
    /// Gets a dictionary of all nodes whose validation result is not a success.
    /// </summary>
    /// <returns>A dictionary containing not-valid nodes.</returns>
    public IReadOnlyDictionary<string, NodeValidationResult> GetNotValidNodes()
    {
        // Unlike the properties, this is rebuilt on every call and returns a new dictionary each
        // time. It has the same node selection as the warning views.
        return NodeValidationResults
            .Where(pair => pair.Value.Result != ValidationResult.Valid)
            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value)
            .AsReadOnly();
    }

    /// <summary>
    /// Keeps the fields that hold a matching result, each with only its matching results.
    /// </summary>
    private static IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>> Select(
        IReadOnlyDictionary<string, List<NodeFieldValidationResult>> fieldResults, Func<ValidationResult, bool> predicate)
        => fieldResults
            .Where(x => x.Value.Any(r => predicate(r.Result)))
            .ToDictionary(x => x.Key, x => (IReadOnlyList<NodeFieldValidationResult>)x.Value.Where(r => predicate(r.Result)).ToList())
            .AsReadOnly();

    /// <summary>
    /// Counts the nodes whose own result has this severity while none of their parameters and ports
    /// has it, such as a node validator's error. The views passed in hold an entry for every node.
    /// </summary>
    private static int CountNodeLevel(
        IReadOnlyDictionary<string, NodeValidationResult> nodes,
        IReadOnlyDictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> parameters,
        IReadOnlyDictionary<string, IReadOnlyDictionary<string, IReadOnlyList<NodeFieldValidationResult>>> ports)
        => nodes.Keys.Count(id => parameters[id].Count == 0 && ports[id].Count == 0);
}
