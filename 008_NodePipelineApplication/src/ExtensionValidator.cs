/*
 * Declares a string field validator on the shared node field validator base; SaveImageNode's
 * Extension field refers to it.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Abstractions.Validators;

namespace NodePipeline.Application
{
    public class ExtensionValidator : NodeFieldValidatorBase<string>
    {
    }
}
