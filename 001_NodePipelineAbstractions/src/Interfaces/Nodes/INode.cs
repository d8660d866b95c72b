/*
 * Contract for a node that performs its work through a parameterless Execute call.
 */
namespace NodePipeline.Abstractions.Interfaces.Nodes;

public interface INode
{
    void Execute();
}
