/*
 * Runs parameterless actions in the order they were added, stops at the first failure and wraps it
 * with that step's zero-based index.
 */
using NodePipeline.Engine.Abstractions.Execution;
using NodePipeline.Engine.Abstractions.Validation;
using NodePipeline.Engine.Exceptions.PipelineExecutor.Execute;

namespace NodePipeline.Engine.Execution;

public class PipelineExecutor
{
    List<Action> steps = [];

    public void AddStep(Action? step)
    {
        ArgumentNullException.ThrowIfNull(step, nameof(step));

        steps.Add(step);
    }

    public void Execute()
    {
        // An executor with no steps refuses to run instead of doing nothing.
        if (steps.Count == 0)
            throw new StepsNotCreatedException(nameof(Execute));

        int index = 0;

        foreach (var step in steps)
        {
            try
            {
                step();
            }
            catch (Exception ex)
            {
                throw new PipelineExecuteException(
                    stepIndex: index,
                    innerException: ex);
            }

            // The index is incremented only after a step succeeds, so if the third step fails the
            // reported index is 2.
            index++;
        }
    }
}
