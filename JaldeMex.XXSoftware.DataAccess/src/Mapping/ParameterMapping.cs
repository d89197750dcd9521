using System.Data.Entity.ModelConfiguration;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.DataAccess.Mapping
{
    public class ParameterMapping : EntityTypeConfiguration<Parameter>
    {
        public ParameterMapping()
        {
            // Primary Key
            this.HasKey(x => x.Id);
            // Read from the pipe-separated DbHardwareAddress and DbValueList columns, not stored themselves.
            this.Ignore(x => x.HardwareAddress);
            this.Ignore(x => x.ValueList);
        }
    }
}
