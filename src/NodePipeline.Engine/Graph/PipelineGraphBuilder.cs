/*
 * Builds an adjacency map from a pipeline config in which each edge points from the node supplying
 * an input to the node consuming it.
 */
using NodePipeline.Configuration.Abstractions.Models.Execute;

namespace NodePipeline.Engine.Graph;

public static class PipelineGraphBuilder
{
    public static Dictionary<string, List<string>> Build(PipelineConfig config)
    {
        var graph = new Dictionary<string, List<string>>();

        // Every node gets an entry first, so nodes with no outgoing edges still appear and inputs
        // may name nodes listed later.
        foreach (var node in config.Nodes)
        {
            graph[node.Id] = [];
        }

        foreach (var node in config.Nodes)
        {
            foreach (var input in node.Inputs.Values)
            {
                graph[input.NodeId].Add(node.Id);
            }
        }

        return graph;
    }
}
