/*
 * Turns a PipelineConfig into an ordered list of actions. Graph draws an edge from each source
 * node to every node that reads from it and rejects cycles. Build creates each node through
 * NodeRegistry, sorts the ids topologically, and queues each node's Execute followed by one
 * Connect per downstream node. The caller's nodeMap and steps are filled in place, and steps
 * becomes the executor's list.
 */
using NodePipeline.Core.Abstractions;
using NodePipeline.Core.Configuration;
using NodePipeline.Core.Tools;

namespace NodePipeline.Core.Services;

public static class PipelineBuilder
{
    private static Dictionary<string, List<string>> Graph(PipelineConfig config)
    {
        // Clears every Outputs set, so ids left over from the config or an earlier build are
        // dropped.
        config.Nodes.ForEach(node => node.Outputs = []);
        // Duplicate node ids make ToDictionary throw an ArgumentException.
        Dictionary<string, List<string>> graph = config.Nodes.ToDictionary(node => node.Id, _ => new List<string>());

        foreach (NodeConfig node in config.Nodes)
        {
            foreach (string inputNodeId in node.Inputs?.Values ?? Enumerable.Empty<string>())
            {
                if (string.IsNullOrEmpty(inputNodeId)) continue;

                // An input naming an id that is not in Nodes throws KeyNotFoundException.
                graph[inputNodeId].Add(node.Id);
                _ = (node.Outputs ??= []).Add(inputNodeId);
            }
        }

        if (CycleDetector.HasCycle(graph))
        {
            throw new InvalidOperationException("The pipeline contains cyclic dependencies.");
        }

        return graph;
    }

    public static PipelineExecutor Build(PipelineConfig config, Dictionary<string, INode> nodeMap, List<Action> steps)
    {
        Dictionary<string, List<string>> graph = Graph(config);

        foreach (NodeConfig nodeConfig in config.Nodes)
        {
            INode node = NodeRegistry.Create(nodeConfig);
            nodeMap[nodeConfig.Id] = node;
            nodeConfig.Inputs ??= [];
        }

        List<string> sorted = TopologicalSorter.Sort(graph);

        foreach (string nodeId in sorted)
        {
            INode fromNode = nodeMap[nodeId];

            steps.Add(fromNode.Execute);

            foreach (string toId in graph[nodeId])
            {
                INode toNode = nodeMap[toId];
                // Runs after fromNode executes and copies its outputs into toNode, whose own
                // Execute comes later in the sorted order.
                steps.Add(() => PipelineMetaRegistry.Connect(fromNode, toNode));
            }
        }

        return new(steps);
    }
}
