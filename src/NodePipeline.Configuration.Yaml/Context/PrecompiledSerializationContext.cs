/*
 * Lets YamlDotNet read and write properties on the two editor port models by property name, using
 * a fixed switch per type. Each accessor casts the untyped target to its model and then matches
 * the name. Set throws on a name it does not know. Read returns null for a name it does not know.
 */
using System;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NodeDeserializers;
using YamlDotNet.Serialization.NodeTypeResolvers;
using NodePipeline.Configuration.Yaml.Internal_Models;
namespace NodePipeline.Configuration.Yaml.Context;
internal class NodePipeline_Configuration_Yaml_Internal_Models_YamlEditorInputPort_43a0a70c4368430cb04e44d164e94a59 : YamlDotNet.Serialization.IObjectAccessor
{
    public void Set(string propertyName, object target, object value)
    {
        // The cast throws InvalidCastException if the target is not an input port. Each value is
        // also cast to string, so a non-string value throws too.
        var typed = (global::NodePipeline.Configuration.Yaml.Internal_Models.YamlEditorInputPort)target;
        switch (propertyName)
        {
            case "Label":
                typed.Label = (System.String)value;
                break;
            case "Source":
                typed.Source = (System.String)value;
                break;
            case "Description":
                typed.Description = (System.String?)value;
                break;
            default:
                // Only Label, Source and Description can be set here. Any other name fails fast
                // instead of being silently ignored.
                throw new ArgumentOutOfRangeException(nameof(propertyName), propertyName + " does not exist or is not settable");
        }
    }

    public object Read(string propertyName, object target)
    {
        var typed = (global::NodePipeline.Configuration.Yaml.Internal_Models.YamlEditorInputPort)target;
        switch (propertyName)
        {
            case "Label":
                return typed.Label;
            case "Source":
                return typed.Source;
            case "Description":
                return typed.Description;
            default:
                // A name that is not known reads as null rather than throwing. So a null result
                // can mean either a missing property or a Description that is null.
                return null;
        }
    }
}
/// <summary>
/// The output port accessor has no Source case. Setting "Source" therefore throws, and reading it
/// returns null.
/// </summary>
internal class NodePipeline_Configuration_Yaml_Internal_Models_YamlEditorOutputPort_2accc0f6c85a4bac99ca6e4489dcde48 : YamlDotNet.Serialization.IObjectAccessor
{
    public void Set(string propertyName, object target, object value)
    {
        var typed = (global::NodePipeline.Configuration.Yaml.Internal_Models.YamlEditorOutputPort)target;
        switch (propertyName)
        {
            case "Label":
                typed.Label = (System.String)value;
                break;
            case "Description":
                typed.Description = (System.String?)value;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(propertyName), propertyName + " does not exist or is not settable");
        }
    }

    public object Read(string propertyName, object target)
    {
        var typed = (global::NodePipeline.Configuration.Yaml.Internal_Models.YamlEditorOutputPort)target;
        switch (propertyName)
        {
            case "Label":
                return typed.Label;
            case "Description":
                return typed.Description;
            default:
                return null;
        }
    }
}
