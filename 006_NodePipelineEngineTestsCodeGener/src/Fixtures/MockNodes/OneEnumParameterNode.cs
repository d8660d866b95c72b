/*
 * Fixture node with a single Enum4 parameter. The generated ParseParameter is expected to parse it
 * as Enum4? under the key OneEnumParameterNode.Parameter.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class OneEnumParameterNode : INode
{
    [NodeField(FieldDirection.Parameter)]
    public NodeField<Enum4> Parameter { get; set; } = new();

    public void Execute() { }
}
