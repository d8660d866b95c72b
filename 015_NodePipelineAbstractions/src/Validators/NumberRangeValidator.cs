namespace NodePipeline.Abstractions.Validators;

using System.Numerics;
using Interfaces;
using Interfaces.Nodes;
using Interfaces.Validation;

/// <summary>
/// Numeric field validator constrained to INumber types; it keeps min and max bounds.
/// </summary>
public sealed class NumberRangeValidator<T>(IPipelineLocalizationProvider localizer) : NodeFieldValidatorBase<T>(localizer)
    where T : INumber<T>
{
    private readonly T _min;
    private readonly T _max;

    /// <summary>
    /// Reports whether the input is non-null and hands it back; on null the out value is the type's
    /// default.
    /// </summary>
    private static bool HasValue(T input, out T value)
    {
        if (input is not null)
        {
            value = input;
            return true;
        }

        value = default!;
        return false;
    }
}
