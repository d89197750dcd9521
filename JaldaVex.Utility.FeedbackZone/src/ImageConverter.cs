using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace JaldaVex.Utility.FeedbackZone
{
    /// <summary>
    /// Turns System.Drawing icons into WPF images that can be bound in the views.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
         "Microsoft.Design",
         "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
    public static class ImageConverter
    {
        /// <summary>
        /// Converts an object from Icon to BitmapImage
        /// </summary>
        /// <param name="value">The object value which holds the Icon.</param>
        /// <returns>
        /// An BitMapImage object that holds the specified Icon value.
        /// </returns>
        public static object ConvertIconToBitmapImage(object value)
        {
            // Returns null for anything that is not an Icon, including null.
            BitmapImage ret = null;

            var icon = value as Icon;
            if (icon != null)
            {
                var bitmap = icon.ToBitmap();
                using (var ms = new MemoryStream())
                {
                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    ret = new BitmapImage();
                    ret.BeginInit();
                    // The stream must be rewound after Save, or the decoder would start reading at
                    // the end of the data.
                    ms.Seek(0, SeekOrigin.Begin);
                    ret.StreamSource = ms;
                    // OnLoad decodes the whole image during EndInit, so the image stays usable
                    // after the stream is disposed when the using block ends.
                    ret.CacheOption = BitmapCacheOption.OnLoad;
                    ret.EndInit();
                }
            }

            return ret;
        }

        /// <summary>
        /// Converts an object bitmap in .png format to BitmapImage
        /// </summary>
        /// <param name="value">The object value which holds the image in bitmap.</param>
        /// <returns>
        /// An BitMapImage object that holds the specified Icon  value.
        /// </returns>
        public static object ConvertPngToBitmapImage(object value)
        {
            BitmapImage ret = null;

            // Any input that is not a Bitmap returns null.
            var bitmap = value as Bitmap;
            if (bitmap != null)
            {
                using (var ms = new MemoryStream())
                {
                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    ret = new BitmapImage();
                    ret.BeginInit();
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    ret.StreamSource = ms;
                    ret.CacheOption = BitmapCacheOption.OnLoad;
                    ret.EndInit();
                }
            }

            return ret;
        }
    }
}
