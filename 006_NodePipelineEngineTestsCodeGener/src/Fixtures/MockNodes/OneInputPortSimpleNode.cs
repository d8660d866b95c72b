/*
 * Fixture node whose only field is an int input; its generated ports helper is expected to assign
 * model.Input.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class OneInputPortSimpleNode : INode
{
    [NodeField(FieldDirection.Input)]
    public NodeField<int> Input { get; set; } = new();

    public void Execute() { }
}
