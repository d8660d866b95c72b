/*
 * Stores actions in a list and runs them in the order they were added, on the caller's thread.
 */
namespace NodePipeline.Engine.Execution
{
    /// <summary>
    /// <para>管道執行器</para>
    /// </summary>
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
                // A step that throws ends Execute, so the steps after it do not run.
                step();
            }
        }
    }
}
