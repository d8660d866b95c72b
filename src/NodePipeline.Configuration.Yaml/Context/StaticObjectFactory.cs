/*
 * Answers YamlDotNet's static object factory questions for a fixed set of YAML editor model types
 * and the lists, arrays, IEnumerable forms and string-keyed dictionaries built from them. It does
 * this with plain constructor calls and type checks instead of reflection. Create and CreateArray
 * build empty instances for the deserializer to fill. IsDictionary, IsArray and IsList tell it
 * which kind of collection a type is, and GetKeyType and GetValueType tell it what to build for
 * nested content. A type it meets is looked up in several of these methods, so adding a model type
 * means adding matching entries in each. Unlisted types make the creating and type-lookup methods
 * throw ArgumentOutOfRangeException, while the classifiers return false.
 */
namespace NodePipeline.Configuration.Yaml.Context;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using NodePipeline.Configuration.Yaml.Internal_Models;
/// <summary>
/// Every override compares the incoming Type with == against closed types, so a subclass of a
/// listed model, or any other closed generic over the same models, does not match any check.
/// </summary>
internal class StaticObjectFactory : YamlDotNet.Serialization.ObjectFactories.StaticObjectFactory {
    /// <summary>
    /// Returns a new, empty instance of the requested type through its parameterless constructor,
    /// and the deserializer then fills it; collections come back with zero elements.
    /// </summary>
    public override object Create(System.Type type) {
        // Example: Create(typeof(YamlEditorNodeConfig)) falls through the pipeline and node-list
        // checks to the node config check and returns a fresh node config with default property
        // values.
        if (type == typeof(YamlEditorPipelineConfig))
            return new YamlEditorPipelineConfig();
        if (type == typeof(List<YamlEditorPipelineConfig>))
            return new List<YamlEditorPipelineConfig>();
        // String-keyed dictionaries of a model type let a YAML mapping's keys become dictionary
        // keys, with each value built as that model.
        if (type == typeof(Dictionary<string, YamlEditorPipelineConfig>))
            return new Dictionary<string, YamlEditorPipelineConfig>();
        if (type == typeof(List<YamlEditorNodeConfig>))
            return new List<YamlEditorNodeConfig>();
        // A list of node lists lets a YAML sequence of sequences of nodes be built, one inner
        // List<YamlEditorNodeConfig> per inner sequence.
        if (type == typeof(List<List<YamlEditorNodeConfig>>))
            return new List<List<YamlEditorNodeConfig>>();
        // These nested shapes map a string key to a whole list of nodes, or to a whole dictionary
        // of parameters or ports, each built with a further Create call.
        if (type == typeof(Dictionary<string, List<YamlEditorNodeConfig>>))
            return new Dictionary<string, List<YamlEditorNodeConfig>>();
        if (type == typeof(YamlEditorNodeConfig))
            return new YamlEditorNodeConfig();
        if (type == typeof(List<YamlEditorNodeConfig>))
            return new List<YamlEditorNodeConfig>();
        if (type == typeof(Dictionary<string, YamlEditorNodeConfig>))
            return new Dictionary<string, YamlEditorNodeConfig>();
        if (type == typeof(Dictionary<string, YamlEditorParameterConfig>))
            return new Dictionary<string, YamlEditorParameterConfig>();
        if (type == typeof(List<Dictionary<string, YamlEditorParameterConfig>>))
            return new List<Dictionary<string, YamlEditorParameterConfig>>();
        if (type == typeof(Dictionary<string, Dictionary<string, YamlEditorParameterConfig>>))
            return new Dictionary<string, Dictionary<string, YamlEditorParameterConfig>>();
        if (type == typeof(Dictionary<string, YamlEditorInputPort>))
            return new Dictionary<string, YamlEditorInputPort>();
        if (type == typeof(List<Dictionary<string, YamlEditorInputPort>>))
            return new List<Dictionary<string, YamlEditorInputPort>>();
        if (type == typeof(Dictionary<string, Dictionary<string, YamlEditorInputPort>>))
            return new Dictionary<string, Dictionary<string, YamlEditorInputPort>>();
        if (type == typeof(Dictionary<string, YamlEditorOutputPort>))
            return new Dictionary<string, YamlEditorOutputPort>();
        if (type == typeof(List<Dictionary<string, YamlEditorOutputPort>>))
            return new List<Dictionary<string, YamlEditorOutputPort>>();
        if (type == typeof(Dictionary<string, Dictionary<string, YamlEditorOutputPort>>))
            return new Dictionary<string, Dictionary<string, YamlEditorOutputPort>>();
        if (type == typeof(YamlEditorParameterConfig))
            return new YamlEditorParameterConfig();
        if (type == typeof(List<YamlEditorParameterConfig>))
            return new List<YamlEditorParameterConfig>();
        if (type == typeof(Dictionary<string, YamlEditorParameterConfig>))
            return new Dictionary<string, YamlEditorParameterConfig>();
        if (type == typeof(YamlEditorInputPort))
            return new YamlEditorInputPort();
        if (type == typeof(List<YamlEditorInputPort>))
            return new List<YamlEditorInputPort>();
        if (type == typeof(Dictionary<string, YamlEditorInputPort>))
            return new Dictionary<string, YamlEditorInputPort>();
        if (type == typeof(YamlEditorOutputPort))
            return new YamlEditorOutputPort();
        if (type == typeof(List<YamlEditorOutputPort>))
            return new List<YamlEditorOutputPort>();
        if (type == typeof(Dictionary<string, YamlEditorOutputPort>))
            return new Dictionary<string, YamlEditorOutputPort>();
        // Dictionary<object, object> is YamlDotNet's usual target for a mapping with no declared
        // model type, so untyped content can still be built.
        if (type == typeof(Dictionary<object, object>))
            return new Dictionary<object, object>();
        // Unknown type
        throw new ArgumentOutOfRangeException("Unknown type: " + type.ToString());
    }

