/*
 * Holds a typed node field value locally until it is bound, after which reads and writes go
 * through delegates to another field or to accessors the caller supplies.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.NodeFields {
    public class NodeField<T> : INodeField<T>

    {
        private Func<T>? _getter;
        private Action<T>? _setter;
        private T? _value;

        public string Name { get; init; } = "";
        public string Code { get; init; } = "";
        public string? Description { get; init; }

        public FieldDirection Direction { get; init; }

        public T? Value {
            // Once bound, the stored _value is ignored and reads come only from the getter.
            get => _getter == null ? _value : _getter();
            set {
                if (_setter != null)
                    _setter(value);
                else
                    _value = value;
            }
        }

        // static wire (port on prototype)
        public void BindStatic(INodeField<T> outputPort) {
            _getter = () => outputPort.Value!;
            _setter = v => outputPort.Value = v!;
        }

        // runtime wire 
        public void BindRuntime(Func<T?> getter, Action<T?>? setter = null) {
            _getter = getter;
            // A missing setter becomes a no-op, so writes after a runtime bind are dropped instead
            // of falling back to _value.
            _setter = setter ?? (_ => { });
        }
    }
}
