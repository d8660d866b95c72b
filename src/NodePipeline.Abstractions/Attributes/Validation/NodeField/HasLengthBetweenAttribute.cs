/*
 * Marks a property with an allowed length range, keeping both bounds exactly as passed.
 */
namespace NodePipeline.Abstractions.Attributes.Validation.NodeField
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class HasLengthBetweenAttribute : Attribute
    {
        public HasLengthBetweenAttribute(int min, int max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Nullable, yet the only constructor always assigns both bounds.
        /// </summary>
        public int? Min { get; }
        public int? Max { get; }
    }
}
