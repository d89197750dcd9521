/*
 * Repository for sensors whose GetByID returns a sensor with its outputs, design, diameter,
 * material, sensing distance and parameters already loaded, since lazy loading is off in the
 * context. With tracking off it runs one no-tracking query matching Reference against
 * id.ToString(); with tracking on it uses Find and then loads each navigation explicitly. In both
 * cases the outputs are re-sorted by Index before returning.
 */
using JaldeMex.XXSoftware.BusinessModel.Entity;
using System.Data.Entity;
using System.Linq;

namespace JaldeMex.XXSoftware.DataAccess
{
	public class SensorRepository : EntityFrameworkRepository<Sensor>
	{
		public SensorRepository(SQLiteContext dbCtx)
			: base(dbCtx)
		{
		}

		/// <summary>
		/// Surcharge de la méthode standard à cause du fonctionnement du IQueryable pour le sous type
		/// </summary>
		public override Sensor GetByID(object id)
		{
			Sensor result = null;
			if (!EnableTracking)
			{
				result = DbContext.Sensors.AsNoTracking()
					.Include(x => x.Outputs)
					.Include(x => x.Design)
					.Include(x => x.Diameter)
					.Include(x => x.Material)
					.Include(x => x.SensingDistance)
					.Include(x => x.Parameter)
					.FirstOrDefault(x => x.Reference == id.ToString());
			}
			else
			{
				result = DbContext.Sensors.Find(id);
				if (result != null)
				{
					DbContext.Entry(result).Collection(x => x.Outputs).Load();
					DbContext.Entry(result).Reference(x => x.Design).Load();
					DbContext.Entry(result).Reference(x => x.Diameter).Load();
					DbContext.Entry(result).Reference(x => x.Material).Load();
					DbContext.Entry(result).Reference(x => x.SensingDistance).Load();
					DbContext.Entry(result).Collection(x => x.Parameter).Load();
				}
			}
			if(result != null)
            {
				// Replacing the list with a new sorted List gives callers outputs in ascending
				// Index order, for example indexes 2, 0, 1 come back as 0, 1, 2.
				result.Outputs = result.Outputs.OrderBy(x=>x.Index).ToList();
            }
			return result;
		}
	}
}
