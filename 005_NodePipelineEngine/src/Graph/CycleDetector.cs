namespace NodePipeline.Engine.Graph
{
    /// <summary>
    /// Provides methods to detect cycles in a pipeline graph.
    /// </summary>
    public static class CycleDetector
    {
        /// <summary>
        /// Detects if there is a cycle in the pipeline graph.
        /// </summary>
        /// <param name="graph">The adjacency list graph.</param>
        /// <returns>True if a cycle is detected; otherwise false.</returns>
        public static bool HasCycle(Dictionary<string, List<string>> graph)
        {
            // Relies on Sort returning null exactly when not every node can be ordered, which
            // happens only when there is a cycle.
            return TopologicalSorter.Sort(graph) is null;
        }
    }
}
