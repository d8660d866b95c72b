/*
 * Turns Roslyn type symbols for node classes into a NodesModel of NodeDescriptor entries, plus
 * error Diagnostics, for code generation. Build walks each node's properties and keeps those whose
 * type name starts with "NodeField" and that carry a NodeFieldAttribute. Each kept property
 * becomes a field descriptor holding its direction, type facts, validators, checked default value
 * and numeric or length bounds. Node-level validators, the node's display name and whether it has
 * a parameterless constructor are gathered beside the fields. Attributes are matched by simple
 * class name only, and diagnostics come only from the default-value checks, returned next to the
 * model rather than stopping the build.
 */
using Microsoft.CodeAnalysis;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Abstractions.Interfaces.Nodes;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace NodePipeline.Engine.CodeGeneration.Abstractions;

#pragma warning disable RS1035
public static class NodeModelBuilder
{
	public sealed class NodesModel
	{
		/// <summary>
		/// The node list is held as given and a null list is rejected at construction.
		/// </summary>
		public NodesModel(IReadOnlyList<NodeDescriptor> nodes)
		{
			Nodes = nodes ?? throw new System.ArgumentNullException(nameof(nodes));
		}

		public IReadOnlyList<NodeDescriptor> Nodes { get; }
	}

	/// <summary>
	/// Nodes keep the order of the input array. Fields keep the declaration order that GetMembers
	/// yields.
	/// </summary>
	public static (NodesModel, List<Diagnostic>) Build(ImmutableArray<INamedTypeSymbol> nodes)
	{
		var nodeModels = new List<NodeDescriptor>();
		var diagnostics = new List<Diagnostic>();

		foreach (var node in nodes)
		{
			var fields = new List<NodeFieldDescriptor>();

			foreach (var prop in node.GetMembers().OfType<IPropertySymbol>())
			{
				// The match is a prefix test on the simple name, so any type named
				// NodeField-something passes. CreateFieldDescriptor then reads its first type
				// argument.
				if (prop.Type is not INamedTypeSymbol nodeFieldType || nodeFieldType.Name.StartsWith("NodeField") == false)
					continue;

				// Only the first NodeFieldAttribute on a property is used. A matching property
				// without one is skipped with no diagnostic.
				var nodeFieldAttr = prop.GetAttributes()
											.FirstOrDefault(a => a.AttributeClass?.Name == "NodeFieldAttribute");

				if (nodeFieldAttr is not null)
				{
					// A bad default value does not drop the field: it is still added, with a null
					// default value, and its diagnostic is collected.
					var field = CreateFieldDescriptor(nodeFieldAttr, nodeFieldType, prop, out var propDiagnostic);
					if (propDiagnostic is not null)
						diagnostics.Add(propDiagnostic);
					fields.Add(field);
				}
			}

			var validators = GetNodeValidators(node);
			var typeNameLong = node.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
			var typeNameShort = GetTypeNameShort(node, typeNameLong);
			var nameDefinedInAttr = false;
			var nodeName = GetNodeName(node, typeNameShort, out nameDefinedInAttr);

			// Here a constructor of any accessibility counts, unlike the validator checks, which
			// require a public parameterless constructor.
			var hasEmptyCtor = node.Constructors.Any(c => c.Parameters.Length == 0);
			nodeModels.Add(new NodeDescriptor(nodeName, nameDefinedInAttr, typeNameShort, typeNameLong, fields, hasEmptyCtor, validators));
		}

		return (new NodesModel(nodeModels), diagnostics);
	}

	/// <summary>
	/// Only HasValidatorAttribute entries whose first argument is a type symbol are kept. Entries
	/// that are equal under ValidatorDescriptor's equality collapse into one in the set.
	/// </summary>
	private static HashSet<ValidatorDescriptor> GetNodeFieldValidators(ImmutableArray<AttributeData> propAttributes)
	{
		var validators = new HashSet<ValidatorDescriptor>();
		foreach (var attr in propAttributes)
		{
			if (attr.AttributeClass?.Name != "HasValidatorAttribute")
				continue;

			if (attr.ConstructorArguments.Length > 0 && attr.ConstructorArguments[0].Value is INamedTypeSymbol validatorType)
			{
				var name = validatorType.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
				bool hasEmptyCtor = validatorType.Constructors.Any(c => c.Parameters.Length == 0 && c.DeclaredAccessibility == Accessibility.Public);
				validators.Add(new ValidatorDescriptor(name, hasEmptyCtor));
			}
		}

		return validators;
	}

