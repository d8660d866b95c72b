/*
 * Reports whether a directed graph given as an adjacency map contains a cycle, using depth-first
 * search.
 */
namespace NodePipeline.Core.Tools;

public static class CycleDetector
{
    public static bool HasCycle(Dictionary<string, List<string>> graph)
    {
        var visited = new HashSet<string>();
        var inStack = new HashSet<string>();

        foreach (var key in graph.Keys)
        {
            if (DFS(key))
                return true; // 找到环
        }

        return false;

        // 本地函数
        bool DFS(string current)
        {
            // inStack holds the current path; visited persists across roots, so each node is
            // expanded once.
            if (inStack.Contains(current))
                return true; // 在递归栈中再次遇到，说明有环

            if (!visited.Add(current))
                return false; // 已访问过，跳过

            inStack.Add(current);

            // Every neighbor must also be a key, or graph[current] throws KeyNotFoundException.
            foreach (var neighbor in graph[current])
            {
                if (DFS(neighbor))
                    return true;
            }

            inStack.Remove(current);
            return false;
        }
    }
}
