/*
 * Property attribute, allowed at most once per property, whose constructor takes a validator Type.
 */
namespace NodePipeline.Abstractions.Attributes.Validation.NodeField;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public sealed class HasValidatorAttribute : Attribute
{
    public HasValidatorAttribute(Type validatorType)
    {
    }
}
