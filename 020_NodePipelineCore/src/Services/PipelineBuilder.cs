/*
 * Wires nodes that already exist according to a pipeline config, then wraps the supplied steps in
 * an executor. The first pass indexes every field of every configured node by its code and applies
 * parameter strings. The second pass binds each input to the output named in the config, after
 * checking that both exist and share a value type. Steps are added in the order given; this method
 * does not derive them.
 */
using System.Reflection;
using System.Text.Json;
using NodePipeline.Core.Abstractions;
using NodePipeline.Core.Configuration;

namespace NodePipeline.Core.Services;

public static class PipelineBuilder
{
    public static PipelineExecutor Build(
        PipelineConfig config,
        Dictionary<string, INode> nodeMap,
        List<Action> steps)
    {
        var fieldMap = new Dictionary<string, object>();
        var fieldTypeMap = new Dictionary<string, Type>();


        // 绑定 Fields + 设置参数
        foreach (var nodeEntry in config.Nodes)
        {
            // Every configured id must be in nodeMap, or the indexer throws KeyNotFoundException.
            var node = nodeMap[nodeEntry.Id];
            var metaList = PipelineMetaRegistry.GetFields(node.GetType());

            foreach (var meta in metaList)
            {
                var field = meta.GetField(node);
                var fieldName = GetFieldName(meta);
                var code = NodeField<int>.MakeCode(nodeEntry.Id, fieldName, meta.Attribute.Direction);

                // These are the field instances currently on the node's properties, which is what
                // binding must reach.
                fieldMap[code] = field;
                fieldTypeMap[code] = meta.ValueType;

                if (meta.Attribute.Direction != FieldDirection.Parameter)
                    continue;
                // A parameter missing from the config keeps its current value; the lookup key is
                // the field name, not the code.
                if (!nodeEntry.Parameters.TryGetValue(fieldName, out var raw))
                    continue;
                meta.SetValue(field, raw);
            }
        }

        // Bind Input ← Output
        foreach (var nodeEntry in config.Nodes)
        {
            foreach (var (inputName, fromExpr) in nodeEntry.Inputs)
            {
                var inputCode = NodeField<int>.MakeCode(nodeEntry.Id, inputName, FieldDirection.Input);
                // Example: "a.Sum" resolves to OUT_a.Sum. A string without a dot makes
                // sourceParts[1] throw, and parts after the second are ignored.
                var sourceParts = fromExpr.Split('.');
                var sourceCode = NodeField<int>.MakeCode(sourceParts[0], sourceParts[1], FieldDirection.Output);

                if (!fieldTypeMap.TryGetValue(inputCode, out var inputType) ||
                    !fieldTypeMap.TryGetValue(sourceCode, out var outputType))
                    throw new InvalidOperationException($"Missing field for connection: {inputName} <- {fromExpr}");

                // Types must match exactly, so an int output cannot feed a long input.
                if (inputType != outputType)
                    throw new InvalidOperationException(
                        $"Type mismatch: {fromExpr} ({outputType.Name}) -> {inputName} ({inputType.Name})");

                var fromField = fieldMap[sourceCode];
                var toField = fieldMap[inputCode];
                // After binding, the input reads the output field directly, so no copy step is
                // needed at run time.
                PipelineMetaRegistry.Connect(fromField, toField);
            }
        }

        // =======================
        // return a Pipeline
        // =======================
        var pipeline = new PipelineExecutor();
        foreach (var step in steps)
            pipeline.AddStep(step);

        return pipeline;
    }

    private static string GetFieldName(NodeFieldMeta meta) =>
        string.IsNullOrWhiteSpace(meta.Attribute.Name) ? meta.Property.Name : meta.Attribute.Name.Trim();
}
