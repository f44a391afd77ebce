// Stand-in for Unity Visual Scripting's LinqUtility: only the AddRange extension for collections without one (e.g. HashSet).
using System.Collections.Generic;

namespace Unity.VisualScripting
{
    public static class LinqUtility
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items) collection.Add(item);
        }
    }
}
