/*
 * Searches the visual tree depth-first for a descendant whose runtime type is exactly T, so a
 * subclass of T does not match. It returns null when there is no match.
 */
using System.Windows;
using System.Windows.Media;

namespace JaldaVex.Utility.FeedbackZone.Views
{
   public static class ContentControlExtension
   {
      public static T GetVisualChild<T>(this Visual referenceVisual) where T : Visual
      {
         Visual child = null;
         for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceVisual); i++)
         {
            child = VisualTreeHelper.GetChild(referenceVisual, i) as Visual;
            if (child != null)
            {
               if (child.GetType() == typeof(T))
                  break;
               else
               {
                  // If the subtree has no match, child becomes null and the loop goes on to the
                  // next sibling.
                  child = GetVisualChild<T>(child) as Visual;
                  if (child != null && child.GetType() == typeof(T))
                     break;
               }
            }
         }

         return child as T;
      }
   }
}
