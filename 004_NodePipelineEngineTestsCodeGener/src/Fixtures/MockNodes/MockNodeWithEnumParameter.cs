/*
 * Fixture node types whose parameter fields use enum, nullable enum, int and nullable string value
 * types, along with a node carrying a node-validator attribute and nodes that declare no fields.
 * Every Execute body is empty, so the types matter only for what their declarations expose to the
 * code-generation tests.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.Node;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.NodeFields;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;
using System.ComponentModel.DataAnnotations;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

/// <summary>
/// Mixes a nullable enum field, a required enum field, and a third enum field whose field attribute
/// passes an explicit string as a second argument.
/// </summary>
public class NodeWithEnumParameter1 : INode
{
    [NodeFieldAttribute(FieldDirection.Parameter)]
    public NodeField<Enum1?> Parameter1 { get; set; }

    [NodeFieldAttribute(FieldDirection.Parameter)]
    [Required]
    public NodeField<Enum1> Parameter2 { get; set; }

    [NodeFieldAttribute(FieldDirection.Parameter, "p3")]
    public NodeField<Enum2> Parameter3 { get; set; }

    public void Execute()
    {
    }
}

public class NodeWithEnumParameter2 : INode
{
    [NodeFieldAttribute(FieldDirection.Parameter)]
    public NodeField<int> Parameter1 { get; set; }

    [NodeFieldAttribute(FieldDirection.Parameter)]
    [Required]
    public NodeField<Enum3> Parameter2 { get; set; }

    [NodeFieldAttribute(FieldDirection.Parameter, "p3abc")]
    public NodeField<string?> Parameter3 { get; set; }

    public void Execute()
    {
    }
}

/// <summary>
/// Declares no fields; the validator attribute naming TestValidators.EmptyValidator is what sets it
/// apart.
/// </summary>
[HasNodeValidatorAttribute(typeof(TestValidators.EmptyValidator))]
public class NodeWithEmptyValidator : INode
{
    public void Execute()
    {
    }
}

public class NodeWithoutParameterlessConstructor : INode
{
    public void Execute()
    {
    }
}

/// <summary>
/// A single enum parameter field, using an enum type that none of the other nodes here use.
/// </summary>
public class OneEnumParameterNode : INode
{
    [NodeFieldAttribute(FieldDirection.Parameter)]
    public NodeField<Enum4> Parameter { get; set; }

    public void Execute()
    {
    }
}
