using System.Data.Entity.ModelConfiguration;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.DataAccess.Mapping
{
    public class OutputSignalTypeMapping : EntityTypeConfiguration<OutputSignalType>
    {
        public OutputSignalTypeMapping()
        {
            // Primary Key
            this.HasKey(x => x.Id);
            // One table for every output kind; the Discriminator column holds the class name
            // (CurrentOutput, VoltageOutput, PnpOutput, NpnOutput, CAN_J1939_Output...).
            this.ToTable("OutputSignalTypes");
        }
    }
}
