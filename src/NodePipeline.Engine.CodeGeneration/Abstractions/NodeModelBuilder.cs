/*
 * Turns Roslyn type symbols for node classes into plain descriptor objects that source generators
 * consume. For each node it walks the declared properties whose type name begins with NodeField
 * and that carry NodeFieldAttribute. From attributes matched only by simple class name, it reads
 * direction, name override, validators, default value, the required and nullability flags, and
 * value or length bounds. It then reads node-level validators and derives the node's names, which
 * depend on the prefixes held in NodeNamePrefixSettings when Build runs, so prefixes must be
 * registered first. Invalid default values become NP0001 diagnostics in the optional list and are
 * dropped from the model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.CodeAnalysis;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.Abstractions;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;

namespace NodePipeline.Engine.CodeGeneration.Abstractions
{
    /// <summary>
    /// Provides methods to build a models for source generators
    /// </summary>
    public static class NodeModelBuilder
    {
        /// <summary>
        /// Builds the complete nodes model for source generator
        /// </summary>
        /// <param name="nodes">The types of found nodes to build model</param>
        /// <param name="diagnostics">Receives the errors found in node declarations, when given</param>
        public static NodesModel Build(ImmutableArray<INamedTypeSymbol> nodes, List<Diagnostic>? diagnostics = null)
        {
            // Descriptors are added in the same order as the input symbols.
            var nodesModel = new List<NodeDescriptor>();

            foreach (var node in nodes)
            {
                var fieldsModel = new List<NodeFieldDescriptor>();

                // GetMembers returns only members declared on this type, so NodeField properties
                // inherited from a base class are not described.
                foreach (var prop in node.GetMembers().OfType<IPropertySymbol>())
                {
                    // The check is on the simple type name prefix, so any named type whose name
                    // starts with NodeField qualifies; its first type argument is taken as the
                    // value type below.
                    if (prop.Type is INamedTypeSymbol namedType &&
                        namedType.Name.StartsWith("NodeField"))
                    {
                        // A NodeField property without NodeFieldAttribute is skipped entirely.
                        var attr = prop.GetAttributes()
                                       .FirstOrDefault(a => a.AttributeClass?.Name == "NodeFieldAttribute");
                        if (attr != null)
                        {
                            // Enum constructor arguments arrive as their underlying number, so
                            // this text is typically a digit string that the parse below maps back
                            // to a FieldDirection.
                            var directionText = attr.ConstructorArguments[0].Value?.ToString();
                            // An optional second constructor argument renames the port; a null or
                            // blank value keeps the property name.
                            var overrideName = attr.ConstructorArguments.Length > 1
                                ? attr.ConstructorArguments[1].Value?.ToString()
                                : null;

                            // Anything that does not parse as a FieldDirection name or number
                            // falls back to Input.
                            var direction = Enum.TryParse<FieldDirection>(
                                directionText, out var parsedDir)
                                ? parsedDir : FieldDirection.Input;

                            var typeArg = namedType.TypeArguments[0];
                            // Only one trailing question mark is trimmed from the display text;
                            // nullability is carried separately by the annotation flag on the next
                            // line.
                            var valueType = TrimSuffix(typeArg.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat), "?");
                            var isNullableValueType = typeArg.NullableAnnotation == NullableAnnotation.Annotated;
                            // A value counts as a reference when its type is neither a value type
                            // nor an enum.
                            var isRef = !typeArg.IsValueType && typeArg.TypeKind != TypeKind.Enum;

                            var propAttrs = prop.GetAttributes();

                            // Collected in a set, but ValidatorDescriptor compares by reference,
                            // so repeated HasValidator attributes for the same type give repeated
                            // entries.
                            var customValidators = new HashSet<ValidatorDescriptor>();
                            foreach (var validatorAttr in propAttrs)
                            {
                                if (validatorAttr.AttributeClass?.Name !=
                                    "HasValidatorAttribute")
                                    continue;
                                // Attributes without arguments, or whose first argument is not a
                                // named type, are ignored without a diagnostic.
                                if (validatorAttr.ConstructorArguments.Length <= 0
                                 || validatorAttr.ConstructorArguments[0].Value is not INamedTypeSymbol validatorType)
                                    continue;
                                
                                var validatorTypeFullName = validatorType.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
                                // CanBeInitialized requires a public constructor with no
                                // parameters; parameterless constructors with other accessibility
                                // do not count.
                                var hasDefaultConstructor = validatorType.Constructors.Any(c => c.Parameters.Length == 0
                                                                                             && c.DeclaredAccessibility == Accessibility.Public);
                                
                                customValidators.Add(new ValidatorDescriptor(validatorTypeFullName, hasDefaultConstructor));
                            }

                           
                            object? defaultValue = null;
                            // Only the first attribute matching either name is read; a later
                            // default attribute on the same property is ignored.
                            var defaultValueAttr = propAttrs.FirstOrDefault(a =>
                                a.AttributeClass?.Name == "HasDefaultValueAttribute" ||
                                a.AttributeClass?.Name == "DefaultValueAttribute");
                            // A default attribute without constructor arguments is ignored, and
                            // DefaultValue stays null.
                            if (defaultValueAttr != null && defaultValueAttr.ConstructorArguments.Length > 0)
                            {
                                // HasDefaultValue<T> carries its type in the attribute's type
                                // argument; a value that does not fit the field gives NP0001 and
                                // no default.
                                var value = defaultValueAttr.ConstructorArguments[0].Value;
                                // For a non-generic attribute the type argument lookup yields
                                // null, and the check then works from the value's own type.
                                var diagnostic = ValidateDefaultValueCompatibility(typeArg, value, defaultValueAttr.AttributeClass?.TypeArguments.FirstOrDefault(), prop);
                                if (diagnostic != null)
                                    diagnostics?.Add(diagnostic);
                                else
                                    defaultValue = value;
                            }

                            var canBeDefaultValueInitialized = false;
                            // Value types and enums are always default-initializable; other types
                            // qualify only when they are neither abstract nor interfaces and
                            // declare a public parameterless constructor.
                            if (typeArg.IsValueType || typeArg.TypeKind == TypeKind.Enum)
                            {
                                canBeDefaultValueInitialized = true;
                            }
                            else if (!typeArg.IsAbstract && typeArg.TypeKind != TypeKind.Interface)
                            {
                                var members = typeArg.GetMembers();
                                canBeDefaultValueInitialized = members.OfType<IMethodSymbol>()
                                   .Where(m => m.MethodKind == MethodKind.Constructor)
                                   .Any(c => c.Parameters.Length == 0 && c.DeclaredAccessibility == Accessibility.Public);
                            }

                            // Matching is by simple class name, so any attribute named
                            // RequiredAttribute, in any namespace, marks the port required.
                            var isRequired = propAttrs.Any(a => a.AttributeClass?.Name == "RequiredAttribute");
                            // The disallow flag only applies to input ports; on output or
                            // parameter fields it is ignored.
                            var disallowNullable = 
                                direction == FieldDirection.Input 
                             && propAttrs.Any(a => a.AttributeClass?.Name == "DisallowNullableOutputAttribute");

                            decimal? minValue = null;
                            decimal? maxValue = null;
                            var valueBetweenAttr = propAttrs.FirstOrDefault(a => a.AttributeClass?.Name == "HasValueBetweenAttribute");
                            // HasValueBetween sets both bounds outright; each argument that is not
                            // already a decimal goes through Convert.ToDecimal.
                            if (valueBetweenAttr != null && valueBetweenAttr.ConstructorArguments.Length >= 2)
                            {
                                var min = valueBetweenAttr.ConstructorArguments[0].Value as decimal? 
                                       ?? Convert.ToDecimal(valueBetweenAttr.ConstructorArguments[0].Value);
                                var max = valueBetweenAttr.ConstructorArguments[1].Value as decimal? 
                                       ?? Convert.ToDecimal(valueBetweenAttr.ConstructorArguments[1].Value);
                                minValue = min;
                                maxValue = max;
                            }

                            var minAttr = propAttrs.FirstOrDefault(a => a.AttributeClass?.Name == "HasMinValueAttribute");
                            if (minAttr != null && minAttr.ConstructorArguments.Length > 0)
                            {
                                var min = minAttr.ConstructorArguments[0].Value as decimal?
                                       ?? Convert.ToDecimal(minAttr.ConstructorArguments[0].Value);
                                // A separate minimum can only raise the lower bound. For example,
                                // HasValueBetween(0, 100) with HasMinValue(10) gives 10 to 100,
                                // while HasMinValue(-5) leaves 0.
                                if (!minValue.HasValue || min > minValue.Value)
                                {
                                    minValue = min;
                                }
                            }
                            
                            var maxAttr = propAttrs.FirstOrDefault(a => a.AttributeClass?.Name == "HasMaxValueAttribute");
                            if (maxAttr != null && maxAttr.ConstructorArguments.Length > 0)
                            {
                                var max = maxAttr.ConstructorArguments[0].Value as decimal?
                                       ?? Convert.ToDecimal(maxAttr.ConstructorArguments[0].Value);
                                // Likewise, a separate maximum can only lower the upper bound:
                                // between 0 and 100 with HasMaxValue(50) gives an upper bound of
                                // 50, and HasMaxValue(200) keeps 100.
                                if (!maxValue.HasValue || max < maxValue.Value)
                                {
                                    maxValue = max;
                                }
                            }

                            int? minLength = null;
                            int? maxLength = null;
                            var betweenLengthAttr = propAttrs.FirstOrDefault(a => a.AttributeClass?.Name == "HasLengthBetweenAttribute");
                            // Length bounds follow the same scheme with Convert.ToInt32: the
                            // between attribute sets both, and the separate min and max attributes
                            // can only narrow them.
                            if (betweenLengthAttr != null && betweenLengthAttr.ConstructorArguments.Length >= 2)
                            {
                                var min = betweenLengthAttr.ConstructorArguments[0].Value as int?
                                       ?? Convert.ToInt32(betweenLengthAttr.ConstructorArguments[0].Value);
                                var max = betweenLengthAttr.ConstructorArguments[1].Value as int?
                                       ?? Convert.ToInt32(betweenLengthAttr.ConstructorArguments[1].Value);
                                minLength = min;
                                maxLength = max;
                            }
                            
                            var minLenAttr = propAttrs.FirstOrDefault(a => a.AttributeClass?.Name == "HasMinLengthAttribute");
                            if (minLenAttr != null && minLenAttr.ConstructorArguments.Length > 0)
                            {
                                var min = minLenAttr.ConstructorArguments[0].Value as int?
                                       ?? Convert.ToInt32(minLenAttr.ConstructorArguments[0].Value);
                                // With HasLengthBetween(2, 10) and HasMinLength(4) the minimum
                                // becomes 4; HasMinLength(1) keeps 2.
                                if (!minLength.HasValue || min > minLength.Value)
                                {
                                    minLength = min;
                                }
                            }
                            
                            var maxLenAttr = propAttrs.FirstOrDefault(a => a.AttributeClass?.Name == "HasMaxLengthAttribute");
                            if (maxLenAttr != null && maxLenAttr.ConstructorArguments.Length > 0)
                            {
                                var max = maxLenAttr.ConstructorArguments[0].Value as int?
                                       ?? Convert.ToInt32(maxLenAttr.ConstructorArguments[0].Value);
                                if (!maxLength.HasValue || max < maxLength.Value)
                                {
                                    maxLength = max;
                                }
                            }


                            var metadata = new NodeFieldDescriptor.NodeFieldMetaData
                                (
                                 isRequired,
                                 disallowNullable,
                                 customValidators,
                                 defaultValue,
                                 canBeDefaultValueInitialized,
                                 minValue,
                                 maxValue,
                                 minLength,
                                 maxLength
                                );

                            // PropertyName keeps the C# property name for generated code, while
                            // FieldName is the port name seen by the pipeline.
                            fieldsModel.Add(new NodeFieldDescriptor(
                                prop.Name,                                    // PropertyName
                                string.IsNullOrWhiteSpace(overrideName)
                                    ? prop.Name : overrideName!,              // FieldName
                                valueType,
                                isNullableValueType,
                                isRef,
                                typeArg.TypeKind == TypeKind.Enum,
                                direction,
                                metadata
                            ));
                        }
                    }
                }

                // Node-level validators come from HasNodeValidatorAttribute on the class and are
                // collected as field validators are, with the same public parameterless
                // constructor test.
                var customNodeValidators = new HashSet<ValidatorDescriptor>();
                foreach (var validatorAttr in node.GetAttributes())
                {
                    if (validatorAttr.AttributeClass?.Name !=
                        "HasNodeValidatorAttribute")
                        continue;
                    if (validatorAttr.ConstructorArguments.Length <= 0
                     || validatorAttr.ConstructorArguments[0].Value is not INamedTypeSymbol validatorType)
                        continue;
                    
                    var validatorTypeFullName = validatorType.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
                    var hasDefaultConstructor = validatorType.Constructors.Any(c => c.Parameters.Length == 0
                                                                                 && c.DeclaredAccessibility == Accessibility.Public);
                                
                    customNodeValidators.Add(new ValidatorDescriptor(validatorTypeFullName, hasDefaultConstructor));
                }

#pragma warning disable RS1035
                // The full name carries the global:: alias, which is trimmed off: for example,
                // global::App.Nodes.AddNode becomes App.Nodes.AddNode, which serves both as the
                // short type name and as the input to node naming.
                var nodeTypeNameFull = node.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
                var assemblyName = node.ContainingAssembly.Identity.GetDisplayName(fullKey: false);
                var nodeTypeNameShort = TrimPrefix(TrimPrefix(nodeTypeNameFull, assemblyName), "global::");
                
                // The attribute may be absent; GetNodeName accepts a null attribute and reports
                // whether the attribute supplied the name.
                var nodeName = GetNodeName(
                    node.GetAttributes().FirstOrDefault(a => a.AttributeClass?.Name == "NodeNameAttribute"),
                    nodeTypeNameShort,
                    out bool isNodeNameDefinedInAttribute
                );
#pragma warning restore RS1035

                // Unlike the validator checks, this accepts a parameterless constructor of any
                // accessibility.
                var hasParameterlessCtor = node.Constructors.Any(c => c.Parameters.Length == 0);

                nodesModel.Add(
                    new NodeDescriptor(
                        nodeName,
                        isNodeNameDefinedInAttribute,
                        nodeTypeNameShort,
                        nodeTypeNameFull,
                        fieldsModel,
                        hasParameterlessCtor,
                        customNodeValidators
                    )
                );
            }

            // NodesModel wraps the list as it is, without copying.
            return new NodesModel(nodesModel);
        }

        /// <summary>
        /// A non-blank name from NodeNameAttribute wins and is used unchanged. Otherwise the first
        /// registered prefix in set enumeration order that the short name starts with is cut, and a
        /// trailing Node is removed. With prefix App.Nodes., App.Nodes.AddNode gives Add; with no
        /// matching prefix it gives App.Nodes.Add. A type named exactly Node after the prefix
        /// yields an empty name.
        /// </summary>
        private static string GetNodeName(AttributeData nameAttr, string typeNameShort, out bool isNameDefinedInAttribute)
        {
            var nameOverride = nameAttr?.ConstructorArguments[0].Value?.ToString();
            if (!string.IsNullOrWhiteSpace(nameOverride))
            {
                isNameDefinedInAttribute = true;
                return nameOverride;
            }
            
            isNameDefinedInAttribute = false;
            foreach (var prefix in NodeNamePrefixSettings.Prefixes)
            {
                if (typeNameShort.StartsWith(prefix, StringComparison.Ordinal))
                {
                    return TrimSuffix(typeNameShort.Substring(prefix.Length), "Node");
                }
            }

            return TrimSuffix(typeNameShort, "Node");
        }

        /// <summary>
        /// Returns null when the default is acceptable and an NP0001 diagnostic otherwise, and a
        /// null default always passes. When the attribute is generic, its type argument must equal
        /// the field type: HasDefaultValue&lt;int&gt; fits NodeField&lt;int?&gt; after unwrapping,
        /// but HasDefaultValue&lt;long&gt; on an int field fails even when the number fits.
        /// </summary>
        private static Diagnostic? ValidateDefaultValueCompatibility(ITypeSymbol fieldType, object? value, ITypeSymbol? attributeType, IPropertySymbol prop)
        {
            if (value is null)
                return null;
            // A nullable value-type field takes a default of its underlying type.
            if (fieldType is INamedTypeSymbol { OriginalDefinition.SpecialType: SpecialType.System_Nullable_T } nullable)
                fieldType = nullable.TypeArguments[0];

            if (attributeType is INamedTypeSymbol typeSymbol)
            {
                if (!SymbolEqualityComparer.Default.Equals(fieldType, typeSymbol))
                    return ReportDiagnostic(prop, $"Default value type '{typeSymbol.Name}' does not match field type '{fieldType.Name}'.");
                return null;
            }

            switch (value)
            {
                // An int default is accepted for any of the eight integer field types and for enums,
                // whose values arrive as int. Its value is not checked against the target type's
                // range here.
                case int:
                    if (IsIntegerType(fieldType) || fieldType.TypeKind == TypeKind.Enum)
                        return null;
                    return ReportDiagnostic(prop, $"Integer default value is not compatible with field type '{fieldType.Name}'.");
                // Decimal, float and double fields accept a decimal default; any other field type
                // gets NP0001.
                case decimal:
                    if (IsDecimalCompatible(fieldType))
                        return null;
                    return ReportDiagnostic(prop, $"Decimal default value is not compatible with field type '{fieldType.Name}'.");
                // A string default fits only a string field, not, for example, a char or an enum
                // field.
                case string:
                    if (fieldType.SpecialType is SpecialType.System_String)
                        return null;
                    return ReportDiagnostic(prop, $"String default value is not compatible with field type '{fieldType.Name}'.");
            }

            // This is the fallback for values other than int, decimal and string. It compares the
            // metadata name of the field type, such as System.Boolean, with the runtime full name of
            // the value's type.
            var valueType = value.GetType().FullName;
            // For example, true on a bool field compares System.Boolean with System.Boolean and
            // passes, while a double default on a float field compares System.Double with
            // System.Single and fails.
            if (valueType is null || !string.Equals(fieldType.ContainingNamespace?.ToDisplayString() + "." + fieldType.MetadataName, valueType))
                return ReportDiagnostic(prop, $"Default value type '{valueType}' does not match field type '{fieldType.Name}'.");

            return null;
        }

        /// <summary>
        /// Covers the eight built-in integer types; char, nint and nuint are not included.
        /// </summary>
        private static bool IsIntegerType(ITypeSymbol type)
        {
            return type.SpecialType is SpecialType.System_Byte or SpecialType.System_SByte or
                SpecialType.System_Int16 or SpecialType.System_UInt16 or
                SpecialType.System_Int32 or SpecialType.System_UInt32 or
                SpecialType.System_Int64 or SpecialType.System_UInt64;
        }

        private static bool IsDecimalCompatible(ITypeSymbol type)
        {
            return type.SpecialType is SpecialType.System_Decimal or SpecialType.System_Single or SpecialType.System_Double;
        }

        /// <summary>
        /// Builds a fresh NP0001 error descriptor on each call, using the message as its format
        /// text, and places the diagnostic on the property's first source location, or on no
        /// location when the property has none.
        /// </summary>
        private static Diagnostic ReportDiagnostic(IPropertySymbol prop, string message)
        {
            var descriptor = new DiagnosticDescriptor(
                "NP0001",
                "Invalid default value",
                message,
                "NodePipeline",
                DiagnosticSeverity.Error,
                isEnabledByDefault: true);

            return Diagnostic.Create(descriptor, prop.Locations.FirstOrDefault() ?? Location.None);
        }

        /// <summary>
        /// Removes one ordinal match of the suffix from the end; a name equal to the suffix becomes
        /// empty, and null, empty or shorter names come back unchanged.
        /// </summary>
        private static string TrimSuffix(string name, string suffix)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(suffix) || name.Length < suffix.Length)
            {
                return name;
            }
            
            return !name.EndsWith(suffix, StringComparison.Ordinal)
                ? name 
                : name.Substring(0, name.Length - suffix.Length);
        }
        
        /// <summary>
        /// Follows the same rules as TrimSuffix, applied to the start of the name.
        /// </summary>
        private static string TrimPrefix(string name, string prefix)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(prefix) || name.Length < prefix.Length)
            {
                return name;
            }

            return !name.StartsWith(prefix, StringComparison.Ordinal)
                ? name 
                : name.Substring(prefix.Length, name.Length - prefix.Length);
        }

        /// <summary>
        /// Complete nodes model
        /// </summary>
        public sealed class NodesModel
        {
            /// <summary>
            /// The node list must not be null; an empty list is accepted.
            /// </summary>
            public NodesModel(IReadOnlyList<NodeDescriptor> nodes)
            {
                Nodes = nodes ?? throw new ArgumentNullException(nameof(nodes));
            }

            public IReadOnlyList<NodeDescriptor> Nodes { get; }
        }
    }
}
