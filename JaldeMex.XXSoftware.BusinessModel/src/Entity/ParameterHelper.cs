using System.Threading;
using System.Linq.Expressions;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// The class <c>ParameterHelper</c> provides an extension of the object <see cref="Parameter"/>
    /// </summary>
    public static class ParameterHelper
    {
        /// <summary>
        /// Returns the label of parameter, according to CurrentUICulture
        /// </summary>
        public static string GetTranslatedParameterName(this Parameter param)
        {
            // Label properties resolve from the UI culture, so "fr-FR" looks up LabelFr.
            var culture = Thread.CurrentThread.CurrentUICulture;
            // ToTitleCase turns "zh" into "Zh" to match the property suffix.
            var propertyName = culture.TextInfo.ToTitleCase(culture.TwoLetterISOLanguageName);
            // A language with no matching Label property has no fallback to LabelEn here.
            return Common.ReflectionHelper.GetPropertyValue<string>(param, string.Format("Label{0}", propertyName));
        }
    }
}
