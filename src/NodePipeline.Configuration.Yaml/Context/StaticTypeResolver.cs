/*
 * Resolves the type a value is serialized as, preferring the value's runtime type when the static
 * context recognises it.
 */
namespace NodePipeline.Configuration.Yaml.Context;
using System;
using System.Collections.Concurrent;
using NodePipeline.Configuration.Yaml.Internal_Models;
internal class StaticTypeResolver : YamlDotNet.Serialization.TypeResolvers.StaticTypeResolver {
    readonly YamlDotNet.Serialization.StaticContext _context;
    public StaticTypeResolver(YamlDotNet.Serialization.StaticContext context) {
        _context = context;
    }
    public override System.Type Resolve(System.Type staticType, object actualValue) {
        var res = base.Resolve(staticType, actualValue);
        // A null value, or a runtime type the context doesn't know, keeps the base result.
        if (res == staticType && actualValue != null && _context.IsKnownType(actualValue.GetType()))
            res = actualValue.GetType();
        return res;
    }
}
