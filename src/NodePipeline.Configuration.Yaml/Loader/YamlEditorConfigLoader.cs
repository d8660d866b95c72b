/*
 * Reads a whole stream as UTF-8 text, rejects blank input, deserializes it through the static YAML
 * context into the internal model, then converts that model into an EditorPipelineConfig. Load
 * does the reading and parsing, and Convert copies each node, keying parameters, inputs and
 * outputs by their YAML map keys, which also become each entry's Name. Each call builds a new
 * deserializer over one shared static context.
 */
using NodePipeline.Configuration.Abstractions.Interfaces;
using NodePipeline.Configuration.Abstractions.Models.Edit;
using NodePipeline.Configuration.Yaml.Context;
using NodePipeline.Configuration.Yaml.Exceptions;
using NodePipeline.Configuration.Yaml.Internal_Models;
using System.Text;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace NodePipeline.Configuration.Yaml.Loader;

public class YamlEditorConfigLoader : IEditorPipelineConfigLoader
{
    private static readonly YamlPipelineConfigContext Context = new();
    public EditorPipelineConfig Load(Stream stream)
    {
        // Disposing the reader also closes the caller's stream, so the stream cannot be reused
        // after Load.
        using var reader = new StreamReader(stream, Encoding.UTF8);
        var yaml = reader.ReadToEnd();

        if (string.IsNullOrWhiteSpace(yaml))
        {
            // Only a FileStream exposes a path; any other stream gives a null file name.
            var fileName = (stream as FileStream)?.Name is { } name
                ? Path.GetFileName(name)
                : null;

            throw new YamlFileIsEmptyException(fileName);
        }

        // camelCase maps keys such as nodes or parameters onto the Nodes and Parameters
        // properties.
        var deserializer = new StaticDeserializerBuilder(Context)
            .WithNamingConvention(CamelCaseNamingConvention.Instance)
            .Build();

        var raw = deserializer.Deserialize<YamlEditorPipelineConfig>(yaml);

        return Convert(raw);
    }

    private static EditorPipelineConfig Convert(YamlEditorPipelineConfig raw)
    {
        var nodes = new List<EditorNodeConfig>(
            raw.Nodes.Sum(x => x.Parameters.Count + x.Inputs.Count + x.Outputs.Count));

        foreach (var node in raw.Nodes)
        {
            // Parameters whose entry or value is null are dropped, so a parameter written with no
            // value is absent from the result.
            var parameters = node.Parameters
                .Where(kv => kv.Value?.Value != null)
                .ToDictionary(
                    kv => kv.Key,
                    kv => new EditorParameterConfig
                    {
                        Name = kv.Key,
                        Label = kv.Value?.Label,
                        Description = kv.Value?.Description,
                        Value = kv.Value?.Value
                    });

            // Every input and output is kept, even with an empty entry, and its Name still comes
            // from the key.
            var inputs = node.Inputs.ToDictionary(
                kv => kv.Key,
                kv => new EditorInputPort
                {
                    Name = kv.Key,
                    Label = kv.Value?.Label!,
                    Source = kv.Value?.Source,
                    Description = kv.Value?.Description
                });

            var outputs = node.Outputs.ToDictionary(
                kv => kv.Key,
                kv => new EditorOutputPort
                {
                    Name = kv.Key,
                    Label = kv.Value?.Label!,
                    Description = kv.Value?.Description
                });

            nodes.Add(new EditorNodeConfig
            {
                Id = node.Id,
                Type = node.Type,
                Title = node.Title,
                Description = node.Description,
                Parameters = parameters,
                Inputs = inputs,
                Outputs = outputs
            });
        }

        return new EditorPipelineConfig
        {
            Name = raw.Name,
            Description = raw.Description,
            Nodes = nodes
        };
    }

}
