/*
 * Unit of work that owns one SQLiteContext and hands that same context to one repository per
 * entity type, so changes staged through any of them are saved together. The parameterless
 * constructor, marked for injection, finds the database file under a Database folder beside the
 * executing assembly; the other constructor accepts an existing connection. Commit calls
 * SaveChanges when no transaction is open and otherwise commits the open transaction without
 * calling SaveChanges. Rollback relies on BeginTransaction having been called first, and Dispose
 * releases any open transaction and then the context.
 */
using Unity;
using JaldeMex.XXSoftware.BusinessModel.DataAccess;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.Common;
using System;
using System.ComponentModel.Composition;
using System.Data.Common;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace JaldeMex.XXSoftware.DataAccess
{
	[Export(typeof(IUnitOfWork))]
	public class EntityFrameworkUnitOfWork : IUnitOfWork, IDisposable
	{
		private SQLiteContext DbContext { get; set; }

		private DbContextTransaction CurrentTransaction { get; set; }
		[InjectionConstructor]
		public EntityFrameworkUnitOfWork()
		{
			// Searches every subdirectory for a file named XX_Database and keeps the first match;
			// First throws if no file is found, and GetFiles throws if the Database folder is
			// absent.
			string dbPath = Directory.GetFiles(Path.Combine(AsssemblyHelper.GetExecutingAssemblyDirectoryPath(), "Database"), "XX_Database", SearchOption.AllDirectories).First();
			DbConnection conn = new SQLiteConnection("Data Source=" + dbPath);
			// The context owns this connection, so disposing the context also closes the
			// connection.
			DbContext = new SQLiteContext(conn);
			InitRepositories();
		}

		public EntityFrameworkUnitOfWork(DbConnection connection)
		{
			DbContext = new SQLiteContext(connection);
			InitRepositories();
		}
		private void InitRepositories()
		{
			DesignRepository = new EntityFrameworkRepository<Design>(DbContext);
			DiameterRepository = new EntityFrameworkRepository<Diameter>(DbContext);
			MaterialRepository = new EntityFrameworkRepository<Material>(DbContext);
			OutputSignalTypeRepository = new EntityFrameworkRepository<OutputSignalType>(DbContext);
			ParameterRepository = new EntityFrameworkRepository<Parameter>(DbContext);
			SensingDistanceRepository = new EntityFrameworkRepository<SensingDistance>(DbContext);
			// Sensors get a subclass whose GetByID also loads related data.
			SensorRepository = new SensorRepository(DbContext);
		}

		public IRepository<Sensor> SensorRepository { get; protected set; }

		public IRepository<Design> DesignRepository { get; protected set; }

		public IRepository<Diameter> DiameterRepository { get; protected set; }

		public IRepository<OutputSignalType> OutputSignalTypeRepository { get; protected set; }

		public IRepository<Material> MaterialRepository { get; protected set; }

		public IRepository<Parameter> ParameterRepository { get; protected set; }

		public IRepository<SensingDistance> SensingDistanceRepository { get; protected set; }

		public void Commit()
		{
			// The reference is cleared after commit so a later Commit falls back to SaveChanges
			// and a new BeginTransaction starts fresh.
			if (CurrentTransaction != null)
			{
				CurrentTransaction.Commit();
				CurrentTransaction = null;
			}
			else
				DbContext.SaveChanges();
		}

		public void BeginTransaction()
		{
			CurrentTransaction = DbContext.Database.BeginTransaction();
		}

		public void Rollback()
		{
			CurrentTransaction.Rollback();
			CurrentTransaction = null;
		}

		public void Dispose()
		{
			if (CurrentTransaction != null)
				CurrentTransaction.Dispose();
			DbContext.Dispose();
		}
	}
}
