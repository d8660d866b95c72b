/*
 * Base for errors that occur while loading a pipeline configuration. Every instance carries the
 * name of the pipeline, and that name must not be null.
 */
namespace NodePipeline.Configuration.Abstractions.Exceptions;

public abstract class PipelineConfigurationLoadException : Exception
{
    public PipelineConfigurationLoadException(string pipelineName, string message) : base(message)
    {
        PipelineName = pipelineName ?? throw new ArgumentNullException(nameof(pipelineName));
    }

    public string PipelineName { get; }
}
