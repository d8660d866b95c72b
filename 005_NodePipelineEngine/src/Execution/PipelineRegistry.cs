using System.Globalization;

using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Abstractions.Results;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Exceptions.PipelineRegistry.Registration;
using NodePipeline.Engine.Graph;

namespace NodePipeline.Engine.Execution
{
    /// <summary>
    /// Global registry for pipeline name and build patterns.
    /// Responsible for caching pipeline structure and metadata for reuse.
    /// </summary>
    public partial class PipelineRegistry
    {
        /// <summary>
        /// This is the per-pipeline structure cached at registration: node configs, node
        /// parameters, and the execution order.
        /// </summary>
        private record CachedPipeline(
            Dictionary<string, NodeConfig> NodeConfigCache,
            Dictionary<string, Dictionary<string, object>> NodeParameterCache,
            List<string> TopologicalOrder
        );

        private readonly Dictionary<string, CachedPipeline> _pipelines = [];

        /// <summary>
        /// 嘗試從設定檔註冊管道。
        /// Try to register a pipeline from a given configuration.
        /// <para><b>指定的 <paramref name="pipelineId"/> 必須在設定檔中存在。</b></para>
        /// </summary>
        /// <param name="nodeValidationResults">The node validation results for this pipeline registration.</param>
        /// <returns>True if registered, false otherwise.</returns>
        public bool TryRegister(
            INodeFactory nodeFactory, 
            IPipelineNodeValidator nodeValidator, 
            string pipelineId,
            PipelineConfig config, 
            out Dictionary<string, NodeValidationResult> nodeValidationResults,
            bool treatWarningsAsErrors = false, 
            CultureInfo? cultureInfo = null 
        )
        {
            var registrationResult = Register(
                nodeFactory: nodeFactory,
                nodeValidator: nodeValidator,
                pipelineId: pipelineId,
                config: config,
                treatWarningsAsErrors: treatWarningsAsErrors,
                cultureInfo: cultureInfo
            );

            nodeValidationResults = registrationResult.NodeValidationResults;

            return registrationResult.Success;
        }