	/// <summary>
	/// The first attribute named HasDefaultValueAttribute or DefaultValueAttribute wins. If there
	/// is no such attribute or it has no arguments, the result is null with no diagnostic. If
	/// validation fails, the result is null together with the diagnostic.
	/// </summary>
	private static object? GetFieldDefaultValue(ImmutableArray<AttributeData> propAttributes, ITypeSymbol fieldType, IPropertySymbol prop, out Diagnostic? diagnostic)
	{
		object? defaultValue = null;
		var attribute = propAttributes.FirstOrDefault(a =>
		{
			var name = a.AttributeClass?.Name;
			return name == "HasDefaultValueAttribute" || name == "DefaultValueAttribute";
		});

		if (attribute is not null && attribute.ConstructorArguments.Length > 0)
		{
			var value = attribute.ConstructorArguments[0].Value;
			// With no second argument this yields a default TypedConstant, whose Value is not a
			// type symbol, so the explicit type check in the validator is skipped.
			var typeArg = attribute.ConstructorArguments.ElementAtOrDefault(1);
			diagnostic = ValidateDefaultValueCompatibility(fieldType, value, typeArg, prop);
			if (diagnostic is not null)
				return null;

			defaultValue = value;
		}

		diagnostic = null;
		return defaultValue;
	}

	/// <summary>
	/// Checks in order: a null value always passes, an explicit type argument decides alone by
	/// symbol equality, and otherwise the value's runtime type decides.
	/// </summary>
	private static Diagnostic? ValidateDefaultValueCompatibility(ITypeSymbol fieldType, object? value, TypedConstant? attributeTypeArg, IPropertySymbol prop)
	{
		if (value is null)
			return null;

		if (attributeTypeArg is not null && attributeTypeArg.Value.Value is INamedTypeSymbol typeSymbol)
		{
			if (!SymbolEqualityComparer.Default.Equals(fieldType, typeSymbol))
				return ReportDiagnostic(prop, $"Default value type '{typeSymbol.Name}' does not match field type '{fieldType.Name}'.");
			return null;
		}

		switch (value)
		{
			// For example, [HasDefaultValue(5)] passes on NodeField<long> but fails on
			// NodeField<string>. Only int literals reach this case; a long literal such as 5L goes
			// to the fallback below.
			case int intValue:
				if (IsIntegerType(fieldType))
					return null;
				return ReportDiagnostic(prop, $"Integer default value is not compatible with field type '{fieldType.Name}'.");
			// Any floating or decimal value passes on decimal, float or double fields. A double
			// such as 1.5 on an int field is rejected here.
			case decimal or double or float:
				if (IsDecimalCompatible(fieldType))
					return null;
				return ReportDiagnostic(prop, $"Decimal default value is not compatible with field type '{fieldType.Name}'.");
			case string stringValue:
				if (fieldType.SpecialType is SpecialType.System_String)
					return null;
				return ReportDiagnostic(prop, $"String default value is not compatible with field type '{fieldType.Name}'.");
		}

		// This is the fallback for values other than int, floating-point and string. It compares the
		// metadata name of the field type, such as System.Boolean, with the runtime full name of the
		// value's type.
		var valueType = value?.GetType().FullName;
		// For example, true on a bool field gives "System" + "." + "Boolean" = "System.Boolean",
		// which equals typeof(bool).FullName, so it passes. 5L on a long field likewise matches
		// "System.Int64".
		if (valueType is null || !string.Equals(fieldType.ContainingNamespace?.ToDisplayString() + "." + fieldType.MetadataName, valueType))
			return ReportDiagnostic(prop, $"Default value type '{valueType}' does not match field type '{fieldType.Name}'.");

		return null;
	}

	private static bool IsIntegerType(ITypeSymbol type)
	{
		// The eight signed and unsigned integer kinds from 8 to 64 bits count; char does not.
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
	/// Every diagnostic here shares id NP0001 and Error severity, and only the message differs. It
	/// is placed at the property's first location, or nowhere if it has none.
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

		var location = prop.Locations.FirstOrDefault() ?? Location.None;
		return Diagnostic.Create(descriptor, location);
	}

