/*
 * Minimal node contract: a single parameterless step that runs the node.
 */
namespace NodePipeline.Abstractions.Interfaces.Nodes;

public interface INode
{
    void Execute();
}
