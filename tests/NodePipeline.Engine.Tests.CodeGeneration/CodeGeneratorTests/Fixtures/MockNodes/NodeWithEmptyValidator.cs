/*
 * Mock node whose class carries a HasNodeValidator attribute naming EmptyValidator. Its static
 * GetDescriptor returns a hand-built NodeDescriptor with no fields for code-generation tests to
 * use as expected data, and Execute only throws.
 */
using NodePipeline.Abstractions.Attributes.Validation.Node;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestValidators;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

[HasNodeValidator(typeof(EmptyValidator))]
public class NodeWithEmptyValidator : INode
{
    public void Execute()
    {
        throw new NotImplementedException();
    }

    internal static NodeDescriptor GetDescriptor()
    {
        // customValidators holds one ValidatorDescriptor built from EmptyValidator's full name,
        // which matches the single HasNodeValidator attribute on the class.
        return new NodeDescriptor(
            name: nameof(NotImplementedINode),
            isNameDefinedInAttribute: false,
            typeNameShort: typeof(NotImplementedINode).FullName!,
            typeNameFull: typeof(NotImplementedINode).FullName!,
            fields: Array.Empty<NodeFieldDescriptor>(),
            hasParameterlessConstructor: true,
            customValidators: [new ValidatorDescriptor(typeof(EmptyValidator).FullName!, true)]);
    }
}