	/// <summary>
	/// Value types and enums always qualify, and abstract types and interfaces never do. Any other
	/// type needs a public parameterless constructor.
	/// </summary>
	private static bool CanFieldDefaultValueBeInitialized(ITypeSymbol typeArg)
	{
		if (typeArg.IsValueType || typeArg.TypeKind is TypeKind.Enum)
			return true;

		if (typeArg.IsAbstract || typeArg.TypeKind is TypeKind.Interface)
			return false;

		var hasEmptyCtor = typeArg.GetMembers()
						.OfType<IMethodSymbol>()
						.Where(m => m.MethodKind == MethodKind.Constructor)
						.Any(c => c.Parameters.Length == 0 && c.DeclaredAccessibility == Accessibility.Public);

		if (hasEmptyCtor == false)
			return false;

		return true;
	}

	/// <summary>
	/// HasValueBetween sets both bounds first, and the separate min and max attributes can only
	/// tighten them. For example, Between(0, 100) plus Min(10) plus Max(200) gives (10, 100).
	/// Non-decimal arguments are converted with Convert.ToDecimal.
	/// </summary>
	private static (decimal? Min, decimal? Max) GetNumericBounds(ImmutableArray<AttributeData> propAttributes)
	{
		decimal? min = null;
		decimal? max = null;

		var hasValueBetween = propAttributes.FirstOrDefault(a => a.AttributeClass?.Name == "HasValueBetweenAttribute");
		if (hasValueBetween is not null && hasValueBetween.ConstructorArguments.Length >= 2)
		{
			var minValue = hasValueBetween.ConstructorArguments[0].Value as decimal? ?? Convert.ToDecimal(hasValueBetween.ConstructorArguments[0].Value);
			var maxValue = hasValueBetween.ConstructorArguments[1].Value as decimal? ?? Convert.ToDecimal(hasValueBetween.ConstructorArguments[1].Value);
			min = minValue; max = maxValue;
		}

		var hasMinAttr = propAttributes.FirstOrDefault(a => a.AttributeClass?.Name == "HasMinValueAttribute");
		if (hasMinAttr is not null && hasMinAttr.ConstructorArguments.Length > 0)
		{
			var minValue = hasMinAttr.ConstructorArguments[0].Value as decimal? ?? Convert.ToDecimal(hasMinAttr.ConstructorArguments[0].Value);
			if (min is null || minValue > min)
			{
				min = minValue;
			}
		}

		var hasMaxAttr = propAttributes.FirstOrDefault(a => a.AttributeClass?.Name == "HasMaxValueAttribute");
		if (hasMaxAttr is not null && hasMaxAttr.ConstructorArguments.Length > 0)
		{
			var maxValue = hasMaxAttr.ConstructorArguments[0].Value as decimal? ?? Convert.ToDecimal(hasMaxAttr.ConstructorArguments[0].Value);
			if (max is null || maxValue < max)
			{
				max = maxValue;
			}
		}

		return (min, max);
	}

	/// <summary>
	/// Same tightening rule as the numeric bounds, in int. For example, LengthBetween(2, 50) plus
	/// MinLength(1) plus MaxLength(20) gives (2, 20).
	/// </summary>
	private static (int? Min, int? Max) GetStringLengthBounds(ImmutableArray<AttributeData> propAttributes)
	{
		int? min = null;
		int? max = null;

		var hasLengthBetween = propAttributes.FirstOrDefault(a => a.AttributeClass?.Name == "HasLengthBetweenAttribute");
		if (hasLengthBetween is not null && hasLengthBetween.ConstructorArguments.Length >= 2)
		{
			var minValue = hasLengthBetween.ConstructorArguments[0].Value as int? ?? Convert.ToInt32(hasLengthBetween.ConstructorArguments[0].Value);
			var maxValue = hasLengthBetween.ConstructorArguments[1].Value as int? ?? Convert.ToInt32(hasLengthBetween.ConstructorArguments[1].Value);
			min = minValue; max = maxValue;
		}

		var hasMinLengthAttr = propAttributes.FirstOrDefault(a => a.AttributeClass?.Name == "HasMinLengthAttribute");
		if (hasMinLengthAttr is not null && hasMinLengthAttr.ConstructorArguments.Length > 0)
		{
			var minValue = hasMinLengthAttr.ConstructorArguments[0].Value as int? ?? Convert.ToInt32(hasMinLengthAttr.ConstructorArguments[0].Value);
			if (min is null || minValue > min)
			{
				min = minValue;
			}
		}

		var hasMaxLengthAttr = propAttributes.FirstOrDefault(a => a.AttributeClass?.Name == "HasMaxLengthAttribute");
		if (hasMaxLengthAttr is not null && hasMaxLengthAttr.ConstructorArguments.Length > 0)
		{
			var maxValue = hasMaxLengthAttr.ConstructorArguments[0].Value as int? ?? Convert.ToInt32(hasMaxLengthAttr.ConstructorArguments[0].Value);
			if (max is null || maxValue < max)
			{
				max = maxValue;
			}
		}

		return (min, max);
	}

