/*
 * Maps each node id to the distinct source ids its inputs read from; node C with two inputs both
 * fed by A gets C → [A].
 */
using NodePipeline.Configuration.Abstractions.Models.Execute;

namespace NodePipeline.Engine.Graph;

public static class PipelineGraphBuilder
{
    public static Dictionary<string, List<string>> Build(PipelineConfig config)
    {
        var graph = new Dictionary<string, List<string>>();

        foreach (var node in config.Nodes)
        {
            if (!graph.ContainsKey(node.NodeId))
                graph[node.NodeId] = [];

            foreach (var input in node.Inputs?.Values ?? [])
            {
                var dependencyId = input.SourceNodeId;

                if (!graph[node.NodeId].Contains(dependencyId))
                    graph[node.NodeId].Add(dependencyId);
            }
        }

        return graph;
    }
}
