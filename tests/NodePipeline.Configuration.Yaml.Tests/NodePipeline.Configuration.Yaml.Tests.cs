/*
 * Tests for two YAML loaders: each test encodes YAML text as UTF-8 into a MemoryStream and passes
 * it to Load. YamlEditorConfigLoaderTests checks the editor model: pipeline name and description,
 * the node list, and each node's parameters, inputs and outputs, looked up by their YAML map keys.
 * It also checks that empty input throws YamlFileIsEmptyException and that keys with no value load
 * as empty collections. YamlGraphLoaderTests checks the runtime form from YamlGraphLoader. Each
 * test creates its own loader and stream, so no state is shared between tests.
 */
using System;
using System.IO;
using System.Text;
using NodePipeline.Configuration.Abstractions.Models.Edit;
using NodePipeline.Configuration.Yaml.Exceptions;
using NodePipeline.Configuration.Yaml.Loader;
using Xunit;

namespace NodePipeline.Configuration.Yaml.Tests;

/// <summary>
/// Most tests parse the shared ValidYaml through LoadFromYaml and each asserts a different slice of
/// the result.
/// </summary>
public class YamlEditorConfigLoaderTests
{
    // ─── Тестовые данные ──────────────────────────────────────────────────────

    private const string ValidYaml = """
                                     name: test-pipeline
                                     description: test-description

                                     nodes:
                                       - id: node1
                                         type: FileImageSource
                                         title: Загрузчик
                                         description: Загрузка изображения
                                         parameters:
                                           FileName:
                                             value: "input.jpg"
                                             label: "Имя файла"
                                             description: "Файл для загрузки"
                                         inputs:
                                           Trigger:
                                             source: upstream.Done
                                             label: "Триггер"
                                             description: "Когда запускать"
                                         outputs:
                                           Output:
                                             label: "Выход"
                                             description: "Изображение"
                                     """;

    // ─── Корневой узел ────────────────────────────────────────────────────────

    [Fact]
    public void LoadsPipelineMetadata()
    {
        var config = LoadFromYaml(ValidYaml);

        // Name and description are top-level scalar keys and sit beside the nodes list, not inside
        // it.
        Assert.Equal("test-pipeline", config.Name);
        Assert.Equal("test-description", config.Description);
    }

    // ─── Узлы ─────────────────────────────────────────────────────────────────

    [Fact]
    public void LoadsSingleNode()
    {
        var config = LoadFromYaml(ValidYaml);

        // ValidYaml has exactly one item under nodes, so anything other than one node fails here.
        Assert.Single(config.Nodes);
        var node = config.Nodes[0];
        Assert.Equal("node1", node.Id);
        Assert.Equal("FileImageSource", node.Type);
        Assert.Equal("Загрузчик", node.Title);
        Assert.Equal("Загрузка изображения", node.Description);
    }

    // ─── Параметры ────────────────────────────────────────────────────────────

    [Fact]
    public void LoadsNodeParameters()
    {
        var config = LoadFromYaml(ValidYaml);
        // Parameters is indexed by the YAML map key, and the lookup throws if the key is absent.
        var param = config.Nodes[0].Parameters["FileName"];

        // The YAML never writes a name field, so this expects Name to be filled from the map key
        // "FileName".
        Assert.Equal("FileName", param.Name);
        Assert.Equal("Имя файла", param.Label);
        Assert.Equal("Файл для загрузки", param.Description);
        // The YAML value is quoted, and YAML drops the quotes when it parses the scalar, so the
        // stored value is input.jpg.
        Assert.Equal("input.jpg", param.Value);
    }

    // ─── Входы ────────────────────────────────────────────────────────────────

    [Fact]
    public void LoadsNodeInputs()
    {
        var config = LoadFromYaml(ValidYaml);
        var input = config.Nodes[0].Inputs["Trigger"];

        Assert.Equal("Trigger", input.Name);
        Assert.Equal("Триггер", input.Label);
        // The source reference "upstream.Done" is expected back as the exact string, dot included.
        Assert.Equal("upstream.Done", input.Source);
        Assert.Equal("Когда запускать", input.Description);
    }

    // ─── Выходы ───────────────────────────────────────────────────────────────