	private static NodeFieldDescriptor.NodeFieldMetaData CreateNodeFieldMetaData(
		ITypeSymbol typeArg,
		IPropertySymbol prop,
		FieldDirection fieldDir,
		out Diagnostic? diagnostic)
	{
		var propAttributes = prop.GetAttributes();
		var validators = GetNodeFieldValidators(propAttributes);
		// The default value is checked against the field's type argument, not against the
		// NodeField wrapper type.
		var defaultValue = GetFieldDefaultValue(propAttributes, typeArg, prop, out diagnostic);
		var defaultValueCanBeInitialized = CanFieldDefaultValueBeInitialized(typeArg);
		var isRequired = propAttributes.Any(a => a.AttributeClass?.Name == "RequiredAttribute");
		// This flag is only ever set for Output fields. On Input fields the attribute is ignored.
		var disallowNullableOutput = fieldDir == FieldDirection.Output && propAttributes.Any(a => a.AttributeClass?.Name == "DisallowNullableOutputAttribute");
		var (minVal, maxVal) = GetNumericBounds(propAttributes);
		var (minLen, maxLen) = GetStringLengthBounds(propAttributes);

		return new NodeFieldDescriptor.NodeFieldMetaData(isRequired, disallowNullableOutput, validators, defaultValue, defaultValueCanBeInitialized, minVal, maxVal, minLen, maxLen);
	}

	private static NodeFieldDescriptor CreateFieldDescriptor(AttributeData nodeFieldAttr, INamedTypeSymbol nodeFieldType, IPropertySymbol prop, out Diagnostic? diagnostic)
	{
		// The first constructor argument is read as the direction and the optional second as a
		// custom field name.
		var fieldDirStr = nodeFieldAttr.ConstructorArguments[0].Value?.ToString();
		var customName = nodeFieldAttr.ConstructorArguments.Length > 1 ? nodeFieldAttr.ConstructorArguments[1].Value?.ToString() : null;
		// Enum constructor arguments arrive as their underlying number, so fieldDirStr is a
		// numeric string such as "1". Enum.TryParse accepts numeric strings. Anything it cannot
		// parse, including a missing value, falls back to Input.
		var fieldDir = System.Enum.TryParse<FieldDirection>(fieldDirStr, out var dir) ? dir : FieldDirection.Input;
		var typeArg = nodeFieldType.TypeArguments[0];
		// A trailing "?" is stripped from the display name, and nullability is carried separately
		// in hasNullableType.
		var typeNameTrimmed = TrimSuffix(typeArg.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat), "?");
		var hasNullableType = typeArg.NullableAnnotation is NullableAnnotation.Annotated;
		// Anything that is not a value type counts as a reference type here.
		var isReferenceType = !typeArg.IsValueType && typeArg.TypeKind is not TypeKind.Enum;
		var fieldMetaData = CreateNodeFieldMetaData(typeArg, prop, fieldDir, out diagnostic);

