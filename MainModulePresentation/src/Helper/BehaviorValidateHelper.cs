/*
 * Checks text-box input before it is applied. The expected resulting text is rebuilt by putting
 * the new content in place of the selection, or at the caret, and the result is matched against a
 * pattern. The two-argument form accepts a signed decimal with at most 5 integer digits and 2
 * decimal digits. The TextBox form accepts a signed integer with at most intCount digits and
 * accepts everything when no TextBox is given.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace MainModulePresentation.Helper
{
    public static class BehaviorValidateHelper
    {
        public static bool Validate(string str, string newContent, int selectionStart, int selectionLength, int caretIndex)
        {
            string testString = string.Empty;

            if (!string.IsNullOrEmpty(str))
            {
                // Replaces the selected range with the new content. For example, str "12.5" with
                // selectionStart 1, selectionLength 2 and newContent "9" gives "1" + "9" + "5" =
                // "195".
                string strStart = str.Substring(0, selectionStart);
                string strEnd = str.Substring(selectionStart + selectionLength, str.Length - (selectionStart + selectionLength));
                testString = strStart + newContent + strEnd;
            }
            else
            {
                string strStart = str.Substring(0, caretIndex);
                string strEnd = str.Substring(caretIndex, str.Length - caretIndex);
                testString = strStart + newContent + strEnd;
            }

            return Validate(testString);
        }

        public static bool Validate(string str)
        {
            // Accepts an optional sign, 0–5 digits, an optional dot and 0–2 digits. For example,
            // "12345.67" matches, while "123456" and "1.234" do not. Text that matches but cannot
            // be parsed, such as "" or "-", fails TryParse.
            Regex regX = new Regex(@"^([-+]?)(\d{0,5})([.]?)(\d{0,2})$");
            double d = 0;
            return (regX.IsMatch(str) && double.TryParse(str, System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture, out d) && (d <= double.MaxValue && d >= double.MinValue));
        }

        public static bool Validate(string newContent, TextBox textBox, int intCount)
        {
            if (textBox != null)
            {
                string testString = string.Empty;
                if (!string.IsNullOrEmpty(textBox.SelectedText))
                {
                    string strStart = textBox.Text.Substring(0, textBox.SelectionStart);
                    string strEnd = textBox.Text.Substring(textBox.SelectionStart + textBox.SelectionLength, textBox.Text.Length - (textBox.SelectionStart + textBox.SelectionLength));
                    testString = strStart + newContent + strEnd;
                }
                else
                {
                    if (textBox.CaretIndex <= textBox.Text.Length)
                    {
                        string strStart = textBox.Text.Substring(0, textBox.CaretIndex);
                        string strEnd = textBox.Text.Substring(textBox.CaretIndex, textBox.Text.Length - textBox.CaretIndex);
                        testString = strStart + newContent + strEnd;
                    }
                    else
                    {
                        int indexEnd = textBox.Text.Length - 1 > 0 ? textBox.Text.Length - 1 : 0;
                        testString = textBox.Text.Substring(0, indexEnd) + newContent;
                    }
                }

                string strLength = "*";
                // For example, an intCount of 3 gives the pattern ^[\+-]?(\d){1,3}$, which accepts
                // "-123" and rejects "1234" and "".
                strLength = "{1," + intCount.ToString() + "}";
                Regex regX = new Regex(@"^[\+-]?(\d)" + strLength + "$");
                return regX.IsMatch(testString);
            }
            else
            {
                return true;
            }
        }
    }
}
