/*
 * Loads a runtime PipelineConfig in two stages: an editor loader parses the stream into an
 * EditorPipelineConfig, and EditorToRuntimePipelineConverter turns that into the runtime form.
 */
using NodePipeline.Configuration.Abstractions;
using NodePipeline.Configuration.Abstractions.Interfaces;
using NodePipeline.Configuration.Abstractions.Models.Edit;
using NodePipeline.Configuration.Abstractions.Models.Execute;

namespace NodePipeline.Configuration.Yaml.Loader;

public class YamlGraphLoader : IPipelineConfigLoader
{
    private readonly IEditorPipelineConfigLoader _editorPipelineConfigLoader;

    /// <summary>
    /// Without an injected loader, the YAML editor loader is used.
    /// </summary>
    public YamlGraphLoader(IEditorPipelineConfigLoader? editorPipelineConfigLoader = null)
        => _editorPipelineConfigLoader = editorPipelineConfigLoader ?? new YamlEditorConfigLoader();

    public PipelineConfig Load(Stream stream)
    {
        EditorPipelineConfig editorConfig = _editorPipelineConfigLoader.Load(stream);

        return EditorToRuntimePipelineConverter.ToRuntime(editorConfig);
    }
}
