/*
 * Runs the parameter round trip between a project's selected sensor and the sensor on the box.
 * Each test opens a Session and connects the box with a sensor reference, and exchanges are
 * expected to be refused when the two references differ. The box is shared by every test, so
 * refused values and event handlers are cleared in finally blocks.
 */
using System;
using System.Threading;
using Catalogue.Tests;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using Xunit;

/// <summary>
/// The project's sensor settings and the sensor behind the box, through ProjectService as the screens call it
/// (after the session is opened): upload (project to sensor), check, download (sensor to project), auto-detect,
/// live measures.
/// </summary>
public class ExchangeTests
{
    [CatalogueFact]
    public void SettingsGoToTheSensorAreComparedAndComeBack()
    {
        using (var s = new Session("XX18-1M-P"))
        {
            Box.Connect("XX18-1M-P");
            // Uploading 20 makes project and sensor agree. Changing only the project to 30 makes
            // the check fail, and downloading brings 20 back.
            s.Parameters.WriteParameter(ParameterId.CycleDetectionTime, "20");
            s.Projects.UploadCurrentSensorParameter();
            Assert.True(s.Projects.CheckRemoteAndCurrentParameters());

            s.Parameters.WriteParameter(ParameterId.CycleDetectionTime, "30");
            Assert.False(s.Projects.CheckRemoteAndCurrentParameters());

            s.Projects.DownloadCurrentSensorParameter();
            Assert.Equal("20", s.Parameters.ReadParameter(ParameterId.CycleDetectionTime));
        }
    }

    [CatalogueFact]
    public void AutoDetectOpensTheConnectedSensorWithItsSettings()
    {
        using (var s = new Session("XX18-1M-P"))
        {
            Box.Connect("XX18-2M-IP");
            // Writes 40 straight to the sensor, bypassing the project. AutoDetectSensor is
            // expected both to switch the project to XX18-2M-IP and to bring the 40 in.
            Box.Com.UploadParameter(new[] { new Parameter { Address = ParameterId.CycleDetectionTime, Value = "40" } });

            s.Projects.AutoDetectSensor();

            Assert.Equal("XX18-2M-IP", s.Projects.CurrentProject.CurrentSensor.Reference);
            Assert.Equal("40", s.Parameters.ReadParameter(ParameterId.CycleDetectionTime));
        }
    }

    [CatalogueFact]
    public void ExchangesNeedTheProjectsSensorAndAZeroReplyCode()
    {
        using (var s = new Session("XX18-1M-P"))
        {
            Box.Connect("XX18-2M-IP");
            // The project holds XX18-1M-P while the box reports XX18-2M-IP, so both upload and
            // download are expected to throw.
            Assert.Equal(Translation.BusinessExceptionCurrentSensorNotMatchConnectedOne, Assert.Throws<BusinessLogicException>(() => s.Projects.UploadCurrentSensorParameter()).Message);
            Assert.Throws<BusinessLogicException>(() => s.Projects.DownloadCurrentSensorParameter());

            Box.Com.UpdateReferenceName("XX18-1M-P");
            try
            {
                // a value the sensor's memory cannot hold is refused, which its reply code (126) tells
                Box.Com.UploadParameter(new[] { new Parameter { Address = ParameterId.CycleDetectionTime, Size = 1, Value = "300" } });
                // With the references matched again, download and check are both expected to throw
                // the same message naming the sensor.
                string reply = string.Format(Translation.BusinessExceptionSensorReply, "XX18-1M-P");
                Assert.Equal(reply, Assert.Throws<BusinessLogicException>(() => s.Projects.DownloadCurrentSensorParameter()).Message);
                Assert.Equal(reply, Assert.Throws<BusinessLogicException>(() => s.Projects.CheckRemoteAndCurrentParameters()).Message);
            }
            finally
            {
                // Runs in every case, so later tests sharing the box do not start right after the
                // refused upload.
                Box.Com.UploadParameter(new Parameter[0]);
            }
        }
    }

    [CatalogueFact]
    public void LiveMeasuresComeUntilStoppedAndALostBoxIsAMeasureError()
    {
        using (var s = new Session("XX18-1M-P"))
        using (var available = new ManualResetEventSlim())
        using (var failed = new ManualResetEventSlim())
        {
            Exception error = null;
            EventHandler onData = (sender, e) => available.Set();
            EventHandler<ExceptionEventArgs> onError = (sender, e) => { error = e.Error; failed.Set(); };
            Box.Com.MeasureDataAvailable += onData;
            Box.Com.MeasureError += onError;
            try
            {
                Box.Connect("XX18-1M-P");
                s.Projects.UploadCurrentSensorParameter();
                Box.Com.StartMeasuring(s.Projects, s.Parameters);
                // Wait returns false after five seconds without data, which fails the test instead
                // of hanging it.
                Assert.True(available.Wait(5000));
                Assert.NotEmpty(Box.Com.GetLastMeasure());
                Box.Com.StopMeasuring();
                Assert.False(Box.Com.AnalyzerInProgress);

                Box.Com.StartMeasuring(s.Projects, s.Parameters);
                // Changing the port during measuring is expected to surface as a
                // CommunicationException through MeasureError, not be thrown here.
                Box.Com.COMPort = "COM4";
                Assert.True(failed.Wait(5000));
                Assert.IsType<CommunicationException>(error);
            }
            finally
            {
                // The box is shared by all tests, so handlers are detached and measuring is
                // stopped even on failure.
                Box.Com.MeasureDataAvailable -= onData;
                Box.Com.MeasureError -= onError;
                Box.Com.StopMeasuring();
            }
        }
    }
}
