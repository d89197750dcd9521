// Stand-in for Gat.Controls' file filter: one "Description|*.ext1;*.ext2" pair of a file dialog filter.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Gat.Controls.Model
{
    public class FileFilter
    {
        public FileFilter(string filter)
        {
            FullName = filter;
            string[] parts = filter.Split('|');
            Description = parts[0];
            Patterns = parts.Length > 1 ? parts[1].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToArray() : new[] { "*" };
        }

        /// <summary>The filter as given: "Description|patterns".</summary>
        public string FullName { get; private set; }

        internal string Description { get; private set; }

        internal string[] Patterns { get; private set; }

        /// <summary>True when the file name matches one of the patterns (* and ?, case ignored).</summary>
        internal bool Matches(string fileName)
        {
            return Patterns.Any(p => Regex.IsMatch(fileName, "^" + Regex.Escape(p).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase));
        }

        /// <summary>The extension a saved file gets when its name has none: that of a single "*.ext" pattern, else none.</summary>
        internal string DefaultExtension
        {
            get { return Patterns.Length == 1 && Patterns[0].StartsWith("*.") && Patterns[0].IndexOfAny(new[] { '*', '?' }, 1) < 0 ? Patterns[0].Substring(1) : string.Empty; }
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
