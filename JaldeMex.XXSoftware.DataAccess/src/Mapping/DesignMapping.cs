using System.Data.Entity.ModelConfiguration;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.DataAccess.Mapping
{
    public class DesignMapping : EntityTypeConfiguration<Design>
    {
        public DesignMapping()
        {
            // Primary Key
            this.HasKey(x => x.Id);
            // The sensors that use it are mapped from the sensor side (SensorMapping).
        }
    }
}
