/*
 * Fixture node with one int input field and one int output field and no parameters, so its
 * generated parameter-code list is expected to be empty.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class OneInputAndOneOutputPortSimpleNode : INode
{
    [NodeField(FieldDirection.Input)]
    public NodeField<int> Input { get; set; } = new();
    
    [NodeField(FieldDirection.Output)]
    public NodeField<int> Output { get; set; } = new();

    public void Execute() { }
}
