/*
 * Two fixture nodes with three parameter fields each, carrying validation attributes whose numeric
 * arguments the validator tests expect to find copied into the generated checks.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.NodeFields;
using System.ComponentModel.DataAnnotations;
using ValidationAttributes = NodePipeline.Abstractions.Attributes.Validation.NodeField;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class ThreeParameterNode : INode
{
    /// <summary>
    /// The validator test expects 2 and 8 as the two numeric arguments of the generated
    /// value-between check for this field.
    /// </summary>
    [NodeFieldAttribute(FieldDirection.Parameter)]
    [ValidationAttributes.HasValueBetweenAttribute(2, 8)]
    public NodeField<int?> Parameter1 { get; set; }

    [NodeFieldAttribute(FieldDirection.Parameter)]
    [Required]
    [ValidationAttributes.HasMaxLengthAttribute(13)]
    public NodeField<string?> Parameter2 { get; set; }

    [NodeFieldAttribute(FieldDirection.Parameter, "p3")]
    public NodeField<bool> Parameter3 { get; set; }

    public void Execute()
    {
    }
}


public class ThreeParameterNode2 : INode
{
    [NodeFieldAttribute(FieldDirection.Parameter)]
    [ValidationAttributes.HasMinValueAttribute(2)]
    public NodeField<int?> Parameter1 { get; set; }

    [NodeFieldAttribute(FieldDirection.Parameter)]
    [ValidationAttributes.HasMaxValueAttribute(48)]
    public NodeField<int> Parameter2 { get; set; }

    /// <summary>
    /// The minimum length of 2 is the only constraint on this field, and it reappears as the 2 in
    /// the expected min-length check.
    /// </summary>
    [NodeFieldAttribute(FieldDirection.Parameter, "ap3")]
    [ValidationAttributes.HasMinLengthAttribute(2)]
    public NodeField<string?> Parameter3 { get; set; }

    public void Execute()
    {
    }
}
