/*
 * Exercises the feedback buffer from both sides. Wire links a sender's Send event to the buffer's
 * input topic through an event broker and collects whatever the buffer publishes on its output
 * topic, while other tests call the buffer directly. Together they cover single messages and
 * lists, clearing, the maximum-count thresholds, schema validation, export and import, the named
 * buffer provider and the XML built by the feedback helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ALVATRO.ToolPattern.Events;
using JaldaVex.Business;
using Xunit;

public class FeedbackTests
{
    public class Sender
    {
        public event EventHandler<FeedbackEventArgs> Send;

        /// <summary>
        /// Returns the same args it raised so a test can read back the Error code the buffer wrote
        /// into them.
        /// </summary>
        public FeedbackEventArgs Raise(FeedbackEventArgs e)
        {
            Send(this, e);
            return e;
        }
    }

    private static (FeedbackBuffer, Sender, List<FeedbackEventArgs>) Wire()
    {
        var broker = new EventBroker();
        // These names are the broker topics used below: "in" for what the buffer receives and
        // "out" for what it publishes.
        var buffer = new FeedbackBuffer(broker) { InputEventName = "in", OutputEventName = "out" };
        var sender = new Sender();
        // The publisher's event is found by its name given as a string.
        broker.RegisterPublisher("in", sender, "Send");
        var seen = new List<FeedbackEventArgs>();
        broker.RegisterSubscriber<FeedbackEventArgs>("out", (s, e) => seen.Add(e));
        return (buffer, sender, seen);
    }

    [Fact]
    public void MessagesAndListsComeInAndGoOutThroughTheBroker()
    {
        var (buffer, sender, seen) = Wire();

        var added = sender.Raise(new FeedbackEventArgs("Error", "<m/>"));
        sender.Raise(new FeedbackEventArgs(new[] { new MessageLine("Warning", "<a/>"), new MessageLine("Error", "<b/>") }));

        // A message accepted under the limit reports OK in its own args.
        Assert.Equal(ERROR.OK, added.Error);
        Assert.Equal(new[] { "<m/>", "<a/>", "<b/>" }, buffer.GetMessages().Select(m => m.Message));
        // Categories are distinct and in order of first appearance: Error, Warning, Error gives
        // Error, Warning.
        Assert.Equal(new[] { "Error", "Warning" }, buffer.GetCategories());
        // One output event per stored message, each carrying the message's index: the list of two
        // yields tokens 1 and 2 after the single message's 0.
        Assert.Equal(new[] { 0, 1, 2 }, seen.Select(e => e.Token));

        // Clearing with ClearAllToken empties the buffer and is itself announced on the output
        // topic with the Clear command.
        sender.Raise(new FeedbackEventArgs(FeedbackCommand.Clear, FeedbackEventArgs.ClearAllToken));
        Assert.Equal(0, buffer.GetMessageNumber());
        Assert.Equal(FeedbackCommand.Clear, seen.Last().Command);
    }

    [Fact]
    public void MaximumCountGivesNearOverflowOverflowAndRefusesAMaximumBelowTheCount()
    {
        var (buffer, sender, _) = Wire();
        // The limit is set through the input topic as a command, and its result comes back in the
        // args just as a message's does.
        Assert.Equal(ERROR.OK, sender.Raise(new FeedbackEventArgs(FeedbackCommand.SetMaxNumber, 2)).Error);

        sender.Raise(new FeedbackEventArgs("Error", "<a/>"));
        // The message that reaches the limit of 2 reports near overflow; the next one, past the
        // limit, reports overflow.
        Assert.Equal(ERROR.FEEDBACKBUFFER_NEAR_OVERFLOW, sender.Raise(new FeedbackEventArgs("Error", "<b/>")).Error);
        Assert.Equal(ERROR.FEEDBACKBUFFER_OVERFLOW, sender.Raise(new FeedbackEventArgs("Error", "<c/>")).Error);
        // Through the broker, overflow is an error code in the args, but a direct PutMessage
        // throws a FeedbackBufferException carrying the same code.
        Assert.Equal(ERROR.FEEDBACKBUFFER_OVERFLOW, Assert.Throws<FeedbackBufferException>(() => buffer.PutMessage("Error", "<c/>")).ErrorNumber);
        // A maximum of 1, below the 2 messages held, is refused with an error code returned as an
        // int, and the old maximum of 2 stays.
        Assert.Equal(ERROR.FEEDBACKBUFFER_MAXMSGINFCOUNT, (ERROR)buffer.SetMaxMessageNumber(1));
        Assert.Equal(2, buffer.GetMaxMessageNumber());
    }

    [Fact]
    public void ClearRaisesNoOutputEventWithoutAnOutputName()
    {
        var buffer = new FeedbackBuffer(new EventBroker());
        int raised = 0;
        // Subscribes to the buffer's own event directly; with no OutputEventName set, neither the
        // put nor the clear raises it.
        buffer.outputEvent += (s, e) => raised++;
        buffer.PutMessage("Error", "<a/>");
        buffer.Clear(FeedbackEventArgs.ClearAllToken);
        Assert.Equal(0, raised);
    }

    [Fact]
    public void SchemaIsGivenBackAsTextAndRejectsInvalidMessages()
    {
        const string schema = "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"m\" type=\"xs:string\"/></xs:schema>";
        var buffer = new FeedbackBuffer(new EventBroker());
        // A new buffer has no schema.
        Assert.Null(buffer.XmlSchema);

        buffer.XmlSchema = schema;

        // The schema comes back as text that need not equal the string set, so only its element
        // declaration is checked.
        Assert.Contains("name=\"m\"", buffer.XmlSchema);
        buffer.PutMessage("Error", "<m>ok</m>");
        // A message whose root element the schema does not declare is refused with
        // FormatException.
        Assert.Throws<FormatException>(() => buffer.PutMessage("Error", "<other/>"));
    }

    [Fact]
    public void ExportThenImportRestoresTheMessages()
    {
        // Export writes to this temporary file and Import reads from it.
        var buffer = new FeedbackBuffer(new EventBroker()) { ExportPath = Path.GetTempFileName() };
        buffer.PutMessage("Error", "<a>1</a>");
        buffer.PutMessage(null, "plain");
        buffer.Export();
        buffer.Clear(FeedbackEventArgs.ClearAllToken);
        // Import replaces what the buffer holds: this message is not among the results.
        buffer.PutMessage("Info", "<gone/>");

        buffer.Import();

        // A null category comes back as an empty string.
        Assert.Equal(new[] { "Error:<a>1</a>", ":plain" }, buffer.GetMessages().Select(m => m.Category + ":" + m.Message));
    }

    [Fact]
    public void ProviderKeepsBuffersByNameAndRefusesUnknownOrBadNames()
    {
        var provider = new FeedbackProvider();
        var buffer = new FeedbackBuffer(new EventBroker());
        provider.AddBuffer("http://jaldemex.com/feedback/error", buffer);

        Assert.Same(buffer, provider.GetBuffer("http://jaldemex.com/feedback/error"));
        // An unknown name throws rather than returning null.
        Assert.Throws<KeyNotFoundException>(() => provider.GetBuffer("unknown"));
        // A name with a space is not a valid resource key and is refused; a second buffer under a
        // taken name throws InvalidOperationException.
        Assert.StartsWith("Feedback buffer name must be a resource key", Assert.Throws<ArgumentException>(() => provider.AddBuffer("a b", buffer)).Message);
        Assert.Throws<InvalidOperationException>(() => provider.AddBuffer("http://jaldemex.com/feedback/error", buffer));
    }

    [Fact]
    public void HelperBuildsTheFeedbackXmlWithItsNavigationPath()
    {
        // The trace is parsed back as XML; the single path item's text comes from the second
        // array, and the help topic id from the second-to-last argument.
        var trace = System.Xml.Linq.XElement.Parse(FeedbackHelper.BuildTraceWithHelpContext("Graph", "Too far", new[] { "panel" }, new[] { "Settings" }, "key", "12", null));

        Assert.Equal("Too far", trace.Element(FeedbackTags.Message).Value);
        Assert.Equal("Settings", trace.Descendants(FeedbackTags.PathItem).Single().Value);
        Assert.Equal("12", trace.Element(FeedbackTags.HelpTopicId).Value);
        // Arrays of different lengths, two against one, are refused; Assert.Throws matches the
        // exact type, so the helper throws a plain Exception.
        Assert.Throws<Exception>(() => FeedbackHelper.BuildTrace("Graph", "x", new[] { "a", "b" }, new[] { "1" }));
    }
}
