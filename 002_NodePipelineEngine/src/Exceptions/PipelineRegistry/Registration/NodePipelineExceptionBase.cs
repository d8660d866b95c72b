/*
 * Gives exceptions a Key equal to their full type name; it throws instead when the namespace does
 * not contain Engine.Exceptions.
 */
namespace NodePipeline.Engine.Exceptions.PipelineRegistry.Registration;

public abstract class NodePipelineExceptionBase : Exception
{
    public string Key =>
        this.GetType().Namespace?.Contains("Engine.Exceptions") == true
            ? this.GetType().FullName!
            : throw new InvalidOperationException($"{nameof(Key)} for {this.GetType().FullName}");
}