		// A null, empty or whitespace custom name falls back to the property name. For example, a
		// property Input1 with name " " is published as "Input1".
		return new NodeFieldDescriptor(prop.Name, string.IsNullOrWhiteSpace(customName) ? prop.Name : customName!,
									typeNameTrimmed, hasNullableType, isReferenceType, typeArg.TypeKind is TypeKind.Enum, fieldDir,
									fieldMetaData);
	}

	/// <summary>
	/// Mirrors the field-level validator lookup, but reads HasNodeValidatorAttribute on the node
	/// type itself.
	/// </summary>
	private static HashSet<ValidatorDescriptor> GetNodeValidators(INamedTypeSymbol node)
	{
		var validators = new HashSet<ValidatorDescriptor>();
		foreach (var attr in node.GetAttributes())
		{
			if (attr.AttributeClass?.Name != "HasNodeValidatorAttribute")
				continue;

			if (attr.ConstructorArguments.Length > 0 && attr.ConstructorArguments[0].Value is INamedTypeSymbol validatorType)
			{
				var name = validatorType.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
				bool hasEmptyCtor = validatorType.Constructors.Any(c => c.Parameters.Length == 0 && c.DeclaredAccessibility == Accessibility.Public);
				validators.Add(new ValidatorDescriptor(name, hasEmptyCtor));
			}
		}

		return validators;
	}

	/// <summary>
	/// Strips a leading assembly display-name prefix if the name starts with it, then a leading
	/// "global::". For example, "global::My.Nodes.AddNode" becomes "My.Nodes.AddNode".
	/// </summary>
	private static string GetTypeNameShort(INamedTypeSymbol node, string assemblyQualifiedName)
	{
		var thisModuleAssemblyString = node.ContainingAssembly.Identity.GetDisplayName(false);
		return TrimPrefix(TrimPrefix(assemblyQualifiedName, thisModuleAssemblyString), "global::");
	}

	private static string GetNodeName(INamedTypeSymbol node, string typeNameShort, out bool isNameDefinedInAttribute)
	{
		var nameAttr = node.GetAttributes()
							.FirstOrDefault(a => a.AttributeClass?.Name == "NodeNameAttribute");
		return GetNodeName(nameAttr, typeNameShort, out isNameDefinedInAttribute);
	}

	private static string GetNodeName(AttributeData? nameAttr, string typeNameShort, out bool isNameDefinedInAttribute)
	{
		// A NodeNameAttribute with a blank or null name is treated as absent, and the name is
		// derived from the type name instead.
		var defAttrName = nameAttr is not null ? nameAttr.ConstructorArguments[0].Value?.ToString() : null;
		if (string.IsNullOrWhiteSpace(defAttrName) == false)
		{
			isNameDefinedInAttribute = true;
			return defAttrName!;
		}

		isNameDefinedInAttribute = false;
		// Prefixes are tried in their stored order and the first ordinal match wins, then one
		// trailing "Node" is removed. For example, if Prefixes held "My.Nodes.",
		// "My.Nodes.AddNode" would give "Add".
		var prefixes = NodePipeline.Engine.Abstractions.NodeNamePrefixSettings.Prefixes;
		foreach (var prefix in prefixes)
		{
			if (typeNameShort.StartsWith(prefix, System.StringComparison.Ordinal))
			{
				return TrimSuffix(typeNameShort.Substring(prefix.Length), "Node");
			}
		}
		// With no matching prefix the full short name is kept: "My.Nodes.AddNode" becomes
		// "My.Nodes.Add".
		return TrimSuffix(typeNameShort, "Node");
	}

	/// <summary>
	/// Removes the suffix once, by ordinal comparison. For example, "NodeNode" becomes "Node", and
	/// an empty name or suffix returns the name unchanged.
	/// </summary>
	private static string TrimSuffix(string name, string suffix)
	{
		if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(suffix) || name.Length < suffix.Length)
			return name;

		if (name.EndsWith(suffix, System.StringComparison.Ordinal) == false)
			return name;

		return name.Substring(0, name.Length - suffix.Length);
	}

	/// <summary>
	/// Removes the prefix once, by ordinal comparison, and returns the name unchanged when it does
	/// not start with the prefix.
	/// </summary>
	private static string TrimPrefix(string name, string prefix)
	{
		if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(prefix) || name.Length < prefix.Length)
			return name;

		if (name.StartsWith(prefix, System.StringComparison.Ordinal) == false)
			return name;

		return name.Substring(prefix.Length, name.Length - prefix.Length);
	}
}
#pragma warning restore RS1035
