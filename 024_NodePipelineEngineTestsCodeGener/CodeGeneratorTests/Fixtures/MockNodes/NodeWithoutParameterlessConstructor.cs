using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

public class NodeWithoutParameterlessConstructor : INode
{
    private string _someValue;

    public NodeWithoutParameterlessConstructor(string someValue)
    {
        _someValue = someValue;
    }

    public void Execute()
    {
        throw new NotImplementedException();
    }

    internal static NodeDescriptor GetDescriptor()
    {
        // The type names point at SimpleNamedNode, and isINode is false even though the class
        // implements INode.
        return new NodeDescriptor(
            name: "NodeWithoutParameterlessConstructor",
            isGenericTypeNode: false,
            fullTypeName: typeof(SimpleNamedNode).FullName!,
            assemblyQualifiedName: typeof(SimpleNamedNode).FullName!,
            fields: Array.Empty<NodeFieldDescriptor>(),
            isINode: false);
    }
}
