/*
 * Fixture node that declares exactly one field, an int marked with the input direction, and an
 * Execute that does nothing.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.NodeFields;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class OneInputPortSimpleNode : INode
{
    [NodeFieldAttribute(FieldDirection.Input)]
    public NodeField<int> Input { get; set; }

    public void Execute()
    {
    }
}
