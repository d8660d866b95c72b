/*
 * Checks the number-range and string-length validators on single NodeField values, with one
 * localization provider shared by all tests.
 */
using System.Globalization;
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Abstractions.Validators;
using NodePipeline.Engine.NodeFields;
using Xunit;

namespace NodePipeline.Tests;

public class ValidatorTests
{
    private static readonly PipelineLocalizationProvider Localizer = new();

    [Theory]
    [InlineData(5, ValidationResult.Valid)]
    [InlineData(0, ValidationResult.HasErrors)]
    [InlineData(11, ValidationResult.HasErrors)]
    public void NumberRangeValidator_ChecksBothInclusiveBounds(int value, ValidationResult expected)
    {
        // Bounds 1 and 10 are inclusive: 5 passes, while 0 and 11 fail.
        var validator = new NumberRangeValidator<int>(Localizer, 1, 10);

        var result = validator.Validate(new NodeField<int> { Value = value });

        Assert.Equal(expected, result.Result);
        // The message is null exactly when the value is valid.
        Assert.Equal(expected == ValidationResult.Valid, result.ErrorMessage is null);
    }

    [Theory]
    [InlineData(null, ValidationResult.Valid)]
    [InlineData(11, ValidationResult.HasErrors)]
    public void NumberRangeValidator_PassesAnEmptyNullableFieldAndChecksAValue(int? value, ValidationResult expected)
    {
        var validator = new NumberRangeValidator<int>(Localizer, 1, 10);

        // A null value passes, while 11 in the same nullable field still fails the range.
        var result = validator.Validate(new NodeField<int?> { Value = value });

        Assert.Equal(expected, result.Result);
    }

    [Theory]
    [InlineData("abc", 3, 10, ValidationResult.Valid)]
    [InlineData("ab", 3, 10, ValidationResult.HasErrors)]
    [InlineData("abcdefghijk", 3, 10, ValidationResult.HasErrors)]
    [InlineData("ab", 3, null, ValidationResult.HasErrors)]
    [InlineData("abcd", null, 3, ValidationResult.HasErrors)]
    [InlineData("abcd", null, null, ValidationResult.Valid)]
    public void StringLengthValidator_ChecksTheGivenBounds(string value, int? min, int? max, ValidationResult expected)
    {
        // A null bound leaves that side unchecked: with no bounds "abcd" passes, while with only a
        // maximum of 3 it fails.
        var validator = new StringLengthValidator(Localizer, min, max);

        Assert.Equal(expected, validator.Validate(new NodeField<string> { Value = value }).Result);
    }

    [Fact]
    public void StringLengthValidator_NamesTheBoundsInItsMessage()
    {
        // The expected message is English, so the current culture is set first.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
        // The bounds are given as 10 and 3, yet the message reads 3 and 10, so the smaller one is
        // named first.
        var validator = new StringLengthValidator(Localizer, 10, 3);

        var result = validator.Validate(new NodeField<string> { Value = "ab" });

        Assert.Equal("The length must be between 3 and 10.", result.ErrorMessage);
    }
}