    [Fact]
    public void LoadsNodeOutputs()
    {
        const string key = "Output";
        const string label = "Выход";
        const string description = "Изображение";

        var config = LoadFromYaml(ValidYaml);
        var output = config.Nodes[0].Outputs[key];

        Assert.Equal(key, output.Name);
        Assert.Equal(label, output.Label);
        Assert.Equal(description, output.Description);
    }

    // ─── Ошибки ───────────────────────────────────────────────────────────────

    [Fact]
    public void HandlesEmptyYamlGracefully()
    {
        var loader = new YamlEditorConfigLoader();
        // Comparing with GetType below demands the exact type, so a subclass of
        // YamlFileIsEmptyException would fail.
        Type expectedException = typeof(YamlFileIsEmptyException);

        Exception? exception = null;
        try
        {
            // A zero-byte stream, so Load sees no YAML document at all.
            using var stream = new MemoryStream(Encoding.UTF8.GetBytes(""));
            loader.Load(stream);
        }
        catch (Exception e)
        {
            exception = e;
        }

        // If Load returned normally, exception stays null and this assertion fails first.
        Assert.NotNull(exception);
        Assert.Equal(expectedException, exception.GetType());
    }

    [Fact]
    public void LoadsKeysWithoutValuesAsEmptySections()
    {
        // "nodes:" with nothing after it is a YAML null, and the test expects an empty list rather
        // than null.
        var noNodes = LoadFromYaml("name: empty\nnodes:\n");
        // Same idea one level down: parameters, inputs and outputs are keys with no value.
        var emptySections = LoadFromYaml("name: sections\nnodes:\n  - id: node1\n    type: T\n    parameters:\n    inputs:\n    outputs:\n");

        Assert.Empty(noNodes.Nodes);
        // Assert.Single returns the only element, so node can be used directly.
        var node = Assert.Single(emptySections.Nodes);
        Assert.Empty(node.Parameters);
        Assert.Empty(node.Inputs);
        Assert.Empty(node.Outputs);
    }

    // ─── Хелпер ───────────────────────────────────────────────────────────────

    private static EditorPipelineConfig LoadFromYaml(string yaml)
    {
        // The stream is disposed when this helper returns, so Load must finish reading before
        // then.
        using var stream = new MemoryStream(Encoding.UTF8.GetBytes(yaml));
        var loader = new YamlEditorConfigLoader();
        return loader.Load(stream);
    }
}

public class YamlGraphLoaderTests
{
    [Fact]
    public void ConvertsEditorConfigToRuntimeConfig()
    {
        // This YAML omits title, description and inputs, so the conversion must cope with missing
        // optional sections.
        const string validYaml = """
                                 name: runtime-test
                                 nodes:
                                   - id: node1
                                     type: FileImageSource
                                     parameters:
                                       FileName:
                                         value: "input.jpg"
                                     outputs:
                                       Output:
                                         label: "Выход"
                                 """;

        using var stream = new MemoryStream(Encoding.UTF8.GetBytes(validYaml));
        // The constructor receives null here, the same as in ThrowsOnEmptyYaml.
        var loader = new YamlGraphLoader(null);

        var config = loader.Load(stream);

        Assert.Equal("runtime-test", config.Name);
        Assert.Single(config.Nodes);

        var node = config.Nodes[0];
        Assert.Equal("node1", node.Id);
        Assert.Equal("FileImageSource", node.Type);
        Assert.Single(node.Parameters);
        // In the runtime form, a parameter maps straight to its value string, not to an object
        // with a label.
        Assert.Equal("input.jpg", node.Parameters["FileName"]);
        Assert.Single(node.Outputs);
        // Only the output key is checked; the label "Выход" is not asserted in the runtime form.
        Assert.Contains("Output", node.Outputs);
    }

    /// <summary>
    /// The graph loader reads through the editor loader, so an empty stream raises the same
    /// YamlFileIsEmptyException.
    /// </summary>
    [Fact]
    public void ThrowsOnEmptyYaml()
    {
        var loader = new YamlGraphLoader(null);

        // Assert.Throws passes only on this exact exception type and returns it for further
        // checks.
        var ex = Assert.Throws<YamlFileIsEmptyException>(() =>
        {
            using var stream = new MemoryStream(Encoding.UTF8.GetBytes(""));
            loader.Load(stream);
        });

        // A memory stream has no file name to report.
        Assert.Null(ex.FileName);
    }
}
