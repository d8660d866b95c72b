/*
 * Abstract base for pipeline exceptions, carrying an optional pipeline id.
 */
namespace NodePipeline.Abstractions.Exceptions;

public abstract class PipelineException : Exception
{
    public string? PipelineId { get; }
}
