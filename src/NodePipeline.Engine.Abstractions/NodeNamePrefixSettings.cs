using System;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable RS1035

namespace NodePipeline.Engine.Abstractions
{
    /// <summary>
    /// Implementation of prefix for trimming type name to node name.
    /// </summary>
    public static class NodeNamePrefixSettings
    {
        /// <summary>
        /// Shared static caches with no locking; callers must not register prefixes or trim names
        /// from several threads at once.
        /// </summary>
        private static readonly Dictionary<string, string>  NodeNameCache = new Dictionary<string, string>();
        private static readonly HashSet<string> PrefixesCache = new HashSet<string>();
        
        /// <summary>
        /// Returns the collection of prefixes to trim from the node type name.
        /// </summary>
        public static IReadOnlyCollection<string> Prefixes => PrefixesCache;


        /// <summary>
        /// Adds prefix to the collection of possible type name prefixes.
        /// </summary>
        /// <remarks>
        /// Prefixes are cached.
        /// </remarks>
        /// <param name="prefix">The prefix to register in collection of possible prefixes.</param>
        public static void SetNodePrefix(string prefix)
        {
            if (string.IsNullOrWhiteSpace(prefix))
                return;

            // Normalizes to the form "Ns.Sub." so a match always ends on a namespace boundary,
            // e.g. "global::Acme.Nodes" and "Acme.Nodes." both store "Acme.Nodes.".
            PrefixesCache.Add(TrimPrefix(prefix, "global::").TrimEnd('.') + ".");
            NodeNameCache.Clear();
        }

        /// <summary>
        /// Registers the <paramref name="prefixes"/> as possible prefixes to trim from the node type name.
        /// </summary>
        /// <param name="prefixes">List of prefixes to register in collection of possible prefixes.</param>
        public static void SetNodePrefixes(IEnumerable<string> prefixes)
        {
            foreach (var prefix in prefixes)
                SetNodePrefix(prefix);
        }

        /// <summary>
        /// Trims the known node prefix from the node name, if any.
        /// </summary>
        /// <param name="nodeName">The node name to trim.</param>
        /// <returns>
        /// The node name with the prefix removed, if a matching prefix is known;
        /// otherwise, the original when trimming not needed or
        /// <paramref name="nodeName"/> is null or empty.
        /// </returns>
        public static string TrimNodeName(string nodeName)
        {
            if (string.IsNullOrEmpty(nodeName))
                return nodeName;
            
            // Results are cached per input name until another prefix is registered.
            if (NodeNameCache.TryGetValue(nodeName, out var trimmedName))
                return trimmedName;
            
            foreach (var possiblePrefix in PrefixesCache)
            {
                if (nodeName.StartsWith(possiblePrefix, StringComparison.Ordinal))
                {
                    var trimmedNodeName = nodeName.Substring(possiblePrefix.Length);
                    NodeNameCache[nodeName] = trimmedNodeName;
                    return trimmedNodeName;
                }
            }

            // Names with no matching prefix are cached unchanged to skip the scan next time.
            NodeNameCache[nodeName] = nodeName;
            return nodeName;
        }
        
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
    }
}
