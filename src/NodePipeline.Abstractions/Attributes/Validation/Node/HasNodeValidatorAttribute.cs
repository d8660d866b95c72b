/*
 * Class attribute, allowed at most once per class, whose constructor takes a validator Type.
 */
namespace NodePipeline.Abstractions.Attributes.Validation.Node;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public sealed class HasNodeValidatorAttribute : Attribute
{
    public HasNodeValidatorAttribute(Type validatorType)
    {
    }
}
