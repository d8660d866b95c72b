/*
 * Turns a pipeline configuration into a runnable PipelineExecutor.
 */
using NodePipeline.Core.Configuration;
using NodePipeline.Core.Services;

namespace NodePipeline.Core.Abstractions;

public interface IPipelineFactory
{
    PipelineExecutor Create(PipelineConfig config);
}