    /// <summary>
    /// Allocates an array of the requested type with count slots, all null because every element
    /// type here is a reference type, for the caller to fill. A count of zero gives an empty array,
    /// and a negative count makes the array creation throw OverflowException.
    /// </summary>
    public override System.Array CreateArray(System.Type type, int count) {
        // Example: CreateArray(typeof(YamlEditorInputPort[]), 3) passes the earlier checks and
        // returns an array of length 3 holding three nulls.
        if (type == typeof(YamlEditorPipelineConfig[]))
            return new YamlEditorPipelineConfig[count];
        if (type == typeof(List<YamlEditorNodeConfig>[]))
            return new List<YamlEditorNodeConfig>[count];
        if (type == typeof(YamlEditorNodeConfig[]))
            return new YamlEditorNodeConfig[count];
        if (type == typeof(Dictionary<string, YamlEditorParameterConfig>[]))
            return new Dictionary<string, YamlEditorParameterConfig>[count];
        if (type == typeof(Dictionary<string, YamlEditorInputPort>[]))
            return new Dictionary<string, YamlEditorInputPort>[count];
        if (type == typeof(Dictionary<string, YamlEditorOutputPort>[]))
            return new Dictionary<string, YamlEditorOutputPort>[count];
        if (type == typeof(YamlEditorParameterConfig[]))
            return new YamlEditorParameterConfig[count];
        if (type == typeof(YamlEditorInputPort[]))
            return new YamlEditorInputPort[count];
        if (type == typeof(YamlEditorOutputPort[]))
            return new YamlEditorOutputPort[count];
        // Unknown type
        throw new ArgumentOutOfRangeException("Unknown type: " + type.ToString());
    }

