/*
 * Exception that records the file name of YAML input found empty.
 */
namespace NodePipeline.Configuration.Yaml.Exceptions;

public class YamlFileIsEmptyException : Exception
{
    public YamlFileIsEmptyException(string fileName)
        => FileName = fileName;

    public string FileName { get; }
}
