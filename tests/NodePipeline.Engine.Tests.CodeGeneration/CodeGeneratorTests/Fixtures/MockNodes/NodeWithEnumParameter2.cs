/*
 * Mock node with an int input, a required enum input and a string input renamed to p3abc, plus a
 * static GetDescriptor that hand-builds the expected NodeDescriptor for each field.
 * TestNodeModelFactory places it among the enum-parameter nodes, so it gives the generator a node
 * where only one of three fields is an enum.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Engine.NodeFields;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;
using System.ComponentModel.DataAnnotations;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class NodeWithEnumParameter2 : INode
{
    [NodeField(FieldDirection.Input)]
    public NodeField<int>? Parameter1 { get; set; } = default;

    /// <summary>
    /// Required makes this field's metaData carry isRequired true. ThirdTestEnum is a non-nullable
    /// value type, so isNullableValueType is false and isValueEnum is true.
    /// </summary>
    [NodeField(FieldDirection.Input)]
    [Required]
    public NodeField<ThirdTestEnum>? Parameter2 { get; set; } = default;

    /// <summary>
    /// The descriptor lists this string field with fieldName p3abc and propertyName Parameter3, and
    /// sets isValueReferenceType true, isNullableValueType false and isValueEnum false.
    /// </summary>
    [NodeField(FieldDirection.Input, name: "p3abc")]
    public NodeField<string?>? Parameter3 { get; set; } = default;

    public void Execute()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The valueType arguments hold FullName strings such as System.Int32 and System.String, not C#
    /// keywords.
    /// </summary>
    internal static NodeDescriptor GetDescriptor()
    {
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
                    valueType: typeof(int).FullName!,
                    isNullableValueType: true,
                    isValueReferenceType: false,
                    isValueEnum: false,
                    direction: FieldDirection.Input,
                    metaData: null),

                new NodeFieldDescriptor(
                    propertyName: "Parameter2",
                    fieldName: "Parameter2",
                    valueType: typeof(ThirdTestEnum).FullName!,
                    isNullableValueType: false,
                    isValueReferenceType: false,
                    isValueEnum: true,
                    direction: FieldDirection.Input,
                    metaData: new NodeFieldDescriptor.NodeFieldMetaData(
                        isRequired: true)),

                new NodeFieldDescriptor(
                    propertyName: "Parameter3",
                    fieldName: "p3abc",
                    valueType: typeof(string).FullName!,
                    isNullableValueType: false,
                    isValueReferenceType: true,
                    isValueEnum: false,
                    direction: FieldDirection.Input,
                    metaData: null),
            ],
            hasParameterlessConstructor: true);
    }
}
