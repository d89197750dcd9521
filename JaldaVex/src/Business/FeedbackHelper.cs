using System;
using System.Xml.Linq;
using ALVATRO.ToolPattern;

namespace JaldaVex.Business
{
	public static class FeedbackHelper
	{
		/// <summary>
		/// Builds the trace.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="message">The message.</param>
		/// <param name="pathItemNames">The path item names.</param>
		/// <param name="pathItemValues">The path item values.</param>
		/// <returns>The trace in Xml</returns>
		/// <exception cref="System.Exception">Error Names Do Not Match Values</exception>
		public static string BuildTrace(string source, string message, string[] pathItemNames, string[] pathItemValues)
		{
			DateTimeOffset timeStamp = DateTimeOffset.Now;
			XElement root =
				new XElement(FeedbackTags.FeedbackData,
					new XAttribute(FeedbackTags.TimeStamp, timeStamp),
					new XElement(FeedbackTags.Source,
						new XAttribute(FeedbackTags.AttributeId, source)),
					new XElement(FeedbackTags.Message, message));
			if (pathItemNames != null && pathItemNames.Length > 0)
			{
				if (pathItemValues == null || pathItemNames.Length != pathItemValues.Length)
				{
					throw new Exception(Messages.ErrorNamesDoNotMatchValues);
				}

				XElement path = new XElement(FeedbackTags.Path);
				for (int i = 0; i < pathItemNames.Length; i++)
				{
					XElement navPathItem = new XElement(FeedbackTags.PathItem,
						new XAttribute(FeedbackTags.AttributeName, pathItemNames[i]),
								pathItemValues[i]);
					path.Add(navPathItem);
				}

				XElement navigationPoint = new XElement(FeedbackTags.NavigationPoint, path);

				root.Add(navigationPoint);
			}
			return root.ToString();
		}
		/// <summary>
		/// Builds the trace with help context.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="message">The message.</param>
		/// <param name="pathItemNames">The path item names.</param>
		/// <param name="pathItemValues">The path item values.</param>
		/// <param name="resourceKey">The resource key.</param>
		/// <param name="topicId">The topic identifier.</param>
		/// <param name="searchTerm">The search term.</param>
		/// <returns>The string context</returns>
		/// <exception cref="System.Exception">Error Names Do Not Match Values</exception>
		public static string BuildTraceWithHelpContext(string source, string message, string[] pathItemNames,
			string[] pathItemValues, string resourceKey, string topicId, string searchTerm)
		{
			DateTimeOffset timeStamp = DateTimeOffset.Now;
			XElement root =
				new XElement(FeedbackTags.FeedbackData,
					new XAttribute(FeedbackTags.TimeStamp, timeStamp),
					new XElement(FeedbackTags.Source,
						 new XAttribute(FeedbackTags.AttributeId, source)),
					new XElement(FeedbackTags.Message, message));

			if (!string.IsNullOrEmpty(resourceKey))
			{
				root.Add(new XElement(FeedbackTags.HelpResourceKey, resourceKey));
			}

			if (!string.IsNullOrEmpty(topicId))
			{
				root.Add(new XElement(FeedbackTags.HelpTopicId, topicId));
			}

			if (!string.IsNullOrEmpty(searchTerm))
			{
				root.Add(new XElement(FeedbackTags.HelpSearchTerm, searchTerm));
			}

			if (pathItemNames != null && pathItemNames.Length > 0)
			{
				if (pathItemValues == null || pathItemNames.Length != pathItemValues.Length)
				{
					throw new Exception(Messages.ErrorNamesDoNotMatchValues);
				}

				XElement path = new XElement(FeedbackTags.Path);
				for (int i = 0; i < pathItemNames.Length; i++)
				{
					XElement navPathItem = new XElement(FeedbackTags.PathItem,
						new XAttribute(FeedbackTags.AttributeName, pathItemNames[i]),
								pathItemValues[i]);

					path.Add(navPathItem);
				}

				XElement navigationPoint = new XElement(FeedbackTags.NavigationPoint, path);

				root.Add(navigationPoint);
			}

			return root.ToString();
		}
	}
}
