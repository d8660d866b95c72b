using NodePipeline.Engine.CodeGeneration.Abstractions.Models;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

/// <summary>
/// Does not implement INode, yet its descriptor sets isINode to true; the assembly-qualified name
/// is filled with the plain full name.
/// </summary>
public class NotImplementedINode
{
    internal static NodeDescriptor GetDescriptor()
    {
        return new NodeDescriptor(
            name: nameof(NotImplementedINode),
            isGenericTypeNode: false,
            fullTypeName: typeof(NotImplementedINode).FullName!,
            assemblyQualifiedName: typeof(NotImplementedINode).FullName!,
            fields: Array.Empty<NodeFieldDescriptor>(),
            isINode: true);
    }
}
