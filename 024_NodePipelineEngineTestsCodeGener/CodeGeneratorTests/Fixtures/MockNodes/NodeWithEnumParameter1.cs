using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Engine.NodeFields;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;
using System.ComponentModel.DataAnnotations;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class NodeWithEnumParameter1 : INode
{
    [NodeField(FieldDirection.Input)]
    public NodeField<Enum1?>? Parameter1 { get; set; } = default;

    [NodeField(FieldDirection.Input)]
    [Required]
    public NodeField<Enum1>? Parameter2 { get; set; } = default;

    /// <summary>
    /// The code argument becomes the descriptor's propertyName, here "p3", while the field name
    /// stays "Parameter3".
    /// </summary>
    [NodeField(FieldDirection.Input, code: "p3")]
    public NodeField<Enum2>? Parameter3 { get; set; } = default;

    public void Execute()
    {
        throw new NotImplementedException();
    }

    internal static NodeDescriptor GetDescriptor()
    {
        // The descriptor is written by hand and must stay in step with the attributes above:
        // Parameter1 is nullable and optional, Parameter2 is required and carries the matching
        // metadata.
        return new NodeDescriptor(
            name: "NodeWithEnumParameter1",
            isGenericTypeNode: false,
            fullTypeName: typeof(NodeWithEnumParameter1).FullName!,
            assemblyQualifiedName: typeof(NodeWithEnumParameter1).AssemblyQualifiedName!,
            fields:
            [
                new NodeFieldDescriptor(
                    name: "Parameter1",
                    propertyName: "Parameter1",
                    fullTypeName: typeof(Enum1).FullName!,
                    isOptional: true,
                    isCollection: false,
                    isInput: true,
                    direction: FieldDirection.Input,
                    metaData: null),

                new NodeFieldDescriptor(
                    name: "Parameter2",
                    propertyName: "Parameter2",
                    fullTypeName: typeof(Enum1).FullName!,
                    isOptional: false,
                    isCollection: false,
                    isInput: true,
                    direction: FieldDirection.Input,
                    metaData: new NodeFieldDescriptor.NodeFieldMetaData(
                        hasRequired: true)),

                new NodeFieldDescriptor(
                    name: "Parameter3",
                    propertyName: "p3",
                    fullTypeName: typeof(Enum2).FullName!,
                    isOptional: false,
                    isCollection: false,
                    isInput: true,
                    direction: FieldDirection.Input,
                    metaData: null),
            ],
            isINode: true);
    }
}
