/*
 * Attribute for marking logged values as protected, with a static helper that turns a value into a
 * Base64 string when no algorithm name is given.
 */
using System;
using System.IO;
using PostSharp.Extensibility;

namespace ALVATRO.ToolPattern.Logging.Attributes
{
    /// <summary>
    /// The log protected attribute.
    /// </summary>
    [RequirePostSharp("ALVATRO.Framework.Logging.Aspects", "ALVATRO.Framework.Logging.Aspects.TraceTask")]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event | AttributeTargets.Interface, AllowMultiple = true)]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor | MulticastTargets.Property | MulticastTargets.Event, AllowMultiple = false)]
    public class LogProtectedAttribute : MulticastAttribute
    {
        public string Alogrithm { get; set; }
        public static string Encrypt(string alogrithm, object data)
        {
            // Null data gives an empty string before the algorithm is looked at.
            if (data ==null)
            {
                return String.Empty;
            }

            if (String.IsNullOrEmpty(alogrithm))
            {
                return EncryptToBase64(data);
                
            }

            // Any non-empty algorithm name also ends here with an empty string.
            return String.Empty;
        }

        private static string EncryptToBase64(object data)
        {
            var dataStr = data.ToString();
            var ms = new MemoryStream(dataStr.Length);
            // BinaryWriter writes a length prefix and then the UTF-8 bytes, so "ab" becomes 02 61
            // 62 and encodes as "AmFi".
            new BinaryWriter(ms).Write(dataStr);
            // GetBuffer returns the whole internal buffer, so Position limits the output to the
            // bytes written.
            return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Position);
        }
    }
}
