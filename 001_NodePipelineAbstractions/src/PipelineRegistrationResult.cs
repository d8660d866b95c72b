/*
 * Holds a pipeline's registration outcome: its id, whether it was registered, each node's
 * validation result by node id, and whether warnings count as errors. Further read-only maps hold
 * node, parameter and port results, and two counters hold warning and error totals;
 * GetNotValidNodes is the only member that computes anything.
 */
using NodePipeline.Abstractions.Interfaces.Validation;
using System.Collections.Generic;
using System.Linq;

namespace NodePipeline.Abstractions;

public class PipelineRegistrationResult
{
    public string PipelineId { get; }
    public bool IsRegistered { get; }
    public IReadOnlyDictionary<string, NodeValidationResult> NodeValidationResults { get; }
    public bool TreatWarningsAsErrors { get; }

    public IReadOnlyDictionary<string, NodeValidationResult> NodeErrors { get; }
    public IReadOnlyDictionary<string, NodeValidationResult> NodeWarnings { get; }
    public IReadOnlyDictionary<string, NodeValidationResult> InvalidNodes { get; }

    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, NodeFieldValidationResult>> ErrorParameters { get; }
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, NodeFieldValidationResult>> WarningParameters { get; }
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, NodeFieldValidationResult>> InvalidParameters { get; }

    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, NodeFieldValidationResult>> ErrorPorts { get; }
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, NodeFieldValidationResult>> WarningPorts { get; }
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, NodeFieldValidationResult>> InvalidPorts { get; }

    public int WarningsCount { get; }
    public int ErrorsCount { get; }

    /// <summary>
    /// Builds a new dictionary on each call from NodeValidationResults, keeping nodes that fail
    /// ValidationHelper.IsValid; e.g. a HasWarnings node is kept only when TreatWarningsAsErrors is
    /// true.
    /// </summary>
    public IReadOnlyDictionary<string, NodeValidationResult> GetNotValidNodes()
        => NodeValidationResults
            .Where(pair => !ValidationHelper.IsValid(pair.Value.Result, TreatWarningsAsErrors))
            .ToDictionary(pair => pair.Key, pair => pair.Value);
}