    /// <summary>
    /// Answers true only for the listed string-keyed model dictionaries and Dictionary&lt;object,
    /// object&gt;; any other type, including List and array types, gives false.
    /// </summary>
    public override bool IsDictionary(System.Type type) {
        if (type == typeof(Dictionary<string, YamlEditorPipelineConfig>))
            return true;
        if (type == typeof(Dictionary<string, List<YamlEditorNodeConfig>>))
            return true;
        if (type == typeof(Dictionary<string, YamlEditorNodeConfig>))
            return true;
        if (type == typeof(Dictionary<string, YamlEditorParameterConfig>))
            return true;
        if (type == typeof(Dictionary<string, YamlEditorInputPort>))
            return true;
        if (type == typeof(Dictionary<string, YamlEditorOutputPort>))
            return true;
        if (type == typeof(Dictionary<string, YamlEditorParameterConfig>))
            return true;
        if (type == typeof(Dictionary<string, YamlEditorInputPort>))
            return true;
        if (type == typeof(Dictionary<string, YamlEditorOutputPort>))
            return true;
        // Untyped mappings are treated as dictionaries, in line with the Dictionary<object,
        // object> entries in Create, GetKeyType and GetValueType.
        if (type == typeof(Dictionary<object, object>))
            return true;
        // Plain model classes, lists, arrays and IEnumerable forms all end here.
        return false;
    }

    /// <summary>
    /// True only for single-dimension arrays of the model types, of
    /// List&lt;YamlEditorNodeConfig&gt;, or of the string-keyed parameter and port dictionaries;
    /// these are the same array types CreateArray can allocate.
    /// </summary>
    public override bool IsArray(System.Type type) {
        if (type == typeof(YamlEditorPipelineConfig[]))
            return true;
        if (type == typeof(List<YamlEditorNodeConfig>[]))
            return true;
        if (type == typeof(YamlEditorNodeConfig[]))
            return true;
        if (type == typeof(Dictionary<string, YamlEditorParameterConfig>[]))
            return true;
        if (type == typeof(Dictionary<string, YamlEditorInputPort>[]))
            return true;
        if (type == typeof(Dictionary<string, YamlEditorOutputPort>[]))
            return true;
        if (type == typeof(YamlEditorParameterConfig[]))
            return true;
        if (type == typeof(YamlEditorInputPort[]))
            return true;
        if (type == typeof(YamlEditorOutputPort[]))
            return true;
        // Plain List<T> and IEnumerable<T> types report false here and are classified by IsList
        // instead.
        return false;
    }

    /// <summary>
    /// Counts both concrete List&lt;T&gt; and IEnumerable&lt;T&gt; as lists for the listed element
    /// types, so a member declared as IEnumerable&lt;T&gt; of a model type is also handled as a
    /// sequence.
    /// </summary>
    public override bool IsList(System.Type type) {
        if (type == typeof(List<YamlEditorPipelineConfig>))
            return true;
        if (type == typeof(IEnumerable<YamlEditorPipelineConfig>))
            return true;
        if (type == typeof(List<List<YamlEditorNodeConfig>>))
            return true;
        if (type == typeof(List<YamlEditorNodeConfig>))
            return true;
        if (type == typeof(IEnumerable<YamlEditorNodeConfig>))
            return true;
        if (type == typeof(List<Dictionary<string, YamlEditorParameterConfig>>))
            return true;
        if (type == typeof(IEnumerable<Dictionary<string, YamlEditorParameterConfig>>))
            return true;
        if (type == typeof(List<Dictionary<string, YamlEditorInputPort>>))
            return true;
        if (type == typeof(IEnumerable<Dictionary<string, YamlEditorInputPort>>))
            return true;
        if (type == typeof(List<Dictionary<string, YamlEditorOutputPort>>))
            return true;
        if (type == typeof(IEnumerable<Dictionary<string, YamlEditorOutputPort>>))
            return true;
        if (type == typeof(List<YamlEditorParameterConfig>))
            return true;
        if (type == typeof(IEnumerable<YamlEditorParameterConfig>))
            return true;
        if (type == typeof(List<YamlEditorInputPort>))
            return true;
        if (type == typeof(IEnumerable<YamlEditorInputPort>))
            return true;
        if (type == typeof(List<YamlEditorOutputPort>))
            return true;
        if (type == typeof(IEnumerable<YamlEditorOutputPort>))
            return true;
        // Arrays and dictionaries fall through to false here; IsArray and IsDictionary classify
        // them.
        return false;
    }

