/*
 * Checks that YamlEditorConfigLoader.LoadString turns a YAML string into an editor config exposing
 * pipeline metadata and a Nodes collection. Each test builds a raw string literal, parses it with
 * a new loader and asserts on the result. Together the tests cover the name, version and
 * description fields, node id, type and label, the keys of parameters, inputs and outputs, and an
 * empty document.
 */
using System.Linq;
using NodePipeline.Configuration.Yaml;
using Xunit;

namespace NodePipeline.Configuration.Yaml.Tests;

public class YamlEditorConfigLoaderTests
{
    [Fact]
    public void LoadsPipelineMetadata()
    {
        // The node map is left empty so that only the pipeline metadata is under test, and the
        // quoted version must come back as the exact text "1.2.3".
        var yaml = """
                   pipeline:
                     name: TestPipeline
                     version: "1.2.3"
                     description: Test Description
                   nodes: {}
                   """;

        var loader = new YamlEditorConfigLoader();
        var config = loader.LoadString(yaml);

        Assert.Equal("TestPipeline", config.Name);
        Assert.Equal("1.2.3", config.Version);
        Assert.Equal("Test Description", config.Description);
    }

    [Fact]
    public void LoadsSingleNode()
    {
        var yaml = """
                   pipeline:
                     name: Pipeline
                   nodes:
                     MyNode:
                       type: TestNodes.SimpleNode
                       label: My Node
                       parameters: {}
                       inputs: {}
                       outputs: {}
                   """;

        var loader = new YamlEditorConfigLoader();
        var config = loader.LoadString(yaml);

        // Assert.Single also fails if the loader creates extra node entries, and the node's YAML
        // key MyNode is expected to become its Id rather than a field inside the node.
        Assert.Single(config.Nodes);
        var node = config.Nodes.First();
        Assert.Equal("MyNode", node.Id);
        Assert.Equal("TestNodes.SimpleNode", node.Type);
        Assert.Equal("My Node", node.Label);
    }

    [Fact]
    public void LoadsNodeParameters()
    {
        var yaml = """
                   pipeline:
                     name: Pipeline
                   nodes:
                     Node1:
                       type: TestNode
                       parameters:
                         Constant:
                           value: 7
                         Multiplier:
                           value: 2
                       inputs: {}
                       outputs: {}
                   """;

        var loader = new YamlEditorConfigLoader();
        var config = loader.LoadString(yaml);

        // Only the presence of each parameter key is checked; the values 7 and 2 are never
        // asserted.
        Assert.True(config.Nodes.First().Parameters.ContainsKey("Constant"));
        Assert.True(config.Nodes.First().Parameters.ContainsKey("Multiplier"));
    }

    [Fact]
    public void LoadsNodeInputs()
    {
        var yaml = """
                   pipeline:
                     name: Pipeline
                   nodes:
                     Node1:
                       type: TestNode
                       inputs:
                         Port1:
                           nodeRef: "SourceNode.Port"
                         Port2:
                           nodeRef: "OtherNode.Out"
                       outputs: {}
                   """;

        var loader = new YamlEditorConfigLoader();
        var config = loader.LoadString(yaml);

        // Only the port names are checked as keys; the nodeRef strings such as SourceNode.Port are
        // not asserted.
        Assert.True(config.Nodes.First().Inputs.ContainsKey("Port1"));
        Assert.True(config.Nodes.First().Inputs.ContainsKey("Port2"));
    }

    [Fact]
    public void LoadsNodeOutputs()
    {
        // Result and Status have no value under them, yet both must still show up as output keys.
        var yaml = """
                   pipeline:
                     name: Pipeline
                   nodes:
                     Node1:
                       type: TestNode
                       inputs: {}
                       outputs:
                         Result:
                         Status:
                   """;

        var loader = new YamlEditorConfigLoader();
        var config = loader.LoadString(yaml);

        Assert.True(config.Nodes.First().Outputs.ContainsKey("Result"));
        Assert.True(config.Nodes.First().Outputs.ContainsKey("Status"));
    }

    [Fact]
    public void HandlesEmptyYamlGracefully()
    {
        // An empty string must give a config with an empty Nodes collection rather than an
        // exception, unlike LoadGraphFromYaml in the graph loader tests.
        var yaml = "";
        var loader = new YamlEditorConfigLoader();
        
        var config = loader.LoadString(yaml);
        
        Assert.Empty(config.Nodes);
    }
}
