/*
 * Builds image-pipeline nodes from configuration entries and answers the engine's questions about
 * each node type: which parameters it has, how to parse them and what their defaults are, which
 * ports it has, and how to wire one node's outputs into another's inputs. Most public entry points
 * branch on either the configured type string or the node's runtime class, then call a per-type
 * helper that holds that type's field names and types. CreateNode must run first, because it
 * assigns the NodeField objects that setting parameters, looking up outputs and wiring ports later
 * read and link. Port wiring also needs every source node to be in the createdNodes map already.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Exceptions.NodeFactory;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using NodePipeline.Application;
using NodePipeline.Application.Nodes;
using NodePipeline.Configuration.Abstractions.Models.Execute;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Abstractions.Validation;
using NodePipeline.Engine.NodeFields;
using NodePipeline.Engine.Utils;

namespace NodePipeline.Engine.Generated;

/// <summary>
/// Generated node factory
/// </summary>
public sealed class GeneratedNodeFactory : INodeFactory
{
    /// <inheritdoc />
    public Dictionary<string, Func<INode>> NodeFactories { get; set; } = [];

    /// <inheritdoc />
    public IPipelineLocalizationProvider PipelineLocalizationProvider { get; set; } = new PipelineLocalizationProvider();

    /// <inheritdoc/>
    public INode CreateNode(string pipelineId, NodeConfig config)
    {
        INode node;

        // A factory registered in NodeFactories under the exact configured type string takes
        // precedence over the built-in switch below. Registering a key equal to a built-in type
        // name therefore replaces how that type is built. The factory's node still goes through
        // InitializeNodeFields, so its runtime class must be one that method recognises, or
        // creation ends in NodeNotFoundException.
        if (NodeFactories.TryGetValue(config.Type, out var nodeFactory))
        {
            node = nodeFactory();
            // Returns right after the fields are built and skips the built-in switch entirely.
            InitializeNodeFields(pipelineId, node, config.Id);
            return node;
        }

        // Cases compare against the trimmed type name, so the configured Type must equal what
        // NodeNamePrefixSettings.TrimNodeName yields, not the full class name.
        switch (config.Type)
        {
            // FileImageSource2 and SaveImage2 have no built-in construction here. Reaching these
            // cases means no factory was registered for them in NodeFactories, so creation fails
            // with NodeCanNotBeInitializedWithoutFactoryException rather than the generic
            // not-found error.
            case var _ when config.Type == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource2"):
                throw new NodeCanNotBeInitializedWithoutFactoryException(pipelineId, config.Type, config.Id);
            // Each guard calls TrimNodeName again and compares the result with ordinal string
            // equality. A configured Type that differs in casing or has extra whitespace falls
            // through to the default case.
            case var _ when config.Type == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource"):
                node = new FileImageSourceNode();
                break;
            case var _ when config.Type == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.GaussianBlur"):
                node = new GaussianBlurNode();
                break;
            case var _ when config.Type == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.MaskApply"):
                node = new MaskApplyNode();
                break;
            case var _ when config.Type == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.SaveImage2"):
                throw new NodeCanNotBeInitializedWithoutFactoryException(pipelineId, config.Type, config.Id);
            // SaveImageNode is matched by the literal name FileImageDestination rather than a
            // trimmed class name. The same literal appears in every other switch and in
            // GetNodeType, so renaming it means changing all of them together.
            case "FileImageDestination":
                node = new SaveImageNode();
                break;
            default:
                // An unknown type with no registered factory ends here. The exception carries the
                // pipeline id, the configured type and the node id for reporting.
                throw new NodeNotFoundException(pipelineId, config.Type, config.Id);
        }

        // Fields are built after construction so that later calls such as SetNodeParametersValues
        // and ConnectPorts find NodeField objects to write into and link.
        InitializeNodeFields(pipelineId, node, config.Id);
        // Returns the node built by the switch. The null-coalescing throw would report
        // NodeWasNotInitializedException with the same pipeline, type and node ids.
        return node ?? throw new NodeWasNotInitializedException(pipelineId, config.Type, config.Id);
    }

    /// <summary>
    /// Initializes node field collections
    /// </summary>
    private void InitializeNodeFields(string pipelineId, INode node, string nodeId)
    {
        // Dispatch uses the node's runtime class, not the configured type string, which is why
        // factory-created nodes pass through the same initialisers. If one of these classes
        // derived from another, case order would matter, because the first matching pattern wins.
        switch (node)
        {
            case FileImageSource2Node fileImageSource2Node:
                Initialize__NodePipeline_Application_Nodes_FileImageSource2Node__NodeFields(fileImageSource2Node, nodeId);
                break;
            case FileImageSourceNode fileImageSourceNode:
                Initialize__NodePipeline_Application_Nodes_FileImageSourceNode__NodeFields(fileImageSourceNode, nodeId);
                break;
            case GaussianBlurNode gaussianBlurNode:
                Initialize__NodePipeline_Application_Nodes_GaussianBlurNode__NodeFields(gaussianBlurNode, nodeId);
                break;
            case MaskApplyNode maskApplyNode:
                Initialize__NodePipeline_Application_Nodes_MaskApplyNode__NodeFields(maskApplyNode, nodeId);
                break;
            case SaveImage2Node saveImage2Node:
                Initialize__NodePipeline_Application_Nodes_SaveImage2Node__NodeFields(saveImage2Node, nodeId);
                break;
            case SaveImageNode saveImageNode:
                Initialize__NodePipeline_Application_Nodes_SaveImageNode__NodeFields(saveImageNode, nodeId);
                break;
            default:
                // Reached when a registered factory returns a class that has no initialiser here.
                // The exception reports the runtime class's short name, not the configured type.
                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);
        }
    }

    private static void Initialize__NodePipeline_Application_Nodes_FileImageSource2Node__NodeFields(FileImageSource2Node node, string nodeId)
    {
        // Each field's Code comes from GenerateFieldCode, using the same node id, name and
        // direction that GetNodeOutputs and TryConnectPorts later rebuild as lookup keys. The name
        // string here must therefore stay identical to those.
        node.Output = new NodeField<ImageBuffer>
        {
            Name = "Output",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Output", FieldDirection.Output),
            Direction = FieldDirection.Output
        };
    }
    /// <summary>
    /// FileImageSourceNode gets three string Parameter fields and two Output fields. The Parameter
    /// names must match those yielded by GetParameterCodes, parsed by ReadParameterValue and read
    /// by SetNodeParametersValues for this type.
    /// </summary>
    private static void Initialize__NodePipeline_Application_Nodes_FileImageSourceNode__NodeFields(FileImageSourceNode node, string nodeId)
    {
        node.FileName = new NodeField<string>
        {
            Name = "FileName",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "FileName", FieldDirection.Parameter),
            Direction = FieldDirection.Parameter
        };
        node.Extension = new NodeField<string>
        {
            Name = "Extension",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Extension", FieldDirection.Parameter),
            Direction = FieldDirection.Parameter
        };
        node.Directory = new NodeField<string>
        {
            Name = "Directory",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Directory", FieldDirection.Parameter),
            Direction = FieldDirection.Parameter
        };
        // Output is declared as NodeField<ImageBuffer?> rather than NodeField<ImageBuffer>. Wiring
        // it into an ImageBuffer input therefore cannot take the exact typed path in
        // TryConnectPorts and goes through the nullable-struct branch of ConnectPortsStruct
        // instead.
        node.Output = new NodeField<ImageBuffer?>
        {
            Name = "Output",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Output", FieldDirection.Output),
            Direction = FieldDirection.Output
        };
        node.ImageLoaded = new NodeField<bool>
        {
            Name = "ImageLoaded",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "ImageLoaded", FieldDirection.Output),
            Direction = FieldDirection.Output
        };
    }
    /// <summary>
    /// GaussianBlurNode has one ImageBuffer input, an int Radius parameter and one ImageBuffer
    /// output. Radius is the only name its parameter helpers below accept.
    /// </summary>
    private static void Initialize__NodePipeline_Application_Nodes_GaussianBlurNode__NodeFields(GaussianBlurNode node, string nodeId)
    {
        node.Input = new NodeField<ImageBuffer>
        {
            Name = "Input",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Input", FieldDirection.Input),
            Direction = FieldDirection.Input
        };
        node.Radius = new NodeField<int>
        {
            Name = "Radius",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Radius", FieldDirection.Parameter),
            Direction = FieldDirection.Parameter
        };
        node.Output = new NodeField<ImageBuffer>
        {
            Name = "Output",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Output", FieldDirection.Output),
            Direction = FieldDirection.Output
        };
    }
    /// <summary>
    /// MaskApplyNode has three Input fields (two ImageBuffer, one bool), one MaskMode Parameter and
    /// one ImageBuffer Output named OutputImage rather than Output.
    /// </summary>
    private static void Initialize__NodePipeline_Application_Nodes_MaskApplyNode__NodeFields(MaskApplyNode node, string nodeId)
    {
        node.InputImage = new NodeField<ImageBuffer>
        {
            Name = "InputImage",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "InputImage", FieldDirection.Input),
            Direction = FieldDirection.Input
        };
        node.Mask = new NodeField<ImageBuffer>
        {
            Name = "Mask",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Mask", FieldDirection.Input),
            Direction = FieldDirection.Input
        };
        // HasMask is a bool Input port, not a Parameter. Its value arrives from another node's
        // output through ConnectPorts, not from configuration parameters, and it is absent from
        // GetParameterCodes.
        node.HasMask = new NodeField<bool>
        {
            Name = "HasMask",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "HasMask", FieldDirection.Input),
            Direction = FieldDirection.Input
        };
        node.Mode = new NodeField<MaskMode>
        {
            Name = "Mode",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Mode", FieldDirection.Parameter),
            Direction = FieldDirection.Parameter
        };
        node.OutputImage = new NodeField<ImageBuffer>
        {
            Name = "OutputImage",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "OutputImage", FieldDirection.Output),
            Direction = FieldDirection.Output
        };
    }
    /// <summary>
    /// SaveImage2Node has a single Input field. This matches its empty parameter list, its empty
    /// outputs map and its lack of defaults further down.
    /// </summary>
    private static void Initialize__NodePipeline_Application_Nodes_SaveImage2Node__NodeFields(SaveImage2Node node, string nodeId)
    {
        node.Input = new NodeField<ImageBuffer>
        {
            Name = "Input",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Input", FieldDirection.Input),
            Direction = FieldDirection.Input
        };
    }
    private static void Initialize__NodePipeline_Application_Nodes_SaveImageNode__NodeFields(SaveImageNode node, string nodeId)
    {
        // This input is named with a lower-case 'input', unlike the 'Input' used by
        // GaussianBlurNode and SaveImage2Node. The port map and the connection key use the same
        // lower-case name, so a pipeline configuration must wire this node under 'input'.
        node.Input = new NodeField<ImageBuffer>
        {
            Name = "input",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "input", FieldDirection.Input),
            Direction = FieldDirection.Input
        };
        node.FileName = new NodeField<string>
        {
            Name = "FileName",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "FileName", FieldDirection.Parameter),
            Direction = FieldDirection.Parameter
        };
        node.Extension = new NodeField<string>
        {
            Name = "Extension",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Extension", FieldDirection.Parameter),
            Direction = FieldDirection.Parameter
        };
        node.Directory = new NodeField<string>
        {
            Name = "Directory",
            Code = NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Directory", FieldDirection.Parameter),
            Direction = FieldDirection.Parameter
        };
    }

    /// <inheritdoc/>
    public IEnumerable<string> GetParameterCodes(string nodeType)
    {
        // The switch runs as soon as GetParameterCodes is called, so an unknown type throws
        // NodeTypeNotFoundException at once. The per-type sequences it returns are iterators whose
        // bodies run only when enumerated.
        switch (nodeType)
        {
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource2"):
                return GetParameterCodesFor__NodePipeline_Application_Nodes_FileImageSource2Node__Node();
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource"):
                return GetParameterCodesFor__NodePipeline_Application_Nodes_FileImageSourceNode__Node();
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.GaussianBlur"):
                return GetParameterCodesFor__NodePipeline_Application_Nodes_GaussianBlurNode__Node();
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.MaskApply"):
                return GetParameterCodesFor__NodePipeline_Application_Nodes_MaskApplyNode__Node();
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.SaveImage2"):
                return GetParameterCodesFor__NodePipeline_Application_Nodes_SaveImage2Node__Node();
            case "FileImageDestination":
                return GetParameterCodesFor__NodePipeline_Application_Nodes_SaveImageNode__Node();
            default:
                throw new NodeTypeNotFoundException(nodeType);
        }
    }
    /// <summary>
    /// FileImageSource2 exposes no parameters, so the sequence is empty.
    /// </summary>
    private IEnumerable<string> GetParameterCodesFor__NodePipeline_Application_Nodes_FileImageSource2Node__Node()
    {
        yield break;
    }
    /// <summary>
    /// Lists only Parameter fields; Input and Output ports are reported by GetNodePorts instead.
    /// </summary>
    private IEnumerable<string> GetParameterCodesFor__NodePipeline_Application_Nodes_FileImageSourceNode__Node()
    {
        // Names are yielded in the same order in which the field initialiser and
        // SetNodeParametersValues handle them. Each name is exactly a key accepted by the matching
        // ReadParameterValue and default-value helpers.
        yield return "FileName";

        yield return "Extension";

        yield return "Directory";

        yield break;
    }
    private IEnumerable<string> GetParameterCodesFor__NodePipeline_Application_Nodes_GaussianBlurNode__Node()
    {
        yield return "Radius";

        yield break;
    }
    private IEnumerable<string> GetParameterCodesFor__NodePipeline_Application_Nodes_MaskApplyNode__Node()
    {
        yield return "Mode";

        yield break;
    }
    private IEnumerable<string> GetParameterCodesFor__NodePipeline_Application_Nodes_SaveImage2Node__Node()
    {
        yield break;
    }
    private IEnumerable<string> GetParameterCodesFor__NodePipeline_Application_Nodes_SaveImageNode__Node()
    {
        yield return "FileName";

        yield return "Extension";

        yield return "Directory";

        yield break;
    }

    /// <inheritdoc/>
    public object? ReadParameterValue(string pipelineId, string nodeId, string nodeType, string parameterName, string valueString)
    {
        // The public signature takes nodeId before nodeType, but the per-type readers take
        // nodeType before nodeId. Each call below passes them in the reader's order, so keep that
        // order when adding a type.
        switch (nodeType)
        {
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource2"):
                return ReadParameterValueFrom__NodePipeline_Application_Nodes_FileImageSource2Node__Node(pipelineId, nodeType, nodeId, parameterName, valueString);
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource"):
                return ReadParameterValueFrom__NodePipeline_Application_Nodes_FileImageSourceNode__Node(pipelineId, nodeType, nodeId, parameterName, valueString);
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.GaussianBlur"):
                return ReadParameterValueFrom__NodePipeline_Application_Nodes_GaussianBlurNode__Node(pipelineId, nodeType, nodeId, parameterName, valueString);
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.MaskApply"):
                return ReadParameterValueFrom__NodePipeline_Application_Nodes_MaskApplyNode__Node(pipelineId, nodeType, nodeId, parameterName, valueString);
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.SaveImage2"):
                return ReadParameterValueFrom__NodePipeline_Application_Nodes_SaveImage2Node__Node(pipelineId, nodeType, nodeId, parameterName, valueString);
            case "FileImageDestination":
                return ReadParameterValueFrom__NodePipeline_Application_Nodes_SaveImageNode__Node(pipelineId, nodeType, nodeId, parameterName, valueString);
            default:
                throw new NodeTypeNotFoundException(nodeType);
        }
    }

    /// <summary>
    /// FileImageSource2 has no parameters, so any name is reported as not found, whatever
    /// valueString holds.
    /// </summary>
    private static object? ReadParameterValueFrom__NodePipeline_Application_Nodes_FileImageSource2Node__Node(string pipelineId, string nodeType, string nodeId, string parameterName, string valueString)
    {
        throw new NodeParameterNotFoundException(pipelineId, parameterName, nodeType, nodeId);
    }
    private static object? ReadParameterValueFrom__NodePipeline_Application_Nodes_FileImageSourceNode__Node(string pipelineId, string nodeType, string nodeId, string parameterName, string valueString)
    {
        // Each parameter name maps to the CLR type of its field and is parsed by ParseParameter.
        // Names are matched case-sensitively, and any name other than these three throws
        // NodeParameterNotFoundException.
        switch (parameterName)
        {

            case "FileName":
                return ParseParameter<string>(valueString);

            case "Extension":
                return ParseParameter<string>(valueString);

            case "Directory":
                return ParseParameter<string>(valueString);
            default:
                throw new NodeParameterNotFoundException(pipelineId, parameterName, nodeType, nodeId);
        }
    }
    private static object? ReadParameterValueFrom__NodePipeline_Application_Nodes_GaussianBlurNode__Node(string pipelineId, string nodeType, string nodeId, string parameterName, string valueString)
    {
        switch (parameterName)
        {

            case "Radius":
                // Radius is parsed with int.Parse under the current culture. An empty string
                // yields 0 and '7' yields 7, while '7.5' or a value beyond the Int32 range throws
                // from int.Parse.
                return ParseParameter<int>(valueString);
            default:
                throw new NodeParameterNotFoundException(pipelineId, parameterName, nodeType, nodeId);
        }
    }
    private static object? ReadParameterValueFrom__NodePipeline_Application_Nodes_MaskApplyNode__Node(string pipelineId, string nodeType, string nodeId, string parameterName, string valueString)
    {
        switch (parameterName)
        {

            case "Mode":
                // Mode is parsed with Enum.Parse, which matches member names case-sensitively and
                // also accepts numeric strings. An empty string yields the enum's zero value.
                return ParseParameter<MaskMode>(valueString);
            default:
                throw new NodeParameterNotFoundException(pipelineId, parameterName, nodeType, nodeId);
        }
    }
    private static object? ReadParameterValueFrom__NodePipeline_Application_Nodes_SaveImage2Node__Node(string pipelineId, string nodeType, string nodeId, string parameterName, string valueString)
    {
        throw new NodeParameterNotFoundException(pipelineId, parameterName, nodeType, nodeId);
    }
    private static object? ReadParameterValueFrom__NodePipeline_Application_Nodes_SaveImageNode__Node(string pipelineId, string nodeType, string nodeId, string parameterName, string valueString)
    {
        switch (parameterName)
        {

            case "FileName":
                return ParseParameter<string>(valueString);

            case "Extension":
                return ParseParameter<string>(valueString);

            case "Directory":
                return ParseParameter<string>(valueString);
            default:
                throw new NodeParameterNotFoundException(pipelineId, parameterName, nodeType, nodeId);
        }
    }

    /// <inheritdoc/>
    public Dictionary<NodePortKey, NodePortInfo> GetAllPorts(string pipelineId, HashSet<string> nodeTypes, Dictionary<string, IEnumerable<string>> nodeList)
    {
        // Collects the ports of every node id of every requested type into one map. A type in
        // nodeTypes with no entry in nodeList adds nothing, while a type listed in nodeList but
        // unknown to GetNodePorts throws NodeNotFoundException.
        var result = new Dictionary<NodePortKey, NodePortInfo>();
        foreach (var nodeType in nodeTypes)
        {
            if (nodeList.TryGetValue(nodeType, out var ids))
            {
                foreach (var nodeId in ids)
                {
                    // Dictionary.Add throws ArgumentException on a key equal to one already
                    // present, so a repeated port key fails the whole call rather than keeping
                    // either entry.
                    foreach (var kvp in GetNodePorts(pipelineId, nodeType, nodeId))
                        result.Add(kvp.Key, kvp.Value);
                }
            }
        }
        return result;
    }

    /// <inheritdoc />
    public IEnumerable<NodePortInfo> GetNodeInputPorts(string pipelineId, string nodeType, string nodeId)
    {
        // Because this method is an iterator, GetNodePorts runs only when the caller starts
        // enumerating. An unknown node type therefore raises its exception at that point rather
        // than at the call.
        var allPorts = GetNodePorts(pipelineId, nodeType, nodeId);
        foreach (var kvp in allPorts)
        {
            // The boolean passed as the third NodePortKey argument is read back here as Key.Input.
            // The per-type maps set it to true for input ports and false for output ports.
            if (kvp.Key.Input)
                yield return kvp.Value;
        }
    }

    /// <summary>
    /// Gets node ports
    /// </summary>
    private Dictionary<NodePortKey, NodePortInfo> GetNodePorts(string pipelineId, string nodeType, string nodeId)
    {
        // Builds a fresh dictionary on each call, so callers can add to or change the result
        // without affecting later calls.
        switch (nodeType)
        {

            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource2"):
                return Get__NodePipeline_Application_Nodes_FileImageSource2Node__NodePorts(nodeId);
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource"):
                return Get__NodePipeline_Application_Nodes_FileImageSourceNode__NodePorts(nodeId);
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.GaussianBlur"):
                return Get__NodePipeline_Application_Nodes_GaussianBlurNode__NodePorts(nodeId);
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.MaskApply"):
                return Get__NodePipeline_Application_Nodes_MaskApplyNode__NodePorts(nodeId);
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.SaveImage2"):
                return Get__NodePipeline_Application_Nodes_SaveImage2Node__NodePorts(nodeId);
            case "FileImageDestination":
                return Get__NodePipeline_Application_Nodes_SaveImageNode__NodePorts(nodeId);
            default:
                throw new NodeNotFoundException(pipelineId, nodeType, nodeId);
        }
    }
    private static Dictionary<NodePortKey, NodePortInfo> Get__NodePipeline_Application_Nodes_FileImageSource2Node__NodePorts(string nodeId)
    {
        // Port maps list Input and Output fields only; Parameter fields are left out. In this
        // file, the sixth NodePortInfo flag is true on each input port and false on each output
        // port.
        return new Dictionary<NodePortKey, NodePortInfo>
        {
            { new NodePortKey(nodeId, "Output", false), new NodePortInfo("Output", typeof(ImageBuffer), false, false, false, false) }
        };
    }
    /// <summary>
    /// Only Input and Output fields appear as ports; FileName, Extension and Directory are settings
    /// and are absent here.
    /// </summary>
    private static Dictionary<NodePortKey, NodePortInfo> Get__NodePipeline_Application_Nodes_FileImageSourceNode__NodePorts(string nodeId)
    {
        // The third NodePortInfo flag is true here for Output, the one field in this file declared
        // as NodeField<ImageBuffer?>, and false for every other port.
        return new Dictionary<NodePortKey, NodePortInfo>
        {
            { new NodePortKey(nodeId, "Output", false), new NodePortInfo("Output", typeof(ImageBuffer), true, false, false, false) },
            { new NodePortKey(nodeId, "ImageLoaded", false), new NodePortInfo("ImageLoaded", typeof(bool), false, false, false, false) }
        };
    }
    private static Dictionary<NodePortKey, NodePortInfo> Get__NodePipeline_Application_Nodes_GaussianBlurNode__NodePorts(string nodeId)
    {
        return new Dictionary<NodePortKey, NodePortInfo>
        {
            { new NodePortKey(nodeId, "Input", true), new NodePortInfo("Input", typeof(ImageBuffer), false, false, false, true) },
            { new NodePortKey(nodeId, "Output", false), new NodePortInfo("Output", typeof(ImageBuffer), false, false, false, false) }
        };
    }
    private static Dictionary<NodePortKey, NodePortInfo> Get__NodePipeline_Application_Nodes_MaskApplyNode__NodePorts(string nodeId)
    {
        // All three MaskApply inputs set the fourth NodePortInfo flag. HasMask alone also sets the
        // fifth, and it is the same port for which the connector passes disallowNullableOutput:
        // true.
        return new Dictionary<NodePortKey, NodePortInfo>
        {
            { new NodePortKey(nodeId, "InputImage", true), new NodePortInfo("InputImage", typeof(ImageBuffer), false, true, false, true) },
            { new NodePortKey(nodeId, "Mask", true), new NodePortInfo("Mask", typeof(ImageBuffer), false, true, false, true) },
            { new NodePortKey(nodeId, "HasMask", true), new NodePortInfo("HasMask", typeof(bool), false, true, true, true) },
            { new NodePortKey(nodeId, "OutputImage", false), new NodePortInfo("OutputImage", typeof(ImageBuffer), false, false, false, false) }
        };
    }
    private static Dictionary<NodePortKey, NodePortInfo> Get__NodePipeline_Application_Nodes_SaveImage2Node__NodePorts(string nodeId)
    {
        return new Dictionary<NodePortKey, NodePortInfo>
        {
            { new NodePortKey(nodeId, "Input", true), new NodePortInfo("Input", typeof(ImageBuffer), false, false, false, true) }
        };
    }
    private static Dictionary<NodePortKey, NodePortInfo> Get__NodePipeline_Application_Nodes_SaveImageNode__NodePorts(string nodeId)
    {
        // The key and the port name use lower-case 'input', matching the field Name set in the
        // initialiser and the inputKey used when connecting.
        return new Dictionary<NodePortKey, NodePortInfo>
        {
            { new NodePortKey(nodeId, "input", true), new NodePortInfo("input", typeof(ImageBuffer), false, false, false, true) }
        };
    }

    /// <summary>
    /// Gets node outputs
    /// </summary>
    private IReadOnlyDictionary<string, object?> GetNodeOutputs(string pipelineId, string nodeId, INode node)
    {
        // Returns the output NodeField objects themselves, keyed by the same GenerateFieldCode
        // values assigned as Code during initialisation. TryConnectPorts type-tests these objects
        // to choose how to link them.
        switch (node)
        {
            case FileImageSource2Node fileImageSource2Node:
                return Get__NodePipeline_Application_Nodes_FileImageSource2Node__NodeOutputs(nodeId, fileImageSource2Node);
            case FileImageSourceNode fileImageSourceNode:
                return Get__NodePipeline_Application_Nodes_FileImageSourceNode__NodeOutputs(nodeId, fileImageSourceNode);
            case GaussianBlurNode gaussianBlurNode:
                return Get__NodePipeline_Application_Nodes_GaussianBlurNode__NodeOutputs(nodeId, gaussianBlurNode);
            case MaskApplyNode maskApplyNode:
                return Get__NodePipeline_Application_Nodes_MaskApplyNode__NodeOutputs(nodeId, maskApplyNode);
            case SaveImage2Node saveImage2Node:
                return Get__NodePipeline_Application_Nodes_SaveImage2Node__NodeOutputs(nodeId, saveImage2Node);
            case SaveImageNode saveImageNode:
                return Get__NodePipeline_Application_Nodes_SaveImageNode__NodeOutputs(nodeId, saveImageNode);
            default:
                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);
        }
    }
    private IReadOnlyDictionary<string, object?> Get__NodePipeline_Application_Nodes_FileImageSource2Node__NodeOutputs(string nodeId, FileImageSource2Node node)
    {
        var outputs = new Dictionary<string, object?>();
        // The stored value is the NodeField object, not its Value, so the connection code can test
        // the field's generic type.
        outputs[NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Output", FieldDirection.Output)] = node.Output;
        return outputs;
    }
    private IReadOnlyDictionary<string, object?> Get__NodePipeline_Application_Nodes_FileImageSourceNode__NodeOutputs(string nodeId, FileImageSourceNode node)
    {
        var outputs = new Dictionary<string, object?>();
        outputs[NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Output", FieldDirection.Output)] = node.Output;
        outputs[NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "ImageLoaded", FieldDirection.Output)] = node.ImageLoaded;
        return outputs;
    }
    private IReadOnlyDictionary<string, object?> Get__NodePipeline_Application_Nodes_GaussianBlurNode__NodeOutputs(string nodeId, GaussianBlurNode node)
    {
        var outputs = new Dictionary<string, object?>();
        outputs[NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "Output", FieldDirection.Output)] = node.Output;
        return outputs;
    }
    private IReadOnlyDictionary<string, object?> Get__NodePipeline_Application_Nodes_MaskApplyNode__NodeOutputs(string nodeId, MaskApplyNode node)
    {
        var outputs = new Dictionary<string, object?>();
        outputs[NodeFieldCodeGenerator.GenerateFieldCode(nodeId, "OutputImage", FieldDirection.Output)] = node.OutputImage;
        return outputs;
    }
    private IReadOnlyDictionary<string, object?> Get__NodePipeline_Application_Nodes_SaveImage2Node__NodeOutputs(string nodeId, SaveImage2Node node)
    {
        // SaveImage2Node has no outputs, so wiring any input from it fails in TryConnectPorts with
        // OutputPortNotFoundException.
        return new Dictionary<string, object?>();
    }
    private IReadOnlyDictionary<string, object?> Get__NodePipeline_Application_Nodes_SaveImageNode__NodeOutputs(string nodeId, SaveImageNode node)
    {
        return new Dictionary<string, object?>();
    }

    /// <inheritdoc />
    public void ConnectPorts<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes) where TNode : INode
    {
        // Runs the per-type connector for this node's input ports. Every node named as a source in
        // inputs must already be in createdNodes, so callers create all nodes before connecting
        // any of them.
        switch (node)
        {
            case FileImageSource2Node fileImageSource2Node:
                Connect__NodePipeline_Application_Nodes_FileImageSource2Node__NodePorts(pipelineId, fileImageSource2Node, nodeId, inputs, createdNodes);
                break;
            case FileImageSourceNode fileImageSourceNode:
                Connect__NodePipeline_Application_Nodes_FileImageSourceNode__NodePorts(pipelineId, fileImageSourceNode, nodeId, inputs, createdNodes);
                break;
            case GaussianBlurNode gaussianBlurNode:
                Connect__NodePipeline_Application_Nodes_GaussianBlurNode__NodePorts(pipelineId, gaussianBlurNode, nodeId, inputs, createdNodes);
                break;
            case MaskApplyNode maskApplyNode:
                Connect__NodePipeline_Application_Nodes_MaskApplyNode__NodePorts(pipelineId, maskApplyNode, nodeId, inputs, createdNodes);
                break;
            case SaveImage2Node saveImage2Node:
                Connect__NodePipeline_Application_Nodes_SaveImage2Node__NodePorts(pipelineId, saveImage2Node, nodeId, inputs, createdNodes);
                break;
            case SaveImageNode saveImageNode:
                Connect__NodePipeline_Application_Nodes_SaveImageNode__NodePorts(pipelineId, saveImageNode, nodeId, inputs, createdNodes);
                break;
            default:
                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);
        }
    }

    /// <summary>
    /// Tries to connect two ports and returns port info for error handling
    /// </summary>
    private PortConnectionInfo? TryConnectPorts<T>(
        string pipelineId,
        string nodeId,
        string nodeType,
        INodeField<T>? nodeInput,
        string nodeInputName,
        Dictionary<string, InputSource> inputs,
        string inputKey,
        IReadOnlyDictionary<string, INode> createdNodes,
        bool isRequired = false)
    {
        // Looks up this input port's configuration entry by inputKey. When the entry is absent and
        // the port is optional, the method returns null to tell the caller nothing was connected.
        if (!inputs.TryGetValue(inputKey, out var inputSource))
        {
            // Every connector in this file passes isRequired: true. An unwired input on
            // GaussianBlur, MaskApply or either image-saving node therefore fails here.
            if (isRequired)
                throw new InputPortHasNoRequiredConnectionException(pipelineId, inputKey, nodeId, nodeType);
                
            return null;
        }

        var fromNodeId = inputSource.NodeId;
        var fromPortName = inputSource.OutputName;

        // This check comes after the configuration lookup, so an optional port that is unwired
        // returns null even when its field is null.
        if (nodeInput is null)
            throw new InputPortNotFoundException(pipelineId, inputKey, nodeId, nodeType);

        // The source node is found by the NodeId recorded in the InputSource. The error names both
        // the missing source and the node that refers to it.
        if (!createdNodes.TryGetValue(fromNodeId, out var fromNode))
            throw new OutputPortNodeNotFoundException(pipelineId, fromNodeId, nodeId);

        // The source output key is rebuilt from the source id and the configured OutputName, so
        // OutputName must equal a field name from the initialisers, casing included. For example,
        // wiring from GaussianBlur needs 'Output', and wiring from MaskApply needs 'OutputImage'.
        var fromOutputs = GetNodeOutputs(pipelineId, fromNodeId, fromNode);
        var fromOutputName = NodeFieldCodeGenerator.GenerateFieldCode(fromNodeId, fromPortName, FieldDirection.Output);
        if (!fromOutputs.TryGetValue(fromOutputName, out var fromOutputObj))
            throw new OutputPortNotFoundException(pipelineId, fromPortName, fromNodeId, nodeId);

        // The source type name is computed only to fill the returned info, which the callers use
        // in their error reports.
        var fromNodeType = GetNodeType(pipelineId, fromNodeId, fromNode);
        
        // Try typed connection
        if (fromOutputObj is INodeField<T> typedOut && nodeInput is not null)
        {
            // A source field that is exactly an INodeField<T> is linked here through
            // ConnectStatic. For example, FileImageSource's bool ImageLoaded wired into
            // MaskApply's bool HasMask connects on this path.
            PortConnector.ConnectStatic(typedOut, nodeInput);
            return new PortConnectionInfo(true, fromOutputObj, fromPortName, fromNodeType, fromNodeId);
        }

        // A failed exact match is not an error yet. The caller gets the source object back and
        // tries nullable-aware conversions before deciding on a type mismatch.
        return new PortConnectionInfo(false, fromOutputObj, fromPortName, fromNodeType, fromNodeId);
    }

    /// <summary>
    /// Result of one connection attempt: whether it connected, the source field object for further
    /// type tests, and the source port name, type and id for error messages.
    /// </summary>
    record PortConnectionInfo(
        bool Connected,
        object? OutputFieldObj,
        string FromPortName,
        string FromNodeType,
        string FromNodeId);

    /// <summary>
    /// FileImageSource nodes have no input ports, so any inputs configured for them are ignored.
    /// </summary>
    private void Connect__NodePipeline_Application_Nodes_FileImageSource2Node__NodePorts(string pipelineId, FileImageSource2Node node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes)
    {
    }
    private void Connect__NodePipeline_Application_Nodes_FileImageSourceNode__NodePorts(string pipelineId, FileImageSourceNode node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes)
    {
    }
    private void Connect__NodePipeline_Application_Nodes_GaussianBlurNode__NodePorts(string pipelineId, GaussianBlurNode node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes)
    {
        // ConnectPortsStruct requires a struct type argument, so ImageBuffer is a value type. The
        // node type string passed here is the full class name, which is what connection errors
        // show, unlike the trimmed names used elsewhere.
        ConnectPortsStruct<ImageBuffer>(pipelineId, nodeId, "NodePipeline.Application.Nodes.GaussianBlurNode", node.Input, "Input", inputs, "Input", createdNodes, disallowNullableOutput: false, isRequired: true);
    
    }
    private void Connect__NodePipeline_Application_Nodes_MaskApplyNode__NodePorts(string pipelineId, MaskApplyNode node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes)
    {
        ConnectPortsStruct<ImageBuffer>(pipelineId, nodeId, "NodePipeline.Application.Nodes.MaskApplyNode", node.InputImage, "InputImage", inputs, "InputImage", createdNodes, disallowNullableOutput: false, isRequired: true);
        ConnectPortsStruct<ImageBuffer>(pipelineId, nodeId, "NodePipeline.Application.Nodes.MaskApplyNode", node.Mask, "Mask", inputs, "Mask", createdNodes, disallowNullableOutput: false, isRequired: true);
        // HasMask is the one port with disallowNullableOutput: true. A bool? source is rejected
        // with NonNullableInputRestrictsConnectionToNullableOutputException, while a plain bool
        // source connects on the exact path.
        ConnectPortsStruct<bool>(pipelineId, nodeId, "NodePipeline.Application.Nodes.MaskApplyNode", node.HasMask, "HasMask", inputs, "HasMask", createdNodes, disallowNullableOutput: true, isRequired: true);
    
    }
    private void Connect__NodePipeline_Application_Nodes_SaveImage2Node__NodePorts(string pipelineId, SaveImage2Node node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes)
    {
        ConnectPortsStruct<ImageBuffer>(pipelineId, nodeId, "NodePipeline.Application.Nodes.SaveImage2Node", node.Input, "Input", inputs, "Input", createdNodes, disallowNullableOutput: false, isRequired: true);
    
    }
    private void Connect__NodePipeline_Application_Nodes_SaveImageNode__NodePorts(string pipelineId, SaveImageNode node, string nodeId, Dictionary<string, InputSource> inputs, IReadOnlyDictionary<string, INode> createdNodes)
    {
        // The configuration inputs must use the key 'input' for this node. With a default ordinal
        // comparer, 'Input' counts as no connection and, because the port is required, throws
        // InputPortHasNoRequiredConnectionException.
        ConnectPortsStruct<ImageBuffer>(pipelineId, nodeId, "NodePipeline.Application.Nodes.SaveImageNode", node.Input, "Input", inputs, "input", createdNodes, disallowNullableOutput: false, isRequired: true);
    
    }

    /// <summary>
    /// Connects two struct ports with automatic type conversion support
    /// </summary>
    private void ConnectPortsStruct<T>(
        string pipelineId,
        string nodeId,
        string nodeType,
        INodeField<T>? nodeInput,
        string nodeInputName,
        Dictionary<string, InputSource> inputs,
        string inputKey,
        IReadOnlyDictionary<string, INode> createdNodes,
        bool disallowNullableOutput = false,
        bool isRequired = false) where T: struct
    {
        // Starts with the exact-type attempt. Reaching the branches below means an entry exists,
        // the source node and output were found, and the source is not an INodeField<T>.
        var connectionInfo = TryConnectPorts<T>(pipelineId, nodeId, nodeType, nodeInput, nodeInputName, inputs, inputKey, createdNodes, isRequired);
        // Null means an optional port left unwired, and Connected means the exact match already
        // linked the two fields. Either way there is nothing more to do.
        if (connectionInfo is null || connectionInfo.Connected) return;

        // A Nullable<T> source into a T input is connected at run time, unless disallowNullableOutput
        // is set; the node and port ids are handed over so a null arriving later can be reported
        // against this connection.
        if (typeof(T).IsValueType && !disallowNullableOutput && connectionInfo.OutputFieldObj is INodeField<T?> fromNValOpt)
        {
            PortConnector.ConnectRuntimeFromNullableStruct(fromNValOpt, nodeInput!, nodeId, inputKey, connectionInfo.FromNodeId, connectionInfo.FromPortName);
            return;
        }

        // Covers a nullable source when disallowNullableOutput is set, provided the input field
        // also implements INodeField<T?>. Otherwise the next branch is tried.
        if (connectionInfo.OutputFieldObj is INodeField<T?> srcOpt && nodeInput is INodeField<T?> dstOpt)
        {
            PortConnector.ConnectRuntimeBothNullable(srcOpt, dstOpt);
            return;
        }

        // Worked case, HasMask wired from a bool? output: the first branch is skipped because
        // disallowNullableOutput is true. The second branch needs the input to also be an
        // INodeField<bool?>; unless it is, this branch throws instead of connecting.
        if (connectionInfo.OutputFieldObj is INodeField<T?> nullSrcS && nodeInput is not null)
        {
            if (disallowNullableOutput)
                throw new NonNullableInputRestrictsConnectionToNullableOutputException(pipelineId, nodeId, nodeType, inputKey, connectionInfo.FromPortName, connectionInfo.FromNodeId);

            PortConnector.ConnectRuntimeFromNullableStruct(nullSrcS, nodeInput, nodeId, inputKey, connectionInfo.FromNodeId, connectionInfo.FromPortName);
            return;
        }

        // Links a plain T source to an input field that is a nullable T?.
        if (connectionInfo.OutputFieldObj is INodeField<T> nonNullSrc && nodeInput is INodeField<T?> nullDst)
        {
            PortConnector.ConnectRuntimeToNullableStruct(nonNullSrc, nullDst);
            return;
        }

        // Any other pairing ends in PortsTypeMismatchException naming both ends, for example a
        // bool output wired into an ImageBuffer input.
        throw new PortsTypeMismatchException(pipelineId, inputKey, nodeType, nodeId, connectionInfo.FromPortName, connectionInfo.FromNodeType, connectionInfo.FromNodeId);
    }

    /// <summary>
    /// Connects two class ports with automatic type conversion support
    /// </summary>
    private void ConnectPortsClass<T>(
        string pipelineId,
        string nodeId,
        string nodeType,
        INodeField<T>? nodeInput,
        string nodeInputName,
        Dictionary<string, InputSource> inputs,
        string inputKey,
        IReadOnlyDictionary<string, INode> createdNodes,
        bool disallowNullableOutput = false,
        bool isRequired = false) where T: class
    {
        // Class counterpart of ConnectPortsStruct. It takes the same early exit on null or
        // Connected after the exact-type attempt.
        var connectionInfo = TryConnectPorts<T>(pipelineId, nodeId, nodeType, nodeInput, nodeInputName, inputs, inputKey, createdNodes, isRequired);
        if (connectionInfo is null || connectionInfo.Connected) return;

        // For a reference type T, T? is only a nullable annotation, so INodeField<T?> and
        // INodeField<T> are the same runtime type. These type tests therefore cannot tell nullable
        // and non-nullable class outputs apart at run time.
        if (!typeof(T).IsValueType && connectionInfo.OutputFieldObj is INodeField<T?> fromNCls && nodeInput is not null)
        {
            PortConnector.ConnectRuntimeFromNullableClass(fromNCls, nodeInput, nodeId, inputKey, connectionInfo.FromNodeId, connectionInfo.FromPortName);
            return;
        }

        if (connectionInfo.OutputFieldObj is INodeField<T> srcOpt && nodeInput is INodeField<T> dstOptR)
        {
            PortConnector.ConnectRuntimeBothNullable(srcOpt, dstOptR);
            return;
        }

        if (connectionInfo.OutputFieldObj is INodeField<T> nullSrcC && nodeInput is not null)
        {
            if (disallowNullableOutput)
                throw new NonNullableInputRestrictsConnectionToNullableOutputException(pipelineId, nodeId, nodeType, inputKey, connectionInfo.FromPortName, connectionInfo.FromNodeId);

            PortConnector.ConnectRuntimeFromNullableClass(nullSrcC, nodeInput, nodeId, inputKey, connectionInfo.FromNodeId, connectionInfo.FromPortName);
            return;
        }

        if (connectionInfo.OutputFieldObj is INodeField<T> nonNullSrc && nodeInput is not null)
        {
            PortConnector.ConnectRuntimeToNullableClass(nonNullSrc, nodeInput);
            return;
        }

        throw new PortsTypeMismatchException(pipelineId, inputKey, nodeType, nodeId, connectionInfo.FromPortName, connectionInfo.FromNodeType, connectionInfo.FromNodeId);
    }

    /// <summary>
    /// Parses a string value to the specified type
    /// </summary>
    /// <typeparam name="T">Target type</typeparam>
    /// <param name="valueString">String value to parse</param>
    /// <returns>Parsed value</returns>
    private static T? ParseParameter<T>(string valueString)
    {
        // Converts configuration text to a parameter's CLR type. Because T is unconstrained, T?
        // for a value type is plain T, so the default returned for empty text is 0 or an enum's
        // zero value, not null. For example, an empty Radius becomes 0.
        var type = typeof(T);
        
        // Handle string type separately (no parsing needed)
        if (type == typeof(string))
        {
            // For a string parameter, a null input yields null, while an empty string is returned
            // as it is rather than turned into a default.
            return valueString is null ? default : (T)(object)valueString;
        }
        
        // Handle null/empty values for other types (return default)
        if (string.IsNullOrEmpty(valueString))
            return default;

        // Handle different types
        if (type == typeof(int))
            return (T)(object)int.Parse(valueString);
        
        // Only double uses InvariantCulture, so '1.5' reads as 1.5 in any locale; the int branch
        // above parses under the current culture.
        if (type == typeof(double))
            return (T)(object)double.Parse(valueString, System.Globalization.CultureInfo.InvariantCulture);
        
        // bool.Parse accepts 'true' or 'false' in any casing, with surrounding whitespace, and
        // throws FormatException for text such as '1' or 'yes'.
        if (type == typeof(bool))
            return (T)(object)bool.Parse(valueString);
        
        // MaskMode is the one enum this parser knows. A new enum-typed parameter needs its own
        // branch here, or it reaches the NotSupportedException below.
        if (type == typeof(MaskMode))
            return (T)(object)Enum.Parse<MaskMode>(valueString);
        

        // The exception message carries only the type's short name.
        throw new NotSupportedException(type.Name);
    }

    /// <inheritdoc/>
    public object? GetParameterDefaultValue(string nodeType, string parameterName)
    {
        // Looks up a parameter's default by configured type name. An unknown type throws the
        // two-argument NodeParameterNotFoundException, which names the parameter and the type.
        switch (nodeType)
        {
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource2"):
                return GetParameterDefaultValueFor__NodePipeline_Application_Nodes_FileImageSource2Node__Node(parameterName);
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource"):
                return GetParameterDefaultValueFor__NodePipeline_Application_Nodes_FileImageSourceNode__Node(parameterName);
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.GaussianBlur"):
                return GetParameterDefaultValueFor__NodePipeline_Application_Nodes_GaussianBlurNode__Node(parameterName);
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.MaskApply"):
                return GetParameterDefaultValueFor__NodePipeline_Application_Nodes_MaskApplyNode__Node(parameterName);
            case var _ when nodeType == NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.SaveImage2"):
                return GetParameterDefaultValueFor__NodePipeline_Application_Nodes_SaveImage2Node__Node(parameterName);
            case "FileImageDestination":
                return GetParameterDefaultValueFor__NodePipeline_Application_Nodes_SaveImageNode__Node(parameterName);
            default:
                throw new NodeParameterNotFoundException(parameterName, nodeType);
        }
    }

    private static object? GetParameterDefaultValueFor__NodePipeline_Application_Nodes_FileImageSource2Node__Node(string parameterName)
    {
        // The type reported here is the full dotted name string, not the value the caller passed.
        throw new NodeParameterNotFoundException(parameterName, "NodePipeline.Application.Nodes.FileImageSource2");
    }
    private static object? GetParameterDefaultValueFor__NodePipeline_Application_Nodes_FileImageSourceNode__Node(string parameterName)
    {
        switch (parameterName)
        {

            case "FileName":
                // String parameters default to string.Empty through GetDefaultValue, not to null.
                return GetDefaultValue<string>();

            case "Extension":
                return GetDefaultValue<string>();

            case "Directory":
                return GetDefaultValue<string>();
            default:
                throw new NodeParameterNotFoundException(parameterName, "NodePipeline.Application.Nodes.FileImageSource");
        }
    }
    private static object? GetParameterDefaultValueFor__NodePipeline_Application_Nodes_GaussianBlurNode__Node(string parameterName)
    {
        switch (parameterName)
        {

            case "Radius":
                // Radius defaults to 0 through GetDefaultValue.
                return GetDefaultValue<int>();
            default:
                throw new NodeParameterNotFoundException(parameterName, "NodePipeline.Application.Nodes.GaussianBlur");
        }
    }
    private static object? GetParameterDefaultValueFor__NodePipeline_Application_Nodes_MaskApplyNode__Node(string parameterName)
    {
        switch (parameterName)
        {

            case "Mode":
                // Mode defaults to default(MaskMode), the value zero cast to the enum.
                return GetDefaultValue<MaskMode>();
            default:
                throw new NodeParameterNotFoundException(parameterName, "NodePipeline.Application.Nodes.MaskApply");
        }
    }
    private static object? GetParameterDefaultValueFor__NodePipeline_Application_Nodes_SaveImage2Node__Node(string parameterName)
    {
        throw new NodeParameterNotFoundException(parameterName, "NodePipeline.Application.Nodes.SaveImage2");
    }
    private static object? GetParameterDefaultValueFor__NodePipeline_Application_Nodes_SaveImageNode__Node(string parameterName)
    {
        switch (parameterName)
        {

            case "FileName":
                return GetDefaultValue<string>();

            case "Extension":
                // Extension is the one parameter in this file with a literal default, '.jpg',
                // leading dot included. Every other default comes from GetDefaultValue.
                return ".jpg";

            case "Directory":
                return GetDefaultValue<string>();
            default:
                throw new NodeParameterNotFoundException(parameterName, "FileImageDestination");
        }
    }

    /// <summary>
    /// Gets the default value for a type
    /// </summary>
    /// <typeparam name="T">Target type</typeparam>
    /// <returns>Default value</returns>
    private static T GetDefaultValue<T>()
    {
        // Returns a fixed default per supported type: an empty string, zero for the numeric types,
        // false, Guid.Empty, or an enum's zero value. Unlike default(T), strings get string.Empty
        // rather than null.
        var type = typeof(T);

        // Handle common value types
        if (type == typeof(string))
            return (T)(object)string.Empty;
        
        if (type == typeof(int))
            return (T)(object)0;
        
        if (type == typeof(double))
            return (T)(object)0.0;
        
        if (type == typeof(decimal))
            return (T)(object)0m;
        
        if (type == typeof(bool))
            return (T)(object)false;
        
        if (type == typeof(Guid))
            return (T)(object)Guid.Empty;

        // Handle enums
        if (type.IsEnum)
            return default!;

        // Any type not listed above, including other struct types, throws NotSupportedException
        // with the type's short name.
        throw new NotSupportedException(type.Name);
    }

    /// <summary>
    /// Sets parameter values for a node
    /// </summary>
    /// <typeparam name="TNode">Node type</typeparam>
    /// <param name="pipelineId">Pipeline ID</param>
    /// <param name="node">Node instance</param>
    /// <param name="nodeId">Node ID</param>
    /// <param name="parameters">Parameter values</param>
    public void SetNodeParametersValues<TNode>(string pipelineId, TNode node, string nodeId, Dictionary<string, object?> parameters) where TNode : INode
    {
        // Writes parsed parameter values into the fields created by InitializeNodeFields, so it
        // must run after CreateNode. Dispatch is by runtime class, and the dictionary is keyed by
        // the parameter names that GetParameterCodes yields.
        switch (node)
        {
            case FileImageSource2Node fileImageSource2Node:
                Set__NodePipeline_Application_Nodes_FileImageSource2Node__NodeParametersValues(fileImageSource2Node, nodeId, parameters);
                break;
            case FileImageSourceNode fileImageSourceNode:
                Set__NodePipeline_Application_Nodes_FileImageSourceNode__NodeParametersValues(fileImageSourceNode, nodeId, parameters);
                break;
            case GaussianBlurNode gaussianBlurNode:
                Set__NodePipeline_Application_Nodes_GaussianBlurNode__NodeParametersValues(gaussianBlurNode, nodeId, parameters);
                break;
            case MaskApplyNode maskApplyNode:
                Set__NodePipeline_Application_Nodes_MaskApplyNode__NodeParametersValues(maskApplyNode, nodeId, parameters);
                break;
            case SaveImage2Node saveImage2Node:
                Set__NodePipeline_Application_Nodes_SaveImage2Node__NodeParametersValues(saveImage2Node, nodeId, parameters);
                break;
            case SaveImageNode saveImageNode:
                Set__NodePipeline_Application_Nodes_SaveImageNode__NodeParametersValues(saveImageNode, nodeId, parameters);
                break;
            default:
                throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId);
        }
    }

    /// <summary>
    /// Nothing to set: FileImageSource2Node has no parameters.
    /// </summary>
    private static void Set__NodePipeline_Application_Nodes_FileImageSource2Node__NodeParametersValues(FileImageSource2Node node, string nodeId, Dictionary<string, object?> parameters)
    {
    }
    private static void Set__NodePipeline_Application_Nodes_FileImageSourceNode__NodeParametersValues(FileImageSourceNode node, string nodeId, Dictionary<string, object?> parameters)
    {
        // A value is written only when its key is present and the boxed value has the field's
        // exact type. A missing key, or a value of another type such as null, leaves the field's
        // current Value untouched.
        if (parameters.TryGetValue("FileName", out var valueFileName))
        {
            if (valueFileName is string fileNameVal)
                node.FileName.Value = fileNameVal;
        }

        if (parameters.TryGetValue("Extension", out var valueExtension))
        {
            if (valueExtension is string extensionVal)
                node.Extension.Value = extensionVal;
        }

        if (parameters.TryGetValue("Directory", out var valueDirectory))
        {
            if (valueDirectory is string directoryVal)
                node.Directory.Value = directoryVal;
        }
    }
    private static void Set__NodePipeline_Application_Nodes_GaussianBlurNode__NodeParametersValues(GaussianBlurNode node, string nodeId, Dictionary<string, object?> parameters)
    {
        if (parameters.TryGetValue("Radius", out var valueRadius))
        {
            // The pattern needs a boxed int, so a long 5 or the string '5' is skipped without
            // error. Values should come from ReadParameterValue, which returns a boxed int for
            // Radius.
            if (valueRadius is int radiusVal)
                node.Radius.Value = radiusVal;
        }
    }
    private static void Set__NodePipeline_Application_Nodes_MaskApplyNode__NodeParametersValues(MaskApplyNode node, string nodeId, Dictionary<string, object?> parameters)
    {
        if (parameters.TryGetValue("Mode", out var valueMode))
        {
            // The same rule holds for Mode: only a boxed MaskMode is applied, which is what
            // ReadParameterValue returns for this name.
            if (valueMode is MaskMode modeVal)
                node.Mode.Value = modeVal;
        }
    }
    private static void Set__NodePipeline_Application_Nodes_SaveImage2Node__NodeParametersValues(SaveImage2Node node, string nodeId, Dictionary<string, object?> parameters)
    {
    }
    private static void Set__NodePipeline_Application_Nodes_SaveImageNode__NodeParametersValues(SaveImageNode node, string nodeId, Dictionary<string, object?> parameters)
    {
        if (parameters.TryGetValue("FileName", out var valueFileName))
        {
            if (valueFileName is string fileNameVal)
                node.FileName.Value = fileNameVal;
        }

        if (parameters.TryGetValue("Extension", out var valueExtension))
        {
            if (valueExtension is string extensionVal)
                node.Extension.Value = extensionVal;
        }

        if (parameters.TryGetValue("Directory", out var valueDirectory))
        {
            if (valueDirectory is string directoryVal)
                node.Directory.Value = directoryVal;
        }
    }

    /// <summary>
    /// Gets the node type from the node instance
    /// </summary>
    /// <param name="pipelineId">Pipeline ID</param>
    /// <param name="node">Node instance</param>
    /// <returns>Node type name</returns>
    private static string GetNodeType(string pipelineId, string nodeId, INode node)
    {
        // Maps a node instance back to the type name used in configuration, the reverse of
        // CreateNode's switch. TryConnectPorts uses it to describe the source node in errors.
        return node switch
        {
            FileImageSource2Node => NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource2"),
            FileImageSourceNode => NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.FileImageSource"),
            GaussianBlurNode => NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.GaussianBlur"),
            MaskApplyNode => NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.MaskApply"),
            SaveImage2Node => NodeNamePrefixSettings.TrimNodeName("NodePipeline.Application.Nodes.SaveImage2"),
            SaveImageNode => "FileImageDestination",
            _ => throw new NodeNotFoundException(pipelineId, node.GetType().Name, nodeId)
        };
    }
}
