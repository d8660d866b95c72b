/*
 * Exception thrown by PipelineRegistry when CycleDetector finds a cycle in a pipeline's node
 * graph, passing the pipeline id and a fixed constant string to the base.
 */
using NodePipeline.Abstractions.Exceptions;

namespace NodePipeline.Engine.Exceptions.PipelineRegistry.Registration;

public sealed class CycleFoundException : PipelineException
{
    public CycleFoundException(string pipelineId) : base(pipelineId, "NodePipeline.Constants.Exceptions.Registration.CycleFoundException")
    {
    }
}
