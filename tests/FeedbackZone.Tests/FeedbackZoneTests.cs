/*
 * Builds the feedback zone in a Unity container with an event broker and English resources. Log
 * entries are then pushed through the broker to check the error list, output panel and source
 * selector. Zone resolves the error provider before registering the publisher, so the provider
 * already listens when the first entry is published.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using ALVATRO.ToolPattern.Events;
using ALVATRO.ToolPattern.Localization;
using JaldaVex.Business;
using JaldaVex.Sample.FeedbackZone;
using JaldaVex.Utility.FeedbackZone;
using Unity;
using Xunit;

public class FeedbackZoneTests
{
    // Publishes on "SendToError" as the main module's FeedbackLogService does.
    public class LogService
    {
        public event EventHandler<FeedbackEventArgs> SendToFeedBack;

        /// <summary>
        /// Wraps the text in a trace attributed to FeedbackLogService with no further detail, and
        /// passes the category on unchanged.
        /// </summary>
        public void Log(string category, string text) =>
            SendToFeedBack(this, new FeedbackEventArgs(category, FeedbackHelper.BuildTrace("FeedbackLogService", text, null, null), this));
    }

    private static IUnityContainer Zone(params (string, string)[] logs)
    {
        var container = new UnityContainer();
        var broker = new EventBroker();
        container.RegisterInstance<IEventBroker>(broker);
        container.RegisterInstance<ILocalizationProvider>(new LocalizationProvider(
            new Dictionary<string, ResourceManager> { [ResourceKeys.FeedbackZone] = new ResourceManager("JaldaVex.Workbench.Resources.FeedbackZoneResources", System.Reflection.Assembly.Load("JaldaVex.Workbench.Resources")) },
            new[] { CultureInfo.GetCultureInfo("en") }));
        FeedbackZoneBootstrap.RegisterFeedback(container);
        container.Resolve<IFeedbackProvider>(RootWorkItemController.ErrorProviderName);
        var log = new LogService();
        broker.RegisterPublisher("SendToError", log, "SendToFeedBack");
        foreach (var (category, text) in logs)
            log.Log(category, text);
        return container;
    }

    [Fact]
    public void WhatTheLogServicePublishesReachesTheErrorListAndTheOutputPanels()
    {
        var container = Zone(("Information", "Connected"), ("Error", "No sensor"), ("Error", "Timeout"));

        var errors = container.Resolve<ErrorModelView>();
        Assert.Equal(new[] { "Connected", "No sensor", "Timeout" }, errors.MessageLines.Select(r => r.Message));
        // Counts are (errors, warnings, informations): two Error entries, no Warning, one
        // Information.
        Assert.Equal((2, 0, 1), (errors.numberErrors, errors.numberWarnings, errors.numberInformations));
        Assert.Contains("2", errors.NumberErrors);
        Assert.True(errors.MessageLines[1].MatchSearch("sensor"));
        Assert.Equal(new[] { "Connected", "No sensor", "Timeout" }, container.Resolve<OutputModelView>().MessageLines.Select(r => r.Message));
        Assert.Equal("Errors", container.Resolve<FdtDtmModelView>().CurrentSource);
    }

    [Fact]
    public void HiddenCategoriesFollowTheTogglesAndAreSetBeforeTheGridReloads()
    {
        var errors = Zone(("Warning", "Low signal")).Resolve<ErrorModelView>();
        var seenOnReload = new List<string[]>();
        // Captures the hidden categories at each grid reload, to show that the set is updated
        // before the reload runs.
        errors.MessageLines.CollectionChanged += (s, e) => seenOnReload.Add(errors.HiddenCategories.ToArray());

        errors.ErrorsVisible = false;
        errors.WarningsVisible = false;
        errors.ErrorsVisible = true;

        Assert.Equal(new[] { "Warning" }, errors.HiddenCategories);
        // Hiding errors gives Error. Hiding warnings adds Warning. Showing errors again leaves
        // only Warning, and the last reload already saw that.
        Assert.Equal(new[] { "Error" }, seenOnReload.First());
        Assert.Equal(new[] { "Warning" }, seenOnReload.Last());
        Assert.Single(errors.MessageLines);
        Assert.Equal(1, errors.numberWarnings);
    }
}
