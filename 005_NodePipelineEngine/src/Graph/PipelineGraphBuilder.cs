using NodePipeline.Configuration.Abstractions.Models.Execute;

namespace NodePipeline.Engine.Graph
{
    /// <summary>
    /// Responsible for constructing an adjacency list graph
    /// based on pipeline configuration.
    /// <para>由 Pipeline 設定走訪圖，並建置以鄰接表表示的 Key = 來源節點；Value = 目標節點清單。</para>
    /// </summary>
    public static class PipelineGraphBuilder
    {
        /// <summary>
        /// Builds a graph where each node points to its downstream dependencies.
        /// </summary>
        /// <param name="config">The pipeline configuration containing node references.</param>
        /// <returns>Dictionary of node ID → list of downstream node IDs.</returns>
        public static Dictionary<string, List<string>> Build(PipelineConfig config)
        {
            var adjacency = new Dictionary<string, List<string>>();

            foreach (var node in config.Nodes)
            {
                // Every configured node gets an entry, even one with no edges, so isolated nodes
                // still appear in the topological order.
                if (!adjacency.ContainsKey(node.Id))
                    adjacency[node.Id] = [];

                // Edges run from the source node to the current node, so each upstream node lists
                // the nodes that depend on it.
                foreach (var (_, from) in node.FromRefs)
                {
                    // A referenced source node that is not among the configured nodes still gets a
                    // key, so it is counted in the graph.
                    if (!adjacency.ContainsKey(from.NodeId))
                        adjacency[from.NodeId] = [];

                    // Two refs to the same source add the edge twice; the in-degree counts both,
                    // and both are removed again during the sort.
                    adjacency[from.NodeId].Add(node.Id);
                }
            }

            return adjacency;
        }
    }
}
