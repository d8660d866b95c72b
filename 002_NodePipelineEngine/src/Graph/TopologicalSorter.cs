/*
 * Orders a dependency map depth-first and throws on a cyclic graph.
 */
namespace NodePipeline.Engine.Graph;

public static class TopologicalSorter
{
    public static List<string> Sort(Dictionary<string, List<string>> graph)
    {
        if (CycleDetector.HasCycle(graph))
            throw new InvalidOperationException("Cyclic dependency");

        var result = new List<string>();
        var visited = new HashSet<string>();

        foreach (var node in graph.Keys)
        {
            Visit(node, graph, visited, result);
        }

        return result;
    }

    private static void Visit(
        string node,
        Dictionary<string, List<string>> graph,
        HashSet<string> visited,
        List<string> result)
    {
        // A post-order append puts dependencies first: C→B→A yields A, B, C, and dependency ids
        // without their own key are still appended.
        if (!visited.Add(node))
            return;

        if (graph.TryGetValue(node, out var deps))
        {
            foreach (var dep in deps)
            {
                Visit(dep, graph, visited, result);
            }
        }

        result.Add(node);
    }
}