    /// <summary>
    /// Gives a dictionary's key type: each string-keyed dictionary returns typeof(string) at its
    /// first matching check, and Dictionary&lt;object, object&gt; gives object. Non-dictionary
    /// types throw, so call this only after IsDictionary returned true.
    /// </summary>
    public override System.Type GetKeyType(System.Type type) {
        if (type == typeof(Dictionary<string, YamlEditorPipelineConfig>))
            return typeof(string);
        if (type == typeof(Dictionary<string, List<YamlEditorNodeConfig>>))
            return typeof(string);
        if (type == typeof(Dictionary<string, YamlEditorNodeConfig>))
            return typeof(string);
        if (type == typeof(Dictionary<string, YamlEditorParameterConfig>))
            return typeof(string);
        if (type == typeof(Dictionary<string, YamlEditorInputPort>))
            return typeof(string);
        if (type == typeof(Dictionary<string, YamlEditorOutputPort>))
            return typeof(string);
        if (type == typeof(Dictionary<string, YamlEditorParameterConfig>))
            return typeof(YamlEditorParameterConfig);
        if (type == typeof(Dictionary<string, YamlEditorInputPort>))
            return typeof(YamlEditorInputPort);
        if (type == typeof(Dictionary<string, YamlEditorOutputPort>))
            return typeof(YamlEditorOutputPort);
        if (type == typeof(Dictionary<object, object>))
            return typeof(object);
        // Unknown type
        throw new ArgumentOutOfRangeException("Unknown type: " + type.ToString());
    }

