using System.Diagnostics;
using NodePipeline.Application;
using Xunit;

namespace NodePipeline.Tests;

/// <summary>
/// Runs the console program as its user does, from the folder that holds it and its example, since
/// it ends with exit code -1 on a validation error.
/// </summary>
public class ConsoleProgramTests
{
    private static (int ExitCode, string Output) Run(string workingDirectory, params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = workingDirectory, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "NodePipeline.ConsoleApp.dll"));
        foreach (var arg in args) start.ArgumentList.Add(arg);
        start.Environment["LANG"] = "en_US.UTF-8";
        start.Environment.Remove("LC_ALL");
        using var process = Process.Start(start)!;
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
    }

    [Fact]
    public void Example_WritesTheBlurredAndMaskedImage()
    {
        var resultPath = Path.Combine(AppContext.BaseDirectory, "Example", "result.png");
        File.Delete(resultPath);

        var (exitCode, output) = Run(AppContext.BaseDirectory, "Example/pipeline.yaml");

        Assert.Equal(0, exitCode);
        Assert.Contains("Pipeline 'example' registered with 2 warning(s).", output);
        var input = ImageLoader.Load(Path.Combine(AppContext.BaseDirectory, "Example", "input.png"));
        var result = ImageLoader.Load(resultPath);
        Assert.Equal((32, 32), (result.Width, result.Height));
        // Pixel 7 of row 0 lies beside an edge of the checkerboard, so the blur changes its red;
        // the mask's right half takes 60 from every channel, alpha included.
        Assert.NotEqual(input.Pixels[7 * 4], result.Pixels[7 * 4]);
        Assert.Equal(255, result.Pixels[3 * 4 + 3]);
        Assert.Equal(195, result.Pixels[20 * 4 + 3]);
    }

    [Fact]
    public void InputFileThatDoesNotExist_PrintsTheReportAndExitsWithMinusOne()
    {
        var yaml = Path.Combine(Directory.CreateTempSubdirectory().FullName, "missing.yaml");
        File.WriteAllText(yaml, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Example", "pipeline.yaml")).Replace("value: input", "value: missing"));

        var (exitCode, output) = Run(AppContext.BaseDirectory, yaml);
        // The example's relative directory is resolved against the working directory, as the
        // nodes resolve it, so it is not found from a folder without the example.
        var elsewhere = Path.GetDirectoryName(yaml)!;
        var (exitCodeElsewhere, outputElsewhere) = Run(elsewhere, Path.Combine(AppContext.BaseDirectory, "Example", "pipeline.yaml"));

        Assert.Equal(255, exitCode);
        Assert.Contains("Pipeline 'example' is not valid: 1 error(s), 2 warning(s).", output);
        Assert.Contains($"[image] File not found: {Path.Combine(AppContext.BaseDirectory, "Example", "missing.png")}.", output);
        Assert.Equal(255, exitCodeElsewhere);
        Assert.Contains($"[image] File not found: {Path.Combine(elsewhere, "Example", "input.png")}.", outputElsewhere);
    }
}
