/*
 * Orders nodes with Kahn's algorithm so that each node follows every node that points to it.
 */
namespace NodePipeline.Core.Tools;

public static class TopologicalSorter
{
    public static List<string> Sort(Dictionary<string, List<string>> graph)
    {
        var inDegree = graph.ToDictionary(kv => kv.Key, _ => 0);
        // Every neighbor must be a key, or inDegree[n] throws KeyNotFoundException.
        foreach (var neighbors in graph.Values)
        foreach (var n in neighbors)
            inDegree[n]++;

        var zeroDegree = new Queue<string>(inDegree.Where(kv => kv.Value == 0).Select(kv => kv.Key));
        var sorted = new List<string>();
        while (zeroDegree.Count > 0)
        {
            var curr = zeroDegree.Dequeue();
            sorted.Add(curr);
            foreach (var neighbor in graph[curr])
                if (--inDegree[neighbor] == 0)
                    zeroDegree.Enqueue(neighbor);
        }

        // With a cycle, nodes on or after it never reach zero in-degree and are omitted, so the
        // list is shorter than graph.
        return sorted;
    }
}
