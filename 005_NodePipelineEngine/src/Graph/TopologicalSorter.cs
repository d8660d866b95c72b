namespace NodePipeline.Engine.Graph
{
    /// <summary>
    /// Provides helper methods to compute a valid topological execution order
    /// of nodes in a pipeline graph using Kahn's algorithm.
    /// <para>提供拓撲排序與環檢測方法，用於決定節點執行順序。</para>
    /// </summary>
    public static class TopologicalSorter
    {
        /// <summary>
        /// Performs topological sort on the directed graph using Kahn's algorithm.
        /// </summary>
        /// <param name="graph">Adjacency list representing the node dependency graph.</param>
        /// <returns>A valid execution order, or null if a cycle is detected.</returns>
        public static List<string>? Sort(Dictionary<string, List<string>> graph)
        {
            var inDegree = CalculateInDegree(graph);
            // The sort starts from every node with no incoming edges; an empty graph gives an
            // empty order.
            var queue = new Queue<string>(inDegree.Where(kv => kv.Value == 0).Select(kv => kv.Key));
            var sorted = new List<string>();

            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                sorted.Add(current);

                foreach (var neighbor in graph.GetValueOrDefault(current, []))
                {
                    // Each processed edge lowers the target's count; a node is queued only once
                    // all of its upstream nodes are placed.
                    inDegree[neighbor]--;
                    if (inDegree[neighbor] == 0)
                        queue.Enqueue(neighbor);
                }
            }

            // Nodes on a cycle never reach an in-degree of zero, so fewer nodes than graph keys
            // means a cycle.
            return sorted.Count == graph.Count ? sorted : null;
        }

        /// <summary>
        /// Calculates the in-degree (incoming edges) for each node.
        /// <para>計算每個節點的入度（即被多少上游節點指向）。</para>
        /// </summary>
        /// <param name="graph">Adjacency list of the pipeline.</param>
        /// <returns>Dictionary of node → in-degree.</returns>
        private static Dictionary<string, int> CalculateInDegree(Dictionary<string, List<string>> graph)
        {
            var inDegree = graph.Keys.ToDictionary(k => k, _ => 0);

            foreach (var (_, neighbors) in graph)
            {
                foreach (var neighbor in neighbors)
                {
                    // Targets that are not keys are skipped; the graph builder adds every target
                    // as a key, so none are lost.
                    if (inDegree.ContainsKey(neighbor))
                        inDegree[neighbor]++;
                }
            }

            return inDegree;
        }
    }
}
