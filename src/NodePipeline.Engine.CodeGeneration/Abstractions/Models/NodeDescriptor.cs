using System;
using System.Collections.Generic;

namespace NodePipeline.Engine.CodeGeneration.Abstractions.Models
{
    /// <summary>
    /// Provides methods to describe a node for source generators
    /// </summary>
    public sealed class NodeDescriptor
    {
        /// <summary>
        /// Copy of the validators so later changes to the caller's collection do not affect this
        /// descriptor.
        /// </summary>
        private readonly HashSet<ValidatorDescriptor> _customValidators = [];
        private          string                       _typeNameShortSanitized = string.Empty;
        
        public NodeDescriptor(
               string                      name,
               bool                        isNameDefinedInAttribute,
               string                      typeNameShort,
               string                      typeNameFull,
               IReadOnlyList<NodeFieldDescriptor> fields,
               bool                        hasParameterlessConstructor,
               ICollection<ValidatorDescriptor>? customValidators = null)
        {
            // Null strings and field lists are rejected; a null validator collection is treated as
            // empty.
            Name                        = name               ?? throw new ArgumentNullException(nameof(name));
            IsNameDefinedInAttribute    = isNameDefinedInAttribute;
            TypeNameShort               = typeNameShort      ?? throw new ArgumentNullException(nameof(typeNameShort));
            TypeNameFull                = typeNameFull       ?? throw new ArgumentNullException(nameof(typeNameFull));
            Fields                      = fields             ?? throw new ArgumentNullException(nameof(fields));
            HasParameterlessConstructor = hasParameterlessConstructor;

            if (customValidators != null)
            {
                foreach (var validator in customValidators)
                    _customValidators.Add(validator);
            }
        }
        
        /// <summary>The node name (also registry key).</summary>
        public string Name { get; }
        
        /// <summary>The node type name.</summary>
        public string TypeNameShort { get; }
        
        /// <summary>The node type sanitized name.</summary>
        public string TypeNameShortSanitized
        { 
            get
            {
                // Computed lazily and cached; dots become underscores, e.g. "Acme.Nodes.Resize"
                // gives "Acme_Nodes_Resize".
                if (string.IsNullOrWhiteSpace(_typeNameShortSanitized))
                    _typeNameShortSanitized = TypeNameShort.Replace('.', '_');
                return _typeNameShortSanitized;
            }
        }

        /// <summary>The node type name with full namespace.</summary>
        public string TypeNameFull { get; }

        /// <summary>True when the node has a default constructor.</summary>
        public bool HasParameterlessConstructor { get; }
        
        /// <summary>Node <see cref="NodeFieldDescriptor"/> collection.</summary>
        public IReadOnlyList<NodeFieldDescriptor> Fields { get; }
        
        /// <summary>Custom validator collection.</summary>
        public IReadOnlyCollection<ValidatorDescriptor> CustomValidators => _customValidators;
        
        /// <summary>Whether the node type name is defined in attribute.</summary>
        public bool IsNameDefinedInAttribute { get; }
    }
}
