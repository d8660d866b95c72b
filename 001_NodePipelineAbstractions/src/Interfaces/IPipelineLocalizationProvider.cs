/*
 * Contract for looking up a message by key and culture, formatted with optional arguments.
 */
using System.Globalization;

namespace NodePipeline.Abstractions.Interfaces;

public interface IPipelineLocalizationProvider
{
    string GetMessage(string key, System.Globalization.CultureInfo culture, params object[] args);
}
