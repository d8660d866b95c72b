/*
 * Compiles small node sources together with the node source generator and checks the generator's
 * diagnostics and the behaviour of the factory it emits. Both tests go through RunGenerator, which
 * builds the compilation with framework and library references and returns the compilation updated
 * with the generated sources. The second test also emits that compilation to memory, loads it and
 * calls the generated factory through INodeFactory.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Analyzers.CodeGeneration;
using NodePipeline.Engine.NodeFields;
using Xunit;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests;

public class GeneratorOutputTests
{
    /// <summary>
    /// An int default on a NodeField&lt;string&gt; must produce error NP0001, while a string
    /// default must not.
    /// </summary>
    [Theory]
    [InlineData("[HasDefaultValue<int>(5)]", true)]
    [InlineData("[HasDefaultValue<string>(\".jpg\")]", false)]
    public void DefaultValueThatDoesNotFitFieldType_IsReportedAsNP0001(string defaultAttribute, bool expectError)
    {
        // Arrange
        var source = $$"""
            using NodePipeline.Abstractions.Attributes;
            using NodePipeline.Abstractions.Interfaces.Nodes;
            using NodePipeline.Engine.NodeFields;

            public class ExtensionNode : INode
            {
                [NodeField(FieldDirection.Parameter)]
                {{defaultAttribute}}
                public NodeField<string> Extension { get; set; } = null!;

                public void Execute() { }
            }
            """;

        // Act
        RunGenerator(source, out var diagnostics);

        // Assert
        Assert.Equal(expectError, diagnostics.Any(d => d.Id == "NP0001" && d.Severity == DiagnosticSeverity.Error));
    }

    /// <summary>
    /// Checks that the generated code compiles for nullable, enum and char parameters, then reads
    /// the defaults back from the loaded factory.
    /// </summary>
    [Fact]
    public void NullableEnumAndCharParameters_CompileAndDefaultToNullAndTheDeclaredValues()
    {
        // Arrange
        const string source = """
            using NodePipeline.Abstractions.Attributes;
            using NodePipeline.Abstractions.Attributes.Validation.NodeField;
            using NodePipeline.Abstractions.Interfaces.Nodes;
            using NodePipeline.Engine.NodeFields;

            namespace Shapes;

            public enum Shade { Light, Dark }

            [NodeName("Shapes")]
            public class ShapesNode : INode
            {
                [NodeField(FieldDirection.Parameter)]
                [HasValueBetween<int>(2, 8)]
                public NodeField<int?> Ranged { get; set; } = null!;

                [NodeField(FieldDirection.Parameter)]
                public NodeField<int?> Optional { get; set; } = null!;

                [NodeField(FieldDirection.Parameter)]
                [HasDefaultValue<Shade>(Shade.Dark)]
                public NodeField<Shade> Tone { get; set; } = null!;

                [NodeField(FieldDirection.Parameter)]
                [HasDefaultValue<char>('\'')]
                public NodeField<char> Quote { get; set; } = null!;

                public void Execute() { }
            }
            """;

        // Act
        var output = RunGenerator(source, out _);
        using var stream = new MemoryStream();
        // Emits the generator's output rather than the input compilation, so this also compiles
        // the generated sources.
        var emitted = output.Emit(stream);

        // Assert
        Assert.True(emitted.Success, string.Join(Environment.NewLine, emitted.Diagnostics.Where(d => d.Severity == DiagnosticSeverity.Error)));
        // The loaded assembly is used only through INodeFactory, which the test references, so its
        // generated type name must stay NodePipeline.Engine.Generated.GeneratedNodeFactory and it
        // must keep a public parameterless constructor.
        var assembly = Assembly.Load(stream.ToArray());
        var factory = (INodeFactory)Activator.CreateInstance(assembly.GetType("NodePipeline.Engine.Generated.GeneratedNodeFactory")!)!;
        // Optional has no default attribute and is an int?, so its default is null.
        Assert.Null(factory.GetParameterDefaultValue("Shapes", "Optional"));
        // The Shade enum exists only in the loaded assembly, so the test compares its name through
        // ToString().
        Assert.Equal("Dark", factory.GetParameterDefaultValue("Shapes", "Tone")?.ToString());
        // A single-quote char default only compiles if the generator escapes it inside the emitted
        // char literal.
        Assert.Equal('\'', factory.GetParameterDefaultValue("Shapes", "Quote"));
    }

    /// <summary>
    /// Compiles the source as a node project does, with its implicit usings and the framework's and
    /// the runtime's assemblies as references, and runs the generator on it.
    /// </summary>
    private static Compilation RunGenerator(string source, out ImmutableArray<Diagnostic> diagnostics)
    {
        // Kept as its own syntax tree because global using directives must come before every other
        // using directive and declaration in a file.
        const string implicitUsings = "global using System; global using System.Collections.Generic; global using System.Linq;";
        // TRUSTED_PLATFORM_ASSEMBLIES lists the runtime's assembly paths; the four library
        // assemblies are added to it, and Distinct drops any path that appears in both lists.
        var references = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")!).Split(Path.PathSeparator)
            .Concat(new[] { typeof(INode), typeof(NodeField<>), typeof(INodeFactory), typeof(NodeConfig) }.Select(t => t.Assembly.Location))
            .Distinct().Select(path => MetadataReference.CreateFromFile(path));
        var compilation = CSharpCompilation.Create("GeneratorOutputTest",
            [CSharpSyntaxTree.ParseText(source), CSharpSyntaxTree.ParseText(implicitUsings)], references,
            new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary, nullableContextOptions: NullableContextOptions.Enable));

        // The diagnostics returned here are the ones the generator reports, not the compiler
        // errors of the updated compilation, which the second test reads from Emit instead.
        CSharpGeneratorDriver.Create(new NodeProviderGenerator())
            .RunGeneratorsAndUpdateCompilation(compilation, out var output, out diagnostics);
        return output;
    }
}
