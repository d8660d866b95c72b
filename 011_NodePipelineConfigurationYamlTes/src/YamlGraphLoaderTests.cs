/*
 * Tests YamlGraphLoader, which maps an in-memory EditorConfig to a runtime config and also loads
 * runtime configs from YAML text. The conversion test builds the editor model directly, with no
 * parsing, and checks that every field keeps its value. The other test expects LoadRuntime to
 * reject empty text.
 */
using NodePipeline.Core;
using Xunit;
using System;
using System.Linq;

namespace NodePipeline.Configuration.Yaml.Tests
{
    public class YamlGraphLoaderTests
    {
        [Fact]
        public void ConvertsEditorConfigToRuntimeConfig()
        {
            var editorConfig = new EditorConfig
            {
                Pipeline = "TestPipeline",
                Version = "1.0.0",
                Nodes = new []
                {
                    new NodeDefinition
                    {
                        Id = "N1",
                        Kind = "Single",
                        Type = "FaceDetector",
                        Params = new() { ["threshold"] = "0.9" },
                        Inputs = new() { new NodeInput { Output = "source.image" } },
                        Outputs = new() { ["decision"] = "primary" }
                    }
                }
            };
            // Default options are used in both tests, so these checks describe the loader's
            // default behaviour.
            var loader = new YamlGraphLoader(new YamlGraphLoaderOptions());
            var result = loader.Convert(editorConfig);
            Assert.Equal("TestPipeline", result.Pipeline);
            Assert.Equal("1.0.0", result.Version);
            Assert.Single(result.Nodes);
            var node = result.Nodes.First();
            Assert.Equal("N1", node.Id);
            Assert.Equal("Single", node.Kind);
            Assert.Equal("FaceDetector", node.Type);
            // The editor-side Params dictionary is expected to appear as Parameters on the runtime
            // node, with the same keys.
            Assert.Equal("0.9", node.Parameters["threshold"]);
            Assert.Single(node.Inputs);
            Assert.Equal("source.image", node.Inputs.First().Output);
            Assert.Equal("primary", node.Outputs["decision"]);
        }

        [Fact]
        public void ThrowsOnEmptyYaml()
        {
            var yaml = "";
            var loader = new YamlGraphLoader(new YamlGraphLoaderOptions());
            // LoadRuntime must throw on empty text, whereas YamlEditorConfigLoader.Load returns an
            // empty config for it. ThrowsAny accepts any exception type.
            Assert.ThrowsAny<Exception>(() => loader.LoadRuntime(yaml));
        }
    }
}
