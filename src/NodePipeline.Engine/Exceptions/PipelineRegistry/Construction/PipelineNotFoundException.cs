/*
 * Exception that carries a pipeline ID and a fixed message key, both handed to the
 * PipelineException base.
 */
using NodePipeline.Abstractions.Exceptions;

namespace NodePipeline.Engine.Exceptions.PipelineRegistry.Construction;

public sealed class PipelineNotFoundException : PipelineException
{
    /// <summary>
    /// The key never varies, so instances differ only by the pipeline ID passed in.
    /// </summary>
    public PipelineNotFoundException(string pipelineId) : base(pipelineId,
        "NodePipeline.Constants.Exceptions.Construction.PipelineNotFoundException")
    {
    }
}
