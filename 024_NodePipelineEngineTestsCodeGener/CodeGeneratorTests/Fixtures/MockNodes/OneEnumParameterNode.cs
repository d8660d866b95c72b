using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Engine.NodeFields;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class OneEnumParameterNode : INode
{
    [NodeField(FieldDirection.Input)]
    public NodeField<Enum4>? Parameter { get; set; } = default;

    public void Execute()
    {
        throw new NotImplementedException();
    }

    internal static NodeDescriptor GetDescriptor()
    {
        // A single required-by-default enum parameter with no metadata, the simplest enum case for
        // the generator.
        return new NodeDescriptor(
            name: "OneEnumParameterNode",
            isGenericTypeNode: false,
            fullTypeName: typeof(OneEnumParameterNode).FullName!,
            assemblyQualifiedName: typeof(OneEnumParameterNode).AssemblyQualifiedName!,
            fields:
            [
                new NodeFieldDescriptor(
                    name: "Parameter",
                    propertyName: "Parameter",
                    fullTypeName: typeof(Enum4).FullName!,
                    isOptional: false,
                    isCollection: false,
                    isInput: true,
                    direction: FieldDirection.Input,
                    metaData: null),    
            ],
            isINode: true);
    }
}
