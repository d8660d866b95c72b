/*
 * Checks that YamlEditorConfigLoader.Load turns a YAML string into an editor config, one mapping
 * at a time. Each test builds a fresh loader and feeds it inline YAML written with \n breaks and
 * two-space indentation. It then asserts on one part of the result: pipeline name and version, the
 * node list, or a node's params, inputs and outputs.
 */
using NodePipeline.Configuration.Yaml;
using Xunit;

namespace NodePipeline.Configuration.Yaml.Tests
{
    public class YamlEditorConfigLoaderTests
    {
        [Fact]
        public void LoadsPipelineMetadata()
        {
            var yaml = "pipeline: TestPipeline\nversion: 1.0.0";
            var loader = new YamlEditorConfigLoader();
            var result = loader.Load(yaml);
            Assert.Equal("TestPipeline", result.Pipeline);
            Assert.Equal("1.0.0", result.Version);
        }

        [Fact]
        public void LoadsSingleNode()
        {
            // The single "- id" entry under nodes must produce a one-element Nodes list.
            var yaml = "pipeline: TestPipeline\nnodes:\n  - id: N1\n    kind: Single\n    type: FaceDetector";
            var loader = new YamlEditorConfigLoader();
            var result = loader.Load(yaml);
            Assert.Single(result.Nodes);
            Assert.Equal("N1", result.Nodes[0].Id);
            Assert.Equal("Single", result.Nodes[0].Kind);
        }

        [Fact]
        public void LoadsNodeParameters()
        {
            var yaml = "pipeline: TestPipeline\nnodes:\n  - id: N1\n    kind: Single\n    type: FaceDetector\n    params:\n      threshold: 0.9";
            var loader = new YamlEditorConfigLoader();
            var result = loader.Load(yaml);
            // The numeric scalar 0.9 is expected to compare equal to the text "0.9"; the ! asserts
            // Params was filled.
            Assert.Equal("0.9", result.Nodes[0].Params!["threshold"]);
        }

        [Fact]
        public void LoadsNodeInputs()
        {
            var yaml = "pipeline: TestPipeline\nnodes:\n  - id: N1\n    kind: Single\n    type: FaceDetector\n    inputs:\n      - output: source.image";
            var loader = new YamlEditorConfigLoader();
            var result = loader.Load(yaml);
            // Only the count is checked here, not the input's Output value.
            Assert.Single(result.Nodes[0].Inputs!);
        }

        [Fact]
        public void LoadsNodeOutputs()
        {
            var yaml = "pipeline: TestPipeline\nnodes:\n  - id: N1\n    kind: Single\n    type: FaceDetector\n    outputs:\n      decision: primary";
            var loader = new YamlEditorConfigLoader();
            var result = loader.Load(yaml);
            Assert.Equal("primary", result.Nodes[0].Outputs!["decision"]);
        }

        [Fact]
        public void HandlesEmptyYamlGracefully()
        {
            var yaml = "";
            var loader = new YamlEditorConfigLoader();
            // Empty text must load without throwing, leaving Pipeline null but Nodes an empty
            // collection rather than null.
            var result = loader.Load(yaml);
            Assert.Null(result.Pipeline);
            Assert.Empty(result.Nodes);
        }
    }
}
