/*
 * Exception carrying a pipeline's whole registration result for a validation failure.
 */
namespace NodePipeline.Abstractions.Exceptions;

public class PipelineValidationException : PipelineException
{
    public PipelineRegistrationResult RegistrationResult { get; }
}
