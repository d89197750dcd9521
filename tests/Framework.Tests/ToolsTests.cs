/*
 * Covers several shared tools: the event broker forwarding by topic until a publisher or
 * subscriber is unregistered, the logger writing through log4net, performance samples gathered
 * into named snapshots, the time logger measuring from a single origin, the zoom context stepping
 * between stops, and menu items and settings options raising PropertyChanged. The performance and
 * time loggers are static; one test starts from a Reset, and the other shows a second origin is
 * refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using ALVATRO.Modules.Settings.Extensibility;
using ALVATRO.ToolPattern.Events;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Logging.Performance;
using ALVATRO.ToolPattern.Logging.Performance.Snapshot;
using JaldaVex.Presentation.ViewModels;
using JaldaVex.ToolPattern.Presentation;
using JaldaVex.Utils;
using Xunit;

public class ToolsTests
{
    public class Publisher
    {
        public event EventHandler Fired;

        public void Fire() => Fired?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Counts OnFired calls; xUnit creates a new test instance per test, so each test starts at
    /// zero.
    /// </summary>
    private int received;

    /// <summary>
    /// An instance method, so the broker can unregister it by target and method name.
    /// </summary>
    private void OnFired(object sender, EventArgs e) => received++;

    [Fact]
    public void BrokerForwardsByTopicUntilUnregistered()
    {
        var broker = new EventBroker();
        var publisher = new Publisher();
        broker.RegisterPublisher("topic", publisher, "Fired");
        broker.RegisterSubscriber("topic", OnFired);
        // Registered on another topic, so firing topic does not reach it through this entry.
        broker.RegisterSubscriber("other", OnFired);

        publisher.Fire();
        // Unregistering by target and method name removes the subscription, so the second Fire
        // counts nothing.
        broker.UnregisterSubscriber("topic", this, "OnFired");
        publisher.Fire();
        broker.RegisterSubscriber("topic", OnFired);
        // With the publisher unregistered, the freshly re-registered subscriber hears nothing,
        // leaving the count at 1.
        broker.UnregisterPublisher("topic", publisher, "Fired");
        publisher.Fire();

        Assert.Equal(1, received);
        // A publisher event name that does not exist is refused.
        Assert.Throws<ArgumentException>(() => broker.RegisterPublisher("topic", publisher, "Missing"));
    }

    [Fact]
    public void LoggerWritesThroughLog4NetUnderItsCategory()
    {
        var memory = new log4net.Appender.MemoryAppender();
        // Captures in memory the events logged through the Logger assembly's repository.
        log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Logger).Assembly), memory);
        var failure = new InvalidOperationException("port");

        // An error without a category goes to the default logger, and the numeric id is rendered
        // in brackets before the text.
        Logger.Error(2u, "COM PORT SELECTOR SERVICE", exception: failure);
        // A category given as first argument becomes the logger name.
        Logger.Warning("Instance_MissingKeyEvent", 0, "Missing translation key X");

        var events = memory.GetEvents();
        Assert.Equal(new[] { "ALVATRO:ERROR:[2] COM PORT SELECTOR SERVICE", "Instance_MissingKeyEvent:WARN:[0] Missing translation key X" },
            events.Select(e => e.LoggerName + ":" + e.Level + ":" + e.RenderedMessage));
        // The exception is attached to the event itself, not folded into the message.
        Assert.Same(failure, events[0].ExceptionObject);
    }

    [Fact]
    public void PerformanceSamplesAreAggregatedIntoSnapshots()
    {
        var snapshots = new List<PerformanceSnapshot>();
        // Snapshots arrive through this callback rather than as a return value; the list is locked
        // on both sides because the loop below reads it while snapshots are added.
        PerformanceLogger.AddSnapshotSaveAction(s => { lock (snapshots) snapshots.Add(s); });
        // Clears any samples the static logger already holds.
        PerformanceLogger.Reset();
        PerformanceLogger.AddSample("Module", "Graph", "Refresh", null, LoggingPoint.Enter);
        PerformanceLogger.AddSample("Module", "Graph", "Refresh", null, LoggingPoint.Exit);
        // A thread whose first sample is an exit on an existing record.
        var other = new Thread(() => PerformanceLogger.AddSample("Module", "Graph", "Refresh", null, LoggingPoint.Exit));
        other.Start();
        other.Join();

        PerformanceSnapshot last = null;
        // Saves and polls up to 100 times, 50 ms apart, until a snapshot's call counts add up to
        // 3, the number of samples added.
        for (int i = 0; i < 100 && (last == null || last.GetIterator().GetAllRecords().Sum(r => r.CallCount) < 3); i++)
        {
            PerformanceLogger.SaveSnapshot("run");
            Thread.Sleep(50);
            lock (snapshots) last = snapshots.LastOrDefault();
        }

        Assert.Equal("run", last.Name);
        // The three samples form two records, with call counts 1 and 2.
        Assert.Equal(new long[] { 1, 2 }, last.GetIterator().GetAllRecords().Select(r => r.CallCount));
    }

    [Fact]
    public void TimeLoggerMeasuresFromItsOriginAndStartsAfreshAfterClear()
    {
        TimeLogger.SetOrigin("start");
        TimeLogger.AddMeasure("shell shown", "shell");
        var dump = new StringBuilder();
        // Dump writes each measure with the current date and its label, one per line.
        TimeLogger.Dump(dump);
        TimeLogger.Clear();
        TimeLogger.AddMeasure("shell shown again", "shell");

        Assert.Contains(DateTime.Now.Year + "-", dump.ToString());
        Assert.Contains(": shell shown\n", dump.ToString());
        // Clear drops the measures, but a new one in the same category can still be timed.
        Assert.True(TimeLogger.ElapsedTime("shell") >= 0);
        // The origin survives Clear: setting it a second time throws a plain Exception.
        Assert.Throws<Exception>(() => TimeLogger.SetOrigin("again"));
    }

    [Fact]
    public void ZoomMovesBetweenStopsAndAStepPastTheLastStopStays()
    {
        var zoom = new BasicZoomContext(0, 400, 100, 25, 100);
        zoom.ZoomIn();
        zoom.ZoomIn();
        // Two zoom-ins from the start land on 300.
        Assert.Equal(300, zoom.ZoomValue);
        zoom.ZoomValue = 150;
        zoom.ZoomOut();
        // From 150, between stops, zoom-out lands on the stop at 100.
        Assert.Equal(100, zoom.ZoomValue);

        var uneven = new BasicZoomContext(0, 450, 400, 25, 100);
        uneven.SliderValue = 750;
        // Here slider 750 gives zoom 400, below the 450 end of this range.
        Assert.Equal(400, uneven.ZoomValue);

        // a small step up from within one small step of the end stops at Maximum
        zoom.SliderValue = 970;
        // A step of 25 up from 970 passes the last stop, so zoom stays at the 400 maximum and the
        // slider is pushed to its end, 1000.
        zoom.SliderValue = 995;
        Assert.Equal(400, zoom.ZoomValue);
        Assert.Equal(1000, zoom.SliderValue);
    }

    [Fact]
    public void MenuTreeAndSettingsOptionsAnnounceTheirChanges()
    {
        var changed = new List<string>();
        var file = new MenuItem("File", null, true);
        var open = new MenuItem("", "Open", true);
        file.AddItem(open);
        open.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
        open.Enabled = true;
        var options = new SettingsOptions();
        options.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
        options.ShowInToolbar = true;

        // Dump prints the tree one item per line, indenting children by two spaces.
        Assert.Equal("File\n  Open\n", file.Dump());
        Assert.Same(file, open.Parent);
        // Each object raises one notification, for the property assigned.
        Assert.Equal(new[] { "Enabled", "ShowInToolbar" }, changed);
    }
}