    /// <summary>
    /// Gives the element type of a list, array or IEnumerable, or the value type of a dictionary.
    /// After the first four checks, the checks run in groups per element type, each group covering
    /// the array, IEnumerable, List and string-keyed Dictionary forms.
    /// </summary>
    public override System.Type GetValueType(System.Type type) {
        // These first four checks answer for types that also appear in later groups, and the later
        // groups give the same answer for them.
        if (type == typeof(List<YamlEditorNodeConfig>))
            return typeof(YamlEditorNodeConfig);
        if (type == typeof(Dictionary<string, YamlEditorParameterConfig>))
            return typeof(YamlEditorParameterConfig);
        if (type == typeof(Dictionary<string, YamlEditorInputPort>))
            return typeof(YamlEditorInputPort);
        if (type == typeof(Dictionary<string, YamlEditorOutputPort>))
            return typeof(YamlEditorOutputPort);
        if (type == typeof(YamlEditorPipelineConfig[]))
            return typeof(YamlEditorPipelineConfig);
        if (type == typeof(IEnumerable<YamlEditorPipelineConfig>))
            return typeof(YamlEditorPipelineConfig);
        if (type == typeof(List<YamlEditorPipelineConfig>))
            return typeof(YamlEditorPipelineConfig);
        if (type == typeof(Dictionary<string, YamlEditorPipelineConfig>))
            return typeof(YamlEditorPipelineConfig);
        // Example: Dictionary<string, List<YamlEditorNodeConfig>> yields
        // List<YamlEditorNodeConfig>, and asking again for that list yields YamlEditorNodeConfig,
        // so nested node groups are walked one level at a time.
        if (type == typeof(List<YamlEditorNodeConfig>[]))
            return typeof(List<YamlEditorNodeConfig>);
        if (type == typeof(IEnumerable<List<YamlEditorNodeConfig>>))
            return typeof(List<YamlEditorNodeConfig>);
        if (type == typeof(List<List<YamlEditorNodeConfig>>))
            return typeof(List<YamlEditorNodeConfig>);
        if (type == typeof(Dictionary<string, List<YamlEditorNodeConfig>>))
            return typeof(List<YamlEditorNodeConfig>);
        if (type == typeof(YamlEditorNodeConfig[]))
            return typeof(YamlEditorNodeConfig);
        if (type == typeof(IEnumerable<YamlEditorNodeConfig>))
            return typeof(YamlEditorNodeConfig);
        if (type == typeof(List<YamlEditorNodeConfig>))
            return typeof(YamlEditorNodeConfig);
        if (type == typeof(Dictionary<string, YamlEditorNodeConfig>))
            return typeof(YamlEditorNodeConfig);
        if (type == typeof(Dictionary<string, YamlEditorParameterConfig>[]))
            return typeof(Dictionary<string, YamlEditorParameterConfig>);
        if (type == typeof(IEnumerable<Dictionary<string, YamlEditorParameterConfig>>))
            return typeof(Dictionary<string, YamlEditorParameterConfig>);
        if (type == typeof(List<Dictionary<string, YamlEditorParameterConfig>>))
            return typeof(Dictionary<string, YamlEditorParameterConfig>);
        if (type == typeof(Dictionary<string, Dictionary<string, YamlEditorParameterConfig>>))
            return typeof(Dictionary<string, YamlEditorParameterConfig>);
        if (type == typeof(Dictionary<string, YamlEditorInputPort>[]))
            return typeof(Dictionary<string, YamlEditorInputPort>);
        if (type == typeof(IEnumerable<Dictionary<string, YamlEditorInputPort>>))
            return typeof(Dictionary<string, YamlEditorInputPort>);
        if (type == typeof(List<Dictionary<string, YamlEditorInputPort>>))
            return typeof(Dictionary<string, YamlEditorInputPort>);
        if (type == typeof(Dictionary<string, Dictionary<string, YamlEditorInputPort>>))
            return typeof(Dictionary<string, YamlEditorInputPort>);
        if (type == typeof(Dictionary<string, YamlEditorOutputPort>[]))
            return typeof(Dictionary<string, YamlEditorOutputPort>);
        if (type == typeof(IEnumerable<Dictionary<string, YamlEditorOutputPort>>))
            return typeof(Dictionary<string, YamlEditorOutputPort>);
        if (type == typeof(List<Dictionary<string, YamlEditorOutputPort>>))
            return typeof(Dictionary<string, YamlEditorOutputPort>);
        if (type == typeof(Dictionary<string, Dictionary<string, YamlEditorOutputPort>>))
            return typeof(Dictionary<string, YamlEditorOutputPort>);
        if (type == typeof(YamlEditorParameterConfig[]))
            return typeof(YamlEditorParameterConfig);
        if (type == typeof(IEnumerable<YamlEditorParameterConfig>))
            return typeof(YamlEditorParameterConfig);
        if (type == typeof(List<YamlEditorParameterConfig>))
            return typeof(YamlEditorParameterConfig);
        if (type == typeof(Dictionary<string, YamlEditorParameterConfig>))
            return typeof(YamlEditorParameterConfig);
        if (type == typeof(YamlEditorInputPort[]))
            return typeof(YamlEditorInputPort);
        if (type == typeof(IEnumerable<YamlEditorInputPort>))
            return typeof(YamlEditorInputPort);
        if (type == typeof(List<YamlEditorInputPort>))
            return typeof(YamlEditorInputPort);
        if (type == typeof(Dictionary<string, YamlEditorInputPort>))
            return typeof(YamlEditorInputPort);
        if (type == typeof(YamlEditorOutputPort[]))
            return typeof(YamlEditorOutputPort);
        if (type == typeof(IEnumerable<YamlEditorOutputPort>))
            return typeof(YamlEditorOutputPort);
        if (type == typeof(List<YamlEditorOutputPort>))
            return typeof(YamlEditorOutputPort);
        if (type == typeof(Dictionary<string, YamlEditorOutputPort>))
            return typeof(YamlEditorOutputPort);
        // Untyped mappings carry object values, so nested content inside them is built without a
        // fixed model type.
        if (type == typeof(Dictionary<object, object>))
            return typeof(object);
        // Unknown type
        throw new ArgumentOutOfRangeException("Unknown type: " + type.ToString());
    }

    /// <summary>
    /// None of the four lifecycle hooks runs a callback: each returns early on null and otherwise
    /// ends without acting, so model types get no processing from this factory before or after
    /// serialization or deserialization.
    /// </summary>
    public override void ExecuteOnDeserializing(object value) {
        if (value == null) return;
    }

    public override void ExecuteOnDeserialized(object value) {
        if (value == null) return;
    }

    public override void ExecuteOnSerializing(object value) {
        if (value == null) return;
    }

    public override void ExecuteOnSerialized(object value) {
        if (value == null) return;
    }
}
