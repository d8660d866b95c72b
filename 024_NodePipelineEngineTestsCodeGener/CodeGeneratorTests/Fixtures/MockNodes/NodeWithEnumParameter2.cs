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

    [NodeField(FieldDirection.Input)]
    [Required]
    public NodeField<Enum3>? Parameter2 { get; set; } = default;

    [NodeField(FieldDirection.Input, code: "p3abc")]
    public NodeField<string?>? Parameter3 { get; set; } = default;

    public void Execute()
    {
        throw new NotImplementedException();
    }

    internal static NodeDescriptor GetDescriptor()
    {
        // Reuses NodeWithEnumParameter1's name and type names, so the descriptor points at that
        // type even though it lists this class's fields.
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
                    fullTypeName: typeof(int).FullName!,
                    isOptional: true,
                    isCollection: false,
                    isInput: false,
                    direction: FieldDirection.Input,
                    metaData: null),

                new NodeFieldDescriptor(
                    name: "Parameter2",
                    propertyName: "Parameter2",
                    fullTypeName: typeof(Enum3).FullName!,
                    isOptional: false,
                    isCollection: false,
                    isInput: true,
                    direction: FieldDirection.Input,
                    metaData: new NodeFieldDescriptor.NodeFieldMetaData(
                        hasRequired: true)),

                new NodeFieldDescriptor(
                    name: "Parameter3",
                    propertyName: "p3abc",
                    fullTypeName: typeof(string).FullName!,
                    isOptional: false,
                    isCollection: true,
                    isInput: false,
                    direction: FieldDirection.Input,
                    metaData: null),
            ],
            isINode: true);
    }
}
