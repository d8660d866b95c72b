/*
 * Loads an executable pipeline configuration from a YAML stream. It follows the editor loader's
 * steps, but uses a reflection-based deserializer into YamlPipelineConfig and wraps the result in
 * a PipelineConfigAdapter.
 */
using NodePipeline.Configuration.Abstractions.Adapters;
using NodePipeline.Configuration.Abstractions.Interfaces;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Configuration.Yaml.Models;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace NodePipeline.Configuration.Yaml.Loader;

public class YamlGraphLoader : IPipelineConfigLoader
{
    public PipelineConfig Load(Stream stream)
    {
        if(stream.Length == 0) throw new Exceptions.YamlFileIsEmptyException();
        
        stream.Position = 0;
        // UnderscoredNamingConvention maps PascalCase property names to snake_case keys; a
        // property named InputPort, for example, would match the YAML key input_port.
        var deserializer = new DeserializerBuilder()
            .WithNamingConvention(UnderscoredNamingConvention.Instance)
            .Build();
        var reader      = new StreamReader(stream);
        var yamlContent = reader.ReadToEnd();
        var yamlObject = deserializer.Deserialize<YamlPipelineConfig>(yamlContent);
        
        return new PipelineConfigAdapter(yamlObject);
    }
}
