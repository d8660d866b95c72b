/*
 * Keeps a process-wide set of namespace prefixes and strips the first matching one from node type
 * names, remembering each answer. Adding a prefix clears what was remembered, so names trimmed
 * before the change are worked out again against the new set.
 */
using System;
using System.Collections.Generic;

namespace NodePipeline.Engine.Abstractions
{
    public static class NodeNamePrefixSettings
    {
        public static IReadOnlyCollection<string> Prefixes
        {
            get { return PrefixesCache; }
        }

        /// <summary>
        /// Normalizes the prefix before storing it, so "global::My.Nodes" and "My.Nodes." both
        /// become "My.Nodes." and only whole namespace segments match. Null, empty or whitespace
        /// input is ignored.
        /// </summary>
        public static void SetNodePrefix(string prefix)
        {
            if (string.IsNullOrWhiteSpace(prefix))
                return;

            PrefixesCache.Add(TrimPrefix(prefix, "global::").TrimEnd('.') + ".");
            NodeNameCache.Clear();
        }

        public static void SetNodePrefixes(IEnumerable<string> prefixes)
        {
            foreach (string prefix in prefixes)
            {
                SetNodePrefix(prefix);
            }
        }

        public static string TrimNodeName(string nodeName)
        {
            if (string.IsNullOrEmpty(nodeName))
                return nodeName;

            if (NodeNameCache.TryGetValue(nodeName, out string cached))
            {
                return cached;
            }

            foreach (string prefix in PrefixesCache)
            {
                if (nodeName.StartsWith(prefix, StringComparison.Ordinal))
                {
                    // For the prefix "My.Nodes.", the name "My.Nodes.Add" gives "Add".
                    string result = nodeName.Substring(prefix.Length);
                    NodeNameCache[nodeName] = result;
                    return result;
                }
            }

            // Names that match no prefix are cached as well, mapping to themselves, so later
            // lookups for them skip the prefix loop.
            NodeNameCache[nodeName] = nodeName;
            return nodeName;
        }

        static string TrimPrefix(string name, string prefix)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(prefix) || name.Length < prefix.Length)
                return name;

            if (!name.StartsWith(prefix, StringComparison.Ordinal))
                return name;

            return name.Substring(prefix.Length, name.Length - prefix.Length);
        }

        private static readonly Dictionary<string, string> NodeNameCache = new Dictionary<string, string>();

        private static readonly HashSet<string> PrefixesCache = new HashSet<string>();
    }
}
