using NodePipeline.Configuration.Abstractions.Models.Edit;

namespace NodePipeline.Configuration.Abstractions.Interfaces;

/// <summary>
/// Loads pipeline configuration for editing from a serialized format stream.
/// </summary>
public interface IEditorPipelineConfigLoader
{
    /// <summary>
    /// Parses the serialized configuration and produces a loaded pipeline configuration
    /// suitable for editing. The caller is responsible for disposing the stream.
    /// </summary>
    /// <param name="stream">A readable stream containing the serialized configuration.</param>
    /// <returns>The loaded configuration for editing.</returns>
    EditorPipelineConfig Load(Stream stream);
}
