using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tridion.ContentManager;
using Tridion.ContentManager.Templating;
using Tridion.ContentManager.Templating.Assembly;
using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.Publishing;

using Tridion.ContentManager.CommunicationManagement;
using System.Xml;
using System.Security;

namespace TalriRa.Common.WCMS.Base{

	/// <summary>
	/// Fixed copy of the original 'Activate Tracking' TBB
	/// Based on version v0.1 in order to prevent breaking generated output that uses this
	/// https://tridion.stackexchange.com/questions/2022/activate-tracking-still-outputting-target-group-even-if-the-publication-property
	/// </summary>
	[TcmTemplateTitle("Fixed Activate Tracking")]
	public class FixedActivateTracking : TemplateBase
	{

		/// <summary>
		/// Adds tracking increment tags after every component presentation in the output, but only
		/// for keywords from the categories tracked by its component template.
		/// </summary>
		public override void Transform(Engine engine, Package package)
		{
			Initialize(engine, package);
			Item outputItem = package.GetByName(Package.OutputName);
			if (outputItem != null)
			{
				// Target group markup that is already present makes this throw, so the template
				// fails rather than processing the output a second time.
				ValidateInput(outputItem);
				// Process the CPs only if one of the Keywords are set
				TcdlParser parser = new TcdlParser(TcdlParser.ComponentPresentationTagFilter);
				// The parser only hands component presentation tags to the callback, and the
				// callback changes each tag's text in place.
				parser.Process(outputItem, ProcessComponentPresentation);
			}
		}



		/// <summary>
		/// The tag's original text is kept, and one increment tag per matching keyword is appended
		/// after it.
		/// </summary>
		private void ProcessComponentPresentation(ITcdlTag tag)
		{
			TcmUri componentUri = tag.GetAttributeAsTcmUri("componentURI");
			TcmUri templateUri = tag.GetAttributeAsTcmUri("templateURI");
			Logger.Info("Processing Component presentation for component: " + componentUri);
			IList<Keyword> trackingKeywords = DetermineKeywordsToTrack(componentUri, templateUri);
			if (trackingKeywords.Count > 0)
			{

				string componentUriText = componentUri.ToString();
				StringBuilder sb = new StringBuilder(tag.Text.Length);
				sb.Append(tag.Text);
				// This has an extra parameter (comuri=)
				foreach (Keyword trackingKeyword in trackingKeywords)
				{
					Logger.Info("adding tcdl incrementer for keyword: " + trackingKeyword.Title);
					// The keyword title is escaped because it goes into an XML attribute value.
					// The component URI is written as it stands.
					sb.AppendFormat("<tcdl:IncrementTrackingKey name=\"{0}\" tcmURI=\"{1}\"/>",SecurityElement.Escape(trackingKeyword.Title), componentUriText);
				}
				tag.Text = sb.ToString();
			}
		}
		private void ValidateInput(Item outputItem)
		{
			// The output should contain only the parsed content of the page, there should be no traces
			// of already added or used attributes
			if (outputItem.Type == PackageItemType.String || outputItem.Type == PackageItemType.Stream)
			{
				string itemAsString = outputItem.GetAsString();
				// In string or stream output the check is a plain substring search. XML output is
				// searched with a namespace-aware XPath instead.
				if (itemAsString.Contains("<tcdl:TargetGroup"))
					throw new InvalidOperationException("Target Group information already added to the output");
			}
			else
			{
				XmlDocument output = outputItem.GetAsXmlDocument();
				XmlNode existingTargetGroup = TemplateUtilities.SelectSingleNode(output, "//tcdl:TargetGroup");
				if (existingTargetGroup != null)
					throw new InvalidOperationException("Target Group information already added to the output");
			}
		}
		/// <summary>
		/// Returns an empty list, never null, when either URI is missing, the template or component
		/// does not exist, or no categories are tracked.
		/// </summary>
		private IList<Keyword> DetermineKeywordsToTrack(TcmUri componentUri, TcmUri templateUri)
		{
			IList<Keyword> trackingKeywords = new List<Keyword>();
			if (componentUri != null && templateUri != null)
			{
				ComponentTemplate template = m_Engine.GetObject(templateUri) as ComponentTemplate;
				if (template != null)
				{
					// Determine categories and keywords set on publication level
					IList<TcmUri> trackingCategoryIds = new List<TcmUri>();
					// The categories come from the component template's tracking settings, and
					// only their IDs are compared below.
					foreach (Category trackingCategory in template.TrackingCategories)
					{
						trackingCategoryIds.Add(trackingCategory.Id);
					}
					// Since we are filtering on Categories only those that are set in the PUB level are applicable
					if (trackingCategoryIds.Count > 0)
					{
						Component component = m_Engine.GetObject(componentUri) as Component;
						if (component != null)
						{
							foreach (Keyword usedKeyword in component.GetUsedKeywords(null))
							{
								// The WebDAV url is not not localized so we need ot localize it now
								TcmUri usedKeywordOrganizationalItemUri = m_Engine.LocalizeUri(usedKeyword.OrganizationalItem.Id);
								if (trackingCategoryIds.Contains(usedKeywordOrganizationalItemUri))
								{
									trackingKeywords.Add(usedKeyword);
								}
							}
						}
						else
						{
							Logger.Warning(string.Format("Component of Component Presentation {0}, {1} does not exist", componentUri, templateUri));
						}
					}
				}
				else
				{
					Logger.Warning(string.Format("Template of Component Presentation {0}, {1} does not exist", componentUri, templateUri));
				}
			}
			return trackingKeywords;
		}

	}
}
