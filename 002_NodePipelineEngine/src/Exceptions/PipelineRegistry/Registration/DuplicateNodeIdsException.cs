using NodePipeline.Abstractions.Exceptions;

namespace NodePipeline.Engine.Exceptions.PipelineRegistry.Registration;

/// <summary>
/// Exception thrown when a pipeline contains duplicate node IDs that violate strict ID checking
/// </summary>
public sealed class DuplicateNodeIdsException : PipelineException
{
    public DuplicateNodeIdsException(string message, string duplicateNodeIds)
        : base(message, duplicateNodeIds)
    {
    }

    /// <summary>
    /// Gets the set of duplicate node IDs that cause the exception
    /// </summary>
    public IReadOnlySet<string> DuplicateNodeIds
    {
        // Splits the stored string on commas, so a single id that contains a comma shows up as
        // several ids.
        get => new HashSet<string>(ExceptionString.Split(','));
    }
}
