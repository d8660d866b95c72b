/*
 * Contract for a pipeline node: one argument-free Execute step.
 */
namespace NodePipeline.Core.Abstractions;

public interface INode
{
    void Execute();
}
