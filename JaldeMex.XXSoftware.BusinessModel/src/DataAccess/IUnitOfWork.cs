using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.BusinessModel.DataAccess
{
    /// <summary>
    /// Class to use to acces to differents repository.
    /// WARNING : Not implemented - Only to inform about pattern inside this project.
    /// </summary>
    public interface IUnitOfWork: System.IDisposable
    {
        /// <summary>
        /// Gets the sensor repository.
        /// </summary>
        IRepository<Sensor> SensorRepository { get; }

        /// <summary>
        /// Gets the design repository.
        /// </summary>
        IRepository<Design> DesignRepository { get; }

        /// <summary>
        /// Gets the diameter repository.
        /// </summary>
        IRepository<Diameter> DiameterRepository { get; }

        /// <summary>
        /// Gets the output signal type repository.
        /// </summary>
        IRepository<OutputSignalType> OutputSignalTypeRepository { get; }

        /// <summary>
        /// Gets the material repository.
        /// </summary>
        IRepository<Material> MaterialRepository { get; }

        /// <summary>
        /// Gets the parameter repository.
        /// </summary>
        IRepository<Parameter> ParameterRepository { get; }

        /// <summary>
        /// Gets the sensing distance repository.
        /// </summary>
        IRepository<SensingDistance> SensingDistanceRepository { get; }

        /// <summary>
        /// Commits this instance.
        /// </summary>
        void Commit();

        /// <summary>
        /// Begins the transaction.
        /// </summary>
        void BeginTransaction();

        /// <summary>
        /// Rollbacks this instance.
        /// </summary>
        void Rollback();
    }
}
