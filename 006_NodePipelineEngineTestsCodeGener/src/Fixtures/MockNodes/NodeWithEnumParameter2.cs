/*
 * Fixture node that mixes parameter types: an int, a Required Enum3 and a nullable string with a
 * custom code. Only Parameter2 is an enum.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using System.ComponentModel.DataAnnotations;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class NodeWithEnumParameter2 : INode
{
    [NodeField(FieldDirection.Parameter)]
    public NodeField<int> Parameter1 { get; set; } = new();
    
    [NodeField(FieldDirection.Parameter), Required]
    public NodeField<Enum3> Parameter2 { get; set; } = new();
    
    /// <summary>
    /// The code p3abc differs from the p3 used on other nodes, so the tests can tell the two nodes'
    /// code lists apart.
    /// </summary>
    [NodeField(FieldDirection.Parameter, "p3abc")]
    public NodeField<string?> Parameter3 { get; set; } = new();

    public void Execute() { }
}
