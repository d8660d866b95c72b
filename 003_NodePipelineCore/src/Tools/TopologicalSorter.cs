/*
 * Orders graph keys so each node comes before its successors, using Kahn's algorithm with a stack
 * of nodes whose in-degree is zero.
 */
namespace NodePipeline.Core.Tools;
public static class TopologicalSorter
{
  public static List<string> Sort(Dictionary<string, List<string>> graph)
  {
    Dictionary<string, int> inDegree = graph.Keys.ToDictionary(node => node, _ => 0);

    foreach (List<string> neighbors in graph.Values)
      foreach (string neighbor in neighbors)
        inDegree[neighbor]++;

    Stack<string> stack = new(inDegree.Where(pair => pair.Value == 0).Select(pair => pair.Key));

    List<string> result = [];

    while (stack.Count > 0)
    {
      string node = stack.Pop();
      result.Add(node);

      foreach (string neighbor in graph[node])
      {
        inDegree[neighbor]--;
        if (inDegree[neighbor] == 0)
          stack.Push(neighbor);
      }
    }

    // Nodes in a cycle never reach zero in-degree and are left out; PipelineBuilder rejects cycles
    // before sorting.
    return result;
  }
}
