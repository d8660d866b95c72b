using NodePipeline.Abstractions.Exceptions;


namespace NodePipeline.Engine.Exceptions.PipelineRegistry.Registration;

/// <summary>
/// Raised when attempting to register an ID that already exists.
/// </summary>
public class PipelineAlreadyRegisteredException : PipelineException
{
    /// <summary>
    /// Passes the duplicate ID and a fixed message key to the base, so callers identify this error
    /// by key.
    /// </summary>
    public PipelineAlreadyRegisteredException(string pipelineId)
        : base(pipelineId, "NodePipeline.Constants.Exceptions.Registration.PipelineAlreadyRegistered") { }
}
