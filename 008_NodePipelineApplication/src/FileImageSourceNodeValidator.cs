/*
 * Declares a node-level validator on the shared validator base; FileImageSourceNode attaches it
 * through its HasNodeValidator attribute.
 */
using NodePipeline.Abstractions.Models;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Abstractions.Validators;

namespace NodePipeline.Application
{
    public class FileImageSourceNodeValidator : NodeValidatorBase
    {
    }
}
