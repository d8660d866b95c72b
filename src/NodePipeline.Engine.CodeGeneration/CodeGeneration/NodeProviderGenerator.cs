/*
 * Turns the pipeline node types found in a compilation into generated C# source files. The
 * generator collects node symbols, removes nulls and duplicates, builds one model from them,
 * reports any diagnostics, and stops on errors. Otherwise it emits a factory and a validator, plus
 * dependency-injection variants when that library is referenced. NodeValidatorGenerator writes the
 * validator as plain text, one member at a time. Its generated ValidateNode builds a connection
 * map, picks a per-node method by runtime type, runs parameter checks and then port checks, and
 * raises one severity that only moves up from Valid to HasWarnings to HasErrors. Validator types
 * that cannot be created with new are looked up in settable dictionaries, so those must be filled
 * before validation.
 */
using System.Globalization;
using System.Text;
using Microsoft.CodeAnalysis;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.CodeGeneration.Abstractions;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using static NodePipeline.Engine.CodeGeneration.Abstractions.NodeModelBuilder;

namespace NodePipeline.Engine.Analyzers.CodeGeneration;

/// <summary>
/// Roslyn incremental source generator that discovers pipeline nodes and generates
/// <c>GeneratedNodeFactory</c> and <c>GeneratedNodeValidator</c>, plus <c>DiNodeFactory</c> and
/// <c>DiNodeValidator</c> when the compilation references Microsoft.Extensions.DependencyInjection.
/// </summary>
[Generator]
public class NodeProviderGenerator : IIncrementalGenerator
{
    /// <inheritdoc />
    public void Initialize(IncrementalGeneratorInitializationContext context)
    {
        // Node type symbols found by the extension; they are paired below with the
        // dependency-injection flag.
        var provider = context.GetNodeSymbols();
        // The DI wrappers call GetRequiredService, which this type declares.
        var usesDi = context.CompilationProvider.Select(static (c, _) =>
            c.GetTypeByMetadataName("Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions") != null);

        // Combine gives one tuple input, so the output step reruns when either the node symbols or
        // the DI flag change.
        context.RegisterSourceOutput(provider.Combine(usesDi), (spc, input) =>
        {
            var (symbols, withDi) = input;
            // Node symbols can come back null, so they are filtered out first, and a partial class
            // comes once per declaration, so it is kept once. Both generated files are built from
            // the same model, so the factory and the validator always cover the same node set.
            var diagnostics = new List<Diagnostic>();
            // The diagnostics list is passed to Build, so problems found while building the model
            // are gathered there and reported next.
            var model = Build([..symbols.Where(s => s != null).Distinct<INamedTypeSymbol>(SymbolEqualityComparer.Default)!], diagnostics);
            // Diagnostics are reported before the error check below, so they reach the user even
            // when generation then stops.
            diagnostics.ForEach(spc.ReportDiagnostic);
            // An error in a node declaration stops generation; warnings do not.
            if (diagnostics.Any(q => q.Severity > DiagnosticSeverity.Warning))
                return;

            // The hint names are fixed, so each run adds exactly one factory file and one
            // validator file.
            var factorySource = NodeFactoryGenerator.Generate(model);
            spc.AddSource($"GeneratedNodeFactory.g.cs", factorySource);

            var validatorSource = NodeValidatorGenerator.Generate(model);
            spc.AddSource($"GeneratedNodeValidator.g.cs", validatorSource);

            // Without the DI library in the compilation, only the two base files are produced.
            if (!withDi) return;
            // The DI variants come from another namespace's generators but take the same model, so
            // they cover the same node set.
            spc.AddSource("DiNodeFactory.g.cs", DependencyInjection.CodeGeneration.NodeFactoryGenerator.Generate(model));
            spc.AddSource("DiNodeValidator.g.cs", DependencyInjection.CodeGeneration.NodeValidatorGenerator.Generate(model));
        });
    }
}

/// <summary>
/// Produces the text of GeneratedNodeValidator as one string. Its members are added in a fixed
/// order by the builder methods below, and only some of those use the model.
/// </summary>
internal static class NodeValidatorGenerator
{
    /// <summary>
    /// Written into generated code for an absent bound, so the validator constructor receives a
    /// null literal.
    /// </summary>
    private const string NullString = "null";

    #region Public Methods

