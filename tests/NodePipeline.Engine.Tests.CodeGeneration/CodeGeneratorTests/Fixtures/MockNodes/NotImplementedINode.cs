using NodePipeline.Engine.CodeGeneration.Abstractions.Models;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

/// <summary>
/// Does not implement INode, yet it has a descriptor; typeNameFull is filled with the plain full
/// name.
/// </summary>
public class NotImplementedINode
{
    internal static NodeDescriptor GetDescriptor()
    {
        return new NodeDescriptor(
            name: nameof(NotImplementedINode),
            isNameDefinedInAttribute: false,
            typeNameShort: typeof(NotImplementedINode).FullName!,
            typeNameFull: typeof(NotImplementedINode).FullName!,
            fields: Array.Empty<NodeFieldDescriptor>(),
            hasParameterlessConstructor: true);
    }
}
