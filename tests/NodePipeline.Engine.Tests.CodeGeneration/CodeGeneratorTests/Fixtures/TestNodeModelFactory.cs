/*
 * Builds NodeModelBuilder.NodesModel instances from the hand-written descriptors of mock nodes,
 * one static method per test scenario. Each call builds a new model and calls GetDescriptor anew.
 * TestHelper.GetNodeModel finds these methods by name through reflection.
 */
using NodePipeline.Engine.CodeGeneration.Abstractions;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures;

/// <summary>
/// Factory methods must stay static, non-public and parameterless, because GetNodeModel looks them
/// up with exactly those binding flags. Renaming one breaks every test that passes its name as a
/// string.
/// </summary>
internal class TestNodeModelFactory
{
    /// <summary>
    /// The model has six entries. OneInputAndOneOutputPortSimpleNode is listed twice, and
    /// NodeWithoutParameterlessConstructor's descriptor sets hasParameterlessConstructor to false.
    /// </summary>
    internal static NodeModelBuilder.NodesModel CreateMultipleNodesModel()
    {
        return new NodeModelBuilder.NodesModel(
        [
            MockNodes.OneParameterNode.GetDescriptor(),
            MockNodes.OneParameterWithoutParameterlessConstructorNode.GetDescriptor(),
            MockNodes.NodeWithoutParameterlessConstructor.GetDescriptor(),
            MockNodes.OneInputPortSimpleNode.GetDescriptor(),
            MockNodes.OneInputAndOneOutputPortSimpleNode.GetDescriptor(),
            MockNodes.OneInputAndOneOutputPortSimpleNode.GetDescriptor(),
        ]);
    }

    internal static NodeModelBuilder.NodesModel CreateThreeParameterNodeModel()
    {
        return new NodeModelBuilder.NodesModel(
        [
            MockNodes.ThreeParameterNode.GetDescriptor()
        ]);
    }

    internal static NodeModelBuilder.NodesModel CreateThreePortNodeWithReferenceAndStructInputsModel()
    {
        return new NodeModelBuilder.NodesModel(
        [
            MockNodes.ThreePortNodeWithReferenceAndStructInputs.GetDescriptor()
        ]);
    }

    internal static NodeModelBuilder.NodesModel CreateSimpleNamedNodeModel()
    {
        return new NodeModelBuilder.NodesModel(
        [
            MockNodes.SimpleNamedNode.GetDescriptor()
        ]);
    }

    internal static NodeModelBuilder.NodesModel CreateThreePortNodeModel()
    {
        return new NodeModelBuilder.NodesModel(
        [
            MockNodes.ThreePortNode.GetDescriptor()
        ]);
    }

    internal static NodeModelBuilder.NodesModel CreateThreePortNode2Model()
    {
        return new NodeModelBuilder.NodesModel(
        [
            MockNodes.ThreePortNode2.GetDescriptor()
        ]);
    }

    /// <summary>
    /// Nodes with enum fields (NodeWithEnumParameter1, NodeWithEnumParameter2 and
    /// OneEnumParameterNode) are interleaved with other nodes, so enum fields from several nodes
    /// meet in one model.
    /// </summary>
    internal static NodeModelBuilder.NodesModel CreateMultipleNodesWithEnumParametersModel()
    {
        return new NodeModelBuilder.NodesModel(
        [
            MockNodes.OneParameterNode.GetDescriptor(),
            MockNodes.OneInputPortSimpleNode.GetDescriptor(),
            MockNodes.NodeWithEnumParameter1.GetDescriptor(),
            MockNodes.OneInputAndOneOutputPortSimpleNode.GetDescriptor(),
            MockNodes.NodeWithEnumParameter2.GetDescriptor(),
            MockNodes.OneEnumParameterNode.GetDescriptor(),
        ]);
    }

    /// <summary>
    /// Lists the same three descriptors, in the same order, as
    /// CreateMultipleNodesWithStringParameterLengthConstraints; only the method name differs.
    /// </summary>
    internal static NodeModelBuilder.NodesModel CreateMultipleNodesWithNumericParameterBoundsConstraints()
    {
        return new NodeModelBuilder.NodesModel(
        [
            MockNodes.ThreeParameterNode.GetDescriptor(),
            MockNodes.ThreeParameterNode2.GetDescriptor(),
            MockNodes.ThreeParameterNode3.GetDescriptor()
        ]);
    }

    internal static NodeModelBuilder.NodesModel CreateMultipleNodesWithStringParameterLengthConstraints()
    {
        return new NodeModelBuilder.NodesModel(
        [
            MockNodes.ThreeParameterNode.GetDescriptor(),
            MockNodes.ThreeParameterNode2.GetDescriptor(),
            MockNodes.ThreeParameterNode3.GetDescriptor()
        ]);
    }
}
