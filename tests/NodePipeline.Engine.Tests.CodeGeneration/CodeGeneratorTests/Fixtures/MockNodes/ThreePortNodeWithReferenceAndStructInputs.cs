/*
 * A mock node takes one struct-typed input and one class-typed input, for code-generator tests
 * that handle value and reference payloads. GetDescriptor returns a hand-built descriptor that
 * lists the three fields in declaration order.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Engine.NodeFields;
using System;
using System.ComponentModel.DataAnnotations;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
/// <summary>
/// As a value type, a NodeField&lt;TestStruct1&gt; holds its own copy of the struct, and the
/// payload itself can never be null.
/// </summary>
public struct TestStruct1
{
	public int IntValue { get; set; }
}
/// <summary>
/// This reference-type payload has the same single property as TestStruct1, so the two inputs
/// differ only in whether their type is a value or a reference type.
/// </summary>
public class TestClass1
{
	public int IntValue { get; set; }

}
public class ThreePortNodeWithReferenceAndStructInputs : INode
{
    [NodeField(FieldDirection.Input)]
    public NodeField<TestStruct1> StructInput { get; set; } = null!;

    [NodeField(FieldDirection.Input)]
    public NodeField<TestClass1> ClassInput { get; set; } = null!;

    [NodeField(FieldDirection.Output)]
    public NodeField<bool> Output { get; set; } = null!;

    public void Execute()
    {
        // Calling Execute throws, since the fixture is only inspected for its shape.
        throw new NotImplementedException();
    }

    internal static NodeDescriptor GetDescriptor()
    {
        return new NodeDescriptor(
            "ThreePortNode",
            false,
            typeof(ThreePortNode).FullName,
            typeof(ThreePortNode).AssemblyQualifiedName,
            [
                new NodeFieldDescriptor("StructInput", "StructInput", typeof(int).FullName, false, false, false, FieldDirection.Input, null),
                new NodeFieldDescriptor("ClassInput", "ClassInput", typeof(string).FullName, false, true, false, FieldDirection.Input, null),
                new NodeFieldDescriptor("Output", "Output", typeof(bool).FullName, false, false, false, FieldDirection.Output, null)
            ],
            true,
            null);
    }

}
