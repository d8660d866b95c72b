/*
 * Reports node ids that appear more than once in a pipeline's config; PipelineRegistry throws it
 * before building the graph. The ids are held in a set compared with invariant-culture rules, so
 * each repeated id is listed once.
 */
using NodePipeline.Abstractions.Exceptions;

namespace NodePipeline.Engine.Exceptions.PipelineRegistry.Registration;

public sealed class DuplicateNodeIdsException : PipelineException
{
    private readonly HashSet<string> _duplicateNodeIds;

    public DuplicateNodeIdsException(string pipelineId, IEnumerable<string> duplicateNodeIds) 
        : base(pipelineId, "NodePipeline.Constants.Exceptions.Registration.DuplicateNodeIdsException")
    {
        _duplicateNodeIds = duplicateNodeIds
            .Distinct(StringComparer.InvariantCulture)
            .ToHashSet(StringComparer.InvariantCulture);
    }
    
    public IReadOnlySet<string> DuplicateNodeIds => _duplicateNodeIds;
}
