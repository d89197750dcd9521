/*
 * Checks SensorSearchService against the shipped catalogue. It covers which sensors are listed,
 * how reference and criteria searches filter them, which criteria a set of sensors offers, and how
 * one sensor is loaded in full. WithService gives each test a new unit of work and service, so no
 * test sees entities another has loaded. The catalogue holds six sensors, four of them visible,
 * and the expected reference lists are in the order the service returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeMex.XXSoftware.BusinessLogic;
using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.DataAccess;
using Xunit;

namespace Catalogue.Tests
{
    /// <summary>
    /// SensorSearchService on the shipped catalogue (Database/XX_Database), opened as the program opens it.
    /// </summary>
    public class SensorSearchServiceTests
    {
        /// <summary>
        /// The using block disposes the unit of work even when an assertion inside the test throws.
        /// </summary>
        private static void WithService(Action<SensorSearchService> test)
        {
            using (var unitOfWork = new EntityFrameworkUnitOfWork())
            {
                test(new SensorSearchService(unitOfWork));
            }
        }

        private static string[] Refs(IEnumerable<Sensor> sensors) => sensors.Select(x => x.Reference).ToArray();

        [CatalogueFact]
        public void VisibleSensorsAreTheActiveVisibleOnesSortedByDiameterDesignAndDistance() => WithService(service =>
        {
            var sensors = service.GetAllVisibleSensors().ToList();

            // XX30-2M-CAN comes last. Its single output is the CAN one, and its design is the
            // Short body.
            Assert.Equal(new[] { "XX18-1M-P", "XX18-2M-IP", "XX30-2M-PP", "XX30-2M-CAN" }, Refs(sensors));
            Assert.IsType<CAN_J1939_Output>(sensors[3].Outputs.Single());
            Assert.Equal("Short body", sensors[3].Design.Name);
        });

        [CatalogueFact]
        public void AllSensorsIncludeHiddenAndUnreleasedOnesEvenWithoutOutputs() => WithService(service =>
        {
            var sensors = service.GetAllSensors().ToList();

            // All six sensors are listed, including XX30-2M-X, whose output list is empty.
            Assert.Equal(6, sensors.Count);
            Assert.Empty(sensors.Single(x => x.Reference == "XX30-2M-X").Outputs);
        });

        [CatalogueFact]
        public void SearchByReferenceMatchesPartOfTheReferenceIgnoringCase() => WithService(service =>
        {
            // The lower-case xx18 still matches. An empty search text finds nothing rather than
            // every sensor.
            Assert.Equal(new[] { "XX18-1M-P", "XX18-2M-IP" }, Refs(service.SearchByReference("xx18")));
            Assert.Empty(service.SearchByReference("ZZ"));
            Assert.Empty(service.SearchByReference(string.Empty));
        });

        [CatalogueFact]
        public void SearchByCriteriaFiltersOnMaterialDiameterDistanceAndDesign() => WithService(service =>
        {
            // Criteria are matched by Id only, and a null skips that criterion. Criteria given
            // together must all hold, so material 1 with diameter 2 finds nothing.
            Assert.Equal(new[] { "XX30-2M-PP", "XX30-2M-CAN" }, Refs(service.SearchByCriteria(new Material { Id = 2 }, null, null, null, null)));
            Assert.Equal(new[] { "XX18-1M-P", "XX18-2M-IP" }, Refs(service.SearchByCriteria(null, new Diameter { Id = 1 }, null, null, null)));
            Assert.Equal(new[] { "XX18-1M-P" }, Refs(service.SearchByCriteria(null, null, new SensingDistance { Id = 1 }, null, null)));
            Assert.Equal(new[] { "XX30-2M-CAN" }, Refs(service.SearchByCriteria(null, null, null, new Design { Id = 2 }, null)));
            Assert.Empty(service.SearchByCriteria(new Material { Id = 1 }, new Diameter { Id = 2 }, null, null, null));
        });

        [CatalogueFact]
        public void SearchByCriteriaFiltersOnEachOutputType() => WithService(service =>
        {
            Assert.Equal(new[] { "XX18-1M-P" }, Refs(service.SearchByCriteria(null, null, null, null, OutputType.Discrete)));
            Assert.Equal(new[] { "XX18-2M-IP" }, Refs(service.SearchByCriteria(null, null, null, null, OutputType.AnalogAndDiscrete)));
            Assert.Equal(new[] { "XX30-2M-PP" }, Refs(service.SearchByCriteria(null, null, null, null, OutputType.DiscreteAndDiscrete)));
            Assert.Equal(new[] { "XX30-2M-CAN" }, Refs(service.SearchByCriteria(null, null, null, null, OutputType.CAN_J1939)));
            // No sensor has a pure analog output, so searching for Analog finds none.
            Assert.Empty(service.SearchByCriteria(null, null, null, null, OutputType.Analog));
        });

        [CatalogueFact]
        public void OutputCriteriaListSinglesBeforePairsAndFilterTheSearch() => WithService(service =>
        {
            List<OutputTypeSearchCriteria> types = service.GetRelatedOutputType().ToList();
            List<OutputTypeSearchCriteria> functions = service.GetRelatedOutputFunction().ToList();

            // Both lists put single outputs before pairs, with CAN first. Index 2 of each is the
            // two-PNP pair, which only XX30-2M-PP has.
            Assert.Equal(new[] { "CAN J1939", "PNP", "2 PNP", "4-20 mA + PNP" }, types.Select(x => x.DisplayValue));
            Assert.Equal(new[] { "CAN bus", "NO/NC", "2 NO/NC", "4 ... 20 mA + NO/NC" }, functions.Select(x => x.DisplayValue));
            Assert.Equal(new[] { "XX30-2M-PP" }, Refs(service.SearchByCriteria(null, null, null, null, null, types[2], functions[2])));
            // Criteria that no sensor meets together give no sensor, not every sensor.
            Assert.Empty(service.SearchByCriteria(null, null, null, null, null, types[1], functions[3]));
        });

        [CatalogueFact]
        public void RelatedCriteriaAreThoseOfTheGivenSensors() => WithService(service =>
        {
            var sensors = service.SearchByReference("XX30").ToList();

            // Each related list comes from the XX30 sensors only. Without an argument,
            // GetRelatedMaterial covers the whole catalogue, which has two materials.
            Assert.Equal(new[] { "Plastic" }, service.GetRelatedMaterial(sensors).Select(x => x.Name));
            Assert.Equal(new[] { 30 }, service.GetRelatedDiameter(sensors).Select(x => x.Size));
            Assert.Equal(new[] { "L", "S" }, service.GetRelatedDesign(sensors).Select(x => x.Value).OrderBy(x => x));
            Assert.Equal(new[] { 2000 }, service.GetRelatedSensingDistance(sensors).Select(x => x.Value));
            Assert.Equal(new[] { OutputType.DiscreteAndDiscrete, OutputType.CAN_J1939 }, service.GetRelatedOutputSignalType(sensors).OrderBy(x => x).ToArray());
            Assert.Equal(new[] { 1, 2, 5 }, service.GetRelatedOutputs(sensors).Select(x => x.Id).OrderBy(x => x));
            Assert.Equal(2, service.GetRelatedMaterial().Count());
        });

        [CatalogueFact]
        public void RelatedOutputTypesLeaveOutSensorsThatAreNotShown() => WithService(service =>
        {
            Sensor hidden = service.GetAllSensors().Single(x => x.Reference == "XX18-1M-N");

            // XX18-1M-N is among all sensors but is not a shown one, so it contributes no output
            // type.
            Assert.Empty(service.GetRelatedOutputSignalType(new[] { hidden }));
        });

        [CatalogueFact]
        public void FullSensorHoldsItsOutputsInIndexOrderAndItsParameters()
        {
            // A fresh unit of work finds the sensor tracked; after a listing, the repository reads untracked.
            foreach (bool afterListing in new[] { false, true })
            {
                // Each pass opens its own unit of work, so the listing run in the second pass is
                // the only difference between the two.
                WithService(service =>
                {
                    if (afterListing)
                    {
                        service.GetAllSensors().ToList();
                    }

                    // XX18-2M-IP comes back with its current output before its PNP output, M18 as
                    // its diameter and 52 parameters. UploadOnGoing is kept in memory, and
                    // TypeOfOutput1 is a direct/inverse choice of 0 or 1.
                    Sensor sensor = service.GetFullSensor("XX18-2M-IP");

                    Assert.Equal(new[] { typeof(CurrentOutput), typeof(PnpOutput) }, sensor.Outputs.Select(x => x.GetType()));
                    Assert.Equal("mA", ((AnalogOutput)sensor.Outputs[0]).OutputUnit);
                    Assert.Equal(OutputType.AnalogAndDiscrete, sensor.TypeOfOutput);
                    Assert.Equal("M18", sensor.Diameter.Name);
                    Assert.Equal(52, sensor.Parameter.Count);
                    Parameter reply = sensor.Parameter.Single(x => x.Address == ParameterId.UploadOnGoing);
                    Assert.True(reply.InMemory);
                    Parameter outputFunction = sensor.Parameter.Single(x => x.Address == ParameterId.TypeOfOutput1);
                    Assert.Equal(ParameterUnit.DirectInverse, outputFunction.Unit);
                    Assert.Equal(new[] { "0", "1" }, outputFunction.ValueList);
                    // An unknown reference gives null rather than throwing.
                    Assert.Null(service.GetFullSensor("ZZ"));
                });
            }
        }
    }
}
