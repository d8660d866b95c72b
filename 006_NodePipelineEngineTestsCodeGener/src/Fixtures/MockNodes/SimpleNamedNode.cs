using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

/// <summary>
/// The NodeName value replaces the class name in GetNodeType output.
/// </summary>
[NodeName("NamedNode")]
public class SimpleNamedNode : INode
{
    public void Execute() { }
}
