/*
 * Fixture node with no fields that attaches EmptyValidator as a node-level validator through
 * HasNodeValidator; its Execute does nothing.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.Node;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestValidators;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

[HasNodeValidator(typeof(EmptyValidator))]
public class NodeWithEmptyValidator : INode
{
    public void Execute() { }
}
