using System;
using System.Collections.Generic;

namespace JaldeMex.XXSoftware.Common
{
    /// <summary>
    /// Orders output criteria labels ("X", "2 X", "X + Y"): single outputs first, then pairs, each group by text.
    /// </summary>
    public class OutputCriteriaComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            int result = OutputCount(x).CompareTo(OutputCount(y));
            if (result == 0)
            {
                result = string.Compare(x, y, StringComparison.CurrentCulture);
            }

            return result;
        }

        private static int OutputCount(string label)
        {
            if (string.IsNullOrEmpty(label))
            {
                return 0;
            }

            // "2 X" is two equal outputs; "X + Y" counts its parts.
            return label.StartsWith("2 ", StringComparison.Ordinal) ? 2 : label.Split(new[] { " + " }, StringSplitOptions.None).Length;
        }
    }
}
