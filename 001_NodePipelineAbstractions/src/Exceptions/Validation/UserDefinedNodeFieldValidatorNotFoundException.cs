/*
 * Exception naming a user-defined field validator type that could not be found.
 */
namespace NodePipeline.Abstractions.Exceptions.Validation;

public class UserDefinedNodeFieldValidatorNotFoundException : Exception
{
    public string ValidatorType { get; }
}
