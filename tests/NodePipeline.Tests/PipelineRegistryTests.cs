/*
 * Runs whole pipelines end to end: each test builds NodeConfig graphs, registers them in a
 * PipelineRegistry through a factory and validator backed by a service collection, then builds and
 * executes them or inspects the thrown exceptions and registration results. Images are written to
 * and read back from a temporary directory that each test instance creates and Dispose deletes, as
 * xUnit makes a new instance per test. The DI-backed factory and validator wrap the generated
 * ones, which alone cannot make the provider nodes registered here as transients.
 */
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Exceptions;
using NodePipeline.Abstractions.Exceptions.NodeFactory;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Application;
using NodePipeline.Application.ImageProcessing;
using NodePipeline.Application.Nodes;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Exceptions.PipelineRegistry.Construction;
using NodePipeline.Engine.Exceptions.PipelineRegistry.Registration;
using NodePipeline.Engine.Execution;
using NodePipeline.Engine.Generated;
using Xunit;

namespace NodePipeline.Tests;

public class PipelineRegistryTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
    private readonly FileImageProvider _images = new();
    private readonly FileNameProvider _names = new();
    private readonly INodeFactory _factory;
    private readonly IPipelineNodeValidator _validator;
    private readonly PipelineRegistry _registry = new(CultureInfo.GetCultureInfo("en-US"));

    // Joined as the console program joins them: the validators that take a localizer and the
    // provider nodes come from the service provider.
    public PipelineRegistryTests()
    {
        NodeNamePrefixSettings.SetNodePrefix("NodePipeline.Application.Nodes");
        var services = new ServiceCollection()
            .AddSingleton<IPipelineLocalizationProvider, PipelineLocalizationProvider>()
            .AddSingleton<FileImageSourceNodeValidator>()
            .AddSingleton<ExtensionValidator>()
            .AddSingleton<IFileImageProvider>(_images)
            .AddSingleton<IFileNameProvider>(_names)
            .AddTransient<FileImageSource2Node>()
            .AddTransient<SaveImage2Node>()
            .BuildServiceProvider();
        // Provider nodes such as FileImageSource2Node come from the services; GaussianBlur and the
        // other nodes not in the collection still get made through this factory, which is also
        // given the generated one.
        _factory = new DiNodeFactory(services, new GeneratedNodeFactory());
        _validator = new DiNodeValidator(services, new GeneratedNodeValidator());
    }

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// Inputs map each input name of this node to the node id and output name that feed it, and
    /// ToDictionary throws if one input name is given twice; omitted parameters become an empty
    /// map.
    /// </summary>
    private static NodeConfig Node(string id, string type, Dictionary<string, string?>? parameters = null, params (string Input, string NodeId, string Output)[] inputs)
        => new()
        {
            Id = id, Type = type, Parameters = parameters ?? [],
            Inputs = inputs.ToDictionary(i => i.Input, i => new InputSource { NodeId = i.NodeId, OutputName = i.Output })
        };

    private NodeConfig Source(string id, string fileName) => Node(id, "FileImageSource", new() { ["Directory"] = _dir, ["FileName"] = fileName, ["Extension"] = "png" });

    private static PipelineConfig Pipeline(string name, params NodeConfig[] nodes) => new() { Name = name, Nodes = [.. nodes] };

    /// <summary>
    /// Writes a one-row RGBA image of the given pixels as PNG in the temp directory and returns its
    /// path; pixel i fills bytes i*4 to i*4+3, so the second pixel lands in bytes 4 to 7.
    /// </summary>
    private string WriteImage(string name, params (byte R, byte G, byte B, byte A)[] pixels)
    {
        var image = new ImageBuffer(pixels.Length, 1);
        for (int i = 0; i < pixels.Length; i++)
            (image.Pixels[i * 4], image.Pixels[i * 4 + 1], image.Pixels[i * 4 + 2], image.Pixels[i * 4 + 3]) = pixels[i];
        var path = Path.Combine(_dir, name + ".png");
        ImageSaver.Save(in image, path);
        return path;
    }

    [Fact]
    public void BlurMaskAndSave_WritesTheBlurredAndMaskedImage()
    {
        // The left half is black and the right half red 200, while the mask is red 10 everywhere,
        // so the output shows how the blur spreads red across the edge.
        WriteImage("input", (0, 0, 0, 255), (0, 0, 0, 255), (200, 0, 0, 255), (200, 0, 0, 255));
        WriteImage("mask", (10, 0, 0, 255), (10, 0, 0, 255), (10, 0, 0, 255), (10, 0, 0, 255));
        var pipeline = Pipeline("blur-mask",
            Source("image", "input"),
            Source("mask", "mask"),
            Node("blur", "GaussianBlur", new() { ["Radius"] = "1" }, ("Input", "image", "Output")),
            Node("apply", "MaskApply", new() { ["Mode"] = "Overlay" }, ("InputImage", "blur", "Output"), ("Mask", "mask", "Output"), ("HasMask", "mask", "ImageLoaded")),
            Node("save", "FileImageDestination", new() { ["Directory"] = _dir, ["FileName"] = "out", ["Extension"] = "png" }, ("input", "apply", "OutputImage")));

        var result = _registry.Register(_factory, _validator, "blur-mask", pipeline);
        _registry.Build(_factory, "blur-mask").Execute();

        // The nullable image outputs feed non-nullable inputs: a warning each, no error.
        Assert.True(result.IsRegistered);
        Assert.Equal((0, 2), (result.ErrorsCount, result.WarningsCount));
        // The expected values are worked out with the same radius 1 kernel, taken as three taps,
        // with indexes clamped at both ends.
        var kernel = GaussianKernel.Create(1);
        byte[] red = [0, 0, 200, 200];
        var output = ImageLoader.Load(Path.Combine(_dir, "out.png"));
        for (int x = 0; x < 4; x++)
        {
            float blurred = red[Math.Max(x - 1, 0)] * kernel[0] + red[x] * kernel[1] + red[Math.Min(x + 1, 3)] * kernel[2];
            // Blurred red is truncated to a byte before the mask's 10 is added. For x = 0 both
            // taps see black, so the pixel is (10, 0, 0, 255); for x = 1 only the right tap sees
            // red, giving 200 * kernel[2] truncated, plus 10.
            Assert.Equal([(byte)((byte)blurred + 10), 0, 0, 255], output.Pixels[(x * 4)..(x * 4 + 4)]);
        }
    }

    [Fact]
    public void ProviderNodes_AreMadeThroughTheDiFactory()
    {
        var input = WriteImage("input", (1, 2, 3, 255), (4, 5, 6, 255));
        // AddNext gives each provider the path its node uses on this run; the copy folder is never
        // made by the test, so saving has to create it.
        _images.AddNext(input);
        _names.AddNext(Path.Combine(_dir, "copy", "out.png"));
        var pipeline = Pipeline("di", Node("src", "FileImageSource2"), Node("dst", "SaveImage2", null, ("Input", "src", "Output")));

        // Register throws here before storing "di", which is why the next call can reuse the name
        // without PipelineAlreadyRegisteredException.
        Assert.Throws<NodeCanNotBeInitializedWithoutFactoryException>(() => _registry.Register(new GeneratedNodeFactory(), _validator, "di", pipeline));
        _registry.Register(_factory, _validator, "di", pipeline);
        _registry.Build(_factory, "di").Execute();

        Assert.Equal(ImageLoader.Load(input).Pixels, ImageLoader.Load(Path.Combine(_dir, "copy", "out.png")).Pixels);
    }

    [Fact]
    public void NodeAndPortErrors_AreReportedInTheRegistrationResult()
    {
        // A parameter left out gets its type's default, here an empty name that is too short.
        var missingParameter = Pipeline("p", Node("image", "FileImageSource", new() { ["Directory"] = _dir, ["Extension"] = "png" }));
        var outOfRange = Pipeline("p", Node("blur", "GaussianBlur", new() { ["Radius"] = "301" }));
        var typeMismatch = Pipeline("p", Source("image", "input"), Node("blur", "GaussianBlur", null, ("Input", "image", "ImageLoaded")));
        var missingFile = Pipeline("p", Source("image", "missing"));
        var emptyExtension = Pipeline("p", Node("save", "FileImageDestination", new() { ["Directory"] = _dir, ["FileName"] = "out", ["Extension"] = "" }));
        // The file is written only so that the source in typeMismatch loads, leaving the port type
        // as that pipeline's only error.
        WriteImage("input", (0, 0, 0, 255));

        // Each failed Register throws PipelineValidationException carrying the full result, and
        // none stores "p", so every case can reuse that name.
        PipelineRegistrationResult Failure(PipelineConfig config) => Assert.Throws<PipelineValidationException>(() => _registry.Register(_factory, _validator, "p", config)).RegistrationResult;

        Assert.Single(Failure(missingParameter).ErrorParameters["image"]["FileName"]);
        Assert.Single(Failure(outOfRange).ErrorParameters["blur"]["Radius"]);
        // The custom [HasValidator] comes from the service provider through DiNodeValidator.
        Assert.Single(Failure(emptyExtension).ErrorParameters["save"]["Extension"]);
        // The error for wiring ImageLoaded into Input names the ImageBuffer type and is keyed by
        // IN_, the node id and the input name.
        Assert.Contains("has type NodePipeline.Application.ImageBuffer", Failure(typeMismatch).ErrorPorts["blur"]["IN_blur.Input"].Single().ErrorMessage);
        var fileResult = Failure(missingFile);
        // A missing file is one node-level error whose message holds the full file path.
        Assert.Equal(1, fileResult.ErrorsCount);
        Assert.Contains(Path.Combine(_dir, "missing.png"), fileResult.NodeErrors["image"].ErrorMessage);
        // TryRegister reports the same failure by returning false with the per-node results
        // instead of throwing.
        Assert.False(_registry.TryRegister(_factory, _validator, "p", missingFile, out var results));
        Assert.Equal(ValidationResult.HasErrors, results["image"].Result);
        Assert.False(_registry.Contains("p"));
    }

    [Fact]
    public void StructuralErrors_AreThrown()
    {
        var blur = Node("blur", "GaussianBlur");
        var cycle = Pipeline("p", Node("a", "GaussianBlur", null, ("Input", "b", "Output")), Node("b", "GaussianBlur", null, ("Input", "a", "Output")));

        Assert.Throws<NodeTypeNotFoundException>(() => _registry.Register(_factory, _validator, "p", Pipeline("p", Node("x", "Unknown"))));
        Assert.Throws<DuplicateNodeIdsException>(() => _registry.Register(_factory, _validator, "p", Pipeline("p", blur, blur)));
        Assert.Throws<CycleFoundException>(() => _registry.Register(_factory, _validator, "p", cycle));
        // A whitespace-only id is rejected like a null one.
        Assert.Throws<NullPipelineIdException>(() => _registry.Register(_factory, _validator, " ", Pipeline(" ", blur)));
        // None of the registrations above stored "p", so building it fails.
        Assert.Throws<PipelineNotFoundException>(() => _registry.Build(_factory, "p"));
    }

    [Fact]
    public void RegisteredPipelines_CanBeListedAndRemoved()
    {
        // A blur node with no input wired and no parameters still registers, as TryRegister below
        // returns true.
        var pipeline = Pipeline("p", Node("blur", "GaussianBlur"));

        Assert.True(_registry.TryRegister(_factory, _validator, "p", pipeline, out _));
        Assert.Throws<PipelineAlreadyRegisteredException>(() => _registry.Register(_factory, _validator, "p", pipeline));
        Assert.True(_registry.Contains("p"));
        Assert.Equal(["p"], _registry.ListNames());
        Assert.True(_registry.Remove("p"));
        Assert.False(_registry.Contains("p"));
    }
}
