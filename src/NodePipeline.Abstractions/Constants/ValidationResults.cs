/*
 * Maps short message keys to English and Russian composite format strings for the field and node
 * checks, the pipeline registration report and the generated port and parameter checks. Each
 * placeholder is filled from one argument list passed by position, so a key's Russian text uses
 * the same indexes with the same meaning as its English text, even where the word order differs.
 * The localization tests show the lookup: NodeValidationError with "n1" in en-US gives "Node 'n1'
 * is not valid.".
 */
namespace NodePipeline.Constants.ValidationResults;

/// <summary>
/// Message keys of the field and node validators, with their texts.
/// </summary>
public static class NodeValidation
{
    /// <summary>
    /// Each key is the same as its constant's name. RangeError takes the lower bound as {0} and the
    /// upper bound as {1}, so 3 and 10 give "The length must be between 3 and 10."; the Min and Max
    /// keys take only one bound.
    /// </summary>
    public const string StringLengthRangeError = "StringLengthRangeError";
    public const string StringLengthMinError = "StringLengthMinError";
    public const string StringLengthMaxError = "StringLengthMaxError";
    /// <summary>
    /// The two number keys take only the violated bound, so each side is reported on its own.
    /// </summary>
    public const string NumberRangeMinError = "NumberRangeMinError";
    public const string NumberRangeMaxError = "NumberRangeMaxError";
    /// <summary>
    /// The console test expects {0} to be filled with the full path of the file that was looked up.
    /// </summary>
    public const string FileNotFound = "FileNotFound";
    /// <summary>
    /// {0} is the extension that was found and {1} is the pattern it was checked against.
    /// </summary>
    public const string Extension = "Extension";

    public static readonly Dictionary<string, string> MessagesEn = new()
    {
        [StringLengthRangeError] = "The length must be between {0} and {1}.",
        [StringLengthMinError] = "The length must be at least {0}.",
        [StringLengthMaxError] = "The length must be at most {0}.",
        [NumberRangeMinError] = "The value must not be less than {0}.",
        [NumberRangeMaxError] = "The value must not be greater than {0}.",
        [FileNotFound] = "File not found: {0}.",
        [Extension] = "The extension '{0}' does not match the pattern {1}."
    };

    public static readonly Dictionary<string, string> MessagesRu = new()
    {
        [StringLengthRangeError] = "Длина должна быть от {0} до {1}.",
        [StringLengthMinError] = "Длина должна быть не меньше {0}.",
        [StringLengthMaxError] = "Длина должна быть не больше {0}.",
        [NumberRangeMinError] = "Значение должно быть не меньше {0}.",
        [NumberRangeMaxError] = "Значение должно быть не больше {0}.",
        [FileNotFound] = "Файл не найден: {0}.",
        [Extension] = "Расширение '{0}' не соответствует шаблону {1}."
    };
}

/// <summary>
/// Message keys of a pipeline's registration, with their texts.
/// </summary>
public static class PipelineValidation
{
    /// <summary>
    /// PipelineRegisteredWithWarnings takes the pipeline id and the warning count, and
    /// PipelineValidationError takes the id, the error count and then the warning count. The
    /// console test for a missing input expects "Pipeline 'example' is not valid: 1 error(s), 2
    /// warning(s).".
    /// </summary>
    public const string PipelineRegistered = "PipelineRegistered";
    public const string PipelineRegisteredWithWarnings = "PipelineRegisteredWithWarnings";
    public const string PipelineValidationError = "PipelineValidationError";

    public static readonly Dictionary<string, string> MessagesEn = new()
    {
        [PipelineRegistered] = "Pipeline '{0}' registered.",
        [PipelineRegisteredWithWarnings] = "Pipeline '{0}' registered with {1} warning(s).",
        [PipelineValidationError] = "Pipeline '{0}' is not valid: {1} error(s), {2} warning(s)."
    };

    /// <summary>
    /// The Russian warning text moves {1} to the end of its sentence but keeps the same argument
    /// order as the English text.
    /// </summary>
    public static readonly Dictionary<string, string> MessagesRu = new()
    {
        [PipelineRegistered] = "Конвейер '{0}' зарегистрирован.",
        [PipelineRegisteredWithWarnings] = "Конвейер '{0}' зарегистрирован, предупреждений: {1}.",
        [PipelineValidationError] = "Конвейер '{0}' не прошёл проверку: ошибок {1}, предупреждений {2}."
    };
}

/// <summary>
/// Message keys of the generated port and parameter checks, with their texts.
/// </summary>
public static class ErrorMessages
{
    /// <summary>
    /// The required-input error takes the input port and then its node.
    /// </summary>
    public const string RequiredInputPortHasNoConnectionError = "RequiredInputPortHasNoConnectionError";
    /// <summary>
    /// OutputPortNotFoundError names the missing output side first (port, node), then the input it
    /// is wired to (port, node).
    /// </summary>
    public const string OutputPortNotFoundError = "OutputPortNotFoundError";
    /// <summary>
    /// Takes six arguments: the input port, its node and its type, then the output port, its node
    /// and its type.
    /// </summary>
    public const string PortsTypeMismatchError = "PortsTypeMismatchError";
    /// <summary>
    /// Uses the same six-argument order as PortsTypeMismatchError, with the non-nullable input side
    /// first.
    /// </summary>
    public const string NullableAndNonNullablePortsConnectionWarning = "NullableAndNonNullablePortsConnectionWarning";
    public const string RequiredNodeParameterValidationError = "RequiredNodeParameterValidationError";
    public const string NodeValidationError = "NodeValidationError";

    public static readonly Dictionary<string, string> MessagesEn = new()
    {
        [RequiredInputPortHasNoConnectionError] = "The required input '{0}' of node '{1}' has no connection.",
        [OutputPortNotFoundError] = "The output '{0}' of node '{1}', connected to the input '{2}' of node '{3}', does not exist.",
        [PortsTypeMismatchError] = "The input '{0}' of node '{1}' has type {2}, but the output '{3}' of node '{4}' has type {5}.",
        [NullableAndNonNullablePortsConnectionWarning] = "The non-nullable input '{0}' of node '{1}' ({2}) is connected to the nullable output '{3}' of node '{4}' ({5}).",
        [RequiredNodeParameterValidationError] = "The required parameter '{0}' of node '{1}' has no value.",
        [NodeValidationError] = "Node '{0}' is not valid."
    };

    public static readonly Dictionary<string, string> MessagesRu = new()
    {
        [RequiredInputPortHasNoConnectionError] = "Обязательный вход '{0}' узла '{1}' не подключён.",
        [OutputPortNotFoundError] = "Выход '{0}' узла '{1}', подключённый ко входу '{2}' узла '{3}', не существует.",
        [PortsTypeMismatchError] = "Вход '{0}' узла '{1}' имеет тип {2}, а выход '{3}' узла '{4}' имеет тип {5}.",
        [NullableAndNonNullablePortsConnectionWarning] = "Вход '{0}' узла '{1}' ({2}), не допускающий null, подключён к выходу '{3}' узла '{4}' ({5}), допускающему null.",
        [RequiredNodeParameterValidationError] = "Обязательный параметр '{0}' узла '{1}' не задан.",
        [NodeValidationError] = "Узел '{0}' не прошёл проверку."
    };
}
