/*
 * Holds what the node model builder reads from one NodeField-typed property, so that source
 * generators can emit code without going back to Roslyn symbols. The outer descriptor keeps the
 * property's naming and the shape of its value type. The nested metadata keeps the rules gathered
 * from attributes: the required flag, the nullability override, the default value, custom
 * validators, and number and string bounds. Nothing changes after construction, and the one
 * collection passed in is copied into a private set.
 */
using System;
using System.Collections.Generic;

using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.CodeGeneration.Abstractions.Models
{
    /// <summary>
    /// Provides methods to describe a node field for source generators
    /// </summary>
    public sealed class NodeFieldDescriptor
    {
        /// <summary>
        /// PropertyName, FieldName and ValueType must be non-null, or the constructor throws
        /// ArgumentNullException; the flags and direction are stored as given.
        /// </summary>
        public NodeFieldDescriptor(string               propertyName,
                                   string               fieldName,
                                   string               valueType,
                                   bool                 isNullableValueType,
                                   bool                 isValueReferenceType,
                                   bool                 isValueEnum,
                                   FieldDirection       direction,
                                   NodeFieldMetaData    metaData)
        {
            PropertyName          = propertyName     ?? throw new System.ArgumentNullException(nameof(propertyName));
            FieldName             = fieldName        ?? throw new System.ArgumentNullException(nameof(fieldName));
            ValueType             = valueType        ?? throw new System.ArgumentNullException(nameof(valueType));
            IsNullableValueType   = isNullableValueType;
            IsValueReferenceType  = isValueReferenceType;
            IsValueEnum           = isValueEnum;
            Direction             = direction;
            Metadata              = metaData;
        }


        /// <summary>
        /// PropertyName is the C# property name, while FieldName is the port name, which the
        /// builder takes from the attribute's override when it is non-blank and otherwise from the
        /// property name.
        /// </summary>
        public string    PropertyName            { get; }
        public string    FieldName               { get; }
        /// <summary>
        /// ValueType is the fully qualified type text with one trailing question mark removed, so
        /// nullability must be read from IsNullableValueType and not from this text.
        /// </summary>
        public string    ValueType               { get; }
        /// <summary>
        /// Taken from the type argument's nullable annotation, so despite its name it is also true
        /// for an annotated reference type such as string?.
        /// </summary>
        public bool      IsNullableValueType     { get; }
        /// <summary>
        /// True when the type argument is neither a value type nor an enum.
        /// </summary>
        public bool      IsValueReferenceType    { get; }
        public bool      IsValueEnum             { get; }
        public FieldDirection Direction {  get; }
        
        public NodeFieldMetaData Metadata { get; }
        public class NodeFieldMetaData
        {
            /// <summary>
            /// ValidatorDescriptor does not override equality, so this set drops only repeated
            /// references; two descriptors naming the same validator type both stay.
            /// </summary>
            private readonly HashSet<ValidatorDescriptor> _customValidators = [];
            /// <summary>
            /// Only isRequired must be given; the other arguments default to no rule. The builder
            /// combines the bounds before they arrive here, keeping the tightest of a between
            /// attribute and a separate min or max attribute.
            /// </summary>
            public NodeFieldMetaData(
                  bool             isRequired,
                  bool             disallowNullableOutput                  = false,
                  IEnumerable<ValidatorDescriptor>? customValidators       = null,
                  object?          defaultValue                            = null,
                  bool             canDefaultValueBeInitialized            = false,
                  decimal?         numberMinBound                          = null,
                  decimal?         numberMaxBound                          = null,
                  int?             stringMinLength                         = null,
                  int?             stringMaxLength                         = null)
            {
                IsRequired                   = isRequired;
                DefaultValue                 = defaultValue;
                CanDefaultValueBeInitialized = canDefaultValueBeInitialized;
                NumberMinBound               = numberMinBound;
                NumberMaxBound               = numberMaxBound;
                StringMinLength              = stringMinLength;
                StringMaxLength              = stringMaxLength;
                DisallowNullableOutput       = disallowNullableOutput;

                if (customValidators != null)
                {
                    foreach (var validator in customValidators)
                        _customValidators.Add(validator);
                }
            }

            public IReadOnlyCollection<ValidatorDescriptor> CustomValidators => _customValidators;
            /// <summary>
            /// DefaultValue is null both when no default attribute was given and when the given
            /// value failed the compatibility check. CanDefaultValueBeInitialized is separate: it
            /// is true for value types and enums, and for other types only when they are concrete
            /// and have a public parameterless constructor.
            /// </summary>
            public object? DefaultValue { get; }
            public bool CanDefaultValueBeInitialized { get; }
            
            /// <summary>
            /// <see langword="true"/> - port is required.
            /// </summary>
            public bool IsRequired { get; }
            
            /// <summary>
            /// <see langword="true"/> - ports can't be null even if type is nullable.
            /// </summary>
            public bool DisallowNullableOutput { get; }
            
            /// <summary>
            /// The smallest boundary for number value.
            /// </summary>
            public decimal? NumberMinBound { get; }
            
            /// <summary>
            /// The largest boundary for number value.
            /// </summary>
            public decimal? NumberMaxBound { get; }
            
            /// <summary>
            /// The smallest length boundary for string value.
            /// </summary>
            public int? StringMinLength { get; }
            
            /// <summary>
            /// The largest length boundary for string value.
            /// </summary>
            public int? StringMaxLength { get; }
        }
    }
    
    
}
