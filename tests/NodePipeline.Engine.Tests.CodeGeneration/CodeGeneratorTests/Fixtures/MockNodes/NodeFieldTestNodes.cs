/*
 * Test fixtures: INode classes whose NodeField properties carry a direction, an optional exposed
 * name and validation attributes, each paired with a static GetDescriptor that hand-builds a
 * NodeDescriptor for the same class. Each fixture changes one thing: ports only, parameters only,
 * a parameter type without a parameterless constructor, a renamed node, and parameters with range,
 * length, Required and nullability rules. Calling Execute on any of them throws, so only their
 * declarations and descriptors carry meaning.
 */
using System;
using System.ComponentModel.DataAnnotations;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.NodeField;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.CodeGeneration.Abstractions.Models;
using NodePipeline.Engine.NodeFields;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.MockNodes;

/// <summary>
/// The smallest fixture with ports: one int input and one int output.
/// </summary>
public class OneInputAndOneOutputPortSimpleNode : INode
{
	[NodeField(FieldDirection.Input)]
	public NodeField<int> Input { get; set; } = null!;

	[NodeField(FieldDirection.Output)]
	public NodeField<int> Output { get; set; } = null!;

	public void Execute()
		=> throw new NotImplementedException();

	/// <summary>
	/// Fields are listed in declaration order. Each NodeFieldDescriptor takes the property name,
	/// the exposed name, the field type's full name, three flags, the direction and metadata. With
	/// no validation attributes, the metadata is null.
	/// </summary>
	internal static NodeDescriptor GetDescriptor()
		=> new("OneInputAndOneOutputPortSimpleNode", false,
			typeof(OneInputAndOneOutputPortSimpleNode).FullName!,
			typeof(OneInputAndOneOutputPortSimpleNode).AssemblyQualifiedName!,
			[
				new NodeFieldDescriptor("Input", "Input", typeof(int).FullName!, false, false, false, FieldDirection.Input, null),
				new NodeFieldDescriptor("Output", "Output", typeof(int).FullName!, false, false, false, FieldDirection.Output, null)
			],
			true, null);
}

public class OneInputPortSimpleNode : INode
{
	[NodeField(FieldDirection.Input)]
	public NodeField<int> Input { get; set; } = null!;

	public void Execute()
		=> throw new NotImplementedException();

	internal static NodeDescriptor GetDescriptor()
		=> new("OneInputPortSimpleNode", false,
			typeof(OneInputPortSimpleNode).FullName!,
			typeof(OneInputPortSimpleNode).AssemblyQualifiedName!,
			[
				new NodeFieldDescriptor("Input", "Input", typeof(int).FullName!, false, false, false, FieldDirection.Input, null)
			],
			true, null);
}

/// <summary>
/// Same shape as the port fixtures, but with a single Parameter-direction field.
/// </summary>
public class OneParameterNode : INode
{
	[NodeField(FieldDirection.Parameter)]
	public NodeField<int> Parameter { get; set; } = null!;

	public void Execute()
		=> throw new NotImplementedException();

	internal static NodeDescriptor GetDescriptor()
		=> new("OneParameterNode", false,
			typeof(OneParameterNode).FullName!,
			typeof(OneParameterNode).AssemblyQualifiedName!,
			[
				new NodeFieldDescriptor("Parameter", "Parameter", typeof(int).FullName!, false, false, false, FieldDirection.Parameter, null)
			],
			true, null);
}

/// <summary>
/// Its parameter type is SomeComplexClass, which can only be built through a constructor taking a
/// string.
/// </summary>
public class OneParameterWithoutParameterlessConstructorNode : INode
{
	[NodeField(FieldDirection.Parameter)]
	public NodeField<SomeComplexClass> Parameter { get; set; } = null!;

	public void Execute()
		=> throw new NotImplementedException();

	/// <summary>
	/// Unlike the plain parameter fixture, this field gets a metadata object with every flag false
	/// and every bound null, rather than null metadata.
	/// </summary>
	internal static NodeDescriptor GetDescriptor()
		=> new("OneParameterWithoutParameterlessConstructorNode", false,
			typeof(OneParameterWithoutParameterlessConstructorNode).FullName!,
			typeof(OneParameterWithoutParameterlessConstructorNode).AssemblyQualifiedName!,
			[
				new NodeFieldDescriptor("Parameter", "Parameter", typeof(int).FullName!, false, true, false, FieldDirection.Parameter,
					new NodeFieldDescriptor.NodeFieldMetaData(false, false, null, null, false, null, null, null, null))
			],
			true, null);
}

