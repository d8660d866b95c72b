/*
 * Fixture node whose single parameter holds a class type, SomeComplexClass, rather than a
 * primitive or an enum; that class exposes one get-only string property.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.NodeFields;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class OneParameterWithoutParameterlessConstructorNode : INode
{
    [NodeFieldAttribute(FieldDirection.Parameter)]
    public NodeField<SomeComplexClass> Parameter { get; set; }

    public void Execute()
    {
    }
}

public class SomeComplexClass
{
    public string Value { get; }
}
