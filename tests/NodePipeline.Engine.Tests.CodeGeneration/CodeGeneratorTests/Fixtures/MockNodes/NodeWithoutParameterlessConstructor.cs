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
        // The type names point at SimpleNamedNode, and hasParameterlessConstructor is false, as
        // the class has only a constructor with a parameter.
        return new NodeDescriptor(
            name: "NodeWithoutParameterlessConstructor",
            isNameDefinedInAttribute: false,
            typeNameShort: typeof(SimpleNamedNode).FullName!,
            typeNameFull: typeof(SimpleNamedNode).FullName!,
            fields: Array.Empty<NodeFieldDescriptor>(),
            hasParameterlessConstructor: false);
    }
}
