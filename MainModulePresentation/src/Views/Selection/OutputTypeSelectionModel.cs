/*
 * Turns a selected OutputType into display text by looking up a key, made of the enum type name
 * and the value name, in the Translation resources.
 */
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.Common.Resource;
using System;
using System.Resources;

// Version 2.3.0 Add output type selection for wizard

namespace MainModulePresentation.Views.Selection
{
    public class OutputTypeSelectionModel : GenericSelectionModel<OutputType?>
    {
        #region Generic implementation
        public override string GetLabelFromValue()
        {
            // A new ResourceManager is created on every call, reading the resources of the
            // Translation type.
            ResourceManager rm = new ResourceManager(typeof(Translation));
            // For example, an enum member named Foo gives the key "OutputType_Foo"; GetString
            // returns null when no resource has that key.
            string translatedOutputType = rm.GetString(typeof(OutputType).Name + "_" + Value.ToString());
            return translatedOutputType;
        }
        #endregion
    }
}