        /// <summary>
        /// 註冊一條新的管道。
        /// <para><b>指定的 <paramref name="pipelineId"/> 必須在設定檔中存在。</b></para>
        /// </summary>
        /// <param name="nodeFactory">The node factory to create node instances.</param>
        /// <param name="nodeValidator">The validator to validate node types and data.</param>
        /// <param name="pipelineId">The pipeline ID to register.</param>
        /// <param name="config">The pipeline configuration.</param>
        /// <param name="treatWarningsAsErrors">If true, validation warnings will be treated as errors.</param>
        /// <param name="cultureInfo">The culture info for localized error messages.</param>
        /// <returns>A PipelineRegistrationResult indicating success or failure with detailed information.</returns>
        public PipelineRegistrationResult Register(
            INodeFactory nodeFactory, 
            IPipelineNodeValidator nodeValidator, 
            string pipelineId,
            PipelineConfig config, 
            bool treatWarningsAsErrors = false, 
            CultureInfo? cultureInfo = null 
        )
        {
            // init container
            var nodeValidationResults = new Dictionary<string, NodeValidationResult>();

            // duplicate node ids
            if (HasDuplicateNodeIds(config))
                throw new DuplicateNodeIdsException(pipelineId, key: Key + "1");

            // Both caches are built before validation, so they are ready once all checks pass.
            var nodeParameterCache = GetNodeParameterCache(config);
            var nodeConfigCache = GetNodeConfigCache(config);

            // Node type validation
            var typeValidatorResult = NodeTypeValidator.ValidateNodeTypes(
                nodeFactory: nodeFactory,
                nodeValidator: nodeValidator,
                config: config,
                cultureInfo: cultureInfo
            );

            // Type errors end registration before data validation, so data checks only run on
            // nodes whose types are valid.
            if (typeValidatorResult.HasError)
            {
                nodeValidationResults = typeValidatorResult.NodeValidationResults;

                return PipelineRegistrationResult.Failure(
                    pipelineId: pipelineId,
                    nodeValidationResults: nodeValidationResults
                );
            }

            // Node data validation (optional)
            var dataValidatorResult = NodeDataValidator.ValidateNodeData(
                nodeFactory: nodeFactory,
                nodeValidator: nodeValidator,
                config: config,
                treatWarningsAsErrors: treatWarningsAsErrors,
                cultureInfo: cultureInfo
            );

            // Warnings fail registration only when treatWarningsAsErrors is set.
            if (dataValidatorResult.HasError || (treatWarningsAsErrors && dataValidatorResult.HasWarning))
            {
                nodeValidationResults = dataValidatorResult.NodeValidationResults;

                return PipelineRegistrationResult.Failure(
                    pipelineId: pipelineId,
                    nodeValidationResults: nodeValidationResults
                );
            }

            // Create node to port mapping
            var nodeToPortMap = new Dictionary<string, string>();
            foreach (var node in config.Nodes)
            {
                // A new instance is created per node only to inspect its interfaces; the
                // null-forgiving operator assumes the factory returns an instance for any type
                // that passed validation.
                var nodeInstance = nodeFactory.CreateNode(node.TypeName, pipelineId, node.Id);
                var nodeType = nodeInstance!.GetType();
                var nodeInterfaces = nodeType.GetInterfaces();

                // Check if node implements any of the known node interfaces
                string? portType = null;
                // Interfaces are matched by simple name only, and the first match in GetInterfaces
                // order wins for a node that implements several.
                foreach (var iface in nodeInterfaces)
                {
                    if (iface.Name == "INodeInitialization")
                    {
                        portType = "Initialization";
                        break;
                    }
                    else if (iface.Name == "INodeSimpleExecution")
                    {
                        portType = "SimpleExecution";
                        break;
                    }
                    else if (iface.Name == "INodeDataTransform")
                    {
                        portType = "DataTransform";
                        break;
                    }
                    else if (iface.Name == "INodeDataValidator")
                    {
                        portType = "DataValidator";
                        break;
                    }
                    else if (iface.Name == "INodeSideEffect")
                    {
                        portType = "SideEffect";
                        break;
                    }
                }

                if (portType != null)
                {
                    nodeToPortMap[node.Id] = portType;
                }
                else
                {
                    // If no known interface is found, treat as unsupported node type
                    nodeValidationResults[node.Id] = NodeValidationResult.Failure(
                        nodeId: node.Id,
                        errors: [new()
                        {
                            Code = NodeValidationErrorCode.DataValidationFailed,
                            Message = $"Node type '{node.TypeName}' does not implement any known node interface for port type identification.",
                            Details = $"Node '{node.Id}' is of unsupported type '{node.TypeName}'.",
                            NodeId = node.Id,
                            TypeName = node.TypeName,
                            CanAutoFix = false
                        }]
                    );

                    // Fails on the first unsupported node; the remaining nodes are not inspected.
                    return PipelineRegistrationResult.Failure(
                        pipelineId: pipelineId,
                        nodeValidationResults: nodeValidationResults,
                        hasWarnings: true
                    );
                }
            }

            // to CachedPipeline
            var graph = PipelineGraphBuilder.Build(config);
            // A cycle makes the order null; such a pipeline fails registration and is not cached.
            var topoOrder = TopologicalSorter.Sort(graph);
            if (topoOrder is null)
            {
                return PipelineRegistrationResult.Failure(
                    pipelineId: pipelineId,
                    nodeValidationResults: nodeValidationResults
                );
            }

            var cached = new CachedPipeline(
                nodeConfigCache,
                nodeParameterCache,
                topoOrder
            );
            // Registering an existing id replaces the earlier cached pipeline.
            _pipelines[pipelineId] = cached;

            return PipelineRegistrationResult.Success(
                pipelineId: pipelineId,
                nodeValidationResults: nodeValidationResults,
                nodeToPortMap: nodeToPortMap
            );
        }

        /// <summary>
        /// 移除註冊的管道。
        /// </summary>
        public bool Remove(string name)
        {
            return _pipelines.Remove(name);
        }

        public bool Contains(string name)
        {
            return _pipelines.ContainsKey(name);
        }

        public IEnumerable<string> ListNames()
        {
            // A copy of the names is returned, so later registration or removal does not change
            // the returned list.
            return _pipelines.Keys.ToList();
        }
    }
}
