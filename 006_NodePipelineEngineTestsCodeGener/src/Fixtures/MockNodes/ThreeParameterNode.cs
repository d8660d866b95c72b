/*
 * Fixture node with three parameters that carry different validation and default attributes; the
 * factory and validator generator tests both use it.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.NodeField;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using System.ComponentModel.DataAnnotations;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class ThreeParameterNode : INode
{
    /// <summary>
    /// HasValueBetween(2, 8) is expected to yield minimum-value and maximum-value rule lookups in
    /// the generated validator.
    /// </summary>
    [NodeField(FieldDirection.Parameter), HasValueBetween(2, 8)]
    public NodeField<int?> Parameter1 { get; set; } = new();
    
    /// <summary>
    /// HasDefaultValue(3) is expected to appear as the string "3" in the generated default-value
    /// helper.
    /// </summary>
    [NodeField(FieldDirection.Parameter), Required, HasMaxLength(13), HasDefaultValue(3)]
    public NodeField<string?> Parameter2 { get; set; } = new();
    
    [NodeField(FieldDirection.Parameter, "p3")]
    public NodeField<bool> Parameter3 { get; set; } = new();

    public void Execute() { }
}
