/*
 * Looks up a text by key for a given culture, with extra arguments passed along.
 */
using System.Globalization;

namespace NodePipeline.Abstractions.Interfaces
{
    public interface IPipelineLocalizationProvider
    {
        string GetLocalizedString( string key, CultureInfo culture, params object[] args );
    }
}
