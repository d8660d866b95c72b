/*
 * Detects cycles in a directed graph of node ids with a depth-first search that tracks which nodes
 * are on the current path; reaching a node already on that path means a back edge, hence a cycle.
 */
namespace NodePipeline.Engine.Graph;

public static class CycleDetector
{
    public static bool HasCycle(Dictionary<string, List<string>> graph)
    {
        var visited = new HashSet<string>();
        var inStack = new HashSet<string>();

        foreach (var node in graph.Keys)
        {
            if (Dfs(node))
            {
                return true;
            }
        }

        return false;

        bool Dfs(string current)
        {
            // For edges A to B and B to A, Dfs(A) reaches B and then A again while A is still on
            // the path, so it returns true.
            if (inStack.Contains(current))
            {
                return true;
            }

            // Fully explored nodes are skipped, so each node is expanded at most once across all
            // start points.
            if (!visited.Add(current))
            {
                return false;
            }

            inStack.Add(current);

            foreach (var neighbor in graph[current])
            {
                if (Dfs(neighbor))
                {
                    return true;
                }
            }

            inStack.Remove(current);

            return false;
        }
    }
}
