/*
 * Runs the stored actions in the order they were added, each one once per Execute.
 */
namespace NodePipeline.Core.Services;

public class PipelineExecutor
{
    private readonly List<Action> _steps = [];

    public void AddStep(Action step) => _steps.Add(step);
    public void Execute()
    {
        foreach (var step in _steps)
        {
            step.Invoke();
        }
    }
}
