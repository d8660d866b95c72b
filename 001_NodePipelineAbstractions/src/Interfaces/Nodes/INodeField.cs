/*
 * Describes a field with a name, description, code, a readable and writable typed value and a
 * direction of input, output or parameter, plus two ways to bind it: to another field of the same
 * type, or to getter and setter delegates.
 */
namespace NodePipeline.Abstractions.Interfaces.Nodes
{
    public interface INodeField<T>
    {
        string Name { get; }
        string Description { get; }
        string Code { get; }
        T Value { get; set; }
        public FieldDirection Direction { get; }
        void BindStatic(INodeField<T> outputPort);
        void BindRuntime(Func<T> getter, Action<T> setter);
    }
    
    public enum FieldDirection
    {
        Input,
        Output,
        Parameter
    }
}
