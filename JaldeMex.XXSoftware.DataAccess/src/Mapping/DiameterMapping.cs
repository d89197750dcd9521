using System.Data.Entity.ModelConfiguration;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.DataAccess.Mapping
{
    public class DiameterMapping : EntityTypeConfiguration<Diameter>
    {
        public DiameterMapping()
        {
            // Primary Key
            this.HasKey(x => x.Id);
            // The sensors that use it are mapped from the sensor side (SensorMapping).
        }
    }
}
