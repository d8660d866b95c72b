/*
 * Exception naming a user-defined node validator type that could not be found.
 */
namespace NodePipeline.Abstractions.Exceptions.Validation;

public class UserDefinedNodeValidatorNotFoundException : Exception
{
    public string ValidatorType { get; }
}
