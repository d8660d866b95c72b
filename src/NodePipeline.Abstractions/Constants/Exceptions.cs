/*
 * Maps the message keys of the node factory's and the pipeline registry's exceptions to fixed
 * English and Russian texts, one dictionary per language. The keys are full dotted names, unlike
 * the short keys of the validation messages, and none of these texts takes a format argument.
 */
namespace NodePipeline.Constants.Exceptions;

/// <summary>
/// Message keys that the node factory's exceptions carry, with their texts.
/// </summary>
public static class NodeFactory
{
    /// <summary>
    /// The Short key's text speaks of the node type rather than of one node; each key needs an
    /// entry in both MessagesEn and MessagesRu, or that language has no text for it.
    /// </summary>
    public const string NodeParameterNotFoundException = "NodePipeline.Constants.Exceptions.NodeFactory.NodeParameterNotFoundException";
    public const string NodeParameterNotFoundExceptionShort = "NodePipeline.Constants.Exceptions.NodeFactory.NodeParameterNotFoundExceptionShort";

    /// <summary>
    /// Built with index initializers, so a repeated key would not throw: the later entry would
    /// silently overwrite the earlier one.
    /// </summary>
    public static readonly Dictionary<string, string> MessagesEn = new()
    {
        [NodeParameterNotFoundException] = "The node has no parameter with this name.",
        [NodeParameterNotFoundExceptionShort] = "The node type has no parameter with this name."
    };

    public static readonly Dictionary<string, string> MessagesRu = new()
    {
        [NodeParameterNotFoundException] = "У узла нет параметра с таким именем.",
        [NodeParameterNotFoundExceptionShort] = "У типа узла нет параметра с таким именем."
    };
}

/// <summary>
/// Message keys that the pipeline registry's exceptions carry, with their texts.
/// </summary>
public static class PipelineRegistry
{
    /// <summary>
    /// The key strings carry a Registration or Construction segment rather than this class's name;
    /// they only act as dictionary keys, so what matters is that no two constants share a string.
    /// </summary>
    public const string CycleFoundException = "NodePipeline.Constants.Exceptions.Registration.CycleFoundException";
    public const string DuplicateNodeIdsException = "NodePipeline.Constants.Exceptions.Registration.DuplicateNodeIdsException";
    public const string NullPipelineIdException = "NodePipeline.Constants.Exceptions.Registration.NullPipelineIdException";
    public const string PipelineAlreadyRegistered = "NodePipeline.Constants.Exceptions.Registration.PipelineAlreadyRegistered";
    /// <summary>
    /// PipelineNotFoundException is the only key here with the Construction segment.
    /// </summary>
    public const string PipelineNotFoundException = "NodePipeline.Constants.Exceptions.Construction.PipelineNotFoundException";

    public static readonly Dictionary<string, string> MessagesEn = new()
    {
        [CycleFoundException] = "The pipeline contains a cycle.",
        [DuplicateNodeIdsException] = "The pipeline contains duplicate node ids.",
        [NullPipelineIdException] = "The pipeline id is empty.",
        [PipelineAlreadyRegistered] = "A pipeline with this id is already registered.",
        [PipelineNotFoundException] = "No pipeline with this id is registered."
    };

    public static readonly Dictionary<string, string> MessagesRu = new()
    {
        [CycleFoundException] = "Конвейер содержит цикл.",
        [DuplicateNodeIdsException] = "В конвейере повторяются идентификаторы узлов.",
        [NullPipelineIdException] = "Идентификатор конвейера пуст.",
        [PipelineAlreadyRegistered] = "Конвейер с таким идентификатором уже зарегистрирован.",
        [PipelineNotFoundException] = "Конвейер с таким идентификатором не зарегистрирован."
    };
}
