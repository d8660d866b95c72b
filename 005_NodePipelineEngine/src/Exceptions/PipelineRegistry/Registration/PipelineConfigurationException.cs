using NodePipeline.Abstractions.Exceptions;

namespace NodePipeline.Engine.Exceptions.PipelineRegistry.Registration
{
    /// <summary>
    /// Base exception for node pipeline related errors.
    /// </summary>
    public abstract class NodePipelineExceptionBase : Exception
    {
        /// <summary>
        /// Key is read-only and has no setter here.
        /// </summary>
        public string Key { get; }
    }

    /// <summary>
    /// Exception thrown when duplicate node IDs are provided to the pipeline registry.
    /// </summary>
    public sealed class DuplicateNodeIdsException : PipelineException
    {
        /// <summary>
        /// Holds the set of node ids that occur more than once in the configuration.
        /// </summary>
        public IReadOnlySet<string> DuplicateNodeIds { get; }
    }
}
