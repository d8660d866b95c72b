/*
 * Mock node with a single non-nullable enum input and a static GetDescriptor that returns the
 * NodeDescriptor expected for it. It is the last node in TestNodeModelFactory's enum-parameter
 * model.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Engine.NodeFields;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class OneEnumParameterNode : INode
{
    /// <summary>
    /// This is a non-nullable enum without Required, so its descriptor has isNullableValueType
    /// false, isValueEnum true and null metaData.
    /// </summary>
    [NodeField(FieldDirection.Input)]
    public NodeField<FourthTestEnum>? Parameter { get; set; } = default;

    public void Execute()
    {
        throw new NotImplementedException();
    }

    internal static NodeDescriptor GetDescriptor()
    {
        // The name is the class name written as a literal, and isNameDefinedInAttribute is false
        // because the class carries no naming attribute.
        return new NodeDescriptor(
            name: "OneEnumParameterNode",
            isNameDefinedInAttribute: false,
            typeNameShort: typeof(OneEnumParameterNode).FullName!,
            typeNameFull: typeof(OneEnumParameterNode).AssemblyQualifiedName!,
            fields:
            [
                new NodeFieldDescriptor(
                    propertyName: "Parameter",
                    fieldName: "Parameter",
                    valueType: typeof(FourthTestEnum).FullName!,
                    isNullableValueType: false,
                    isValueReferenceType: false,
                    isValueEnum: true,
                    direction: FieldDirection.Input,
                    metaData: null),    
            ],
            hasParameterlessConstructor: true);
    }
}
