/*
 * Non-generic base for validation attributes, letting callers validate a boxed value and read a
 * message without knowing the field type; several may stack on one property.
 */
using NodePipeline.Abstractions.Interfaces.Validation;

namespace NodePipeline.Abstractions.Attributes.Validation.NodeField
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public abstract class ValidationAttributeBase : Attribute
    {
        public abstract ValidationResult Validate(object value);
        public abstract string ErrorMessage { get; }
    }
}
