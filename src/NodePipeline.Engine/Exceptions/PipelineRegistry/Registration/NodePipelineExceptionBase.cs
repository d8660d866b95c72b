/*
 * Abstract exception base that pairs a message with a constant Key string supplied by each derived
 * exception.
 */
namespace NodePipeline.Engine.Exceptions.PipelineRegistry.Registration;

public abstract class NodePipelineExceptionBase: Exception
{
    public string Key { get; }

    protected NodePipelineExceptionBase(string message, string key) : base(message)
    {
        Key = key;
    }
}
