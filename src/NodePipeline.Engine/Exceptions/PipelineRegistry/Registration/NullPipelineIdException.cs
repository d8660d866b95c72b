/*
 * Thrown when a pipeline id is null, empty or whitespace; its message is just the type name.
 */
namespace NodePipeline.Engine.Exceptions.PipelineRegistry.Registration;

public sealed class NullPipelineIdException : NodePipelineExceptionBase
{
    public NullPipelineIdException() : base(nameof(NullPipelineIdException), "NodePipeline.Constants.Exceptions.Registration.NullPipelineIdException")
    {
    }
}
