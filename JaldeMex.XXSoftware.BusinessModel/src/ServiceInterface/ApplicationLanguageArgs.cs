/*
 * Event data carrying the CultureInfo chosen as application language; it is set only by the
 * constructor.
 */
using System;
using System.Globalization;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public class ApplicationLanguageArgs : EventArgs
    {
        public CultureInfo Value { get; private set; }

        public ApplicationLanguageArgs(CultureInfo currentLanguage)
        {
            this.Value = currentLanguage;
        }
    }
}
