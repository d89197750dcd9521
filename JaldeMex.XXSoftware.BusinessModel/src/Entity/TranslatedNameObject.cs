using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Linq.Expressions;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Base for catalogue objects whose display name depends on the UI culture; Name is the English
    /// fallback.
    /// </summary>
    public abstract class TranslatedNameObject
    {
        
        public virtual string Name { get; set; }


        /// <summary>
        /// Defines the german label for this object
        /// </summary>
        public virtual string NameDe { get; set; }


        /// <summary>
        /// Defines the spanish label for this object
        /// </summary>
        public virtual string NameEs { get; set; }

        /// <summary>
        /// Defines the french label for this object
        /// </summary>
        public virtual string NameFr { get; set; }

        /// <summary>
        /// Defines the italian label for this object
        /// </summary>
        public virtual string NameIt { get; set; }

        /// <summary>
        /// Defines the chinese label for this object
        /// </summary>
        public virtual string NameZh { get; set; }
        

        /// <summary>
        /// Gets the name of object according to CurrentUICulture
        /// </summary>
        public virtual string TranslatedName
        {
            get
            {
                // English and unsupported cultures return Name directly.
                var returnValue = this.Name;

                var culture = Thread.CurrentThread.CurrentUICulture;
                // "de-DE" gives "De", which selects the NameDe property.
                var cultureKey = culture.TextInfo.ToTitleCase(culture.TwoLetterISOLanguageName);

                var cultureAvailable = new List<String> { "En", "Fr", "De", "It", "Zh", "Es" };

                // Case: Thread UI culture is supported
                if (cultureAvailable.Contains(cultureKey) && cultureKey != "En")
                {
                    // The property is looked up by name, so renaming a Name* property silently
                    // breaks its language.
                    returnValue = Common.ReflectionHelper.GetPropertyValue<string>(this, string.Format("Name{0}", cultureKey));

                    // Case: value of localized name is null or empty
                    if (string.IsNullOrEmpty(returnValue))
                    {
                        // Empty translations fall back to Name.
                        returnValue = this.Name;
                    }
                }
                
                return returnValue;
            }
        }
    }
}
