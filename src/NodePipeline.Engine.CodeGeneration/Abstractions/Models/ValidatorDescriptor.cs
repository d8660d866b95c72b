namespace NodePipeline.Engine.CodeGeneration.Abstractions.Models
{
    /// <summary>
    /// Provides methods to describe a validator for source generators
    /// </summary>
    public sealed class ValidatorDescriptor
    {
        /// <summary>
        /// Neither argument is checked; the type name is expected in fully qualified form from the
        /// builder.
        /// </summary>
        public ValidatorDescriptor(string validatorType, bool canBeInitialized)
        {
            ValidatorType    = validatorType;
            CanBeInitialized = canBeInitialized;
        }
        
        public string  ValidatorType    { get; }
        public bool    CanBeInitialized { get; }
    }
}
