/*
 * Orders graph nodes so that each comes after all its predecessors, using Kahn's algorithm: count
 * incoming edges, start from nodes with none and release each neighbor when its count falls to
 * zero.
 */
namespace NodePipeline.Engine.Graph;

public static class TopologicalSorter
{
    /// <summary>
    /// Return sorted nodes
    /// </summary>
    /// <returns>Sorted nodes</returns>
    public static List<string> Sort(Dictionary<string, List<string>> graph)
    {
        var inDegree = graph.ToDictionary(kv => kv.Key, _ => 0);
        
        foreach (var neighbors in graph.Values)
        {
            foreach (var neighbor in neighbors)
            {
                inDegree[neighbor] += 1;
            }
        }
        
        var queue = new Queue<string>(
            inDegree
                .Where(kv => kv.Value == 0)
                .Select(kv => kv.Key));

        var sorted = new List<string>();

        // For edges A to B, A to C and B to C the counts start at A 0, B 1, C 2, and the result is
        // A, then B, then C.
        while (queue.Count > 0)
        {
            var node = queue.Dequeue();
            sorted.Add(node);

            foreach (var neighbor in graph[node])
            {
                inDegree[neighbor]--;
                if (inDegree[neighbor] == 0)
                {
                    queue.Enqueue(neighbor);
                }
            }
        }

        // Nodes on a cycle never reach zero and are left out, so the list is shorter than the
        // graph when a cycle exists.
        return sorted;
    }
}
