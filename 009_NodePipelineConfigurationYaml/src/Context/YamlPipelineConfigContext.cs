/*
 * Lets YamlDotNet's static deserializer build the editor pipeline models without reflection. The
 * context hands out a factory, a type resolver and a type inspector. The factory creates the root
 * config, its node list, each node and each node's three string-keyed dictionaries, and reports
 * which of those types are lists or dictionaries and what they contain. The resolver narrows a
 * value declared as object to one of these known types. A set of accessor classes, one per model
 * or collection type, gets and sets properties by their snake_case YAML key, the form the editor
 * loader's naming convention produces.
 */
using NodePipeline.Configuration.Yaml.Internal_Models;
using YamlDotNet.Core;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.ObjectFactories;
using YamlDotNet.Serialization.TypeResolvers;
using YamlDotNet.Serialization.TypeInspectors;
    namespace NodePipeline.Configuration.Yaml.Context;

    /// <summary>
    /// Optimize Deserialization
    /// https://github.com/aaubry/YamlDotNet/blob/master/YamlDotNet/Serialization/StaticContext.cs
    /// </summary>
    [YamlStaticContext]
    [YamlSerializable(typeof(YamlEditorPipelineConfig))]
    [YamlSerializable(typeof(YamlEditorNodeConfig))]
    [YamlSerializable(typeof(YamlEditorParameterConfig))]
    [YamlSerializable(typeof(YamlEditorInputPort))]
    [YamlSerializable(typeof(YamlEditorOutputPort))]
    public class YamlPipelineConfigContext : StaticContext
    {
        /// <summary>
        /// The return type is spelled in full because this namespace declares its own
        /// StaticObjectFactory, and the unqualified name in the new expression below binds to that
        /// local subclass. A new factory is made on each call.
        /// </summary>
        public override YamlDotNet.Serialization.ObjectFactories.StaticObjectFactory GetFactory()
        {
            return new StaticObjectFactory();
        }

        /// <summary>
        /// Returns the inspector class declared further down in this namespace, a new one on each
        /// call.
        /// </summary>
        public override ITypeInspector GetTypeInspector()
        {
            return new StaticTypeInspector();
        }

        /// <summary>
        /// As with the factory, the unqualified name binds to the local subclass, which adds the
        /// narrowing of object-typed values to the known models.
        /// </summary>
        public override ITypeResolver GetTypeResolver()
        {
            return new StaticTypeResolver();
        }

        /// <summary>
        /// Only the five model classes are known. The list and dictionary types that the factory
        /// also creates answer false; for example, typeof(List&lt;YamlEditorNodeConfig&gt;) is not
        /// a known type here even though Create builds it.
        /// </summary>
        public override bool IsKnownType(Type type)
        {
            if (type == typeof(YamlEditorPipelineConfig) || type == typeof(YamlEditorNodeConfig) || type == typeof(YamlEditorParameterConfig) || type == typeof(YamlEditorInputPort) || type == typeof(YamlEditorOutputPort))
                return true;
            return false;
        }
    }

    /// <summary>
    /// Each method answers by exact type equality against the closed types in the model graph. A
    /// derived model, or a differently parameterised collection such as List&lt;string&gt; or
    /// Dictionary&lt;string, string&gt;, therefore counts as unknown and either throws or gets
    /// false. Adding a collection property to a model means adding its type to Create and to the
    /// matching IsList or IsDictionary, GetKeyType and GetValueType branches, since these answers
    /// must agree.
    /// </summary>
    internal class StaticObjectFactory : YamlDotNet.Serialization.ObjectFactories.StaticObjectFactory
    {
        public override object Create(Type type)
        {
            // Builds the root, the node list, each node, and each node's parameter, input and
            // output dictionaries with their value models, all through parameterless constructors.
            if (type == typeof(YamlEditorPipelineConfig)) return new YamlEditorPipelineConfig();
            if (type == typeof(List<YamlEditorNodeConfig>)) return new List<YamlEditorNodeConfig>();
            if (type == typeof(YamlEditorNodeConfig)) return new YamlEditorNodeConfig();
            if (type == typeof(Dictionary<string, YamlEditorParameterConfig>)) return new Dictionary<string, YamlEditorParameterConfig>();
            if (type == typeof(YamlEditorParameterConfig)) return new YamlEditorParameterConfig();
            if (type == typeof(Dictionary<string, YamlEditorInputPort>)) return new Dictionary<string, YamlEditorInputPort>();
            if (type == typeof(YamlEditorInputPort)) return new YamlEditorInputPort();
            if (type == typeof(Dictionary<string, YamlEditorOutputPort>)) return new Dictionary<string, YamlEditorOutputPort>();
            if (type == typeof(YamlEditorOutputPort)) return new YamlEditorOutputPort();
            // Any other type, including an array or a model subclass, ends here with an
            // ArgumentException carrying the type's full name.
            throw new ArgumentException($"Type '{type.FullName}' is unknown to this context.", nameof(type));
        }

        /// <summary>
        /// None of the models has an array property, so IsArray is false for every type and this
        /// method throws for any type and count.
        /// </summary>
        public override Array CreateArray(Type type, int count)
        {
            throw new ArgumentException($"Type '{type.FullName}' is unknown to this context.", nameof(type));
        }

        /// <summary>
        /// Returns true for exactly the three dictionaries held by a node. Each also has matching
        /// branches in GetKeyType and GetValueType, which throw for any type without one.
        /// </summary>
        public override bool IsDictionary(Type type)
        {
            if (type == typeof(Dictionary<string, YamlEditorParameterConfig>)) return true;
            if (type == typeof(Dictionary<string, YamlEditorInputPort>)) return true;
            if (type == typeof(Dictionary<string, YamlEditorOutputPort>)) return true;
            return false;
        }

        public override bool IsArray(Type type)
        {
            return false;
        }

        /// <summary>
        /// The node list is the only list; its element type, YamlEditorNodeConfig, comes from
        /// GetValueType.
        /// </summary>
        public override bool IsList(Type type)
        {
            if (type == typeof(List<YamlEditorNodeConfig>)) return true;
            return false;
        }

        /// <summary>
        /// All three dictionaries use string keys, so each mapping key under parameters, inputs or
        /// outputs stays text.
        /// </summary>
        public override Type GetKeyType(Type type)
        {
            if (type == typeof(Dictionary<string, YamlEditorParameterConfig>)) return typeof(string);
            if (type == typeof(Dictionary<string, YamlEditorInputPort>)) return typeof(string);
            if (type == typeof(Dictionary<string, YamlEditorOutputPort>)) return typeof(string);
            throw new ArgumentException($"Type '{type.FullName}' is unknown to this context.", nameof(type));
        }

        /// <summary>
        /// Serves lists and dictionaries alike: the node list yields its element type and each
        /// dictionary yields its value type. The list has no key type, and GetKeyType has no branch
        /// for it.
        /// </summary>
        public override Type GetValueType(Type type)
        {
            if (type == typeof(List<YamlEditorNodeConfig>)) return typeof(YamlEditorNodeConfig);
            if (type == typeof(Dictionary<string, YamlEditorParameterConfig>)) return typeof(YamlEditorParameterConfig);
            if (type == typeof(Dictionary<string, YamlEditorInputPort>)) return typeof(YamlEditorInputPort);
            if (type == typeof(Dictionary<string, YamlEditorOutputPort>)) return typeof(YamlEditorOutputPort);
            throw new ArgumentException($"Type '{type.FullName}' is unknown to this context.", nameof(type));
        }

        /// <summary>
        /// The four lifecycle hooks do nothing except reject a null value with
        /// ArgumentNullException.
        /// </summary>
        public override void ExecuteOnDeserializing(object value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
        }

        public override void ExecuteOnDeserialized(object value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
        }

        public override void ExecuteOnSerializing(object value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
        }

        public override void ExecuteOnSerialized(object value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
        }
    }

    /// <summary>
    /// Resolves the concrete type of a value whose declared type is object, limited to the same
    /// types the factory creates.
    /// </summary>
    internal class StaticTypeResolver : YamlDotNet.Serialization.TypeResolvers.StaticTypeResolver
    {
        public override Type Resolve(Type staticType, object actualValue)
        {
            // A declared type other than object wins outright, so a property typed
            // List<YamlEditorNodeConfig> resolves to that type whatever its runtime value.
            if (staticType != typeof(object))
        {
            return staticType;
        }

        // A null value has no runtime type to inspect, so object stays object instead of failing
        // the checks below.
        if (actualValue == null)
        {
            return staticType;
        }

        // Matching uses 'is', so an instance of a class derived from a model resolves to the model
        // type. None of the listed types derives from another, so the order of the checks does not
        // change the result.
        if (actualValue is YamlEditorPipelineConfig) return typeof(YamlEditorPipelineConfig);
        if (actualValue is List<YamlEditorNodeConfig>) return typeof(List<YamlEditorNodeConfig>);
        if (actualValue is YamlEditorNodeConfig) return typeof(YamlEditorNodeConfig);
        if (actualValue is Dictionary<string, YamlEditorParameterConfig>) return typeof(Dictionary<string, YamlEditorParameterConfig>);
        if (actualValue is YamlEditorParameterConfig) return typeof(YamlEditorParameterConfig);
        if (actualValue is Dictionary<string, YamlEditorInputPort>) return typeof(Dictionary<string, YamlEditorInputPort>);
        if (actualValue is YamlEditorInputPort) return typeof(YamlEditorInputPort);
        if (actualValue is Dictionary<string, YamlEditorOutputPort>) return typeof(Dictionary<string, YamlEditorOutputPort>);
        if (actualValue is YamlEditorOutputPort) return typeof(YamlEditorOutputPort);
        // A value of any other runtime type, for example a string boxed as object, is rejected
        // here.
        throw new ArgumentException($"Actual value type '{actualValue.GetType().FullName}' is not supported.");
        }
    }

    internal class StaticPropertyDescriptor : IPropertyDescriptor
    {
        public string Name { get; }
        public bool CanWrite { get; }
        public Type Type { get; }
        public Type ConverterType { get; }
        public Type? TypeOverride { get; set; }
        public bool AllowNulls { get; set; }
        public bool Required { get; }
        public int Order { get; set; }

        public ScalarStyle ScalarStyle { get; set; }

        public T? GetCustomAttribute<T>() where T : Attribute
        {
            return null;
        }

        public IObjectDescriptor Read(object target)
        {
            return Name switch
            {
                _ => throw new ArgumentException($"Property '{Name}' was not found on type '{target.GetType().FullName}'.", "property"),
            };
        }

        public void Write(object target, object value)
        {
            switch (Name)
            {
                default:
                    throw new ArgumentException($"Property '{Name}' could not be found on type '{target.GetType().FullName}' or is not writable.", "property");
            }
        }
    }

    public class StaticTypeInspector : ITypeInspector
    {
        public IEnumerable<IPropertyDescriptor> GetProperties(Type type, object? container)
        {
            throw new ArgumentException($"Type '{type.FullName}' is unknown to this context.", nameof(type));
        }

        public IPropertyDescriptor GetProperty(Type type, object? container, string name, bool ignoreUnmatched, bool caseInsensitivePropertyMatching)
        {
            switch (name)
            {
                default:
                    throw new ArgumentException($"Property '{name}' could not be found on type '{type.FullName}' or is not writable.", "property");
            }
        }

        public string GetEnumName(Type type, string name)
        {
            switch (type.FullName)
            {
                default:
                    throw new ArgumentException($"Enum type '{type.FullName}' is unknown to this context.", nameof(type));
            }
        }

        public string GetEnumValue(object value)
        {
            var type = value.GetType();
            switch (type.FullName)
            {
                default:
                    throw new ArgumentException($"Enum type '{type.FullName}' is unknown to this context.", nameof(value));
            }
        }
    }
    
    /// <summary>
    /// Gets and sets YamlEditorPipelineConfig properties by YAML key; the keys are the snake_case
    /// forms of Name, Description and Nodes that UnderscoredNamingConvention yields.
    /// </summary>
    internal class NodePipeline_Configuration_Yaml_Internal_Models_YamlEditorPipelineConfig_2abe9c8bfd02487481f3101ff8e786b8
        : IObjectAccessor
    {
        public void Set(string propertyName, object target, object value)
        {
            // The cast throws InvalidCastException when target is some other type. Each value cast
            // below likewise needs the exact property type, though a null value passes any of them
            // and clears the property.
            var instance = (YamlEditorPipelineConfig)target;
            switch (propertyName)
            {
                case "name":
                    instance.Name = (string)value;
                    break;
                case "description":
                    instance.Description = (string)value;
                    break;
                case "nodes":
                    instance.Nodes = (List<YamlEditorNodeConfig>)value;
                    break;
                // A key outside these three, for example 'title', which exists only on nodes, is
                // rejected with an ArgumentException rather than skipped.
                default:
                    throw new ArgumentException($"Property '{propertyName}' was not found on type 'Models.YamlEditorPipelineConfig'.", nameof(propertyName));
            }
        }

        /// <summary>
        /// Returns the stored reference for each key, so the caller gets the live Nodes list, or
        /// null if it was never set.
        /// </summary>
        public object Read(string propertyName, object target)
        {
            var instance = (YamlEditorPipelineConfig)target;
            switch (propertyName)
            {
                case "name":
                    return instance.Name;
                case "description":
                    return instance.Description;
                case "nodes":
                    return instance.Nodes;
                default:
                    throw new ArgumentException($"Property '{propertyName}' was not found on type 'Models.YamlEditorPipelineConfig'.", nameof(propertyName));
            }
        }
    }

    /// <summary>
    /// The node list has no named properties, so Set and Read reject every name. Its entries are
    /// described instead by the factory's IsList and GetValueType.
    /// </summary>
    internal class System_Collections_Generic_List_NodePipeline_Configuration_Yaml_Internal_Models_YamlEditorNodeConfig__37e4ff661dca436b97f30646af41cc33
        : IObjectAccessor
    {
        public void Set(string propertyName, object target, object value)
        {
            throw new ArgumentException($"Property '{propertyName}' could not be found on type '{target.GetType().FullName}' or is not writable.", nameof(propertyName));
        }
    
        public object Read(string propertyName, object target)
        {
            throw new ArgumentException($"Property '{propertyName}' was not found on type '{target.GetType().FullName}'.", nameof(propertyName));
        }
    }

     /// <summary>
     /// Covers the seven node keys. The three collection keys require the exact dictionary types
     /// the factory creates, so any other map type fails the cast.
     /// </summary>
     internal class NodePipeline_Configuration_Yaml_Internal_Models_YamlEditorNodeConfig_5e37192426e74758aabb1b5f7b9896b9
        : IObjectAccessor
    {
        public void Set(string propertyName, object target, object value)
        {
            var instance = (YamlEditorNodeConfig)target;
            switch (propertyName)
            {
                case "id":
                    instance.Id = (string)value;
                    break;
                case "type":
                    instance.Type = (string)value;
                    break;
                case "title":
                    instance.Title = (string)value;
                    break;
                case "description":
                    instance.Description = (string)value;
                    break;
                case "parameters":
                    instance.Parameters = (Dictionary<string, YamlEditorParameterConfig>)value;
                    break;
                case "inputs":
                    instance.Inputs = (Dictionary<string, YamlEditorInputPort>)value;
                    break;
                case "outputs":
                    instance.Outputs = (Dictionary<string, YamlEditorOutputPort>)value;
                    break;
                default:
                    throw new ArgumentException($"Property '{propertyName}' was not found on type 'Models.YamlEditorNodeConfig'.", nameof(propertyName));
            }
        }

        /// <summary>
        /// Accepts exactly the keys Set does, so every writable key can also be read back.
        /// </summary>
        public object Read(string propertyName, object target)
        {
            var instance = (YamlEditorNodeConfig)target;
            switch (propertyName)
            {
                case "id":
                    return instance.Id;
                case "type":
                    return instance.Type;
                case "title":
                    return instance.Title;
                case "description":
                    return instance.Description;
                case "parameters":
                    return instance.Parameters;
                case "inputs":
                    return instance.Inputs;
                case "outputs":
                    return instance.Outputs;
                default:
                    throw new ArgumentException($"Property '{propertyName}' was not found on type 'Models.YamlEditorNodeConfig'.", nameof(propertyName));
            }
        }
    }
    
    /// <summary>
    /// The three dictionary accessors behave like the list one: a dictionary has no named
    /// properties, so any name throws. Its entries are described by IsDictionary, GetKeyType and
    /// GetValueType.
    /// </summary>
    internal class System_Collections_Generic_Dictionary_string__NodePipeline_Configuration_Yaml_Internal_Models_YamlEditorParameterConfig___73d2fac9a59945ad84a29bcbdce6c65d
        : IObjectAccessor
    {
        public void Set(string propertyName, object target, object value)
        {
            throw new ArgumentException($"Property '{propertyName}' could not be found on type '{target.GetType().FullName}' or is not writable.", nameof(propertyName));
        }
    
        public object Read(string propertyName, object target)
        {
            throw new ArgumentException($"Property '{propertyName}' was not found on type '{target.GetType().FullName}'.", nameof(propertyName));
        }
    }
    
    internal class System_Collections_Generic_Dictionary_string__NodePipeline_Configuration_Yaml_Internal_Models_YamlEditorInputPort___296e2ff7f58f4c2390a22b4b3370d76a
        : IObjectAccessor
    {
        public void Set(string propertyName, object target, object value)
        {
            throw new ArgumentException($"Property '{propertyName}' could not be found on type '{target.GetType().FullName}' or is not writable.", nameof(propertyName));
        }
    
        public object Read(string propertyName, object target)
        {
            throw new ArgumentException($"Property '{propertyName}' was not found on type '{target.GetType().FullName}'.", nameof(propertyName));
        }
    }
    
    internal class System_Collections_Generic_Dictionary_string__NodePipeline_Configuration_Yaml_Internal_Models_YamlEditorOutputPort___5a741ed1e61643da930a6b75bcfc2b1a
        : IObjectAccessor
    {
        public void Set(string propertyName, object target, object value)
        {
            throw new ArgumentException($"Property '{propertyName}' could not be found on type '{target.GetType().FullName}' or is not writable.", nameof(propertyName));
        }
    
        public object Read(string propertyName, object target)
        {
            throw new ArgumentException($"Property '{propertyName}' was not found on type '{target.GetType().FullName}'.", nameof(propertyName));
        }
    }
    
    /// <summary>
    /// 'value' is stored as a string like label and description, so it must reach Set as a string;
    /// a boxed number or boolean fails the cast.
    /// </summary>
    internal class NodePipeline_Configuration_Yaml_Internal_Models_YamlEditorParameterConfig_3dbe99b48d7242e49eeffbb31d8ef56d
        : IObjectAccessor
    {
        public void Set(string propertyName, object target, object value)
        {
            var instance = (YamlEditorParameterConfig)target;
            switch (propertyName)
            {
                case "label":
                    instance.Label = (string)value;
                    break;
                case "description":
                    instance.Description = (string)value;
                    break;
                case "value":
                    instance.Value = (string)value;
                    break;
                default:
                    throw new ArgumentException($"Property '{propertyName}' was not found on type 'Models.YamlEditorParameterConfig'.", nameof(propertyName));
            }
        }

        public object Read(string propertyName, object target)
        {
            var instance = (YamlEditorParameterConfig)target;
            switch (propertyName)
            {
                case "label":
                    return instance.Label;
                case "description":
                    return instance.Description;
                case "value":
                    return instance.Value;
                default:
                    throw new ArgumentException($"Property '{propertyName}' was not found on type 'Models.YamlEditorParameterConfig'.", nameof(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Input ports take a 'source' key in addition to the label and description that output ports
    /// also carry.
    /// </summary>
    internal class NodePipeline_Configuration_Yaml_Internal_Models_YamlEditorInputPort_b8ceb740d7154d6095dd0476f4c8521c
        : IObjectAccessor
    {
        public void Set(string propertyName, object target, object value)
        {
            var instance = (YamlEditorInputPort)target;
            switch (propertyName)
            {
                case "label":
                    instance.Label = (string)value;
                    break;
                case "source":
                    instance.Source = (string)value;
                    break;
                case "description":
                    instance.Description = (string)value;
                    break;
                default:
                    throw new ArgumentException($"Property '{propertyName}' was not found on type 'Models.YamlEditorInputPort'.", nameof(propertyName));
            }
        }

        public object Read(string propertyName, object target)
        {
            var instance = (YamlEditorInputPort)target;
            switch (propertyName)
            {
                case "label":
                    return instance.Label;
                case "source":
                    return instance.Source;
                case "description":
                    return instance.Description;
                default:
                    throw new ArgumentException($"Property '{propertyName}' was not found on type 'Models.YamlEditorInputPort'.", nameof(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Output ports accept only label and description; 'source', which is valid for input ports,
    /// throws here.
    /// </summary>
    internal class NodePipeline_Configuration_Yaml_Internal_Models_YamlEditorOutputPort_82d3d4783a56412bb719f574ccad36f8
        : IObjectAccessor
    {
        public void Set(string propertyName, object target, object value)
        {
            var instance = (YamlEditorOutputPort)target;
            switch (propertyName)
            {
                case "label":
                    instance.Label = (string)value;
                    break;
                case "description":
                    instance.Description = (string)value;
                    break;
                default:
                    throw new ArgumentException($"Property '{propertyName}' was not found on type 'Models.YamlEditorOutputPort'.", nameof(propertyName));
            }
        }

        public object Read(string propertyName, object target)
        {
            var instance = (YamlEditorOutputPort)target;
            switch (propertyName)
            {
                case "label":
                    return instance.Label;
                case "description":
                    return instance.Description;
                default:
                    throw new ArgumentException($"Property '{propertyName}' was not found on type 'Models.YamlEditorOutputPort'.", nameof(propertyName));
            }
        }
    }
