/*
 * Checks how nodes in a pipeline configuration are wired together, using port data from an
 * INodeFactory and localized messages from PipelineLocalizationProvider. Each required or
 * connected input port is matched to the output port it names, then compared by exact type and by
 * nullability. Per-port outcomes are folded by UpdateValidationResult into one status that only
 * rises from Valid to HasWarnings to HasErrors. The port table is fetched from the factory once
 * and cached in _allPorts, so every later call on the same instance reuses that first table.
 * Whole-node and field validators are looked up by type in two public dictionaries, and a lookup
 * that finds no match throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Exceptions.Validation;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Interfaces.Validation;
using NodePipeline.Abstractions.Models;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Abstractions.Validation;
using NodePipeline.Engine.Utils;
using NodePipeline.Configuration.Abstractions.Models.Execute;

namespace NodePipeline.Engine.Generated
{
    public sealed class GeneratedNodeValidator : IPipelineNodeValidator
    {
        #region Properties

        /// <summary>
        /// Node validators keyed by validator type, read by GetNodeValidator, which throws when a
        /// requested type has no entry.
        /// </summary>
        public Dictionary<Type, INodeValidator> NodeValidators { get; set; } = new Dictionary<Type, INodeValidator>();

        /// <summary>
        /// Field validators keyed by validator type and stored without their value type, so
        /// GetNodeFieldValidator&lt;T&gt; must also check that an entry implements
        /// INodeFieldValidator&lt;T&gt;.
        /// </summary>
        public Dictionary<Type, INodeFieldValidator> NodeFieldValidators { get; set; } = new Dictionary<Type, INodeFieldValidator>();

        /// <summary>
        /// Every error and warning text in this class is built through this provider's
        /// GetLocalizedString, from a message key, the culture and format arguments, so it can be
        /// replaced with another provider.
        /// </summary>
        public IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; } = new PipelineLocalizationProvider(null);

        #endregion

        #region Methods

        /// <summary>
        /// Creates the node from its configuration, applies parameter values to it through the
        /// factory, then builds a map of every connection and loads the port table.
        /// </summary>
        public NodeValidationResult ValidateNode(
            string pipelineId,
            INodeFactory nodeFactory,
            NodeConfig nodeConfig,
            List<NodeConfig> allNodes,
            Dictionary<string, object> parameters,
            CultureInfo cultureInfo)
        {
            INode node = nodeFactory.CreateNode(pipelineId, nodeConfig);

            // Runs after CreateNode because it needs the created node instance to write parameter
            // values onto.
            nodeFactory.SetNodeParametersValues(
                pipelineId,
                node,
                nodeConfig.Id,
                parameters);

            // Flattens the Inputs of every node into one map keyed by GetNodeInputKey.
            // ToDictionary throws on a repeated key, and different pairs can join to the same key.
            // For example, node "a_b" with input "c" and node "a" with input "b_c" both give
            // "a_b_c".
            Dictionary<string, InputSource?> nodeConnections = allNodes.SelectMany(q => q.Inputs.Select(
                    x => new KeyValuePair<string, InputSource?>(
                        GetNodeInputKey(q.Id, x.Key),
                        x.Value)))
                .ToDictionary(q => q.Key, q => q.Value);

            // On the first call this fills the _allPorts cache. Later calls reuse the cached
            // table.
            GetAllPorts(pipelineId, nodeFactory, allNodes);

            throw new UnknownNodeTypeException(nodeConfig.Type, nodeConfig.Id);
        }

        /// <summary>
        /// Null until the first GetAllPorts call. After that it holds the factory's port table for
        /// the life of this instance.
        /// </summary>
        private Dictionary<NodePortKey, NodePortInfo>? _allPorts;

        private IReadOnlyDictionary<NodePortKey, NodePortInfo> GetAllPorts(
            string pipelineId,
            INodeFactory nodeFactory,
            List<NodeConfig> allNodes)
        {
            // The set of distinct node type names in the configuration. These are the classes
            // whose ports the factory is asked for.
            IEnumerable<string> allNodeClassNames = allNodes.Select(q => q.Type).Distinct().ToHashSet();
            // Maps each node type to the ids of its nodes. For example, nodes n1 and n2 of type
            // Add give Add mapped to n1 and n2.
            Dictionary<string, IEnumerable<string>> allNodeInstancesByClassName = allNodes.GroupBy(
                    q => q.Type,
                    (type, g) => (type, ids: g.Select(q => q.Id)))
                .ToDictionary(q => q.type, q => q.ids);

            // The factory is only called while the cache is null, so a later call with a different
            // pipelineId or node list still gets the first table.
            _allPorts ??= nodeFactory.GetAllPorts(pipelineId, allNodeClassNames, allNodeInstancesByClassName);

            return _allPorts.AsReadOnly();
        }

        private INodeFieldValidator<T> GetNodeFieldValidator<T>(
            Type validatorType)
        {
            // Succeeds only when an entry exists and also implements the generic interface for T.
            // An entry registered for another value type falls through to the throw.
            if (NodeFieldValidators.TryGetValue(
                    validatorType,
                    out INodeFieldValidator? nodeFieldValidator)
                && nodeFieldValidator is INodeFieldValidator<T> genericValidator)
            {
                return genericValidator;
            }

            // FullName can be null for some types, so the short Name is used in its place.
            throw new UserDefinedNodeFieldValidatorNotFoundException(validatorType.FullName ?? validatorType.Name);
        }

        /// <summary>
        /// Returns the combined status of all input ports of one node. The out dictionary gets one
        /// list per port, keyed by field code, and the list stays empty for an optional port with
        /// no connection.
        /// </summary>
        private ValidationResult ValidateNodePorts(
            string pipelineId,
            INodeFactory nodeFactory,
            string nodeType,
            string nodeId,
            IReadOnlyDictionary<string, InputSource?> nodePortConnections,
            IReadOnlyDictionary<NodePortKey, NodePortInfo> ports,
            out Dictionary<string, List<NodeFieldValidationResult>> inputPortValidationResults,
            CultureInfo cultureInfo)
        {
            ValidationResult portsValidationResult = ValidationResult.Valid;

            inputPortValidationResults = new Dictionary<string, List<NodeFieldValidationResult>>();

            foreach (NodePortInfo inputPort in nodeFactory.GetNodeInputPorts(pipelineId, nodeType, nodeId))
            {
                // The direction passed in follows the port's own Input flag, so the code matches
                // how the field is shown elsewhere.
                string fieldCode = NodeFieldCodeGenerator.GenerateFieldCode(
                    nodeId,
                    inputPort.Name,
                    inputPort.Input ? FieldDirection.Input : FieldDirection.Output);

                // Each port starts with a fresh list. A second port with the same field code would
                // replace the first port's list.
                inputPortValidationResults[fieldCode] = [];

                // The key is built with the same GetNodeInputKey format used when the connection
                // map was made, so the lookup can match.
                bool portExists = nodePortConnections.TryGetValue(
                    GetNodeInputKey(nodeId, inputPort.Name),
                    out InputSource? nodeConnection);

                // An optional input with no entry, or with a null value, is silently accepted. A
                // required input with either is reported as having no connection.
                if (inputPort.Required && (!portExists || nodeConnection == null))
                {
                    inputPortValidationResults[fieldCode]
                        .Add(new NodeFieldValidationResult(
                            ValidationResult.HasErrors,
                            PipelineLocalizationProvider.GetLocalizedString(
                                "NodePipeline.Constants.ErrorMessages.RequiredInputPortHasNoConnectionError",
                                cultureInfo,
                                inputPort.Name,
                                nodeId)));

                    UpdateValidationResult(ValidationResult.HasErrors, ref portsValidationResult);
                }
                else if (portExists && nodeConnection != null)
                {
                    // Only reached when a real source exists, so ValidateInputPort always gets a
                    // non-null connection.
                    NodeFieldValidationResult inputPortValidationResult = ValidateInputPort(
                        nodeId,
                        inputPort,
                        nodeConnection,
                        ports,
                        cultureInfo);

                    inputPortValidationResults[fieldCode].Add(inputPortValidationResult);

                    UpdateValidationResult(inputPortValidationResult.Result, ref portsValidationResult);
                }
            }

            return portsValidationResult;
        }

        /// <summary>
        /// Runs its checks in order (output port exists, types are equal, nullability is
        /// compatible) and returns at the first one that fails.
        /// </summary>
        private NodeFieldValidationResult ValidateInputPort(
            string nodeId,
            NodePortInfo inputPort,
            InputSource connection,
            IReadOnlyDictionary<NodePortKey, NodePortInfo> ports,
            CultureInfo cultureInfo)
        {
            // Looks up the source port by its node id and output name, with false as the third key
            // part.
            bool hasConnection = ports.TryGetValue(
                new NodePortKey(connection.NodeId, connection.OutputName, false),
                out NodePortInfo? outputPort);

            if (!hasConnection)
            {
                return new NodeFieldValidationResult(
                    ValidationResult.HasErrors,
                    PipelineLocalizationProvider.GetLocalizedString(
                        "NodePipeline.Constants.ErrorMessages.OutputPortNotFoundError",
                        cultureInfo,
                        connection.OutputName,
                        connection.NodeId,
                        inputPort.Name,
                        nodeId));
            }

            // The earlier lookup succeeded, so outputPort is non-null here. Types must match
            // exactly; no conversion between compatible types is allowed.
            if (inputPort.Type != outputPort!.Type)
            {
                return new NodeFieldValidationResult(
                    ValidationResult.HasErrors,
                    PipelineLocalizationProvider.GetLocalizedString(
                        "NodePipeline.Constants.ErrorMessages.PortsTypeMismatchError",
                        cultureInfo,
                        inputPort.Name,
                        nodeId,
                        inputPort.Type,
                        connection.OutputName,
                        connection.NodeId,
                        outputPort.Type));
            }

            // If both sides have the same nullability, the result is Valid. A non-nullable input
            // fed by a nullable output gives a warning. A nullable input fed by a non-nullable
            // output falls to the default case and is Valid.
            switch (inputPort.IsNullable)
            {
                case var isNullable when isNullable == outputPort.IsNullable:
                    return SuccessNodeFieldValidationResult();

                case false when outputPort.IsNullable:
                    return new NodeFieldValidationResult(
                        ValidationResult.HasWarnings,
                        PipelineLocalizationProvider.GetLocalizedString(
                            "NodePipeline.Constants.ErrorMessages.NullableAndNonNullablePortsConnectionWarning",
                            cultureInfo,
                            inputPort.Name,
                            nodeId,
                            inputPort.Type,
                            connection.OutputName,
                            connection.NodeId,
                            outputPort.Type));

                default:
                    return SuccessNodeFieldValidationResult();
            }
        }

        /// <summary>
        /// For example, node n1 and input value give "n1_value".
        /// </summary>
        private static string GetNodeInputKey(string nodeId, string inputPortName)
        {
            return nodeId + '_' + inputPortName;
        }

        private INodeValidator GetNodeValidator(
            Type validatorType)
        {
            if (!NodeValidators.TryGetValue(validatorType, out INodeValidator? nodeValidator))
            {
                throw new UserDefinedNodeValidatorNotFoundException(validatorType.FullName ?? validatorType.Name);
            }

            return nodeValidator;
        }

        /// <summary>
        /// Only a null value is an error. Any non-null value passes, for example 0 in an int field.
        /// </summary>
        private NodeFieldValidationResult CheckRequiredNodeParameter<T>(
            string nodeId,
            NodeField<T> nodeField,
            string nodeParameterName,
            CultureInfo cultureInfo)
        {
            if (nodeField.Value == null)
            {
                return new NodeFieldValidationResult(
                    ValidationResult.HasErrors,
                    PipelineLocalizationProvider.GetLocalizedString(
                        "NodePipeline.Constants.ErrorMessages.RequiredNodeParameterValidationError",
                        cultureInfo,
                        nodeParameterName,
                        nodeId));
            }

            return new NodeFieldValidationResult(ValidationResult.Valid, null);
        }

        /// <summary>
        /// Has no message text. The status is HasWarnings when the flag is set and Valid otherwise.
        /// </summary>
        private static NodeValidationResult SuccessNodeValidationResult(
            bool hasWarnings,
            Dictionary<string, List<NodeFieldValidationResult>> fieldResults,
            Dictionary<string, List<NodeFieldValidationResult>> portResults)
        {
            return new NodeValidationResult(
                hasWarnings ? ValidationResult.HasWarnings : ValidationResult.Valid,
                string.Empty,
                fieldResults.AsReadOnly(),
                portResults.AsReadOnly());
        }

        /// <summary>
        /// Passes the given status through unchanged and adds a localized summary message that
        /// names the node.
        /// </summary>
        private NodeValidationResult GetErrorValidationResult(
            ValidationResult validationResult,
            string nodeId,
            Dictionary<string, List<NodeFieldValidationResult>> fieldResults,
            Dictionary<string, List<NodeFieldValidationResult>> portResults,
            CultureInfo cultureInfo)
        {
            return new NodeValidationResult(
                validationResult,
                PipelineLocalizationProvider.GetLocalizedString(
                    "NodePipeline.Constants.ErrorMessages.NodeValidationError",
                    cultureInfo,
                    nodeId),
                fieldResults.AsReadOnly(),
                portResults.AsReadOnly());
        }

        #endregion

        #region Helper methods

        private static NodeFieldValidationResult SuccessNodeFieldValidationResult()
        {
            return new NodeFieldValidationResult(ValidationResult.Valid, null);
        }

        /// <summary>
        /// Folds one result into a running status that only moves up the order Valid, HasWarnings,
        /// HasErrors. For example, Valid then HasWarnings gives HasWarnings, and a later Valid leaves
        /// it at HasWarnings. Once the status is HasErrors, nothing lowers it.
        /// </summary>
        private static void UpdateValidationResult(ValidationResult validationResult,
            ref ValidationResult parametersValidationResult)
        {
            // A Valid result or a repeat of the current status never changes the running status,
            // so the switch below only handles a rise.
            if (validationResult == parametersValidationResult || validationResult == ValidationResult.Valid)
            {
                return;
            }

            // Only a rise gets past the guard above. HasWarnings applies only over Valid, and
            // HasErrors applies over anything lower.
            parametersValidationResult = validationResult switch
            {
                ValidationResult.HasWarnings
                    when parametersValidationResult == ValidationResult.Valid
                    => ValidationResult.HasWarnings,
                ValidationResult.HasErrors
                    when parametersValidationResult != ValidationResult.HasErrors
                    => ValidationResult.HasErrors,
                _ => parametersValidationResult
            };
        }

        #endregion
    }
}
