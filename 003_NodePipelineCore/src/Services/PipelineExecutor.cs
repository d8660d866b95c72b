/*
 * Runs its actions in list order; steps added later run last.
 */
namespace NodePipeline.Core.Services;

public class PipelineExecutor(List<Action> steps)
{
    public void AddStep(Action step) => steps.Add(step);
    public void Execute() => steps.ForEach(step => step());
}
