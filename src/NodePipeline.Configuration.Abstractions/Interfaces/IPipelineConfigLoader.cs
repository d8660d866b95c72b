using NodePipeline.Configuration.Abstractions.Models.Execute;

namespace NodePipeline.Configuration.Abstractions.Interfaces;

/// <summary>
/// Loads pipeline configuration from a serialized format stream.
/// </summary>
public interface IPipelineConfigLoader
{
    /// <summary>
    /// Parses the serialized configuration and produces a runtime pipeline configuration.
    /// The caller is responsible for disposing the stream.
    /// </summary>
    /// <param name="stream">A readable stream containing the serialized configuration.</param>
    /// <returns>The runtime pipeline configuration ready for execution.</returns>
    PipelineConfig Load(Stream stream);
}
