/*
 * Answers sensor catalogue queries through an injected unit of work: it lists sensors, searches
 * them by reference text or by combined criteria, and works out which filter options (materials,
 * designs, diameters, sensing distances, output kinds) apply to a set of sensors. Sensor queries
 * are built as LinqKit expression predicates and passed to SensorRepository.Get with the
 * navigation properties to load. GetSortedSensorList then materializes them and orders them in
 * memory. The GetRelated methods take an optional sensor list and narrow their results to entities
 * linked to those sensors' references. GetRelatedOutputType and GetRelatedOutputFunction build
 * OutputTypeSearchCriteria whose reference lists are the kind SearchByCriteria intersects through
 * its outputCriterias parameter.
 */
using LinqKit;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using JaldeMex.XXSoftware.BusinessModel.DataAccess;
using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// Exported through MEF under the ISensorSearchService contract, so consumers obtain it by
    /// interface; every method works through the single IUnitOfWork received at construction.
    /// </summary>
    [Export(typeof(ISensorSearchService))]
    public class SensorSearchService : ISensorSearchService
    {
        /// <summary>
        /// MEF uses this constructor when composing the part and supplies the IUnitOfWork export.
        /// </summary>
        [ImportingConstructor]
        public SensorSearchService(IUnitOfWork unitOfWork)
        {
            UnitOfWork = unitOfWork;
        }

        /// <summary>
        /// Callers pass a query that still has to run, and the sort keys read navigation
        /// properties, so each caller includes Diameter, Design, SensingDistance, Outputs and
        /// Material before handing the query over.
        /// </summary>
        private IEnumerable<Sensor> GetSortedSensorList(IQueryable<Sensor> list)
        {
            // ToList executes the database query first, so the ordering below runs in memory on
            // loaded objects: by diameter id, then design id, sensing distance name, name of the
            // first output and material name. The null-conditional gives a sensor with an empty
            // Outputs collection a null key instead of throwing.
            return list.ToList()
                       .OrderBy(x => x.Diameter.Id)
                       .ThenBy(x => x.Design.Id)
                       .ThenBy(x => x.SensingDistance.Name)
                       .ThenBy(x => x.Outputs.FirstOrDefault()?.Name)
                       .ThenBy(x => x.Material.Name);
        }

        /// <summary>
        /// Passes no predicate, so inactive and hidden sensors are returned too. It is the only
        /// listing method that also loads Parameter.
        /// </summary>
        public IEnumerable<Sensor> GetAllFullSensor()
        {
            UnitOfWork.SensorRepository.EnableTracking = false;
            IQueryable<Sensor> query = UnitOfWork.SensorRepository.Get(null,
                x => x.Design,
                x => x.Diameter,
                x => x.Material,
                x => x.Outputs,
                x => x.Parameter,
                x => x.SensingDistance);

            IEnumerable<Sensor> sensors = this.GetSortedSensorList(query);

            return sensors;
        }

        /// <summary>
        /// Set once by the constructor; every query in the class goes through the repositories it
        /// exposes.
        /// </summary>
        private IUnitOfWork UnitOfWork { get; set; }

        /// <summary>
        /// Same as GetAllFullSensor without Parameter: every sensor regardless of IsActive or
        /// IsVisible, loaded with tracking off and sorted.
        /// </summary>
        public IEnumerable<Sensor> GetAllSensors()
        {
            UnitOfWork.SensorRepository.EnableTracking = false;
            IQueryable<Sensor> query = UnitOfWork.SensorRepository.Get(null,
                                                                       x => x.Design,
                                                                       x => x.Diameter,
                                                                       x => x.Material,
                                                                       x => x.Outputs,
                                                                       x => x.SensingDistance);

            IEnumerable <Sensor> sensors = this.GetSortedSensorList(query);

            return sensors;
        }

        /// <summary>
        /// A null or empty reference returns an empty array without querying. Otherwise it returns
        /// active, visible sensors whose Reference contains the text. Both sides are upper-cased,
        /// so the match ignores case: "ab12" matches "XAB123".
        /// </summary>
        public IEnumerable<Sensor> SearchByReference(string reference)
        {
            if (!string.IsNullOrEmpty(reference))
            {
                UnitOfWork.SensorRepository.EnableTracking = false;
                Expression<Func<Sensor, bool>> sensorPredicate = PredicateBuilder.True<Sensor>();
                sensorPredicate = sensorPredicate.And(x => x.IsActive);
                sensorPredicate = sensorPredicate.And(x => x.IsVisible);
                sensorPredicate = sensorPredicate.And(x => x.Reference.ToUpper().Contains(reference.ToUpper()));

                IQueryable<Sensor> query = UnitOfWork.SensorRepository.Get(sensorPredicate,
                                                                           x => x.Design,
                                                                           x => x.Diameter,
                                                                           x => x.Material,
                                                                           x => x.Outputs,
                                                                           x => x.SensingDistance);

                IEnumerable<Sensor> sensors = this.GetSortedSensorList(query);

                return sensors;
            }

            return new Sensor[0];
        }

        /// <summary>
        /// With a non-empty sensor list, returns only materials linked to at least one sensor whose
        /// Reference is in the list. With null or an empty list the True predicate is kept and
        /// every material is returned. ToList runs the query before returning.
        /// </summary>
        public IEnumerable<Material> GetRelatedMaterial(IEnumerable<Sensor> sensorList = null)
        {
            this.UnitOfWork.MaterialRepository.EnableTracking = true;
            Expression<Func<Material, bool>> materialPredicate = PredicateBuilder.True<Material>();
            if (sensorList != null && sensorList.Any())
            {
                List<string> refList = sensorList.Select(z => z.Reference).ToList();
                // Replacing the predicate instead of combining it gives the same result because it
                // started as True. Collecting references into a local List lets the provider
                // translate Contains into an IN list.
                materialPredicate = x => x.Sensors.Any(y => refList.Contains(y.Reference));
            }

            return this.UnitOfWork.MaterialRepository.Get(materialPredicate).ToList();
        }

        /// <summary>
        /// Same pattern as GetRelatedMaterial, applied to designs: filtered by linked sensor
        /// references only when the list is non-empty.
        /// </summary>
        public IEnumerable<Design> GetRelatedDesign(IEnumerable<Sensor> sensorList = null)
        {
            this.UnitOfWork.DesignRepository.EnableTracking = true;
            Expression<Func<Design, bool>> designPredicate = PredicateBuilder.True<Design>();
            if (sensorList != null && sensorList.Any())
            {
                List<string> refList = sensorList.Select(z => z.Reference).ToList();
                designPredicate = x => x.Sensors.Any(y => refList.Contains(y.Reference));
            }

            return this.UnitOfWork.DesignRepository.Get(designPredicate).ToList();
        }

        /// <summary>
        /// Same pattern as GetRelatedMaterial, applied to diameters.
        /// </summary>
        public IEnumerable<Diameter> GetRelatedDiameter(IEnumerable<Sensor> sensorList = null)
        {
            this.UnitOfWork.DiameterRepository.EnableTracking = true;
            Expression<Func<Diameter, bool>> diameterPredicate = PredicateBuilder.True<Diameter>();
            if (sensorList != null && sensorList.Any())
            {
                List<string> refList = sensorList.Select(z => z.Reference).ToList();
                diameterPredicate = x => x.Sensors.Any(y => refList.Contains(y.Reference));
            }

            return this.UnitOfWork.DiameterRepository.Get(diameterPredicate).ToList();
        }

        /// <summary>
        /// Same pattern as GetRelatedMaterial, applied to sensing distances.
        /// </summary>
        public IEnumerable<SensingDistance> GetRelatedSensingDistance(IEnumerable<Sensor> sensorList = null)
        {
            this.UnitOfWork.SensingDistanceRepository.EnableTracking = true;
            Expression<Func<SensingDistance, bool>> sensingDistancePredicate = PredicateBuilder.True<SensingDistance>();
            if (sensorList != null && sensorList.Any())
            {
                List<string> refList = sensorList.Select(z => z.Reference).ToList();
                sensingDistancePredicate = x => x.Sensors.Any(y => refList.Contains(y.Reference));
            }

            return this.UnitOfWork.SensingDistanceRepository.Get(sensingDistancePredicate).ToList();
        }

        /// <summary>
        /// Reports which OutputType values occur among active, visible sensors, limited to the
        /// given references when the list is non-empty. Single-output sensors contribute Analog,
        /// Discrete or CAN_J1939 according to the output's concrete class. Two-output sensors
        /// contribute a combined type. Sensors with zero or more than two outputs contribute
        /// nothing.
        /// </summary>
        public IEnumerable<OutputType> GetRelatedOutputSignalType(IEnumerable<Sensor> sensorList = null)
        {
            this.UnitOfWork.OutputSignalTypeRepository.EnableTracking = true;
            Expression<Func<Sensor, bool>> sensorPredicate = PredicateBuilder.True<Sensor>();
            sensorPredicate = sensorPredicate.And(x => x.IsActive);
            sensorPredicate = sensorPredicate.And(x => x.IsVisible);
            if (sensorList != null && sensorList.Any())
            {
                List<string> refList = sensorList.Select(z => z.Reference).ToList();
                sensorPredicate = sensorPredicate.And(x => refList.Contains(x.Reference));
            }

            // The query is deferred, so each Any check and the foreach below run their own
            // database query built from it rather than sharing one loaded result.
            IQueryable<Sensor> query = this.UnitOfWork.SensorRepository.Get(sensorPredicate, x => x.Outputs);

            var simpleRequestedOuput = query.Where(x => x.Outputs.Count == 1)
                                                      .SelectMany(x => x.Outputs);

            var complexRequestedOuput = query.Where(x => x.Outputs.Count == 2);
            
            List<OutputType> outputTypes = new List<OutputType>();
            
            // Because the checks run in this fixed order, single-output types are added as Analog,
            // Discrete, CAN_J1939 before any combined type.
            if (simpleRequestedOuput.OfType<AnalogOutput>().Any())
            {
                outputTypes.Add(OutputType.Analog);
            }

            if (simpleRequestedOuput.OfType<DiscreteOutput>().Any())
            {
                outputTypes.Add(OutputType.Discrete);
            }

            if (simpleRequestedOuput.OfType<CAN_J1939_Output>().Any())
            {
                outputTypes.Add(OutputType.CAN_J1939);
            }

            foreach (Sensor sensor in complexRequestedOuput)
            {
                // A two-output sensor with any AnalogOutput counts as AnalogAndDiscrete, otherwise
                // as DiscreteAndDiscrete. Each such sensor adds one entry, so two
                // analog-plus-discrete sensors add AnalogAndDiscrete twice.
                OutputType complexOutputType = sensor.Outputs.Any(x => x is AnalogOutput) ? OutputType.AnalogAndDiscrete : OutputType.DiscreteAndDiscrete;
                outputTypes.Add(complexOutputType);
            }

            // Distinct removes those repeats, so each OutputType value appears at most once.
            return outputTypes.Distinct();
        }

        /// <summary>
        /// Returns active, visible sensors that meet every supplied condition. A null argument adds
        /// no condition, so with all nulls and no output criteria it returns every active, visible
        /// sensor, sorted.
        /// </summary>
        public IEnumerable<Sensor> SearchByCriteria(Material material,
                                                    Diameter diameter,
                                                    SensingDistance sensingDistance,
                                                    Design design,
                                                    OutputType? outputType,
                                                    params OutputTypeSearchCriteria[] outputCriterias)
        {
            // Starting from IsActive instead of PredicateBuilder.True builds the same conjunction
            // with one fewer term.
            Expression<Func<Sensor, bool>> sensorPredicate = x => x.IsActive;
            sensorPredicate = sensorPredicate.And(x => x.IsVisible);
            if (material != null)
            {
                // Only material.Id is read, so the argument just needs its Id set; the same holds
                // for the diameter, sensing distance and design arguments below.
                sensorPredicate = sensorPredicate.And(x => x.Material.Id == material.Id);
            }

            if (diameter != null)
            {
                sensorPredicate = sensorPredicate.And(x => x.Diameter.Id == diameter.Id);
            }

            if (sensingDistance != null)
            {
                sensorPredicate = sensorPredicate.And(x => x.SensingDistance.Id == sensingDistance.Id);
            }

            if (design != null)
            {
                sensorPredicate = sensorPredicate.And(x => x.Design.Id == design.Id);
            }

            // Each output type requires an exact output count as well as the right classes. A
            // sensor with one analog and one CAN output fails Analog because it has two outputs,
            // and fails AnalogAndDiscrete because it has no DiscreteOutput.
            if(outputType != null)
            {
                // A value outside these five cases falls through the switch and adds no condition.
                switch (outputType)
                {
                    case OutputType.Analog:
                        sensorPredicate = sensorPredicate.And(x => x.Outputs.Count == 1
                                                            && x.Outputs.OfType<AnalogOutput>().Any());
                        break;

                    case OutputType.Discrete:
                        sensorPredicate = sensorPredicate.And(x => x.Outputs.Count == 1
                                                            && x.Outputs.OfType<DiscreteOutput>().Any());
                        break;

                    case OutputType.CAN_J1939:
                        sensorPredicate = sensorPredicate.And(x => x.Outputs.Count == 1
                                                            && x.Outputs.OfType<CAN_J1939_Output>().Any());
                        break;

                    case OutputType.AnalogAndDiscrete:
                        sensorPredicate = sensorPredicate.And(x => x.Outputs.Count == 2
                                                            && x.Outputs.OfType<AnalogOutput>().Count() == 1
                                                            && x.Outputs.OfType<DiscreteOutput>().Count() == 1);
                        break;

                    case OutputType.DiscreteAndDiscrete:
                        sensorPredicate = sensorPredicate.And(x => x.Outputs.Count == 2
                                                            && x.Outputs.OfType<DiscreteOutput>().Count() == 2);
                        break;
                }
            }

            // Each non-null criterion carries the references of sensors with one output
            // combination, and a sensor must appear in every one. Aggregate intersects the lists
            // pairwise: [A,B,C] with [B,C,D] gives [B,C], and a single criterion passes through
            // unchanged. If every entry is null, the list is empty and the block is skipped, which
            // matters because Aggregate without a seed throws on an empty sequence.
            if (outputCriterias != null && outputCriterias.Any())
            {
                List<List<string>> allRelatedCriterias = outputCriterias.Where(x => x != null).Select(x => x.SensorReferences).ToList();
                if (allRelatedCriterias.Any())
                {
                    List<string> intersection = allRelatedCriterias.Aggregate((previousList, nextList) => previousList.Intersect(nextList).ToList());
                    // An empty intersection makes Contains false for every sensor, so the search
                    // then returns nothing.
                    sensorPredicate = sensorPredicate.And(x => intersection.Contains(x.Reference));
                }
            }

            IQueryable<Sensor> query = this.UnitOfWork.SensorRepository.Get(sensorPredicate,
                                                                            x => x.Design,
                                                                            x => x.Diameter,
                                                                            x => x.Material,
                                                                            x => x.SensingDistance,
                                                                            x => x.Outputs);

            IEnumerable<Sensor> sensors = this.GetSortedSensorList(query);

            return sensors;
        }

        /// <summary>
        /// Looks up one sensor by passing reference to the repository as its key. No include list
        /// is given and no sorting is applied.
        /// </summary>
        public Sensor GetFullSensor(string reference)
        {
            return this.UnitOfWork.SensorRepository.GetByID(reference);
        }

        /// <summary>
        /// Same includes and ordering as GetAllSensors, but limited to active, visible sensors and
        /// with tracking switched on.
        /// </summary>
        public IEnumerable<Sensor> GetAllVisibleSensors()
        {
            this.UnitOfWork.SensorRepository.EnableTracking = true;
            Expression<Func<Sensor, bool>> sensorPredicate = PredicateBuilder.True<Sensor>();
            sensorPredicate = sensorPredicate.And(x => x.IsActive);
            sensorPredicate = sensorPredicate.And(x => x.IsVisible);
            IQueryable<Sensor> query = this.UnitOfWork.SensorRepository.Get(sensorPredicate,
                                                                           x => x.Design,
                                                                           x => x.Diameter,
                                                                           x => x.Material,
                                                                           x => x.Outputs,
                                                                           x => x.SensingDistance);

            return GetSortedSensorList(query);
        }

        /// <summary>
        /// Unlike GetRelatedMaterial, only a null list skips the reference filter. An empty list
        /// gives an empty refList, Contains never matches, and no outputs are returned.
        /// </summary>
        public IEnumerable<OutputSignalType> GetRelatedOutputs(IEnumerable<Sensor> sensorList = null)
        {
            Expression<Func<Sensor, bool>> sensorPredicate = PredicateBuilder.True<Sensor>();
            sensorPredicate = sensorPredicate.And(x => x.IsActive);
            sensorPredicate = sensorPredicate.And(x => x.IsVisible);
            if (sensorList != null)
            {
                List<string> refList = sensorList.Select(x => x.Reference).ToList();
                sensorPredicate = sensorPredicate.And(x => refList.Contains(x.Reference));
            }

            // Stays a query until the caller enumerates it. It flattens the outputs of every
            // matching sensor, orders them by Index and removes duplicates.
            IEnumerable<OutputSignalType> outputs = this.UnitOfWork.SensorRepository.Get(sensorPredicate,
                                                                                         x => x.Outputs)
                                                                                         .SelectMany(x => x.Outputs)
                                                                                         .OrderBy(x => x.Index)
                                                                                         .Distinct();

            return outputs;
        }

        /// <summary>
        /// Groups active, visible sensors by a display string built from their outputs'
        /// TranslatedName values. The sensors are restricted to the list's references when the list
        /// is not null, so an empty list matches nothing. Returns one OutputTypeSearchCriteria per
        /// distinct string, collecting the reference of every sensor that produced it.
        /// </summary>
        public IEnumerable<OutputTypeSearchCriteria> GetRelatedOutputType(IEnumerable<Sensor> sensorList = null)
        {
            Expression<Func<Sensor, bool>> sensorPredicate = PredicateBuilder.True<Sensor>();
            sensorPredicate = sensorPredicate.And(x => x.IsActive);
            sensorPredicate = sensorPredicate.And(x => x.IsVisible);
            if (sensorList != null)
            {
                List<string> refList = sensorList.Select(x => x.Reference).ToList();
                sensorPredicate = sensorPredicate.And(x => refList.Contains(x.Reference));
            }

            List<OutputTypeSearchCriteria> outputList = new List<OutputTypeSearchCriteria>();
            List<OutputSignalType> currentListOfOutputs = new List<OutputSignalType>();
            foreach (Sensor relatedSensor in this.UnitOfWork.SensorRepository.Get(sensorPredicate, x => x.Outputs))
            {
                // The ordered copy made on the next line leaves the sensor's own Outputs
                // collection in its original order.
                currentListOfOutputs = relatedSensor.Outputs;
                currentListOfOutputs = currentListOfOutputs.OrderBy(x => x.Index).ToList();
                // Names are joined from the left: Analog, Discrete gives "Analog + Discrete" and
                // Discrete, Discrete gives "2 Discrete". Three equal names X give "2 X" and then
                // "2 X + X", because the running text no longer equals the next name. A single
                // output yields its name alone. A sensor with no outputs makes this seedless
                // Aggregate throw InvalidOperationException.
                string displayValue = currentListOfOutputs.Select(x => x.TranslatedName).Aggregate((i, j) =>
                {
                    var result = i + " + " + j;
                    if (i == j)
                    {
                        result = "2 " + i;
                    }

                    return result;
                });
                OutputTypeSearchCriteria currentCriteria = new OutputTypeSearchCriteria
                {
                    DisplayValue = displayValue
                };

                // Contains uses OutputTypeSearchCriteria's own equality test. The existing entry
                // that receives the reference is then located by DisplayValue.
                if (outputList.Contains(currentCriteria))
                {
                    outputList.FirstOrDefault(x => x.DisplayValue == displayValue).SensorReferences.Add(relatedSensor.Reference);
                }
                else
                {
                    // The first sensor with a new display string starts that entry's reference
                    // list before the entry is added.
                    currentCriteria.SensorReferences.Add(relatedSensor.Reference);
                    outputList.Add(currentCriteria);
                }

            }

            // The list is already in memory, so OrderBy is deferred LINQ to Objects, and
            // OutputCriteriaComparer sets the order of DisplayValue strings each time the result
            // is enumerated.
            return outputList.OrderBy(x => x.DisplayValue, new JaldeMex.XXSoftware.Common.OutputCriteriaComparer());
        }

        /// <summary>
        /// Same grouping as GetRelatedOutputType, but keyed on each output's OutputFunction.
        /// Sensors whose outputs share functions land in one criteria even when their output names
        /// differ.
        /// </summary>
        public IEnumerable<OutputTypeSearchCriteria> GetRelatedOutputFunction(IEnumerable<Sensor> sensorList = null)
        {
            Expression<Func<Sensor, bool>> sensorPredicate = PredicateBuilder.True<Sensor>();
            sensorPredicate = sensorPredicate.And(x => x.IsActive);
            sensorPredicate = sensorPredicate.And(x => x.IsVisible);
            if (sensorList != null)
            {
                List<string> refList = sensorList.Select(x => x.Reference).ToList();
                sensorPredicate = sensorPredicate.And(x => refList.Contains(x.Reference));
            }

            List<OutputTypeSearchCriteria> outputList = new List<OutputTypeSearchCriteria>();
            List<OutputSignalType> currentListOfOutputs = new List<OutputSignalType>();
            foreach (Sensor relatedSensor in this.UnitOfWork.SensorRepository.Get(sensorPredicate, x => x.Outputs))
            {
                currentListOfOutputs = relatedSensor.Outputs;
                currentListOfOutputs = currentListOfOutputs.OrderBy(x => x.Index).ToList();
                // The same pairwise join applies: two equal functions F give "2 F", different ones
                // give "F1 + F2", and an empty Outputs collection throws.
                string displayValue = currentListOfOutputs.Select(x => x.OutputFunction).Aggregate((i, j) =>
                {
                    var result = i + " + " + j;
                    if (i == j)
                    {
                        result = "2 " + i;
                    }

                    return result;
                });
                OutputTypeSearchCriteria currentCriteria = new OutputTypeSearchCriteria
                {
                    DisplayValue = displayValue
                };

                // The membership test uses the criteria type's equality, and the entry to extend
                // is found by matching DisplayValue.
                if (outputList.Contains(currentCriteria))
                {
                    outputList.FirstOrDefault(x => x.DisplayValue == displayValue).SensorReferences.Add(relatedSensor.Reference);
                }
                else
                {
                    currentCriteria.SensorReferences.Add(relatedSensor.Reference);
                    outputList.Add(currentCriteria);
                }

            }

            // Sorted lazily with OutputCriteriaComparer on DisplayValue, just as in
            // GetRelatedOutputType.
            return outputList.OrderBy(x => x.DisplayValue, new JaldeMex.XXSoftware.Common.OutputCriteriaComparer());
        }
    }
}
