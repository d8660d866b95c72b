/*
 * Loads an editor pipeline configuration from a YAML stream. It rejects an empty stream, reads the
 * whole text from the start, deserializes it into YamlEditorPipelineConfig through the static
 * context, and wraps the result in an EditorPipelineConfigAdapter.
 */
using NodePipeline.Configuration.Abstractions.Adapters;
using NodePipeline.Configuration.Abstractions.Interfaces;
using NodePipeline.Configuration.Abstractions.Models.Edit;
using NodePipeline.Configuration.Yaml.Context;
using NodePipeline.Configuration.Yaml.Internal_Models;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace NodePipeline.Configuration.Yaml.Loader;

public class YamlEditorConfigLoader : IEditorPipelineConfigLoader
{
    public EditorPipelineConfig Load(Stream stream)
    {
        // Length and Position require a seekable stream. A zero-byte stream throws here, while
        // whitespace-only content passes this check.
        if (stream.Length == 0) throw new Exceptions.YamlFileIsEmptyException();

        stream.Position = 0;
        var deserializer = new StaticDeserializerBuilder(new YamlPipelineConfigContext())
            .WithNamingConvention(UnderscoredNamingConvention.Instance)
            .Build();
        var reader      = new StreamReader(stream);
        var yamlContent = reader.ReadToEnd();
        var yamlObject = deserializer.Deserialize<YamlEditorPipelineConfig>(yamlContent);

        return new EditorPipelineConfigAdapter(yamlObject);
    }
}
