/*
 * Incremental source generator that turns the node type symbols gathered by NodeGeneratorHelper
 * into generated code. For each collection of symbols it builds one model, reports that model's
 * diagnostics, and then writes a factory and a validator source file from the same model.
 */
using Microsoft.CodeAnalysis.Text;
using NodePipeline.Abstractions;
using NodePipeline.Engine.CodeGeneration.Abstractions;
using System.Collections.Immutable;
using System.Linq;
using static NodePipeline.Engine.CodeGeneration.Abstractions.NodeModelBuilder;
using Microsoft.CodeAnalysis;
namespace NodePipeline.Engine.CodeGeneration.CodeGeneration { 
[Generator]
public class NodePipelineCoreClassesGenerator : IIncrementalGenerator
{
    public void Initialize(IncrementalGeneratorInitializationContext context)
    {
        var classDeclarations = NodeGeneratorHelper
            .GetNodeSymbols(context);

        context.RegisterSourceOutput(
            classDeclarations,
            (spc, symbols) =>
            {
                // Null entries are filtered out before the cast, so Build receives only non-null
                // symbols.
                var (model, diagnostics) =
                   Build(ImmutableArray.ToImmutableArray(symbols.Where(s => s != null).Cast<INamedTypeSymbol>()));
                diagnostics.ForEach(spc.ReportDiagnostic);

                // Only Error ranks above Warning, so warnings still let generation proceed.
                if (diagnostics.Any(q => q.Severity > DiagnosticSeverity.Warning))
                    return;


                var factory = NodeFactoryGenerator.Generate(model);
                spc.AddSource("GeneratedNodeFactory.g.cs", factory);

                var validator = NodeValidatorGenerator.Generate(model);
                spc.AddSource("GeneratedNodeValidator.g.cs", validator);
            });
    }
}
}
