/*
 * Exception for a node id whose node type is not known; derives from Exception directly.
 */
namespace NodePipeline.Abstractions.Exceptions.Validation;

public class UnknownNodeTypeException : Exception
{
    public string NodeType { get; }
    public string NodeId { get; }
}
