/*
 * Exception thrown by both YAML loaders when the input stream has zero length.
 */
namespace NodePipeline.Configuration.Yaml.Exceptions;

public class YamlFileIsEmptyException : Exception
{
    public string FileName { get; }
}
