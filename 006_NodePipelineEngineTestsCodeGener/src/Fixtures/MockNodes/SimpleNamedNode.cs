using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

/// <summary>
/// The NodeType name replaces the class name in GetNodeType output.
/// </summary>
[NodeType("NamedNode")]
public class SimpleNamedNode : INode
{
    public void Execute() { }
}
