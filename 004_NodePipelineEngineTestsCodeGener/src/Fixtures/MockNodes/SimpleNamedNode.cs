/*
 * Fixture node with no fields, whose NodeName attribute gives it the name NamedNode.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

[NodeName("NamedNode")]
public class SimpleNamedNode : INode
{
    public void Execute()
    {
    }
}
