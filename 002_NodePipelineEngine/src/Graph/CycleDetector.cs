/*
 * Finds cycles in a dependency map with a depth-first walk that marks each node as unvisited, in
 * progress or finished; the registry and the topological sorter both call it.
 */
namespace NodePipeline.Engine.Graph;

public static class CycleDetector
{
    private enum State { Unvisited, Visiting, Visited }

    public static bool HasCycle(Dictionary<string, List<string>> graph)
    {
        var visited = new Dictionary<string, State>();

        foreach (var node in graph.Keys)
        {
            if (Visit(node, graph, visited))
                return true;
        }

        return false;
    }

    private static bool Visit(string node, Dictionary<string, List<string>> graph, Dictionary<string, State> visited)
    {
        if (!visited.TryGetValue(node, out var state))
            state = visited[node] = State.Unvisited;

        // Reaching a node still marked Visiting means the walk came back to one of its own
        // ancestors. Example: A→B→A leaves A and B Visiting, A is reached again, so the result is
        // true.
        return state switch
        {
            State.Visiting => true,              // cycle found
            State.Visited => false,              // already processed
            _ => VisitNode(node, graph, visited) // unvisited → explore
        };
    }

    private static bool VisitNode(string node, Dictionary<string, List<string>> graph, Dictionary<string, State> visited)
    {
        visited[node] = State.Visiting;

        // Ids that appear only as dependencies have no entry, so they count as leaves.
        if (graph.TryGetValue(node, out var dependencies))
        {
            foreach (var dep in dependencies)
                if (Visit(dep, graph, visited))
                    return true;
        }

        visited[node] = State.Visited;
        return false;
    }
}
