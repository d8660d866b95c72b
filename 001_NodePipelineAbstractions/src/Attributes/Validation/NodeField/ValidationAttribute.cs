/*
 * Adapts an INodeFieldValidator<T> to the attribute base so a property value can be checked
 * without a real node field. Each call wraps the value in a throwaway private field object with a
 * fixed name and parameter direction, passes it to the validator and keeps only the outcome or the
 * message.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Interfaces.Validation;

namespace NodePipeline.Abstractions.Attributes.Validation.NodeField
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ValidationAttribute<T>(INodeFieldValidator<T> validator) : ValidationAttributeBase
    {
        public override ValidationResult Validate(object value)
        {
            // A null value is turned into an InvalidCastException when T admits null; a non-null
            // value of another type fails in the cast before the validator runs.
            var validationResult = validator.Validate(new ValidationNodeField<T>
            {
                Name = "Test",
                Direction = Interfaces.Nodes.FieldDirection.Parameter,
                Value = (T)value ??
                        throw new InvalidCastException($"Value is null. Can not cast to {typeof(T).Name}")
            });
            return validationResult.Result;
        }

        /// <summary>
        /// The message comes from validating a field holding default(T), so it is whatever the
        /// validator reports for that default, not for any value passed to Validate.
        /// </summary>
        public override string ErrorMessage => validator.Validate(new ValidationNodeField<T>
        {
            Name = "Test",
            Direction = Interfaces.Nodes.FieldDirection.Parameter,
            Value = default!
        }).ErrorMessage!;

        /// <summary>
        /// Carries a value into the validator; its bind methods do nothing.
        /// </summary>
        private sealed class ValidationNodeField<TValue> : INodeField<TValue>
        {
            public string Name { get; init; } = string.Empty;
            public string Description { get; init; } = string.Empty;
            public string Code { get; init; } = string.Empty;
            public TValue Value { get; set; } = default!;
            public FieldDirection Direction { get; init; }

            public void BindStatic(INodeField<TValue> outputPort)
            {
            }

            public void BindRuntime(Func<TValue> getter, Action<TValue> setter)
            {
            }
        }
    }
}