/// <summary>
/// Has no parameterless constructor; Value is set only in the constructor, since its setter is
/// private.
/// </summary>
public class SomeComplexClass
{
	public SomeComplexClass(string value)
	{
		Value = value;
	}

	public string Value { get; private set; }
}

/// <summary>
/// NodeName supplies the node's name in place of the class name, which is why the descriptor below
/// starts with "NamedNode".
/// </summary>
[NodeName("NamedNode")]
public class SimpleNamedNode : INode
{
	public void Execute()
		=> throw new NotImplementedException();

	/// <summary>
	/// The second argument is true here and false in every other fixture in this file, matching the
	/// only class with a NodeName attribute. The field list is empty because the class declares no
	/// NodeField properties.
	/// </summary>
	internal static NodeDescriptor GetDescriptor()
		=> new("NamedNode", true,
			typeof(SimpleNamedNode).FullName!,
			typeof(SimpleNamedNode).FullName!,
			[],
			true, null);
}

public class ThreeParameterNode : INode
{
	/// <summary>
	/// For int? the descriptor records int's full name and sets the first of the three flags. The
	/// bounds 2 and 8 go into the sixth and seventh metadata slots.
	/// </summary>
	[NodeField(FieldDirection.Parameter)]
	[HasValueBetween<int>(2, 8)]
	public NodeField<int?> Parameter1 { get; set; } = null!;

	/// <summary>
	/// Required sets the first metadata slot to true, and HasMaxLength(13) puts 13 in the ninth
	/// slot.
	/// </summary>
	[NodeField(FieldDirection.Parameter)]
	[Required]
	[HasMaxLength(13)]
	public NodeField<string> Parameter2 { get; set; } = null!;

	/// <summary>
	/// The second NodeField argument is the exposed name, so the descriptor pairs "Parameter3" with
	/// "p3".
	/// </summary>
	[NodeField(FieldDirection.Parameter, "p3")]
	public NodeField<bool> Parameter3 { get; set; } = null!;

	public void Execute()
		=> throw new NotImplementedException();

	/// <summary>
	/// Metadata slot order, as seen across these fixtures: Required, DisallowNullableOutput, three
	/// slots these fixtures never set, then minimum value, maximum value, minimum length and
	/// maximum length.
	/// </summary>
	internal static NodeDescriptor GetDescriptor()
		=> new("ThreeParameterNode", false,
			typeof(ThreeParameterNode).FullName!,
			typeof(ThreeParameterNode).FullName!,
			[
				new NodeFieldDescriptor("Parameter1", "Parameter1", typeof(int).FullName!, true, false, false, FieldDirection.Parameter,
					new NodeFieldDescriptor.NodeFieldMetaData(false, false, null, null, false, 2, 8, null, null)),
				new NodeFieldDescriptor("Parameter2", "Parameter2", typeof(string).FullName!, false, true, false, FieldDirection.Parameter,
					new NodeFieldDescriptor.NodeFieldMetaData(true, false, null, null, false, null, null, null, 13)),
				new NodeFieldDescriptor("Parameter3", "p3", typeof(bool).FullName!, false, false, false, FieldDirection.Parameter, null)
			],
			true, null);
}

public class ThreeParameterNode2 : INode
{
	[NodeField(FieldDirection.Parameter)]
	[HasMinValue<int>(2)]
	public NodeField<int?> Parameter1 { get; set; } = null!;

	[NodeField(FieldDirection.Parameter)]
	[HasMaxValue<int>(48)]
	public NodeField<int> Parameter2 { get; set; } = null!;

	[NodeField(FieldDirection.Parameter, "ap3")]
	[HasMinLength(2)]
	public NodeField<string> Parameter3 { get; set; } = null!;

	public void Execute()
		=> throw new NotImplementedException();

