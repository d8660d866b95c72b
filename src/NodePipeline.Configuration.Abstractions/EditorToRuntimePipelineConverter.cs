/*
 * Turns an editor pipeline model into the runtime model that holds only what execution needs: IDs,
 * types, parameter values, wired inputs and output names. Labels, titles and descriptions are
 * dropped. Each node's inputs pass through TryParseInputSource, which reads an "node.output"
 * source string.
 */
using NodePipeline.Configuration.Abstractions.Models.Edit;
using NodePipeline.Configuration.Abstractions.Models.Execute;

namespace NodePipeline.Configuration.Abstractions;

public static class EditorToRuntimePipelineConverter
{
    public static PipelineConfig ToRuntime(EditorPipelineConfig editor)
    {
        List<NodeConfig> nodes = new(editor.Nodes.Sum(x => x.Parameters.Count + x.Inputs.Count + x.Outputs.Count));

        foreach (EditorNodeConfig node in editor.Nodes)
        {
            // Parameters whose Value is null are left out, so the runtime dictionary only holds
            // values that were set.
            Dictionary<string, string?> param = node.Parameters.Where(q => q.Value.Value != null).ToDictionary(kv => kv.Key, kv => kv.Value.Value);

            Dictionary<string, InputSource> inputs = new();

            foreach (KeyValuePair<string, EditorInputPort> input in node.Inputs)
            {
                // An input whose source is blank or fails to parse is dropped without an error, so
                // the runtime node just has no entry for that port.
                if (TryParseInputSource(input.Value?.Source, out InputSource? parsed) && parsed is not null)
                {
                    inputs.Add(input.Key, parsed);
                }
            }

            nodes.Add(new NodeConfig
            {
                Id = node.Id,
                Type = node.Type,
                Parameters = param,
                Inputs = inputs,
                Outputs = [.. node.Outputs.Keys]
            });
        }

        return new PipelineConfig
        {
            Name = editor.Name,
            Nodes = nodes
        };
    }

    private static bool TryParseInputSource(string? source, out InputSource? inputSource)
    {
        if (string.IsNullOrWhiteSpace(source))
        {
            inputSource = null;
            return false;
        }

        // For example, " reader . Rows " gives NodeId "reader" and OutputName "Rows". "a..b" also
        // parses, because empty pieces are removed, but "a.b.c" fails.
        string[] parts = source!.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
        if (parts.Length != 2)
        {
            inputSource = null;
            return false;
        }

        inputSource = new InputSource
        {
            NodeId = parts[0],
            OutputName = parts[1]
        };
        return true;
    }
}
