/*
 * Fixture node with no fields whose only constructor is private, so outside code cannot create it
 * with new.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class NodeWithoutParameterlessConstructor : INode
{
    private NodeWithoutParameterlessConstructor() { }
    
    public void Execute() { }
}
