/*
 * Non-generic base that lets callers run any validation attribute on an untyped value and then
 * read its message.
 */
using NodePipeline.Abstractions.Interfaces.Validation;

namespace NodePipeline.Abstractions.Attributes.Validation.NodeField;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
public abstract class ValidationAttributeBase : Attribute
{
    public abstract ValidationResult Validate(object value);
    public abstract string ErrorMessage { get; }
}
