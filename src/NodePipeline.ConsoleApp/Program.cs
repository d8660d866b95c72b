using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Application;
using NodePipeline.Application.Nodes;
using NodePipeline.ConsoleApp;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Execution;
using NodePipeline.Engine.Generated;

// Usage: NodePipeline.ConsoleApp <pipeline.yaml> [image to read ...] [-- file to write ...]
NodeNamePrefixSettings.SetNodePrefix("NodePipeline.Application.Nodes");

// The images after the YAML feed FileImageSource2 nodes in order, the names after "--" SaveImage2 nodes.
var imageProvider = new FileImageProvider();
var fileNameProvider = new FileNameProvider();
int separator = Array.IndexOf(args, "--");
foreach (var path in args.Take(separator < 0 ? args.Length : separator).Skip(1)) imageProvider.AddNext(path);
foreach (var path in separator < 0 ? [] : args.Skip(separator + 1)) fileNameProvider.AddNext(path);

var localizer = new PipelineLocalizationProvider();
var services = new ServiceCollection()
    .AddSingleton<IPipelineLocalizationProvider>(localizer)
    .AddSingleton<FileImageSourceNodeValidator>()
    .AddSingleton<ExtensionValidator>()
    .AddSingleton<IFileImageProvider>(imageProvider)
    .AddSingleton<IFileNameProvider>(fileNameProvider)
    .AddTransient<FileImageSource2Node>()
    .AddTransient<SaveImage2Node>()
    .BuildServiceProvider();

var nodeFactory = new DiNodeFactory(services, new GeneratedNodeFactory(), localizer);
var nodeValidator = new DiNodeValidator(services, new GeneratedNodeValidator(), localizer);
var registry = new PipelineRegistry(CultureInfo.CurrentCulture);

// A validation error prints the report and exits with -1 inside RegisterPipeline.
string pipelineId = new PipelineRegistrator(registry, nodeFactory, nodeValidator, localizer).RegisterPipeline(args[0])!;
registry.Build(nodeFactory, pipelineId).Execute();
