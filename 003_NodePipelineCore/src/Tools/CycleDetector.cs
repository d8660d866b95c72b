/*
 * Detects cycles in a directed graph by depth-first search. It tracks the current path in a
 * recursion stack, and an edge back to a node on that path means a cycle.
 */
namespace NodePipeline.Core.Tools;

public static class CycleDetector
{
    public static bool HasCycle(Dictionary<string, List<string>> graph)
    {
        HashSet<string> visited = [];
        HashSet<string> recursionStack = [];

        // Any stops at the first root that finds a cycle; visited is shared, so no node is
        // expanded twice.
        return graph.Keys.Any(node => DFS(node, graph, visited, recursionStack));
    }

    private static bool DFS(string node, Dictionary<string, List<string>> graph,
                               ISet<string> visited, ISet<string> recStack)
    {
        switch (visited.Contains(node))
        {
            case false:
                _ = visited.Add(node);
                _ = recStack.Add(node);

                // A neighbour that is not a key counts as having no edges.
                foreach (string neighbor in graph.TryGetValue(node, out List<string> value) ? value : [])
                {
                    // With edges A→B and B→A, the search from B finds A still on the stack and
                    // returns true.
                    if ((!visited.Contains(neighbor) && DFS(neighbor, graph, visited, recStack))
                        || recStack.Contains(neighbor))
                    {
                        return true;
                    }
                }
                _ = recStack.Remove(node);
                break;
            default:
                if (recStack.Contains(node))
                {
                    return true;
                }
                break;
        }

        return false;
    }
}
