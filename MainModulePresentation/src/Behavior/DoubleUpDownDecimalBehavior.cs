/*
 * Stops typed or pasted text from entering a DoubleUpDown when the text the box would hold
 * afterwards fails BehaviorValidateHelper.Validate. Typing and pasting both build that candidate
 * text through GetResultingText and cancel the input if it is rejected. OnAttached hooks both
 * handlers and OnDetaching removes them.
 */
namespace MainModulePresentation.Behavior
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using MainModulePresentation.Helper;
    using Xceed.Wpf.Toolkit;

    using BehaviorBase = System.Windows.Interactivity.Behavior<Xceed.Wpf.Toolkit.DoubleUpDown>; 

    public class DoubleUpDownDecimalBehavior : BehaviorBase
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.PreviewTextInput += AssociatedObject_PreviewTextInput;
            DataObject.AddPastingHandler(this.AssociatedObject, OnClipboardPaste);
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.PreviewTextInput -= AssociatedObject_PreviewTextInput;
            DataObject.RemovePastingHandler(this.AssociatedObject, OnClipboardPaste);
        }

        private void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is DoubleUpDown view)
            {
                // The text checked is the current text with the selection replaced by the input at
                // the caret position.
                if (!BehaviorValidateHelper.Validate(GetResultingText(view, e.OriginalSource, e.Text))) 
                {
                    // Marking the event handled keeps the character out of the inner text box.
                    e.Handled = true;
                }
            }
        }

        private static void OnClipboardPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (sender is DoubleUpDown view)
            {
                // If the data in FormatToApply is not a string, the cast yields null, and a null
                // or empty paste is let through without validation.
                string text = e.SourceDataObject.GetData(e.FormatToApply) as string;
                if (!string.IsNullOrEmpty(text))
                {
                    if (!BehaviorValidateHelper.Validate(GetResultingText(view, e.OriginalSource, text)))
                    {
                        // CancelCommand aborts the paste, so the text stays as it was.
                        e.CancelCommand();
                    }
                }
            }
        }

        /// <summary>
        /// Example: text "12.5" with the "." selected (start 2, length 1) and input "," gives
        /// Remove(2,1) = "125", then Insert(2, ",") = "12,5".
        /// </summary>
        private static string GetResultingText(DoubleUpDown view, object originalSource, string input)
        {
            if (originalSource is TextBox textBox)
            {
                string current = textBox.Text ?? string.Empty;
                // Clamping start and length to the text keeps Remove in range even if the
                // selection reports positions past the end.
                int start = Math.Min(textBox.SelectionStart, current.Length);
                int length = Math.Min(textBox.SelectionLength, current.Length - start);
                return current.Remove(start, length).Insert(start, input);
            }
            // When the event did not come from an inner TextBox, the caret is unknown, so the
            // input is simply appended to the control's text.
            return view.Text + input;
        }
    }
}
