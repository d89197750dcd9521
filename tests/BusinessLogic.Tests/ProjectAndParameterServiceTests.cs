/*
 * Runs ProjectService and ParameterService together on one unit of work, with real user settings
 * and a new project, and checks through their public calls how sensor selection, parameter writes,
 * validation, unit conversion, undo and redo, saving and opening behave. Each test builds a
 * Session. The Session fixes the distance unit before the services exist, then creates a new
 * project and selects the sensor, so a test starts on that sensor's factory values unless it
 * passes a null reference. Tests that open the SQLite catalogue are marked CatalogueFact, which
 * skips them on Arm. The last test only touches user settings, so it is a plain Fact.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ALVATRO.ToolPattern.Parameters;
using ALVATRO.ToolPattern.Presentation.Data;
using Catalogue.Tests;
using JaldaVex.Business;
using JaldeMex.XXSoftware.BusinessLogic;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using JaldeMex.XXSoftware.DataAccess;
using Xunit;

/// <summary>
/// ProjectService and ParameterService joined as the program joins them: real user settings (registry and ALVATRO
/// parameters), the shipped catalogue, no device (the jobs here do not talk to the sensor).
/// </summary>
public class ProjectAndParameterServiceTests
{
    /// <summary>
    /// Owns the unit of work that both services share and disposes it when the test's using block
    /// ends. The settings, the ProjectService and the ParameterService all get the same
    /// ParametersService instance.
    /// </summary>
    private sealed class Session : IDisposable
    {
        public readonly EntityFrameworkUnitOfWork UnitOfWork = new EntityFrameworkUnitOfWork();
        /// <summary>
        /// The default undo manager. The tests that assert CanUndo read this one, so they must not
        /// pass their own.
        /// </summary>
        public readonly UndoManager Undo = new UndoManager();
        public readonly UserSettingService Settings;
        public readonly ProjectService Projects;
        public readonly ParameterService Parameters;

        /// <summary>
        /// A null reference leaves the new project without a sensor, which
        /// SavingNeedsASensorAndValidValues relies on. The unit defaults to millimetres, which the
        /// distance, save-file and print assertions expect.
        /// </summary>
        public Session(string reference, UserDistanceUnit unit = UserDistanceUnit.Millimeter, IUndoManager undo = null)
        {
            var alvatroParameters = new ParametersService();
            Settings = new UserSettingService(alvatroParameters);
            // The unit is written only when it differs from the stored one, and before the
            // services are built, so they start in the unit the test asks for.
            if (Settings.DistanceUnitALVATRO != unit)
            {
                Settings.DistanceUnitALVATRO = unit;
            }

            Projects = new ProjectService(UnitOfWork, Settings, null, alvatroParameters, new SutBrickService());
            // The ParameterService records into the undo manager passed in, if there is one, and
            // otherwise into the Session's own UndoManager.
            Parameters = new ParameterService(Projects, Settings, undo ?? Undo, UnitOfWork, alvatroParameters);
            // A project has to exist before a sensor can be selected into it.
            Projects.CreateNewProject();
            if (reference != null)
            {
                Projects.SelectSensor(reference);
            }
        }

        public void Dispose() => UnitOfWork.Dispose();
    }

    /// <summary>
    /// Selecting the same reference again throws away the written cycle time. The value reads as
    /// its default 10, the modification flag clears and SensorSelected reports the sensor. The
    /// single-output XX18-1M-P has no Near2 parameter, and an unknown reference is refused with
    /// BusinessLogicException.
    /// </summary>
    [CatalogueFact]
    public void SelectingASensorAgainResetsItToFactorySettings()
    {
        using (var s = new Session("XX18-1M-P"))
        {
            Sensor selected = null;
            s.Projects.SensorSelected += (o, e) => selected = e.Sensor;
            s.Parameters.WriteParameter(ParameterId.CycleDetectionTime, "20");
            Assert.True(s.Projects.CurrentProject.HasModification);

            s.Projects.SelectSensor("XX18-1M-P");

            Assert.Equal("XX18-1M-P", selected.Reference);
            Assert.Equal("10", s.Parameters.ReadParameter(ParameterId.CycleDetectionTime));
            Assert.False(s.Projects.CurrentProject.HasModification);
            Assert.False(s.Parameters.ParameterExists(ParameterId.Near2));
            Assert.Throws<BusinessLogicException>(() => s.Projects.SelectSensor("ZZ"));
        }
    }

    [CatalogueFact]
    public void WritesAreCheckedAgainstTheRangeAndTheMinimumWindowAndDefaultsApply()
    {
        using (var s = new Session("XX18-1M-P"))
        {
            var changed = new List<int>();
            // ParameterChanged reports each write by the parameter's address, so after one write
            // the list holds exactly that address.
            s.Parameters.ParameterChanged += (o, e) => changed.Add(e.Parameter.Address);

            Assert.True(s.Parameters.ValidateParameterValue(ParameterId.CycleDetectionTime, "20").IsValid);
            s.Parameters.WriteParameter(ParameterId.CycleDetectionTime, "20");
            Assert.Equal("20", s.Parameters.ReadParameter(ParameterId.CycleDetectionTime));
            Assert.Equal(new[] { ParameterId.CycleDetectionTime }, changed);
            Assert.True(s.Projects.CurrentProject.HasModification);

            Assert.Equal(new[] { string.Format(Translation.BusinessErrorValidationMessageGreaterThanMax, "1000") }, s.Parameters.ValidateParameterValue(ParameterId.CycleDetectionTime, "2000").Errors);
            // Text that is not a number fails two checks, so it gets two messages rather than one.
            Assert.Equal(2, s.Parameters.ValidateParameterValue(ParameterId.CycleDetectionTime, "x").Errors.Count());
            // the near limit (max 1000 mm) must stay the minimum window (35 = 6 mm) below the far limit (1000 mm)
            Assert.Equal(new[] { string.Format(Translation.BusinessErrorValidationMessageGreaterThanMax, "994") }, s.Parameters.ValidateParameterValue(ParameterId.Near, "999").Errors);

            // CycleDetectionTime runs from 5 to 1000. ApplyMaxValue and ApplyMinValue write those
            // bounds as the value, and ApplyDefaultValue brings back the default.
            s.Parameters.ApplyMaxValue(ParameterId.CycleDetectionTime);
            Assert.Equal("1000", s.Parameters.ReadParameter(ParameterId.CycleDetectionTime));
            s.Parameters.ApplyMinValue(ParameterId.CycleDetectionTime);
            Assert.Equal("5", s.Parameters.ReadParameter(ParameterId.CycleDetectionTime));
            s.Parameters.ApplyDefaultValue(ParameterId.CycleDetectionTime);
            Assert.True(s.Parameters.ParameterHasDefaultValue(ParameterId.CycleDetectionTime));
            // ApplyAllDefaultParameters resets every parameter, not only the one last touched, so
            // Far goes from 500 back to its default 1000 mm.
            s.Parameters.WriteParameter(ParameterId.Far, "500");
            s.Parameters.ApplyAllDefaultParameters();
            Assert.Equal("1000", s.Parameters.ReadParameter(ParameterId.Far));
        }
    }

    /// <summary>
    /// Far is stored as a time of flight and shown in the user's unit. From the pairs 39.37 inch to
    /// 5831 and 5831 to 1000 mm, a millimetre is about 5.831 counts. Writing 20 inch, which is 508
    /// mm, stores 508 × 5.831 ≈ 2962. That same stored value reads as 508 once the unit is switched
    /// to millimetres.
    /// </summary>
    [CatalogueFact]
    public void DistancesAreTimesOfFlightShownInTheUserUnit()
    {
        using (var s = new Session("XX18-1M-P", UserDistanceUnit.Inch))
        {
            Assert.Equal("39.36", s.Parameters.ReadParameter(ParameterId.Far));
            Assert.Equal("inch", s.Parameters.GetParameterUnit(s.Parameters.GetParameter(ParameterId.Far)));
            s.Parameters.WriteParameter(ParameterId.Far, "20");
            Assert.Equal("2962", s.Parameters.GetParameter(ParameterId.Far).Value);
            Assert.Equal("5831", s.Parameters.ConvertToTimeOfFlight("39.37"));

            // Changing the setting alone changes what is read. The stored time of flight is not
            // rewritten.
            s.Settings.DistanceUnitALVATRO = UserDistanceUnit.Millimeter;
            Assert.Equal("508", s.Parameters.ReadParameter(ParameterId.Far));
            Assert.Equal("1000", s.Parameters.ConvertFromTimeOfFlight("5831"));
            Assert.Equal("mm", s.Parameters.GetParameterUnit(s.Parameters.GetParameter(ParameterId.Far)));
            // Description values get their unit as well: 1500 in Ms reads as 1.5 s, while Percent
            // keeps the number and adds the sign.
            Assert.Equal("1.5 s", s.Parameters.GetParameterDescriptionUnitValue("Ms", "1500"));
            Assert.Equal("50 %", s.Parameters.GetParameterDescriptionUnitValue("Percent", "50"));
        }
    }

    /// <summary>
    /// One write is recorded in the UndoManager. Undo returns the state from before that write, and
    /// ApplyUndoState writes back the factory 10, leaving nothing more to undo.
    /// </summary>
    [CatalogueFact]
    public void UndoPutsBackTheValueBeforeTheChange()
    {
        using (var s = new Session("XX18-1M-P"))
        {
            s.Parameters.WriteParameter(ParameterId.CycleDetectionTime, "20");

            s.Parameters.ApplyUndoState(s.Undo.Undo());

            Assert.Equal("10", s.Parameters.ReadParameter(ParameterId.CycleDetectionTime));
            Assert.False(s.Undo.CanUndo);
        }
    }

    /// <summary>
    /// Records each change into an edit context as the main module's UndoRedoService does (its dispatcher calls do
    /// not run under Mono): one action a change, an ActiveUndoable over the old-value state.
    /// </summary>
    private sealed class EditContextHistory : IUndoManager, IUndoRedoParticipant
    {
        /// <summary>
        /// Holds the history itself. The redo test drives Undo and Redo on this context directly
        /// instead of on the ParameterService.
        /// </summary>
        public readonly EditContext Context = new EditContext();
        /// <summary>
        /// Set only after the Session is built, because the ParameterService is created with this
        /// object as its undo manager and so cannot exist before it. A change undone before this is
        /// set would fail.
        /// </summary>
        public ParameterService Parameters;

        /// <summary>
        /// Receives each change with the value it replaces. The saved state carries the parameter
        /// address and that old value, and the readable old value goes to the EditAction as a
        /// delegate.
        /// </summary>
        public void RecordChange(Parameter parameter, string oldValue, string readableOldValue)
        {
            var state = new UndoSaveState { ParameterId = parameter.Address, StateDate = DateTime.Now, Value = oldValue };
            new EditAction(Context, () => readableOldValue).Changed(new ActiveUndoable(this, state), state);
        }

        public void Reset() => Context.ClearHistory();

        /// <summary>
        /// Undo and Redo both just write back the state they are given. Which state each receives
        /// is decided by the EditContext and ActiveUndoable.
        /// </summary>
        public void Undo(object reference) => Parameters.ApplyUndoState((UndoSaveState)reference);

        public void Redo(object reference) => Parameters.ApplyUndoState((UndoSaveState)reference);
    }

    /// <summary>
    /// Two writes, 20 then 30. One undo gives 20, and redo gives 30 again. Two undos then go past
    /// both writes to the factory 10, so every write was recorded as its own step.
    /// </summary>
    [CatalogueFact]
    public void RedoGivesBackTheValueUndoTookAway()
    {
        var history = new EditContextHistory();
        using (var s = new Session("XX18-1M-P", undo: history))
        {
            history.Parameters = s.Parameters;
            s.Parameters.WriteParameter(ParameterId.CycleDetectionTime, "20");
            s.Parameters.WriteParameter(ParameterId.CycleDetectionTime, "30");

            history.Context.Undo();
            Assert.Equal("20", s.Parameters.ReadParameter(ParameterId.CycleDetectionTime));
            history.Context.Redo();
            Assert.Equal("30", s.Parameters.ReadParameter(ParameterId.CycleDetectionTime));
            history.Context.Undo();
            history.Context.Undo();
            Assert.Equal("10", s.Parameters.ReadParameter(ParameterId.CycleDetectionTime));
        }
    }

    /// <summary>
    /// Selecting a sensor again and creating a new project each clear the undo history, so a write
    /// made before either cannot be undone afterwards.
    /// </summary>
    [CatalogueFact]
    public void ANewProjectOrAnotherSelectionStartsWithoutUndoHistory()
    {
        using (var s = new Session("XX18-1M-P"))
        {
            s.Parameters.WriteParameter(ParameterId.CycleDetectionTime, "20");
            s.Projects.SelectSensor("XX18-1M-P");
            Assert.False(s.Undo.CanUndo);

            s.Parameters.WriteParameter(ParameterId.CycleDetectionTime, "20");
            s.Projects.CreateNewProject();
            Assert.False(s.Undo.CanUndo);
        }
    }

    /// <summary>
    /// HysteresisNear has never been written, so it already reads its default. Applying that
    /// default changes nothing, sets no modification flag and records no undo step.
    /// </summary>
    [CatalogueFact]
    public void ApplyingTheDefaultANeverWrittenParameterReadsIsNoChange()
    {
        using (var s = new Session("XX18-1M-P"))
        {
            s.Parameters.ApplyDefaultValue(ParameterId.HysteresisNear);

            Assert.False(s.Projects.CurrentProject.HasModification);
            Assert.False(s.Undo.CanUndo);
        }
    }

    /// <summary>
    /// On the CAN sensor the output is CAN_J1939 and the mode is Window. Each parameter that the
    /// output, CAN and noise panels read exists and reads its default value.
    /// </summary>
    [CatalogueFact]
    public void TheCanSensorHasWhatItsOutputCanAndNoisePanelsRead()
    {
        using (var s = new Session("XX30-2M-CAN"))
        {
            Assert.Equal(OutputType.CAN_J1939, s.Projects.CurrentProject.CurrentSensor.TypeOfOutput);
            Assert.Equal(SensorDetectionMode.Window, s.Parameters.GetCurrentSensorMode());
            foreach (int id in new[] { ParameterId.PulseLength, ParameterId.DelaysOn, ParameterId.DelaysOff, ParameterId.EcuNameWord1, ParameterId.EcuNameWord4,
                ParameterId.SourceAddress, ParameterId.DestinationAddress, ParameterId.NoisePhaseDetectMode, ParameterId.NoisePhaseDetectThreshold, ParameterId.NoiseIndicationTimeDelayOff })
            {
                Assert.Equal(s.Parameters.ReadParameterDefaultValue(id), s.Parameters.ReadParameter(id));
            }
        }
    }

    [CatalogueFact]
    public void ProjectIsSavedAndOpenedAgainButNotWithAnUnknownAddress()
    {
        // A random file name under the temp folder keeps runs from overwriting each other's files.
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".cfxx");
        using (var s = new Session("XX18-1M-P"))
        {
            s.Parameters.WriteParameter(ParameterId.CycleDetectionTime, "20");
            s.Parameters.WriteParameter(ParameterId.Near, "100");
            // Saving clears the modification flag and stamps the last modification within the last
            // minute. The file stores the distance unit by name and each parameter by address,
            // with Near at address 62 holding its millimetre value.
            s.Projects.SaveProject(file);

            Assert.False(s.Projects.CurrentProject.HasModification);
            Assert.True(s.Projects.CurrentProject.LastModification > DateTime.Now.AddMinutes(-1));
            XDocument saved = XDocument.Load(file);
            Assert.Equal("Millimeter", saved.Root.Attribute("DistanceUnit").Value);
            Assert.Equal("100", saved.Descendants("Parameter").Single(x => x.Attribute("Address").Value == "62").Attribute("Value").Value);

            // Opening into a fresh project brings back the sensor, the file name without its
            // folder, and both written values.
            s.Projects.CreateNewProject();
            s.Projects.OpenProject(file);
            Assert.Equal("XX18-1M-P", s.Projects.CurrentProject.CurrentSensor.Reference);
            Assert.Equal(Path.GetFileName(file), s.Projects.CurrentProject.FileName);
            Assert.Equal("20", s.Parameters.ReadParameter(ParameterId.CycleDetectionTime));
            Assert.Equal("100", s.Parameters.ReadParameter(ParameterId.Near));

            // A parameter at address 4242, which the sensor does not have, makes the file refused.
            // The failed open keeps the same project object current instead of leaving a
            // half-loaded one.
            saved.Root.Element("Sensor").Add(new XElement("Parameter", new XAttribute("Address", 4242), new XAttribute("Value", 1)));
            saved.Save(file);
            var open = s.Projects.CurrentProject;
            Assert.Throws<BusinessLogicException>(() => s.Projects.OpenProject(file));
            Assert.Same(open, s.Projects.CurrentProject);
        }

        File.Delete(file);
    }

    [CatalogueFact]
    public void SavingNeedsASensorAndValidValues()
    {
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".cfxx");
        // Session(null) gives a project without a sensor, and such a project cannot be saved.
        using (var s = new Session(null))
        {
            Assert.Throws<BusinessLogicException>(() => s.Projects.SaveProject(file));

            s.Projects.SelectSensor("XX18-1M-P");
            // WriteParameter accepts 2000 although the maximum is 1000. The range is enforced at
            // save time, whose error carries the validation message and creates no file.
            s.Parameters.WriteParameter(ParameterId.CycleDetectionTime, "2000");
            var error = Assert.Throws<BusinessLogicException>(() => s.Projects.SaveProject(file));
            Assert.Contains(string.Format(Translation.BusinessErrorValidationMessageGreaterThanMax, "1000"), error.Message);
            Assert.False(File.Exists(file));
        }
    }

    [CatalogueFact]
    public void PrintModelLeavesOutOutput2ParametersInComplementaryMode()
    {
        // The UI culture is set to en-US because the printed parameters are looked up below by
        // their English names.
        Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
        using (var s = new Session("XX30-2M-PP"))
        {
            s.Parameters.WriteParameter(ParameterId.ClientId, "77");
            // Writing 4 to SensorMode2 puts output 2 in complementary mode, while output 1 stays
            // in Window mode.
            s.Parameters.WriteParameter(ParameterId.SensorMode2, "4");
            Assert.Equal(SensorDetectionMode.Window, s.Parameters.GetCurrentSensorMode());
            Assert.Equal(SensorDetectionMode2.Complementary, s.Parameters.GetCurrentSensorMode2());

            var print = s.Projects.GetPrintModel();

            Assert.Equal("XX30-2M-PP", print.SensorReference);
            Assert.Equal("77", print.UserField);
            var printed = print.Parameters.ToDictionary(x => x.Name);
            // Detection mode 2 is printed as changed, but output-2 limits such as Near limit 2 are
            // left out in complementary mode. Values are printed with their unit: cycle time 10 as
            // 0.01 s, and the far default as 2000 mm.
            Assert.False(printed["Detection mode 2"].isDefaultValue);
            Assert.False(printed.ContainsKey("Near limit 2"));
            Assert.Equal("10 (0.01 s)", printed["Cycle time"].ConfiguredValue);
            Assert.Equal("2000 (mm)", printed["Far limit"].DefaultValue);
        }
    }

    /// <summary>
    /// Settings outlive their service. A new UserSettingService reads back the GraphHelp and
    /// distance unit written through another instance, and a language change is reported through
    /// ApplicationLanguageChanged.
    /// </summary>
    [Fact]
    public void LanguageGraphHelpAndDistanceUnitAreKeptForTheUser()
    {
        var settings = new UserSettingService(new ParametersService());
        var languages = new List<CultureInfo>();
        settings.ApplicationLanguageChanged += (o, e) => languages.Add(e.Value);
        settings.ApplicationLanguage = CultureInfo.GetCultureInfo("de-DE");
        settings.ApplicationLanguage = CultureInfo.GetCultureInfo("fr-FR");
        Assert.Equal("fr-FR", languages.Last().Name);
        Assert.Equal("fr-FR", settings.ApplicationLanguage.Name);

        // Flipping the stored value makes the check prove that a write happened, whatever the
        // value was before.
        bool graphHelp = !settings.GraphHelp;
        settings.GraphHelp = graphHelp;
        Assert.Equal(graphHelp, new UserSettingService(new ParametersService()).GraphHelp);

        if (settings.DistanceUnitALVATRO != UserDistanceUnit.Inch)
        {
            settings.DistanceUnitALVATRO = UserDistanceUnit.Inch;
        }

        Assert.Equal("inch", new UserSettingService(new ParametersService()).GetCurrentDistanceUnitLabel());
        // The test ends on millimetres, the same unit the Session default asks for.
        settings.DistanceUnitALVATRO = UserDistanceUnit.Millimeter;
        Assert.Equal("mm", settings.GetCurrentDistanceUnitLabel());
    }
}
