/*
 * Fixture node with a single int parameter and no attribute code, so its parameter code and port
 * key are the property name Parameter.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class OneParameterNode : INode
{
    [NodeField(FieldDirection.Parameter)]
    public NodeField<int> Parameter { get; set; } = new();

    public void Execute() { }
}
