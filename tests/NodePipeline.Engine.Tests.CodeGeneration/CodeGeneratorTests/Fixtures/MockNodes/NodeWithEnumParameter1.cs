/*
 * Mock node with three enum input fields: a nullable one, a required one and one renamed through
 * the attribute. Its static GetDescriptor spells out by hand the NodeDescriptor these properties
 * are expected to yield. TestNodeModelFactory calls GetDescriptor directly when it builds the
 * enum-parameter model, and Execute only throws.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Engine.NodeFields;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;
using System.ComponentModel.DataAnnotations;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class NodeWithEnumParameter1 : INode
{
    /// <summary>
    /// FirstTestEnum? is a nullable value type, so the matching descriptor sets isNullableValueType
    /// to true and still gives valueType as the plain enum's full name.
    /// </summary>
    [NodeField(FieldDirection.Input)]
    public NodeField<FirstTestEnum?>? Parameter1 { get; set; } = default;

    /// <summary>
    /// Required shows up in the descriptor only as metaData with isRequired true; fields without it
    /// pass null metaData.
    /// </summary>
    [NodeField(FieldDirection.Input)]
    [Required]
    public NodeField<FirstTestEnum>? Parameter2 { get; set; } = default;

    /// <summary>
    /// The name argument becomes the descriptor's fieldName, here "p3", while the property name
    /// stays "Parameter3".
    /// </summary>
    [NodeField(FieldDirection.Input, name: "p3")]
    public NodeField<SecondTestEnum>? Parameter3 { get; set; } = default;

    public void Execute()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// typeNameShort takes the type's FullName, while typeNameFull takes its AssemblyQualifiedName,
    /// which appends the assembly identity to the full name.
    /// </summary>
    internal static NodeDescriptor GetDescriptor()
    {
        // The fields appear in the same order as the properties are declared, and each
        // propertyName matches its property.
        return new NodeDescriptor(
            name: "NodeWithEnumParameter1",
            isNameDefinedInAttribute: false,
            typeNameShort: typeof(NodeWithEnumParameter1).FullName!,
            typeNameFull: typeof(NodeWithEnumParameter1).AssemblyQualifiedName!,
            fields:
            [
                new NodeFieldDescriptor(
                    propertyName: "Parameter1",
                    fieldName: "Parameter1",
                    valueType: typeof(FirstTestEnum).FullName!,
                    isNullableValueType: true,
                    isValueReferenceType: false,
                    isValueEnum: true,
                    direction: FieldDirection.Input,
                    metaData: null),

                new NodeFieldDescriptor(
                    propertyName: "Parameter2",
                    fieldName: "Parameter2",
                    valueType: typeof(FirstTestEnum).FullName!,
                    isNullableValueType: false,
                    isValueReferenceType: false,
                    isValueEnum: true,
                    direction: FieldDirection.Input,
                    metaData: new NodeFieldDescriptor.NodeFieldMetaData(
                        isRequired: true)),

                new NodeFieldDescriptor(
                    propertyName: "Parameter3",
                    fieldName: "p3",
                    valueType: typeof(SecondTestEnum).FullName!,
                    isNullableValueType: false,
                    isValueReferenceType: false,
                    isValueEnum: true,
                    direction: FieldDirection.Input,
                    metaData: null),
            ],
            hasParameterlessConstructor: true);
    }
}
