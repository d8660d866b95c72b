/*
 * Fixture node that declares exactly one int field marked as a parameter; most generator tests
 * pass it as their smallest node type.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.NodeFields;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class OneParameterNode : INode
{
    [NodeFieldAttribute(FieldDirection.Parameter)]
    public NodeField<int> Parameter { get; set; }

    public void Execute()
    {
    }
}
