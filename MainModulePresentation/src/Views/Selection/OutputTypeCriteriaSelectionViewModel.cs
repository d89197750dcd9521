/*
 * Turns an output-type search criterion into its label by returning its DisplayValue, or null when
 * no criterion is selected.
 */
using JaldeMex.XXSoftware.BusinessModel.Dto;

// Version 2.3.0 Add output type selection for wizard

namespace MainModulePresentation.Views.Selection
{
    public class OutputTypeCriteriaSelectionViewModel : GenericSelectionModel<OutputTypeSearchCriteria>
    {
        #region Generic implementation

        public override string GetLabelFromValue()
        {
            string labelFromValue = null;

            if (Value != null)
            {
                labelFromValue = Value.DisplayValue;
            }

            return labelFromValue;
        }        
        #endregion
    }
}
