/*
 * Entity Framework context exposing one set per domain entity, with table mappings supplied by
 * configuration classes in OnModelCreating. Every constructor applies the same settings: lazy
 * loading and proxy creation are off, so related data is present only when a query includes it or
 * code loads it explicitly, while automatic change detection stays on.
 */
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.DataAccess.Mapping;
using System.Data.Common;
using System.Data.Entity;

namespace JaldeMex.XXSoftware.DataAccess
{
	public class SQLiteContext : DbContext
	{
		public DbSet<Diameter> Diameters { get; set; }
		public DbSet<Design> Designs { get; set; }
		public DbSet<Material> Materials { get; set; }
		public DbSet<Parameter> Parameters { get; set; }
		public DbSet<OutputSignalType> OutputSignalTypes { get; set; }
		public DbSet<SensingDistance> SensingDistances { get; set; }
		public DbSet<Sensor> Sensors { get; set; }

		protected override void OnModelCreating(DbModelBuilder modelBuilder)
		{
			base.OnModelCreating(modelBuilder);
			modelBuilder.Configurations.Add(new SensorMapping());
			modelBuilder.Configurations.Add(new DesignMapping());
			modelBuilder.Configurations.Add(new DiameterMapping());
			modelBuilder.Configurations.Add(new MaterialMapping());
			modelBuilder.Configurations.Add(new ParameterMapping());
			modelBuilder.Configurations.Add(new OutputSignalTypeMapping());
			modelBuilder.Configurations.Add(new SensingDistanceMapping());
			// AnalogOutputMapping has no matching set here; registering its configuration still
			// adds its type to the model.
			modelBuilder.Configurations.Add(new AnalogOutputMapping());
		}

		public SQLiteContext(string nameOrConnexionString) : base(nameOrConnexionString)
		{
			ConfigureEF();
		}

		public SQLiteContext() : base("DefaultConnexion")
		{
			ConfigureEF();
		}

		/// <summary>
		/// Passing true makes the context own the connection, so disposing the context disposes the
		/// connection too.
		/// </summary>
		public SQLiteContext(DbConnection connection) : base(connection, true)
		{
			ConfigureEF();
		}

		private void ConfigureEF()
		{
			this.Configuration.LazyLoadingEnabled = false;
			this.Configuration.ProxyCreationEnabled = false;
			this.Configuration.AutoDetectChangesEnabled = true;
		}
	}
}
