/*
 * A pipeline node exposes one operation, a parameterless Execute.
 */
namespace NodePipeline.Core.Abstractions;

public interface INode
{
    void Execute();
}
