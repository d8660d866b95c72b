/*
 * Validates one configured pipeline node before execution. The node is created and given its
 * parameter values, all input connections in the pipeline are gathered into one map, and the node
 * is then dispatched by its concrete type to a per-type method. Each per-type method runs its
 * field checks, folds every result into a running severity through UpdateValidationResult, and
 * then checks the node's input ports against the output ports they connect to. Port metadata is
 * fetched from the factory on the first call and cached in _allPorts. User-defined validators come
 * from NodeValidators and NodeFieldValidators, which must be filled before a node type that needs
 * them is validated.
 */
using NodePipeline.Abstractions.Exceptions.Validation;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Interfaces.Validation;
using NodePipeline.Abstractions.Models;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Abstractions.Validators;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Abstractions.Validation;
using NodePipeline.Engine.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NodePipeline.Engine.Generated
{
  /// <summary>
  /// Implements the engine's per-node validation. One instance keeps the port cache in _allPorts
  /// between calls, so every later call on the same instance reuses the ports read on the first
  /// call.
  /// </summary>
  public sealed class GeneratedNodeValidator : NodePipeline.Engine.Abstractions.IPipelineNodeValidator
  {
    /// <summary>
    /// Stays null until the first GetAllPorts call and is never reset afterwards, whatever allNodes
    /// later calls pass.
    /// </summary>
    private Dictionary<NodePortKey, NodePortInfo> _allPorts;
    /// <summary>
    /// Keyed by the validator's Type. GetNodeValidator throws
    /// UserDefinedNodeValidatorNotFoundException when a needed entry is missing.
    /// </summary>
    public Dictionary<Type, INodeValidator> NodeValidators { get; set; } = new Dictionary<Type, INodeValidator>();
    /// <summary>
    /// Keyed by validator Type. An entry is used only if it also implements
    /// INodeFieldValidator&lt;T&gt; for the field's value type; otherwise GetNodeFieldValidator
    /// throws.
    /// </summary>
    public Dictionary<Type, INodeFieldValidator> NodeFieldValidators { get; set; } = new Dictionary<Type, INodeFieldValidator>();
    /// <summary>
    /// Supplies every localized message produced below. By default it is a provider constructed
    /// with null; assign another one to change the messages.
    /// </summary>
    public IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; } = new NodePipeline.Abstractions.PipelineLocalizationProvider(null);

    /// <summary>
    /// Entry point. It returns the per-type result, or throws for node types that are not listed in
    /// the switch.
    /// </summary>
    public NodeValidationResult ValidateNode(
      string pipelineId,
      INodeFactory nodeFactory,
      NodeConfig nodeConfig,
      List<NodeConfig> allNodes,
      Dictionary<string, object> parameters,
      CultureInfo cultureInfo)
    {
      // Parameters are applied right after creation, so the field checks further down see the
      // configured parameter values rather than the defaults.
      INode node = nodeFactory.CreateNode(pipelineId, nodeConfig);
      nodeFactory.SetNodeParametersValues(pipelineId, node, nodeConfig.Id, parameters);
      // Flattens the inputs of every node into keys of the form nodeId_inputName, for example node
      // "blur1" with input "Image" gives "blur1_Image". ToDictionary throws ArgumentException if
      // two nodes produce the same key.
      Dictionary<string, InputSource> nodeConnections = allNodes.SelectMany(q => q.Inputs.Select(x => new KeyValuePair<string, InputSource>(GetNodeInputKey(q.Id, x.Key), x.Value))).ToDictionary(q => q.Key, q => q.Value);
      // Ports for the whole pipeline are needed, because an input is checked against the output
      // port of a different node.
      IReadOnlyDictionary<NodePortKey, NodePortInfo> ports = GetAllPorts(pipelineId, nodeFactory, allNodes);
      // Pattern matching on the created node's runtime type. The first case that matches wins.
      switch (node)
      {
        case Application.Nodes.FileImageSource2Node fileImageSource2Node:
          return Validate__NodePipeline_Application_Nodes_FileImageSource2Node__Node(pipelineId, nodeFactory, fileImageSource2Node, nodeConfig.Id, nodeConnections, ports, cultureInfo);
        case Application.Nodes.FileImageSourceNode fileImageSourceNode:
          return Validate__NodePipeline_Application_Nodes_FileImageSourceNode__Node(pipelineId, nodeFactory, fileImageSourceNode, nodeConfig.Id, nodeConnections, ports, cultureInfo);
        case Application.Nodes.GaussianBlurNode gaussianBlurNode:
          return Validate__NodePipeline_Application_Nodes_GaussianBlurNode__Node(pipelineId, nodeFactory, gaussianBlurNode, nodeConfig.Id, nodeConnections, ports, cultureInfo);
        case Application.Nodes.MaskApplyNode maskApplyNode:
          return Validate__NodePipeline_Application_Nodes_MaskApplyNode__Node(pipelineId, nodeFactory, maskApplyNode, nodeConfig.Id, nodeConnections, ports, cultureInfo);
        case Application.Nodes.SaveImage2Node saveImage2Node:
          return Validate__NodePipeline_Application_Nodes_SaveImage2Node__Node(pipelineId, nodeFactory, saveImage2Node, nodeConfig.Id, nodeConnections, ports, cultureInfo);
        case Application.Nodes.SaveImageNode saveImageNode:
          return Validate__NodePipeline_Application_Nodes_SaveImageNode__Node(pipelineId, nodeFactory, saveImageNode, nodeConfig.Id, nodeConnections, ports, cultureInfo);
        default:
          // Reached for any node object whose type has no case above, and reports the configured
          // type name and node id.
          throw new UnknownNodeTypeException(nodeConfig.Type, nodeConfig.Id);
      }
    }

    /// <summary>
    /// This node has no field checks, so the outcome depends only on its ports and the field result
    /// map stays empty.
    /// </summary>
    private NodeValidationResult Validate__NodePipeline_Application_Nodes_FileImageSource2Node__Node(
      string pipelineId,
      INodeFactory nodeFactory,
      Application.Nodes.FileImageSource2Node node,
      string nodeId,
      IReadOnlyDictionary<string, InputSource> nodePortConnections,
      IReadOnlyDictionary<NodePortKey, NodePortInfo> ports,
      CultureInfo cultureInfo)
    {
      var nodeFieldValidationsResult = new Dictionary<string, List<NodeFieldValidationResult>>();
      Dictionary<string, List<NodeFieldValidationResult>> inputPortValidationResults;
      // The trimmed full type name is the node type under which the factory is asked for this
      // node's input ports.
      ValidationResult nodePortResult = ValidateNodePorts(pipelineId, nodeFactory, NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource2"), nodeId, nodePortConnections, ports, out inputPortValidationResults, cultureInfo);
      // Port errors give HasErrors; otherwise the result is HasWarnings or Valid, depending only
      // on the port result.
      return nodePortResult != ValidationResult.HasErrors ? SuccessNodeValidationResult(nodePortResult == ValidationResult.HasWarnings, nodeFieldValidationsResult, inputPortValidationResults) : GetErrorValidationResult(ValidationResult.HasErrors, nodeId, nodeFieldValidationsResult, inputPortValidationResults, cultureInfo);
    }

    /// <summary>
    /// Each of the three string fields gets a length check and then a required check. If nothing
    /// fails, the final verdict is handed to the user-defined FileImageSourceNodeValidator.
    /// </summary>
    private NodeValidationResult Validate__NodePipeline_Application_Nodes_FileImageSourceNode__Node(
      string pipelineId,
      INodeFactory nodeFactory,
      Application.Nodes.FileImageSourceNode node,
      string nodeId,
      IReadOnlyDictionary<string, InputSource> nodePortConnections,
      IReadOnlyDictionary<NodePortKey, NodePortInfo> ports,
      CultureInfo cultureInfo)
    {
      var validationResult = ValidationResult.Valid;
      // The lists are created up front so the Add calls below can index by key without checking
      // for it. Both checks for a field land in the same list.
      var fieldResults = new Dictionary<string, List<NodeFieldValidationResult>>()
      {
        {
          "FileName",
          new List<NodeFieldValidationResult>()
        },
        {
          "Extension",
          new List<NodeFieldValidationResult>()
        },
        {
          "Directory",
          new List<NodeFieldValidationResult>()
        }
      };
      // Minimum length 1 with a null maximum. Extension below uses minimum 1 and maximum 10.
      var field1ValidationResult = new StringLengthValidator(PipelineLocalizationProvider, new int?(1), new int?()).Validate(node.FileName);
      fieldResults["FileName"].Add(field1ValidationResult);
      UpdateValidationResult(field1ValidationResult.Result, ref validationResult);
      // The required check runs even when the length check has already failed, so both results are
      // recorded for the field.
      NodeFieldValidationResult field1Result1 = CheckRequiredNodeParameter(nodeId, node.FileName, "FileName", cultureInfo);
      fieldResults["FileName"].Add(field1Result1);
      UpdateValidationResult(field1Result1.Result, ref validationResult);
      var field2ValidationResult = new StringLengthValidator(PipelineLocalizationProvider, new int?(1), new int?(10)).Validate(node.Extension);
      fieldResults["Extension"].Add(field2ValidationResult);
      UpdateValidationResult(field2ValidationResult.Result, ref validationResult);
      NodeFieldValidationResult field2Result1 = CheckRequiredNodeParameter(nodeId, node.Extension, "Extension", cultureInfo);
      fieldResults["Extension"].Add(field2Result1);
      UpdateValidationResult(field2Result1.Result, ref validationResult);
      var field3ValidationResult = new StringLengthValidator(PipelineLocalizationProvider, new int?(1), new int?()).Validate(node.Directory);
      fieldResults["Directory"].Add(field3ValidationResult);
      UpdateValidationResult(field3ValidationResult.Result, ref validationResult);
      NodeFieldValidationResult field3Result1 = CheckRequiredNodeParameter(nodeId, node.Directory, "Directory", cultureInfo);
      fieldResults["Directory"].Add(field3Result1);
      UpdateValidationResult(field3Result1.Result, ref validationResult);
      Dictionary<string, List<NodeFieldValidationResult>> inputPortValidationResults;
      // Ports are validated whether or not the fields passed, so the caller always gets port
      // results too.
      ValidationResult nodePortResult = ValidateNodePorts(pipelineId, nodeFactory, NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource"), nodeId, nodePortConnections, ports, out inputPortValidationResults, cultureInfo);
      // The isValid flag is taken before the port result is merged in. It is false when either
      // the fields or the ports produced an Error.
      bool isValid = validationResult != ValidationResult.HasErrors && nodePortResult != ValidationResult.HasErrors;
      // The merged severity is what GetErrorValidationResult reports on the error path.
      UpdateValidationResult(nodePortResult, ref validationResult);
      // The user validator is reached only when no required check failed, so each .Value read here
      // is non-null. It receives the raw values together with the collected field and port results
      // and builds the returned result itself.
      return isValid ? GetNodeValidator(typeof (Application.FileImageSourceNodeValidator)).Validate(new Dictionary<string, object>()
      {
        {
          "FileName",
          node.FileName.Value
        },
        {
          "Extension",
          node.Extension.Value
        },
        {
          "Directory",
          node.Directory.Value
        }
      }, fieldResults, inputPortValidationResults) : GetErrorValidationResult(validationResult, nodeId, fieldResults, inputPortValidationResults, cultureInfo);
    }

    /// <summary>
    /// Radius is checked only against the numeric range 0 to 300. It gets no required check, and
    /// the outcome also depends on the ports.
    /// </summary>
    private NodeValidationResult Validate__NodePipeline_Application_Nodes_GaussianBlurNode__Node(
      string pipelineId,
      INodeFactory nodeFactory,
      Application.Nodes.GaussianBlurNode node,
      string nodeId,
      IReadOnlyDictionary<string, InputSource> nodePortConnections,
      IReadOnlyDictionary<NodePortKey, NodePortInfo> ports,
      CultureInfo cultureInfo)
    {
      var validationResult = ValidationResult.Valid;
      var fieldResults = new Dictionary<string, List<NodeFieldValidationResult>>()
      {
        {
          "Radius",
          new List<NodeFieldValidationResult>()
        }
      };
      // Both bounds are given here, unlike the null maximum used for FileName and Directory.
      var field1ValidationResult = new NumberRangeValidator<int>(PipelineLocalizationProvider, new int?(0), new int?(300)).Validate(node.Radius);
      fieldResults["Radius"].Add(field1ValidationResult);
      UpdateValidationResult(field1ValidationResult.Result, ref validationResult);
      Dictionary<string, List<NodeFieldValidationResult>> inputPortValidationResults;
      ValidationResult nodePortResult = ValidateNodePorts(pipelineId, nodeFactory, NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.GaussianBlur"), nodeId, nodePortConnections, ports, out inputPortValidationResults, cultureInfo);
      // Taken before the merge below, the same way as in FileImageSourceNode.
      bool isValid = validationResult != ValidationResult.HasErrors && nodePortResult != ValidationResult.HasErrors;
      UpdateValidationResult(nodePortResult, ref validationResult);
      // The Warning check on validationResult already covers port warnings, because the port
      // result was merged into validationResult just above.
      return isValid ? SuccessNodeValidationResult(validationResult == ValidationResult.HasWarnings || nodePortResult == ValidationResult.HasWarnings, fieldResults, inputPortValidationResults) : GetErrorValidationResult(validationResult, nodeId, fieldResults, inputPortValidationResults, cultureInfo);
    }

    /// <summary>
    /// The Mode key appears in the result with an empty list, since no field check runs. Only the
    /// ports decide the outcome.
    /// </summary>
    private NodeValidationResult Validate__NodePipeline_Application_Nodes_MaskApplyNode__Node(
      string pipelineId,
      INodeFactory nodeFactory,
      Application.Nodes.MaskApplyNode node,
      string nodeId,
      IReadOnlyDictionary<string, InputSource> nodePortConnections,
      IReadOnlyDictionary<NodePortKey, NodePortInfo> ports,
      CultureInfo cultureInfo)
    {
      var nodeFieldValidationsResult = new Dictionary<string, List<NodeFieldValidationResult>>()
      {
        {
          "Mode",
          new List<NodeFieldValidationResult>()
        }
      };
      Dictionary<string, List<NodeFieldValidationResult>> inputPortValidationResults;
      // The port result alone sets the severity returned on the next line.
      ValidationResult nodePortResult = ValidateNodePorts(pipelineId, nodeFactory, NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.MaskApply"), nodeId, nodePortConnections, ports, out inputPortValidationResults, cultureInfo);
      return nodePortResult != ValidationResult.HasErrors ? SuccessNodeValidationResult(nodePortResult == ValidationResult.HasWarnings, nodeFieldValidationsResult, inputPortValidationResults) : GetErrorValidationResult(ValidationResult.HasErrors, nodeId, nodeFieldValidationsResult, inputPortValidationResults, cultureInfo);
    }

    /// <summary>
    /// Same shape as the FileImageSource2Node method: no field checks and an empty field map, with
    /// the result decided by the ports.
    /// </summary>
    private NodeValidationResult Validate__NodePipeline_Application_Nodes_SaveImage2Node__Node(
      string pipelineId,
      INodeFactory nodeFactory,
      Application.Nodes.SaveImage2Node node,
      string nodeId,
      IReadOnlyDictionary<string, InputSource> nodePortConnections,
      IReadOnlyDictionary<NodePortKey, NodePortInfo> ports,
      CultureInfo cultureInfo)
    {
      var nodeFieldValidationsResult = new Dictionary<string, List<NodeFieldValidationResult>>();
      Dictionary<string, List<NodeFieldValidationResult>> inputPortValidationResults;
      ValidationResult nodePortResult = ValidateNodePorts(pipelineId, nodeFactory, NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.SaveImage2"), nodeId, nodePortConnections, ports, out inputPortValidationResults, cultureInfo);
      return nodePortResult != ValidationResult.HasErrors ? SuccessNodeValidationResult(nodePortResult == ValidationResult.HasWarnings, nodeFieldValidationsResult, inputPortValidationResults) : GetErrorValidationResult(ValidationResult.HasErrors, nodeId, nodeFieldValidationsResult, inputPortValidationResults, cultureInfo);
    }

    /// <summary>
    /// Each of the three fields gets a required check, and Extension also goes through the
    /// user-registered ExtensionValidator. The result is built here rather than handed to a node
    /// validator.
    /// </summary>
    private NodeValidationResult Validate__NodePipeline_Application_Nodes_SaveImageNode__Node(
      string pipelineId,
      INodeFactory nodeFactory,
      Application.Nodes.SaveImageNode node,
      string nodeId,
      IReadOnlyDictionary<string, InputSource> nodePortConnections,
      IReadOnlyDictionary<NodePortKey, NodePortInfo> ports,
      CultureInfo cultureInfo)
    {
      var validationResult = ValidationResult.Valid;
      var fieldResults = new Dictionary<string, List<NodeFieldValidationResult>>()
      {
        {
          "FileName",
          new List<NodeFieldValidationResult>()
        },
        {
          "Extension",
          new List<NodeFieldValidationResult>()
        },
        {
          "Directory",
          new List<NodeFieldValidationResult>()
        }
      };
      NodeFieldValidationResult field1Result1 = CheckRequiredNodeParameter(nodeId, node.FileName, "FileName", cultureInfo);
      fieldResults["FileName"].Add(field1Result1);
      UpdateValidationResult(field1Result1.Result, ref validationResult);
      NodeFieldValidationResult field2Result1 = CheckRequiredNodeParameter(nodeId, node.Extension, "Extension", cultureInfo);
      fieldResults["Extension"].Add(field2Result1);
      UpdateValidationResult(field2Result1.Result, ref validationResult);
      // Runs even when the required check on Extension failed. Throws if ExtensionValidator is not
      // registered, or is not registered for string values.
      var field2Result2 = GetNodeFieldValidator<string>(typeof (Application.ExtensionValidator)).Validate(node.Extension);
      fieldResults["Extension"].Add(field2Result2);
      UpdateValidationResult(field2Result2.Result, ref validationResult);
      NodeFieldValidationResult field3Result1 = CheckRequiredNodeParameter(nodeId, node.Directory, "Directory", cultureInfo);
      fieldResults["Directory"].Add(field3Result1);
      UpdateValidationResult(field3Result1.Result, ref validationResult);
      Dictionary<string, List<NodeFieldValidationResult>> inputPortValidationResults;
      // Unlike the other node types, this one passes the literal "FileImageDestination" as its
      // node type, so the factory must know this node's input ports under that name.
      ValidationResult nodePortResult = ValidateNodePorts(pipelineId, nodeFactory, "FileImageDestination", nodeId, nodePortConnections, ports, out inputPortValidationResults, cultureInfo);
      bool isValid = validationResult != ValidationResult.HasErrors && nodePortResult != ValidationResult.HasErrors;
      UpdateValidationResult(nodePortResult, ref validationResult);
      // On success, warnings from either the fields or the ports produce HasWarnings.
      return isValid ? SuccessNodeValidationResult(validationResult == ValidationResult.HasWarnings || nodePortResult == ValidationResult.HasWarnings, fieldResults, inputPortValidationResults) : GetErrorValidationResult(validationResult, nodeId, fieldResults, inputPortValidationResults, cultureInfo);
    }

    /// <summary>
    /// Builds the factory's lookup arguments from allNodes on every call, but calls the factory
    /// only while the cache is empty.
    /// </summary>
    private IReadOnlyDictionary<NodePortKey, NodePortInfo> GetAllPorts(
      string pipelineId,
      INodeFactory nodeFactory,
      List<NodeConfig> allNodes)
    {
      // The distinct set of configured type names across the pipeline.
      var nodeTypes = allNodes.Select(q => q.Type).Distinct().ToHashSet();
      // Groups node ids by type name. For example, nodes "a" and "b" of type "Blur" give the entry
      // "Blur" mapped to a sequence of "a" and "b".
      var nodesByType = allNodes.GroupBy(q => q.Type, (type, nodes) => new { Type = type, NodeIds = nodes.Select(q => q.Id) }).ToDictionary(q => q.Type, q => q.NodeIds);
      if (_allPorts == null)
      {
        // Filled once per instance. Later calls skip this line even if their allNodes differ.
        _allPorts = nodeFactory.GetAllPorts(pipelineId, nodeTypes, nodesByType);
      }
      // Returns a read-only wrapper over the cached dictionary, so callers cannot add entries
      // through it.
      return _allPorts.AsReadOnly();
    }

    /// <summary>
    /// Both a missing entry and an entry that does not implement INodeFieldValidator&lt;T&gt; raise
    /// the same exception, naming the validator type by FullName or, if that is null, by Name.
    /// </summary>
    private INodeFieldValidator<T> GetNodeFieldValidator<T>(Type validatorType) => NodeFieldValidators.TryGetValue(validatorType, out INodeFieldValidator validator) && validator is INodeFieldValidator<T> nodeFieldValidator ? nodeFieldValidator : throw new UserDefinedNodeFieldValidatorNotFoundException(validatorType.FullName ?? validatorType.Name);

    /// <summary>
    /// Walks the input ports the factory reports for this node. It fills one result list per port
    /// and returns the highest severity found across them.
    /// </summary>
    private ValidationResult ValidateNodePorts(
      string pipelineId,
      INodeFactory nodeFactory,
      string nodeType,
      string nodeId,
      IReadOnlyDictionary<string, InputSource> nodePortConnections,
      IReadOnlyDictionary<NodePortKey, NodePortInfo> ports,
      out Dictionary<string, List<NodeFieldValidationResult>> inputPortValidationResults,
      CultureInfo cultureInfo)
    {
      var nodePortResult = ValidationResult.Valid;
      inputPortValidationResults = new Dictionary<string, List<NodeFieldValidationResult>>();
      // The nodeType argument chooses which ports the factory returns for this node id.
      foreach (NodePortInfo nodeInputPort in nodeFactory.GetNodeInputPorts(pipelineId, nodeType, nodeId))
      {
        // The result key comes from NodeFieldCodeGenerator, while the connection lookup two lines
        // down uses the nodeId_portName key. The two must not be confused.
        string key = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, nodeInputPort.Name, nodeInputPort.Input ? FieldDirection.Input : FieldDirection.Output);
        // Every reported port gets an entry, even an optional unconnected one, which keeps an
        // empty list.
        inputPortValidationResults[key] = new List<NodeFieldValidationResult>();
        bool hasConnection = nodePortConnections.TryGetValue(GetNodeInputKey(nodeId, nodeInputPort.Name), out InputSource connection);
        // A required port with no entry, or a null entry, in the connection map is an error. An
        // optional unconnected port gets an empty list and leaves the result unchanged.
        if (nodeInputPort.Required && (!hasConnection || connection == null))
        {
          inputPortValidationResults[key].Add(new NodeFieldValidationResult(ValidationResult.HasErrors, PipelineLocalizationProvider.GetLocalizedString("NodePipeline.Constants.ErrorMessages.RequiredInputPortHasNoConnectionError", cultureInfo, nodeInputPort.Name, nodeId)));
          UpdateValidationResult(ValidationResult.HasErrors, ref nodePortResult);
        }
        else if (hasConnection && connection != null)
        {
          NodeFieldValidationResult result = ValidateInputPort(nodeId, nodeInputPort, connection, ports, cultureInfo);
          inputPortValidationResults[key].Add(result);
          UpdateValidationResult(result.Result, ref nodePortResult);
        }
      }
      // Stays Valid when the node reports no input ports.
      return nodePortResult;
    }

    /// <summary>
    /// Checks one connected input against the output it names. It returns the first problem found:
    /// a missing source port, then a type mismatch, then a nullability warning.
    /// </summary>
    private NodeFieldValidationResult ValidateInputPort(
      string nodeId,
      NodePortInfo inputPort,
      InputSource connection,
      IReadOnlyDictionary<NodePortKey, NodePortInfo> ports,
      CultureInfo cultureInfo)
    {
      // The source is looked up by its node id and output name, with false as the third part of
      // the key. If no such port exists the result is an error.
      if (!ports.TryGetValue(new NodePortKey(connection.NodeId, connection.OutputName, false), out NodePortInfo outputPort))
        return new NodeFieldValidationResult(ValidationResult.HasErrors, PipelineLocalizationProvider.GetLocalizedString("NodePipeline.Constants.ErrorMessages.OutputPortNotFoundError", cultureInfo, connection.OutputName, connection.NodeId, inputPort.Name, nodeId));
      // Types must be equal; no conversion between port types is considered.
      if (inputPort.Type != outputPort.Type)
        return new NodeFieldValidationResult(ValidationResult.HasErrors, PipelineLocalizationProvider.GetLocalizedString("NodePipeline.Constants.ErrorMessages.PortsTypeMismatchError", cultureInfo, inputPort.Name, nodeId, inputPort.Type, connection.OutputName, connection.NodeId, outputPort.Type));
      // Matching nullability on both sides is always valid.
      if (inputPort.IsNullable == outputPort.IsNullable)
        return SuccessNodeFieldValidationResult();
      // Only a non-nullable input fed by a nullable output gives a warning. A nullable input fed
      // by a non-nullable output is valid.
      return !inputPort.IsNullable && outputPort.IsNullable ? new NodeFieldValidationResult(ValidationResult.HasWarnings, PipelineLocalizationProvider.GetLocalizedString("NodePipeline.Constants.ErrorMessages.NullableAndNonNullablePortsConnectionWarning", cultureInfo, inputPort.Name, nodeId, inputPort.Type, connection.OutputName, connection.NodeId, outputPort.Type)) : SuccessNodeFieldValidationResult();
    }

    /// <summary>
    /// Must produce the same keys as the connection map built in ValidateNode, for example "n1" and
    /// "Image" give "n1_Image".
    /// </summary>
    private static string GetNodeInputKey(string nodeId, string inputPortName) => nodeId + "_" + inputPortName;

    /// <summary>
    /// Throws UserDefinedNodeValidatorNotFoundException, naming the type by FullName or Name, when
    /// no validator is registered for validatorType.
    /// </summary>
    private INodeValidator GetNodeValidator(Type validatorType) => !NodeValidators.TryGetValue(validatorType, out INodeValidator validator) ? throw new UserDefinedNodeValidatorNotFoundException(validatorType.FullName ?? validatorType.Name) : validator;

    /// <summary>
    /// Fails only when the field's Value is null. For a non-nullable value type T the comparison
    /// with null is always false, so only reference or nullable types can fail here.
    /// </summary>
    private NodeFieldValidationResult CheckRequiredNodeParameter<T>(
      string nodeId,
      NodeField<T> nodeField,
      string nodeParameterName,
      CultureInfo cultureInfo)
    {
      return nodeField.Value == null ? new NodeFieldValidationResult(ValidationResult.HasErrors, PipelineLocalizationProvider.GetLocalizedString("NodePipeline.Constants.ErrorMessages.RequiredNodeParameterValidationError", cultureInfo, nodeParameterName, nodeId)) : new NodeFieldValidationResult(ValidationResult.Valid);
    }

    /// <summary>
    /// Success results carry an empty message. The field and port maps are passed as read-only
    /// wrappers.
    /// </summary>
    private static NodeValidationResult SuccessNodeValidationResult(
      bool hasWarnings,
      Dictionary<string, List<NodeFieldValidationResult>> fieldResults,
      Dictionary<string, List<NodeFieldValidationResult>> portResults)
    {
      return new NodeValidationResult(hasWarnings ? ValidationResult.HasWarnings : ValidationResult.Valid, string.Empty, fieldResults.AsReadOnly(), portResults.AsReadOnly());
    }

    /// <summary>
    /// Every caller reaches this only on an error path, so validationResult is HasErrors there. The
    /// message is the localized node-level error that names nodeId.
    /// </summary>
    private NodeValidationResult GetErrorValidationResult(
      ValidationResult validationResult,
      string nodeId,
      Dictionary<string, List<NodeFieldValidationResult>> fieldResults,
      Dictionary<string, List<NodeFieldValidationResult>> portResults,
      CultureInfo cultureInfo) => new NodeValidationResult(validationResult, PipelineLocalizationProvider.GetLocalizedString("NodePipeline.Constants.ErrorMessages.NodeValidationError", cultureInfo, nodeId), fieldResults.AsReadOnly(), portResults.AsReadOnly());

    /// <summary>
    /// Used by ValidateInputPort for a connection that passes all its checks.
    /// </summary>
    private static NodeFieldValidationResult SuccessNodeFieldValidationResult() => new NodeFieldValidationResult(ValidationResult.Valid);

    /// <summary>
    /// Merges a new result into a running one so that severity only rises: Valid, then
    /// HasWarnings, then HasErrors. HasWarnings never overwrites HasErrors, and Valid never lowers
    /// anything. For example, merging HasWarnings, HasErrors, then HasWarnings leaves HasErrors.
    /// </summary>
    private static void UpdateValidationResult(
      ValidationResult validationResult,
      ref ValidationResult parametersValidationResult)
    {
      // Nothing changes when the new result equals the current one or is Valid.
      if (validationResult == parametersValidationResult || validationResult == ValidationResult.Valid)
        return;
      ValidationResult newValidationResult;
      // The default case keeps the current value, for example HasWarnings arriving while HasErrors
      // is already set.
      switch (validationResult)
      {
        case ValidationResult.HasWarnings when parametersValidationResult == ValidationResult.Valid:
          newValidationResult = ValidationResult.HasWarnings;
          break;
        case ValidationResult.HasErrors when parametersValidationResult != ValidationResult.HasErrors:
          newValidationResult = ValidationResult.HasErrors;
          break;
        default:
          newValidationResult = parametersValidationResult;
          break;
      }
      parametersValidationResult = newValidationResult;
    }
  }
}
