/*
 * A mock node with two inputs and one output is paired with a hand-built NodeDescriptor for
 * code-generator tests. GetDescriptor returns that descriptor, so a test can compare it with what
 * the generator reads from the attributes.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Engine.NodeFields;
using System;
using System.ComponentModel.DataAnnotations;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;
public class ThreePortNode2 : INode
{
    /// <summary>
    /// The null! initialisers silence nullable warnings, so each field stays null until something
    /// assigns it.
    /// </summary>
    [NodeField(FieldDirection.Input)]
    [Required]
    public NodeField<int> Input1 { get; set; } = null!;

    [NodeField(FieldDirection.Input)]
    [DisallowNullableOutput]
    public NodeField<string> Input2 { get; set; } = null!;

    /// <summary>
    /// The second attribute argument "out" becomes the field's display name, so the descriptor
    /// below lists Output1 under "out" instead of its property name.
    /// </summary>
    [NodeField(FieldDirection.Output, "out")]
    public NodeField<bool> Output1 { get; set; } = null!;

    public void Execute()
    {
        // Only the node's shape matters here, and calling Execute throws.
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
                new NodeFieldDescriptor("Input1", "Input1", typeof(int).FullName, false, false, false, FieldDirection.Input,
                    new NodeFieldDescriptor.NodeFieldMetaData(true, false, null, null, false, null, null, null, null)),
                new NodeFieldDescriptor("Input2", "Input2", typeof(string).FullName, false, true, false, FieldDirection.Input,
                    new NodeFieldDescriptor.NodeFieldMetaData(false, true, null, null, false, null, null, null, null)),
                new NodeFieldDescriptor("Output1", "out", typeof(bool).FullName, false, false, false, FieldDirection.Output, null)
            ],
            true,
            null);
    }
}
