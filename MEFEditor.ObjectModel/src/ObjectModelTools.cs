using System.Collections.Generic;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.ObjectModel
{
    /// <summary>
    /// What the MEF definitions share: the children an instance holds, kept both in its editations
    /// and under Constants.DataField_Children, the removers of the current call and the prompt for
    /// written values.
    /// </summary>
    static class ObjectModelTools
    {
        public static List<IInstance> GetChildren(IInstance instance)
        {
            return instance.GetData(Constants.DataField_Children) as List<IInstance>;
        }

        /// <summary>
        /// The remove provider is what the child's Exclude removes; null when the child cannot be
        /// excluded.
        /// </summary>
        public static void AddChild(IInstance parent, IInstance child, IRemoveProvider removeProvider)
        {
            GetChildren(parent).Add(child);
            parent.Editations.AddChild(child, removeProvider);
        }

        public static void RemoveChild(IInstance parent, IInstance child)
        {
            GetChildren(parent).Remove(child);
            parent.Editations.RemoveChild(child);
        }

        /// <summary>
        /// Components held by the instance and by the catalogs and batches it holds, each once.
        /// </summary>
        public static List<IInstance> GetParts(IInstance instance)
        {
            var parts = new List<IInstance>();
            collectParts(instance, parts, new HashSet<IInstance>());
            return parts;
        }

        static void collectParts(IInstance instance, List<IInstance> parts, HashSet<IInstance> visited)
        {
            foreach (var child in GetChildren(instance))
            {
                if (!visited.Add(child))
                    continue;
                if (GetChildren(child) != null)
                    collectParts(child, parts, visited);
                else if (child.IsComponent)
                    parts.Add(child);
            }
        }

        /// <summary>
        /// Null for calls without a call site in source.
        /// </summary>
        public static IRemoveProvider ArgumentRemover(IExecInfo info, int index)
        {
            var editations = info.CallInfo.CallEditations;
            return editations == null ? null : editations.ArgumentRemover(index);
        }

        public static IRemoveProvider CallRemover(IExecInfo info)
        {
            var editations = info.CallInfo.CallEditations;
            return editations == null ? null : editations.CallRemover;
        }

        /// <summary>
        /// Empty when the user cancels.
        /// </summary>
        public static string Ask(string prompt, string value)
        {
            return Microsoft.VisualBasic.Interaction.InputBox(prompt, "MEF Editor", value, -1, -1);
        }
    }
}
