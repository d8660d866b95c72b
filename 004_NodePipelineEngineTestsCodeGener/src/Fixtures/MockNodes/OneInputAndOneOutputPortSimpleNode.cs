/*
 * Fixture node with one int field marked as an input and one int field marked as an output, plus
 * an Execute that does nothing.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.NodeFields;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class OneInputAndOneOutputPortSimpleNode : INode
{
    [NodeFieldAttribute(FieldDirection.Input)]
    public NodeField<int> Input { get; set; }
    
    [NodeFieldAttribute(FieldDirection.Output)]
    public NodeField<int> Output { get; set; }

    public void Execute()
    {
    }
}
