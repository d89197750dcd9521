/*
 * Extends ObservableCollection with AddRange, which appends a sequence in order through Add, so
 * each item raises its own change notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JaldaVex.Utility.FeedbackZone
{
    public static class ObservableCollectionExtend 
    {
        public static void AddRange<TSource>(this ObservableCollection<TSource> source, IEnumerable<TSource> items)
        {
            // A null collection or null sequence is ignored rather than raising an exception.
            if (source == null || items == null)
            {
                return;
            }

            foreach (TSource item in items)
            {
                source.Add(item);
            }
        }
    }
}
