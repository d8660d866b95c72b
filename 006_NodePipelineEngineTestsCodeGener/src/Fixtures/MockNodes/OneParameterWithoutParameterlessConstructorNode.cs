/*
 * Fixture node with one parameter whose value type is SomeComplexClass, a plain class holding one
 * get-only string. This gives the generator a class-typed parameter instead of a number, string or
 * enum.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class OneParameterWithoutParameterlessConstructorNode : INode
{
    [NodeField(FieldDirection.Parameter)]
    public NodeField<SomeComplexClass> Parameter { get; set; } = new();

    public void Execute() { }
}

public class SomeComplexClass
{
    public string Value { get; }
}
