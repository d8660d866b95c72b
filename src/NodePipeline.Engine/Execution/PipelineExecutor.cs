/*
 * Runs a list of actions in the order they were added; PipelineRegistry.Build fills it with node
 * Execute calls in topological order.
 */
using System.Diagnostics.CodeAnalysis;

namespace NodePipeline.Engine.Execution;

public class PipelineExecutor
{
    private readonly List<Action> _steps = [];

    public void AddStep(Action step)
    {
        _steps.Add(step);
    }

    public void Execute()
    {
        foreach (var step in _steps)
        {
            step();
        }
    }
}
