using System.Data.Entity.ModelConfiguration;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.DataAccess.Mapping
{
    public class AnalogOutputMapping : EntityTypeConfiguration<AnalogOutput>
    {
        public AnalogOutputMapping()
        {
            // The unit comes from the output class (mA or V), set by its constructor, and has no column.
            this.Ignore(x => x.OutputUnit);
        }
    }
}
