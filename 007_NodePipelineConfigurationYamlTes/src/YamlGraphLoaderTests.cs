/*
 * Tests the two-step path from YAML text to a runtime pipeline config. YamlEditorConfigLoader
 * first parses the text, then YamlGraphLoader.ConvertToRuntimeConfig converts the editor config it
 * produces. A separate test checks the exception that LoadGraphFromYaml throws on empty input.
 */
using System;
using NodePipeline;
using NodePipeline.Configuration.Yaml;
using NodePipeline.Registries;
using Xunit;

namespace NodePipeline.Configuration.Yaml.Tests;

public class YamlGraphLoaderTests
{
    [Fact]
    public void ConvertsEditorConfigToRuntimeConfig()
    {
        var yaml = """
            pipeline:
              name: RuntimePipeline
              version: "1.1.0"
              description: Loaded from YAML
            nodes:
              N1:
                type: TestNodes.ConstantNode
                parameters:
                  Constant:
                    value: 10
                position:
                  x: 100
                  y: 200
              TransformNode: {}
            connections:
              - from: N1.Result
                to: TransformNode.Input
            """;

        // Load editor config
        var editorLoader = new YamlEditorConfigLoader();
        var editorConfig = editorLoader.LoadString(yaml);
        
        Assert.Equal("RuntimePipeline", editorConfig.Name);
        // The YAML has two node keys, N1 and TransformNode, but the empty mapping under
        // TransformNode is expected not to produce a node, so only N1 counts.
        Assert.Single(editorConfig.Nodes);

        // Convert to runtime config
        var runtimeConfig = YamlGraphLoader.ConvertToRuntimeConfig(editorConfig);
        
        Assert.Equal("RuntimePipeline", runtimeConfig.Name);
        Assert.Equal("1.1.0", runtimeConfig.Version);
        Assert.Equal("Loaded from YAML", runtimeConfig.Description);
        
        Assert.Single(runtimeConfig.Nodes);
        var node = runtimeConfig.Nodes[0];
        Assert.Equal("N1", node.Id);
        Assert.Equal("TestNodes.ConstantNode", node.Type);
        // The numeric parameter 10 is expected as the string "10" after conversion.
        Assert.Equal("10", node.Parameters["Constant"]);
        // The node's x and y position ends up in Metadata under "Position" as a pair, with Item1
        // holding x = 100 and Item2 holding y = 200.
        Assert.Equal(100, node.Metadata["Position"].Item1);
        Assert.Equal(200, node.Metadata["Position"].Item2);
    }

    [Fact]
    public void ThrowsOnEmptyYaml()
    {
        // The exception type and its exact message are both part of the expected behaviour for an
        // empty string.
        var actual = Assert.Throws<InvalidOperationException>(
            () => YamlGraphLoader.LoadGraphFromYaml("", new NodeTypeRegistry()));

        Assert.Equal("YAML content is empty", actual.Message);
    }
}
