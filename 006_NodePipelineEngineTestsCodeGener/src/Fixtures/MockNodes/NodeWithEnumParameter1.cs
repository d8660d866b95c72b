/*
 * Fixture node with three enum parameters: a nullable Enum1, a Required Enum1, and an Enum2 that
 * has a custom code.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using System.ComponentModel.DataAnnotations;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class NodeWithEnumParameter1 : INode
{
    [NodeField(FieldDirection.Parameter)]
    public NodeField<Enum1?> Parameter1 { get; set; } = new();
    
    [NodeField(FieldDirection.Parameter), Required]
    public NodeField<Enum1> Parameter2 { get; set; } = new();
    
    /// <summary>
    /// The code p3 replaces the property name in the generated code list, yet the expected enum
    /// parse case still keys this field as Parameter3.
    /// </summary>
    [NodeField(FieldDirection.Parameter, "p3")]
    public NodeField<Enum2> Parameter3 { get; set; } = new();

    public void Execute() { }
}