    /// <summary>
    /// Returns complete source text for one file: usings, suppressions, a nullable context, the
    /// namespace, and the class with its fields and members.
    /// </summary>
    public static string Generate(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine("using System.Globalization;");
        sb.AppendLine("using NodePipeline.Abstractions;");
        sb.AppendLine("using NodePipeline.Abstractions.Exceptions.Validation;");
        sb.AppendLine("using NodePipeline.Abstractions.Interfaces;");
        sb.AppendLine("using NodePipeline.Abstractions.Interfaces.Nodes;");
        sb.AppendLine("using NodePipeline.Abstractions.Interfaces.Validation;");
        sb.AppendLine("using NodePipeline.Abstractions.Models.Validation;");
        sb.AppendLine("using NodePipeline.Abstractions.Validators;");
        sb.AppendLine("using NodePipeline.Configuration.Abstractions.Models.Execute;");
        sb.AppendLine("using NodePipeline.Engine.Abstractions;");
        sb.AppendLine("using NodePipeline.Engine.NodeFields;");
        sb.AppendLine("using NodePipeline.Engine.Utils;");
        sb.AppendLine("using NodePipeline.Engine.Abstractions.Validation;");
        sb.AppendLine();

        sb.AppendLine("// ReSharper disable CheckNamespace");
        sb.AppendLine("// ReSharper disable RedundantNameQualifier");
        sb.AppendLine("// ReSharper disable UnusedParameter.Local");

        // The generated code uses nullable annotations such as object? and Dictionary?, so
        // nullable checking is switched on for this file and restored at its end.
        sb.AppendLine("#nullable enable");
        sb.AppendLine();
        sb.AppendLine("namespace NodePipeline.Engine.Generated;");
        sb.AppendLine();

        // The generated class keeps state: the last port map and the two validator dictionaries,
        // which callers may replace through the setters.
        sb.AppendLine("public sealed class GeneratedNodeValidator : IPipelineNodeValidator");
        sb.AppendLine("{");
        // Overwritten by every GetAllPorts call; ValidateNode works on the value GetAllPorts
        // returns.
        sb.AppendLine("    private Dictionary<NodePortKey, NodePortInfo>? _allPorts;");
        // Keyed by validator type. Generated code reads these only for validators whose
        // CanBeInitialized is false, and throws when the type is missing.
        sb.AppendLine("    public Dictionary<Type, INodeValidator> NodeValidators { get; set; } = [];");
        sb.AppendLine("    public Dictionary<Type, INodeFieldValidator> NodeFieldValidators { get; set; } = [];");
        sb.AppendLine(
            "    public IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; } = new PipelineLocalizationProvider();");
        sb.AppendLine();

        // Member order has no effect on compilation; each builder returns the text of one or more
        // whole members.
        sb.AppendLine(BuildValidateNodeMethod(model));
        sb.AppendLine(BuildValidateNodeSpecificMethods(model));
        sb.AppendLine(BuildGetAllPortsMethod(model));
        sb.AppendLine(BuildGetNodeFieldValidatorMethod(model));
        sb.AppendLine(BuildValidateNodePortsMethod(model));
        sb.AppendLine(BuildValidateInputPortMethod(model));
        sb.AppendLine(BuildGetNodeInputKeyMethod(model));
        sb.AppendLine(BuildGetNodeValidatorMethod(model));
        sb.AppendLine(BuildCheckRequiredNodeParameterMethod(model));
        sb.AppendLine(BuildSuccessNodeValidationResultMethod(model));
        sb.AppendLine(BuildGetErrorValidationResultMethod(model));
        sb.AppendLine(BuildSuccessNodeFieldValidationResultMethod(model));
        sb.AppendLine(BuildUpdateValidationResultMethod(model));

        sb.AppendLine("}");
        sb.AppendLine("#nullable restore");

        return sb.ToString();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Example: a node whose TypeNameShortSanitized is "Sum" gets the method "Validate__Sum__Node".
    /// ValidateNode and the per-node builder both call this, so the call and the declaration match.
    /// </summary>
    private static string GetSpecificValidateNodeMethodName(NodeDescriptor node)
        => $"Validate__{node.TypeNameShortSanitized}__Node";

    /// <summary>
    /// The generated ValidateNode creates the node and sets its parameters. It flattens the Inputs
    /// of every node into a map keyed like "n1_in" for node n1 and port in, then reads the full
    /// port map. ToDictionary throws if two inputs produce the same key.
    /// </summary>
    private static string BuildValidateNodeMethod(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine(
            "    public NodeValidationResult ValidateNode(string pipelineId, INodeFactory nodeFactory, NodeConfig nodeConfig, List<NodeConfig> allNodes, Dictionary<string, object?> parameters, CultureInfo cultureInfo)");
        sb.AppendLine("    {");
        sb.AppendLine("        var node = nodeFactory.CreateNode(pipelineId, nodeConfig);");
        sb.AppendLine("        nodeFactory.SetNodeParametersValues(pipelineId, node, nodeConfig.Id, parameters);");
        sb.AppendLine("        var nodeConnections = allNodes.SelectMany(q => q.Inputs");
        sb.AppendLine(
            "                .Select(x => new KeyValuePair<string, InputSource>(GetNodeInputKey(q.Id, x.Key), x.Value))");
        sb.AppendLine("            ).ToDictionary(q => q.Key, q => q.Value);");
        sb.AppendLine("        var ports = GetAllPorts(pipelineId, nodeFactory, allNodes);");

        sb.AppendLine("        switch (node)");
        sb.AppendLine("        {");
        // The counter gives each case its own pattern variable (t1, t2, …). The case order follows
        // model.Nodes, and the first matching case wins.
        int i = 1;
        foreach (var n in model.Nodes)
        {
            sb.AppendLine($"            case {n.TypeNameFull} t{i}:");
            sb.AppendLine(
                $"                return {GetSpecificValidateNodeMethodName(n)}(pipelineId, nodeFactory, t{i}, nodeConfig.Id, nodeConnections, ports, cultureInfo);");
            i++;
        }

        // Reached when the factory returns a node whose type is not in the model.
        sb.AppendLine("            default:");
        sb.AppendLine("                throw new UnknownNodeTypeException(nodeConfig.Type, nodeConfig.Id);");

        sb.AppendLine("        }");
        sb.AppendLine("    }");

        return sb.ToString();
    }

    /// <summary>
    /// Emits one private method per node. Parameter validators run first, ports next, and then
    /// their severities are combined into an error result, a success result, or the result of a
    /// custom node validator.
    /// </summary>
    private static string BuildValidateNodeSpecificMethods(NodesModel model)
    {
        var sb = new StringBuilder();

        foreach (var n in model.Nodes)
        {
            // Built before the method header, because the validator count decides whether
            // validationResult is declared and how the return expression is written.
            var parameterValidatorsText = CreateParameterValidatorsMethods(n, "        ",
                out int parameterValidatorsCount);
            var nodeParameters =
                n.Fields.Where(f => f.Direction == FieldDirection.Parameter).ToList();

            sb.AppendLine(
                $"    private NodeValidationResult {GetSpecificValidateNodeMethodName(n)}(string pipelineId, INodeFactory nodeFactory, {n.TypeNameFull} node, string nodeId, IReadOnlyDictionary<string, InputSource> nodePortConnections, IReadOnlyDictionary<NodePortKey, NodePortInfo> ports, CultureInfo cultureInfo)");
            sb.AppendLine("    {");

            // The validator blocks pass validationResult by ref, so it is declared only when at
            // least one block exists.
            if (parameterValidatorsCount > 0)
            {
                sb.AppendLine("        var validationResult = ValidationResult.Valid;");
            }

            // Append is used without a newline so that the same statement ends either in a
            // collection initializer or in "();". The initializer pre-creates an empty list for
            // every parameter, because the validator blocks index fieldResults by field name
            // and expect the key to exist.
            sb.Append(
                "        var fieldResults = new Dictionary<string, List<NodeFieldValidationResult>>");
            // Example: parameters "a" and "b" give an initializer with { "a", [] } and { "b", []
            // }. A node without parameters gets a plain "();".
            if (nodeParameters.Count > 0)
            {
                sb.AppendLine();
                sb.AppendLine(
                    CreateFieldResultsContentCode(nodeParameters, "            "));
            }
            else
            {
                sb.AppendLine("();");
                sb.AppendLine();
            }

            if (parameterValidatorsCount > 0)
            {
                sb.AppendLine(parameterValidatorsText);
            }

            // The returned text is inserted as the nodeType argument expression of the
            // ValidateNodePorts call.
            var nodeName = NodeGeneratorHelper.GetNodeName(n, false);

            sb.AppendLine(
                $"        var portsValidationResult = ValidateNodePorts(pipelineId, nodeFactory, {nodeName}, nodeId, nodePortConnections, ports, out var portResults, cultureInfo);");
            // Warnings still count as valid. Only an error in the parameters or in the ports makes
            // isValid false.
            sb.Append("        var isValid = ");

            if (parameterValidatorsCount > 0)
            {
                sb.Append("validationResult != ValidationResult.HasErrors && ");
            }

            sb.AppendLine("portsValidationResult != ValidationResult.HasErrors;");

            // Ports are folded into validationResult after isValid is computed, so the error path
            // reports the combined severity. Without parameter validators, an invalid result can
            // only come from the ports, so HasErrors is written as a literal.
            if (parameterValidatorsCount > 0)
            {
                sb.AppendLine("        UpdateValidationResult(portsValidationResult, ref validationResult);");
            }

            sb.AppendLine("        return !isValid");
            sb.Append("            ? GetErrorValidationResult(");
            sb.Append(parameterValidatorsCount > 0
                ? "validationResult"
                : "ValidationResult.HasErrors");
            sb.AppendLine(", nodeId, fieldResults, portResults, cultureInfo)");

            // Only the first custom node validator is used; any others in the list are ignored.
            var validatorModel = n.CustomValidators.FirstOrDefault();
            // With no custom validator, the warning flag is true when either the parameters or the
            // ports ended with HasWarnings.
            if (validatorModel is null)
            {
                sb.Append("            : SuccessNodeValidationResult(");

                if (parameterValidatorsCount > 0)
                {
                    sb.Append("validationResult == ValidationResult.HasWarnings || ");
                }

                sb.AppendLine(
                    "portsValidationResult == ValidationResult.HasWarnings, fieldResults, portResults);");
            }
            else
            {
                // The custom validator gets a map of field name to the current parameter value,
                // along with both result maps. Its return value becomes the node result, replacing
                // the default success result. A new instance is made per call when
                // CanBeInitialized is true.
                sb.AppendLine(validatorModel.CanBeInitialized
                    ? $"            : new {validatorModel.ValidatorType}().Validate("
                    : $"            : GetNodeValidator(typeof({validatorModel.ValidatorType})).Validate(");
                sb.AppendLine("                new Dictionary<string, object>");
                sb.AppendLine("                {");
                foreach (var parameter in nodeParameters)
                {
                    sb.AppendLine(
                        $"                    {{ \"{parameter.FieldName}\", node.{parameter.PropertyName}.Value }},");
                }

                sb.AppendLine("                }, fieldResults, portResults);");
            }

            sb.AppendLine("    }");
            sb.AppendLine();
        }

        return sb.ToString();
    }

    /// <summary>
    /// Emits statement blocks, not methods. For each parameter the order is length check, number
    /// range, required check, then custom field validators. The counter starts at 1 and each block
    /// increments it before use. Example: two blocks are named r2 and r3, the counter ends at 3,
    /// and the count is 2.
    /// </summary>
    private static string CreateParameterValidatorsMethods(NodeDescriptor n, string tab,
        out int parameterValidatorsCount)
    {
        var sb = new StringBuilder();
        var currentValidatorNumber = 1;

        // ReSharper disable once ConvertToVariableUsingMemberInitializer
        var nodeParameters =
            n.Fields.Where(f => f.Direction == FieldDirection.Parameter).ToList();

        foreach (var parameter in nodeParameters)
        {
            // A length check is emitted when either bound is set. The missing bound becomes the
            // null literal. Example: min 3 with no max gives "3" and "null".
            if (HasParameterValueLengthValidator(parameter, out var minLength, out var maxLength))
            {
                var validatorCallText =
                    $"new StringLengthValidator(PipelineLocalizationProvider, {minLength}, {maxLength})";
                sb.AppendLine(GetValidatorString(parameter, validatorCallText,
                    ref currentValidatorNumber, tab));
            }

            // The range validator is made generic over the parameter's own value type, so bounds
            // are checked in that type.
            if (HasParameterNumberBoundValidator(parameter, out var minValue, out var maxValue))
            {
                var validatorCallText =
                    $"new NumberRangeValidator<{parameter.ValueType}>(PipelineLocalizationProvider, {minValue}, {maxValue})";
                sb.AppendLine(GetValidatorString(parameter, validatorCallText,
                    ref currentValidatorNumber, tab));
            }

            if (parameter.Metadata?.IsRequired == true)
            {
                sb.AppendLine(AddRequiredValidatorCode(parameter, ref currentValidatorNumber, tab));
            }

            // A parameter without metadata has no custom validators. The checks above already
            // return false for null metadata, because null matches the negated property patterns.
            if (parameter.Metadata is null) continue;
            foreach (var customValidator in parameter.Metadata.CustomValidators)
            {
                // GetNodeFieldValidator<T> throws when the type is not registered or is not an
                // INodeFieldValidator for this parameter's value type.
                var validatorCallText = customValidator.CanBeInitialized
                    ? $"new {customValidator.ValidatorType}()"
                    : $"GetNodeFieldValidator<{parameter.ValueType}>(typeof({customValidator.ValidatorType}))";
                sb.AppendLine(GetValidatorString(parameter, validatorCallText, ref currentValidatorNumber, tab));
            }
        }

        // Counts the emitted blocks, because the counter began at 1.
        parameterValidatorsCount = currentValidatorNumber - 1;

        return sb.ToString();
    }

    /// <summary>
    /// The braces use the given indent, while the entries always use a fixed twelve spaces.
    /// </summary>
    private static string CreateFieldResultsContentCode(List<NodeFieldDescriptor> nodeParameters, string tab)
    {
        var sb = new StringBuilder();
        sb.AppendLine(tab + "{");

        foreach (var f in nodeParameters)
        {
            sb.AppendLine($"            {{ \"{f.FieldName}\", [] }},");
        }

        sb.AppendLine(tab + "};");
        return sb.ToString();
    }

    /// <summary>
    /// Example: the third block for property Count with field name "count" writes r4 =
    /// ….Validate(node.Count), adds r4 to fieldResults["count"], and folds r4.Result into
    /// validationResult. The NodeField itself is validated, not its Value.
    /// </summary>
    private static string GetValidatorString(NodeFieldDescriptor parameter, string validatorCallText,
        ref int currentValidatorNumber, string tab)
    {
        var sb = new StringBuilder();
        currentValidatorNumber++;
        sb.AppendLine(
            $"{tab}var r{currentValidatorNumber} = {validatorCallText}.Validate(node.{parameter.PropertyName});");
        sb.AppendLine(
            $"{tab}fieldResults[\"{parameter.FieldName}\"].Add(r{currentValidatorNumber});");
        sb.AppendLine(
            $"{tab}UpdateValidationResult(r{currentValidatorNumber}.Result, ref validationResult);");

        return sb.ToString();
    }

    /// <summary>
    /// The pattern fails only when Metadata is null or both length bounds are null, so one bound is
    /// enough to emit the validator.
    /// </summary>
    private static bool HasParameterValueLengthValidator(NodeFieldDescriptor parameter,
        out string minLength, out string maxLength)
    {
        if (parameter.Metadata is not
            {
                StringMaxLength: not null
            } and not
            {
                StringMinLength: not null
            })
        {
            minLength = NullString;
            maxLength = NullString;

            return false;
        }

        minLength = NumberToString(parameter.Metadata.StringMinLength);
        maxLength = NumberToString(parameter.Metadata.StringMaxLength);

        return true;
    }

    /// <summary>
    /// Same rule as for lengths: a null Metadata or two missing bounds means no range validator.
    /// </summary>
    private static bool HasParameterNumberBoundValidator(NodeFieldDescriptor parameter,
        out string minValue, out string maxValue)
    {
        if (parameter.Metadata is not
            {
                NumberMinBound: not null
            } and not
            {
                NumberMaxBound: not null
            })
        {
            minValue = NullString;
            maxValue = NullString;

            return false;
        }

        minValue = NumberToString(parameter.Metadata.NumberMinBound);
        maxValue = NumberToString(parameter.Metadata.NumberMaxBound);

        return true;
    }

    /// <summary>
    /// Invariant culture keeps the literal valid C#. Under a culture with a decimal comma, 1.5
    /// would become "1,5" and split into two constructor arguments.
    /// </summary>
    private static string NumberToString(int? value) => value?.ToString(CultureInfo.InvariantCulture) ?? NullString;

    private static string NumberToString(decimal? value) => value?.ToString(CultureInfo.InvariantCulture) ?? NullString;

    /// <summary>
    /// Uses the same counter and variable pattern as GetValidatorString, but calls the generated
    /// CheckRequiredNodeParameter instead of a validator object.
    /// </summary>
    private static string AddRequiredValidatorCode(NodeFieldDescriptor parameter, ref int currentValidatorNumber,
        string tab)
    {
        var sb = new StringBuilder();
        currentValidatorNumber++;
        sb.AppendLine(
            $"{tab}var r{currentValidatorNumber} = CheckRequiredNodeParameter(nodeId, node.{parameter.PropertyName}, \"{parameter.FieldName}\", cultureInfo);");
        sb.AppendLine(
            $"{tab}fieldResults[\"{parameter.FieldName}\"].Add(r{currentValidatorNumber});");
        sb.AppendLine(
            $"{tab}UpdateValidationResult(r{currentValidatorNumber}.Result, ref validationResult);");

        return sb.ToString();
    }

    /// <summary>
    /// The generated GetAllPorts passes the factory the set of distinct node types and a map from
    /// each type to its node ids. Grouping by type keeps the dictionary keys unique.
    /// </summary>
    private static string BuildGetAllPortsMethod(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine(
            "    private IReadOnlyDictionary<NodePortKey, NodePortInfo> GetAllPorts(string pipelineId, INodeFactory nodeFactory, List<NodeConfig> allNodes)");
        sb.AppendLine("    {");

        sb.AppendLine("        var nodeTypes = allNodes.Select(q => q.Type)");
        sb.AppendLine("            .Distinct()");
        sb.AppendLine("            .ToHashSet();");
        sb.AppendLine();
        sb.AppendLine("        var nodeList = allNodes");
        sb.AppendLine("            .GroupBy(q => q.Type,");
        sb.AppendLine(
            "                (type, g) => new { Type = type, NodeIds = g.Select(q => q.Id) })");
        sb.AppendLine("            .ToDictionary(q => q.Type, q => q.NodeIds);");
        // The port map is computed anew on every call, since one validator instance may validate
        // several pipelines.
        sb.AppendLine(
            "        _allPorts = nodeFactory.GetAllPorts(pipelineId, nodeTypes, nodeList);");
        // Returns a read-only view over the dictionary just stored in _allPorts.
        sb.AppendLine("        return _allPorts.AsReadOnly();");

        sb.AppendLine("    }");

        return sb.ToString();
    }

    /// <summary>
    /// The type test makes sure the registered validator fits the field's value type. Otherwise the
    /// generated code throws the same not-found exception as for a missing entry.
    /// </summary>
    private static string BuildGetNodeFieldValidatorMethod(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine(
            "    private INodeFieldValidator<T> GetNodeFieldValidator<T>(Type validatorType)");
        sb.AppendLine("    {");
        sb.AppendLine(
            "        if (!NodeFieldValidators.TryGetValue(validatorType, out var validator)");
        sb.AppendLine("            || validator is not INodeFieldValidator<T> genericValidator)");
        sb.AppendLine(
            "            throw new UserDefinedNodeFieldValidatorNotFoundException(validatorType.FullName ?? validatorType.Name);");
        sb.AppendLine("        return genericValidator;");

        sb.AppendLine("    }");

        return sb.ToString();
    }

    /// <summary>
    /// Each port from GetNodeInputPorts gets an empty result list under its field code, even when
    /// nothing is checked. An optional port without a connection is skipped and leaves the result
    /// unchanged.
    /// </summary>
    private static string BuildValidateNodePortsMethod(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine("    private ValidationResult ValidateNodePorts(string pipelineId, INodeFactory nodeFactory, string nodeType, string nodeId,");
        sb.AppendLine("        IReadOnlyDictionary<string, InputSource> nodePortConnections, IReadOnlyDictionary<NodePortKey, NodePortInfo> ports,");
        sb.AppendLine("        out Dictionary<string, List<NodeFieldValidationResult>> inputPortValidationResults, CultureInfo cultureInfo)");
        sb.AppendLine("    {");
        sb.AppendLine("        var result = ValidationResult.Valid;");
        sb.AppendLine("        inputPortValidationResults = new Dictionary<string, List<NodeFieldValidationResult>>();");
        sb.AppendLine();

        sb.AppendLine("        var inputPorts = nodeFactory.GetNodeInputPorts(pipelineId, nodeType, nodeId);");
        sb.AppendLine("        foreach (var inputPort in inputPorts)");
        sb.AppendLine("        {");
        sb.AppendLine("            var code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, inputPort.Name,");
        sb.AppendLine("                inputPort.Input ? FieldDirection.Input : FieldDirection.Output);");
        sb.AppendLine("            inputPortValidationResults[code] = [];");
        // The key is built by GetNodeInputKey, the same helper ValidateNode uses, so the two
        // lookups agree.
        sb.AppendLine("            var hasConnection = nodePortConnections.TryGetValue(GetNodeInputKey(nodeId, inputPort.Name), out var connection);");
        // A required port without a connection, or with a null source, is an error, and the
        // remaining connection checks are skipped for it.
        sb.AppendLine("            if (inputPort.Required && (!hasConnection || connection == null))");
        sb.AppendLine("            {");
        sb.AppendLine("                inputPortValidationResults[code].Add(new NodeFieldValidationResult(ValidationResult.HasErrors,");
        sb.AppendLine("                    PipelineLocalizationProvider.GetLocalizedString(Constants.ValidationResults.ErrorMessages.RequiredInputPortHasNoConnectionError, cultureInfo, inputPort.Name, nodeId)));");
        sb.AppendLine("                UpdateValidationResult(ValidationResult.HasErrors, ref result);");
        sb.AppendLine("                continue;");
        sb.AppendLine("            }");
        sb.AppendLine("            if (!hasConnection || connection == null) continue;");
        sb.AppendLine();

        sb.AppendLine("            var portValidationResult = ValidateInputPort(nodeId, inputPort, connection, ports, cultureInfo);");
        sb.AppendLine("            inputPortValidationResults[code].Add(portValidationResult);");
        sb.AppendLine("            UpdateValidationResult(portValidationResult.Result, ref result);");

        sb.AppendLine("        }");

        sb.AppendLine();
        sb.AppendLine("        return result;");

        sb.AppendLine("    }");

        return sb.ToString();
    }

    /// <summary>
    /// Example: node "n1" and port "in" give "n1_in".
    /// </summary>
    private static string BuildGetNodeInputKeyMethod(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine("    private static string GetNodeInputKey(string nodeId, string inputPortName)");
        sb.AppendLine("    {");
        sb.AppendLine("        return string.Concat(nodeId, \"_\", inputPortName);");
        sb.AppendLine("    }");

        return sb.ToString();
    }

    /// <summary>
    /// The generated method checks in order. An output port that is not in the port map is an
    /// error, and so is a type mismatch. When both ports have the same nullability, the result is
    /// success. A nullable output feeding a non-nullable input is a warning. A non-nullable output
    /// feeding a nullable input succeeds.
    /// </summary>
    private static string BuildValidateInputPortMethod(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine("    private NodeFieldValidationResult ValidateInputPort(string nodeId, NodePortInfo inputPort, InputSource connection,");
        sb.AppendLine("        IReadOnlyDictionary<NodePortKey, NodePortInfo> ports, CultureInfo cultureInfo)");
        sb.AppendLine("    {");
        // The output is looked up by the source node id, the output name, and false as the third
        // key part.
        sb.AppendLine("        if (!ports.TryGetValue(new NodePortKey(connection.NodeId, connection.OutputName, false), out var outputPort))");
        sb.AppendLine("        {");
        sb.AppendLine("            return new NodeFieldValidationResult(ValidationResult.HasErrors, PipelineLocalizationProvider");
        sb.AppendLine("                .GetLocalizedString(Constants.ValidationResults.ErrorMessages.OutputPortNotFoundError, cultureInfo, connection.OutputName,");
        sb.AppendLine("                    connection.NodeId, inputPort.Name, nodeId));");
        sb.AppendLine("        }");
        sb.AppendLine();

        sb.AppendLine("        if (inputPort.Type != outputPort.Type)");
        sb.AppendLine("        {");
        sb.AppendLine("            return new NodeFieldValidationResult(ValidationResult.HasErrors, PipelineLocalizationProvider");
        sb.AppendLine("                .GetLocalizedString(Constants.ValidationResults.ErrorMessages.PortsTypeMismatchError, cultureInfo,");
        sb.AppendLine("                    inputPort.Name, nodeId, inputPort.Type, connection.OutputName, connection.NodeId, outputPort.Type));");
        sb.AppendLine("        }");
        sb.AppendLine();

        sb.AppendLine("        if (inputPort.IsNullable == outputPort.IsNullable)");
        sb.AppendLine("        {");
        sb.AppendLine("            return SuccessNodeFieldValidationResult();");
        sb.AppendLine("        }");
        sb.AppendLine();

        sb.AppendLine("        if (!inputPort.IsNullable && outputPort.IsNullable)");
        sb.AppendLine("        {");
        sb.AppendLine("            return new NodeFieldValidationResult(");
        sb.AppendLine("                ValidationResult.HasWarnings, PipelineLocalizationProvider");
        sb.AppendLine("                    .GetLocalizedString(Constants.ValidationResults.ErrorMessages.NullableAndNonNullablePortsConnectionWarning, cultureInfo,");
        sb.AppendLine("                        inputPort.Name, nodeId, inputPort.Type, connection.OutputName, connection.NodeId, outputPort.Type));");
        sb.AppendLine("        }");
        sb.AppendLine();

        sb.AppendLine("        return SuccessNodeFieldValidationResult();");

        sb.AppendLine("    }");

        return sb.ToString();
    }

    /// <summary>
    /// Used only for node validators whose CanBeInitialized is false; throws when the type was not
    /// registered.
    /// </summary>
    private static string BuildGetNodeValidatorMethod(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine(
            "    private INodeValidator GetNodeValidator(Type validatorType)");
        sb.AppendLine("    {");
        sb.AppendLine("        if (!NodeValidators.TryGetValue(validatorType, out var validator))");
        sb.AppendLine(
            "            throw new UserDefinedNodeValidatorNotFoundException(validatorType.FullName ?? validatorType.Name);");
        sb.AppendLine("        return validator;");
        sb.AppendLine("    }");

        return sb.ToString();
    }

    /// <summary>
    /// A parameter passes when its Value is not null. Otherwise it gets an error with a localized
    /// message naming the parameter and the node.
    /// </summary>
    private static string BuildCheckRequiredNodeParameterMethod(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine(
            "    private NodeFieldValidationResult CheckRequiredNodeParameter<T>(string nodeId, NodeField<T> nodeField, string nodeParameterName, CultureInfo cultureInfo)");
        sb.AppendLine("    {");
        sb.AppendLine("        return nodeField.Value is not null");
        sb.AppendLine("            ? new NodeFieldValidationResult(ValidationResult.Valid, null)");
        sb.AppendLine("            : new NodeFieldValidationResult(ValidationResult.HasErrors, PipelineLocalizationProvider");
        sb.AppendLine(
            "                .GetLocalizedString(Constants.ValidationResults.ErrorMessages.RequiredNodeParameterValidationError, cultureInfo, nodeParameterName, nodeId));");
        sb.AppendLine("    }");

        return sb.ToString();
    }

    /// <summary>
    /// The success result carries an empty message and read-only views of both result maps.
    /// </summary>
    private static string BuildSuccessNodeValidationResultMethod(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine(
            "    private static NodeValidationResult SuccessNodeValidationResult(bool hasWarnings, Dictionary<string, List<NodeFieldValidationResult>> fieldResults, Dictionary<string, List<NodeFieldValidationResult>> portResults) =>");
        sb.AppendLine("        new(hasWarnings ? ValidationResult.HasWarnings : ValidationResult.Valid, string.Empty,");
        sb.AppendLine("            fieldResults.AsReadOnly(), portResults.AsReadOnly());");

        return sb.ToString();
    }

    /// <summary>
    /// Carries the given severity and one localized message naming the node; the details remain in
    /// the two maps.
    /// </summary>
    private static string BuildGetErrorValidationResultMethod(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine(
            "    private NodeValidationResult GetErrorValidationResult(ValidationResult validationResult, string nodeId, Dictionary<string, List<NodeFieldValidationResult>> fieldResults, Dictionary<string, List<NodeFieldValidationResult>> portResults, CultureInfo cultureInfo) =>");
        sb.AppendLine("        new(validationResult, PipelineLocalizationProvider.GetLocalizedString(Constants.ValidationResults.ErrorMessages.NodeValidationError, cultureInfo, nodeId), fieldResults.AsReadOnly(), portResults.AsReadOnly());");

        return sb.ToString();
    }

    private static string BuildSuccessNodeFieldValidationResultMethod(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine(
            "    private static NodeFieldValidationResult SuccessNodeFieldValidationResult() =>");
        sb.AppendLine(
            "        new NodeFieldValidationResult(ValidationResult.Valid, null);");

        return sb.ToString();
    }

    /// <summary>
    /// Severity only moves up. Valid plus HasWarnings gives HasWarnings, HasWarnings plus HasErrors
    /// gives HasErrors, and HasErrors plus HasWarnings stays HasErrors through the default arm. A
    /// Valid or equal input returns early.
    /// </summary>
    private static string BuildUpdateValidationResultMethod(NodesModel model)
    {
        var sb = new StringBuilder();

        sb.AppendLine(
            "    private static void UpdateValidationResult(ValidationResult validationResult, ref ValidationResult parametersValidationResult)");
        sb.AppendLine("    {");
        sb.AppendLine(
            "        if (validationResult == parametersValidationResult || validationResult == ValidationResult.Valid) return;");

        sb.AppendLine();
        sb.AppendLine(
            "        parametersValidationResult = validationResult switch");
        sb.AppendLine("        {");
        sb.AppendLine(
            "            ValidationResult.HasWarnings when parametersValidationResult == ValidationResult.Valid => ValidationResult.HasWarnings,");
        sb.AppendLine(
            "            ValidationResult.HasErrors when parametersValidationResult != ValidationResult.HasErrors => ValidationResult.HasErrors,");
        sb.AppendLine("            _ => parametersValidationResult");
        sb.AppendLine("        };");

        sb.AppendLine("    }");

        return sb.ToString();
    }

    #endregion
}