	/// <summary>
	/// HasMinValue(2) fills only slot six, HasMaxValue(48) fills only slot seven and
	/// HasMinLength(2) fills only slot eight; every other bound stays null.
	/// </summary>
	internal static NodeDescriptor GetDescriptor()
		=> new("ThreeParameterNode2", false,
			typeof(ThreeParameterNode2).FullName!,
			typeof(ThreeParameterNode2).FullName!,
			[
				new NodeFieldDescriptor("Parameter1", "Parameter1", typeof(int).FullName!, true, false, false, FieldDirection.Parameter,
					new NodeFieldDescriptor.NodeFieldMetaData(false, false, null, null, false, 2, null, null, null)),
				new NodeFieldDescriptor("Parameter2", "Parameter2", typeof(int).FullName!, false, true, false, FieldDirection.Parameter,
					new NodeFieldDescriptor.NodeFieldMetaData(false, false, null, null, false, null, 48, null, null)),
				new NodeFieldDescriptor("Parameter3", "ap3", typeof(string).FullName!, false, false, false, FieldDirection.Parameter,
					new NodeFieldDescriptor.NodeFieldMetaData(false, false, null, null, false, null, null, 2, null))
			],
			true, null);
}

public class ThreeParameterNode3 : INode
{
	[NodeField(FieldDirection.Parameter)]
	public NodeField<int?> Parameter1 { get; set; } = null!;

	[NodeField(FieldDirection.Parameter)]
	public NodeField<int> Parameter2 { get; set; } = null!;

	/// <summary>
	/// Both length bounds come from one attribute: 7 goes to slot eight and 15 to slot nine.
	/// </summary>
	[NodeField(FieldDirection.Parameter, "pp3")]
	[HasLengthBetween(7, 15)]
	public NodeField<string> Parameter3 { get; set; } = null!;

	public void Execute()
		=> throw new NotImplementedException();

	internal static NodeDescriptor GetDescriptor()
		=> new("ThreeParameterNode3", false,
			typeof(ThreeParameterNode3).FullName!,
			typeof(ThreeParameterNode3).FullName!,
			[
				new NodeFieldDescriptor("Parameter1", "Parameter1", typeof(int).FullName!, true, false, false, FieldDirection.Parameter, null),
				new NodeFieldDescriptor("Parameter2", "Parameter2", typeof(int).FullName!, false, true, false, FieldDirection.Parameter, null),
				new NodeFieldDescriptor("Parameter3", "pp3", typeof(string).FullName!, false, false, false, FieldDirection.Parameter,
					new NodeFieldDescriptor.NodeFieldMetaData(false, false, null, null, false, null, null, 7, 15))
			],
			true, null);
}

/// <summary>
/// Mixes ports: a nullable int input, a string input with rules, and a bool output exposed as
/// "out".
/// </summary>
public class ThreePortNode : INode
{
	[NodeField(FieldDirection.Input)]
	public NodeField<int?> Input1 { get; set; } = null!; // Can be nullable

	/// <summary>
	/// With both Required and DisallowNullableOutput present, the first two metadata slots are
	/// true.
	/// </summary>
	[NodeField(FieldDirection.Input)]
	[Required]
	[DisallowNullableOutput]
	public NodeField<string> Input2 { get; set; } = null!; // Can't be null

	[NodeField(FieldDirection.Output, "out")]
	public NodeField<bool> Output1 { get; set; } = null!;

	public void Execute()
		=> throw new NotImplementedException();

	/// <summary>
	/// Input2 is the only field with validation attributes, so it is the only one with non-null
	/// metadata. Output1 is listed under its exposed name, "out".
	/// </summary>
	internal static NodeDescriptor GetDescriptor()
		=> new("ThreePortNode", false,
			typeof(ThreePortNode).FullName!,
			typeof(ThreePortNode).AssemblyQualifiedName!,
			[
				new NodeFieldDescriptor("Input1", "Input1", typeof(int).FullName!, true, false, false, FieldDirection.Input, null),
				new NodeFieldDescriptor("Input2", "Input2", typeof(string).FullName!, false, true, false, FieldDirection.Input,
					new NodeFieldDescriptor.NodeFieldMetaData(true, true, null, null, false, null, null, null, null)),
				new NodeFieldDescriptor("Output1", "out", typeof(bool).FullName!, false, false, false, FieldDirection.Output, null)
			],
			true, null);
}
