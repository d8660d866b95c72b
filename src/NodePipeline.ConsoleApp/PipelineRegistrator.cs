/*
 * Reads a pipeline graph from a YAML file, registers it in a PipelineRegistry under the graph's
 * name, and prints the outcome to the console in colour. RegisterPipeline hands the loaded graph,
 * the node factory and the node validator to the registry. On success, PrintRegistrationResult
 * lists per-node parameter and port warnings. On a PipelineValidationException, PrintExceptions
 * lists every node that is not valid with its warnings and errors, and the process then exits with
 * code -1. Both printers save the console colour first and restore it at the end.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Exceptions;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Configuration.Abstractions.Interfaces;
using NodePipeline.Configuration.Yaml.Loader;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.Execution;
using System.Globalization;

namespace NodePipeline.ConsoleApp;

public class PipelineRegistrator
{
    private readonly CultureInfo _cultureInfo;
    private readonly INodeFactory _nodeFactory;
    private readonly IPipelineNodeValidator _nodeValidator;
    private readonly PipelineRegistry _registry;
    private readonly IPipelineLocalizationProvider _validationLocalizationProvider;

    public PipelineRegistrator(PipelineRegistry registry, INodeFactory nodeFactory, IPipelineNodeValidator nodeValidator, IPipelineLocalizationProvider? pipelineLocalizationProvider = null)
    {
        _registry = registry;
        _nodeFactory = nodeFactory;
        _nodeValidator = nodeValidator;
        // The culture is captured once, at construction, and is the one passed to registration.
        // The printed messages instead read CultureInfo.CurrentCulture at print time.
        _cultureInfo = CultureInfo.CurrentCulture;
        // With no provider given, a default PipelineLocalizationProvider resolves the message keys
        // used by both printers.
        _validationLocalizationProvider = pipelineLocalizationProvider ?? new PipelineLocalizationProvider();
    }

    public string? RegisterPipeline(string yamlConfigFilePath)
    {
        // Only PipelineValidationException is caught below, so a missing file or a YAML load
        // failure propagates to the caller.
        using var inputStream = File.OpenRead(yamlConfigFilePath);
                    
        var pipeline = new YamlGraphLoader().Load(inputStream);
                    
        // The graph's Name is the id the pipeline is registered under, and the id shown in every
        // printed message.
        string pipelineId = pipeline.Name;
            
        try
        {
            // Validation happens inside Register. It reports failure by throwing
            // PipelineValidationException, which carries the full registration result, and
            // otherwise returns a result that may still hold warnings.
            var registrationResult = _registry.Register(_nodeFactory, _nodeValidator, pipelineId, pipeline, cultureInfo: _cultureInfo);
                
            PrintRegistrationResult(registrationResult, pipelineId);

            return pipelineId;
        }
        catch (PipelineValidationException ex)
        {
            PrintExceptions(ex);
            // The process ends here with exit code -1, after the errors have been printed.
            Environment.Exit(-1);
        }

        return null;
    }

    private void PrintRegistrationResult(PipelineRegistrationResult registrationResult, string pipelineId)
    {
        var previousForegroundColor = Console.ForegroundColor;
        Console.ForegroundColor = ConsoleColor.DarkGray;
            
        var nodeWarnings = registrationResult.NodeWarnings;
            
        // With 0 warnings, the line is DarkGreen and uses the "PipelineRegistered" key with the
        // id. With 3 warnings, it is DarkYellow and uses "PipelineRegisteredWithWarnings" with the
        // id and 3.
        Console.ForegroundColor = registrationResult.WarningsCount == 0 ? ConsoleColor.DarkGreen : ConsoleColor.DarkYellow;
			
        Console.WriteLine(
            registrationResult.WarningsCount == 0 ? 
                _validationLocalizationProvider.GetLocalizedString("PipelineRegistered", CultureInfo.CurrentCulture, pipelineId) :
                _validationLocalizationProvider.GetLocalizedString("PipelineRegisteredWithWarnings", CultureInfo.CurrentCulture, pipelineId, registrationResult.WarningsCount)
            );
            
        if (registrationResult.WarningsCount > 0)
            {
            Console.WriteLine("Nodes:");
                
            // Nodes, and below them parameters and ports, are sorted by key so the listing order
            // does not depend on dictionary order.
            foreach (var node in nodeWarnings.OrderBy(q => q.Key))
            {
                Console.ForegroundColor = ConsoleColor.DarkYellow;
                Console.WriteLine($"\t[{node.Key}]");
                    
                // The node id stays DarkYellow, while section headers revert to the caller's
                // colour.
                Console.ForegroundColor = previousForegroundColor;
                    
                // Only parameters with at least one warning result are kept, each with its warning
                // results alone, so a node with no warnings in its parameters gets no "Parameters:"
                // header.
                var paramWarnings = registrationResult.WarningParameters[node.Key];

                var portWarnings = registrationResult.WarningPorts[node.Key];
                    
                if (paramWarnings.Count > 0)
                {
                    Console.WriteLine("\t\tParameters:");
                    
                    Console.ForegroundColor = ConsoleColor.DarkYellow;
                    
                    // A parameter with several warning results prints one [WARN] line per result,
                    // each repeating the parameter name.
                    foreach (var paramWarning in paramWarnings.OrderBy(q => q.Key))
                    {
                        foreach (var validationResult in paramWarning.Value)
                        {
                            Console.WriteLine($"\t\t[WARN] {paramWarning.Key}: {validationResult.ErrorMessage}");
                        }
                    }
                }

                if (portWarnings.Count > 0)
                {
                    Console.WriteLine("\t\tPorts:");
                    
                    Console.ForegroundColor = ConsoleColor.DarkYellow;
                    
                    foreach (var portWarning in portWarnings.OrderBy(q => q.Key))
                    {
                        foreach (var validationResult in portWarning.Value)
                        {
                            Console.WriteLine($"\t\t[WARN] {portWarning.Key}: {validationResult.ErrorMessage}");
                        }
                    }
                }
            }
        }
        
        // Restoring the saved colour keeps later console output from inheriting the last warning
        // colour.
        Console.ForegroundColor = previousForegroundColor;
    }
    
    private void PrintExceptions(PipelineValidationException ex)
    {
        var previousForegroundColor = Console.ForegroundColor;
        Console.ForegroundColor = ConsoleColor.DarkGray;
        
        // The exception message is used as a localization key, not printed directly. It is
        // formatted with the pipeline id, the error count and the warning count, in that order.
        Console.WriteLine(_validationLocalizationProvider.GetLocalizedString(ex.Message, CultureInfo.CurrentCulture, ex.PipelineId, ex.RegistrationResult.ErrorsCount, ex.RegistrationResult.WarningsCount));
        
        Console.ForegroundColor = ConsoleColor.DarkYellow;
        Console.Write($"Warnings: [{ex.RegistrationResult.WarningsCount}] | ");
        
        Console.ForegroundColor = ConsoleColor.DarkRed;
        Console.WriteLine($"Errors: [{ex.RegistrationResult.ErrorsCount}]");
        
        Console.ForegroundColor = previousForegroundColor;
        
        // A 30-dash rule separates the summary from the per-node listing.
        Console.WriteLine(new string('-', 30));
        
        Console.WriteLine("Nodes:");
        
        var notValidNodes = ex.RegistrationResult.GetNotValidNodes();
        
        foreach (var node in notValidNodes.OrderBy(q => q.Key))
        {
            // A node whose result is HasWarnings is shown in DarkYellow. Any other not-valid
            // result is shown in DarkRed.
            Console.ForegroundColor = node.Value.Result == ValidationResult.HasWarnings ? ConsoleColor.DarkYellow : ConsoleColor.DarkRed;
            
            // The node's own message, such as its node validator's error, follows its id.
            Console.WriteLine($"\t[{node.Key}] {node.Value.ErrorMessage}");
            
            Console.ForegroundColor = previousForegroundColor;
            
            // Because of the short-circuit, warningParameters is null when the node has no entry,
            // which is why the blocks below test for null before using it.
            bool warningParametersHasValues = ex.RegistrationResult.WarningParameters.TryGetValue(node.Key, out var warningParameters) && warningParameters.Count > 0;
            bool errorParametersHasValues = ex.RegistrationResult.ErrorParameters.TryGetValue(node.Key, out var errorParameters) && errorParameters.Count > 0;

            // The "Parameters:" header appears once if either warnings or errors exist. Warnings
            // are listed before errors.
            if (warningParametersHasValues || errorParametersHasValues)
            {
                Console.WriteLine("\t\tParameters:");
                
                if (warningParameters != null && warningParameters.Count > 0)
                {
                    Console.ForegroundColor = ConsoleColor.DarkYellow;
                    
                    foreach (var paramWarning in warningParameters.OrderBy(q => q.Key))
                    {
                        foreach (var validationResult in paramWarning.Value)
                        {
                            Console.WriteLine($"\t\t[WARN] {paramWarning.Key}: {validationResult.ErrorMessage}");
                        }
                    }
                }
                
                if (errorParameters != null && errorParameters.Count > 0)
                {
                    Console.ForegroundColor = ConsoleColor.DarkRed;
                    
                    foreach (var paramError in errorParameters.OrderBy(q => q.Key))
                    {
                        foreach (var validationResult in paramError.Value)
                        {
                            // Errors use the [ERRO] tag, so they line up with the [WARN] lines.
                            Console.WriteLine($"\t\t[ERRO] {paramError.Key}: {validationResult.ErrorMessage}");
                        }
                    }
                }
            }
            
            // Ports follow the same pattern as parameters: a TryGetValue guard, one shared header,
            // then yellow warnings and red errors.
            bool warningPortsHasValues = ex.RegistrationResult.WarningPorts.TryGetValue(node.Key, out var warningPorts) && warningPorts.Count > 0;
            bool errorPortsHasValues = ex.RegistrationResult.ErrorPorts.TryGetValue(node.Key, out var errorPorts) && errorPorts.Count > 0;
            
            if (warningPortsHasValues || errorPortsHasValues)
            {
                Console.WriteLine("\t\tPorts:");
                
                if (warningPorts != null && warningPorts.Count > 0)
                {
                    Console.ForegroundColor = ConsoleColor.DarkYellow;
                    
                    foreach (var portWarning in warningPorts.OrderBy(q => q.Key))
                    {
                        foreach (var validationResult in portWarning.Value)
                        {
                            Console.WriteLine($"\t\t[WARN] {portWarning.Key}: {validationResult.ErrorMessage}");
                        }
                    }
                }
                
                if (errorPorts != null && errorPorts.Count > 0)
                {
                    Console.ForegroundColor = ConsoleColor.DarkRed;
                    
                    foreach (var portError in errorPorts.OrderBy(q => q.Key))
                    {
                        foreach (var validationResult in portError.Value)
                        {
                            Console.WriteLine($"\t\t[ERRO] {portError.Key}: {validationResult.ErrorMessage}");
                        }
                    }
                }
            }
        }
        
        // The caller's colour is restored once, after all nodes have been listed.
        Console.ForegroundColor = previousForegroundColor;
    }
}
