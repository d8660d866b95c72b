/*
 * Abstract base that gives every pipeline exception a PipelineId, plus a validation exception that
 * wraps per-node results in a PipelineRegistrationResult.
 */
namespace NodePipeline.Abstractions.Exceptions;

using NodePipeline.Abstractions.Interfaces.Validation;

public abstract class PipelineException : Exception
{
    /// <summary>
    /// Message defaults to null, and with a null message the base Exception supplies its own
    /// default text.
    /// </summary>
    protected PipelineException(string pipelineId, string? message = null) : base(message)
        => PipelineId = pipelineId;

    public string PipelineId { get; }
}

public class PipelineValidationException : PipelineException
{
    /// <summary>
    /// Builds the registration result from the same pipeline id, a false flag, the node results and
    /// the warning setting, using a fixed validation-error message constant.
    /// </summary>
    public PipelineValidationException(string pipelineId, Dictionary<string, NodeValidationResult> nodeValidationResults, bool treatWarningsAsErrors) : base(pipelineId, Constants.ValidationResults.PipelineValidation.PipelineValidationError)
        => RegistrationResult = new(pipelineId, false, nodeValidationResults, treatWarningsAsErrors);

    public PipelineRegistrationResult RegistrationResult { get; }
}
