/*
 * Forms field codes by joining node id, direction and name with colons, e.g. n1:Input:Value.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.Utils;

public static class NodeFieldCodeGenerator
{
    public static string GenerateFieldCode(string nodeId, string name, FieldDirection direction) =>
        $"{nodeId}:{direction}:{name}";
}
