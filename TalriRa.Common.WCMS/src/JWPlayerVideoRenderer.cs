using System;
using System.Collections.Generic;
using System.Linq;
using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.Templating;
using Tridion.ContentManager.Templating.Assembly;
using System.IO;
using System.Text.RegularExpressions;
using Tridion.ContentManager.ContentManagement.Fields;
using Tridion.ContentManager;
using TalriRa.Common.WCMS.Base;

namespace TalriRa.Common.WCMS
{
  [TcmTemplateTitle("JW Player Video Renderer Core")]
  partial class JWPlayerVideoRenderer : TemplateBase
  {
    //###### CONSTANT DEFINITIONS ######
    //used to identify the schema used for video components in the CMS
    private const string VIDEO_SCHEMA_NAME_1 = "JW Player Media";
    /// <summary>
    /// Components are treated as videos only when their schema title matches one of these two names
    /// exactly.
    /// </summary>
    private const string VIDEO_SCHEMA_NAME_2 = "Externally Hosted Video";
    private const string VIDEO_IMAGE_SCHEMA_NAME = "Content Image";

    //used to set the package names of the stored binaries
    private const string VIDEO_SRC_PACKAGE_ITEM_NAME = "videoUrl";
    private const string EMBED_JS_SRC_PACKAGE_ITEM_NAME = "embedJsUrl";
    private const string PLAYER_SWF_SRC_PACKAGE_ITEM_NAME = "PlayerSwfUrl";

    // the tokens used for replacment in the raw js
    private const string VIDEO_TOKEN = "##VideoFileUrl##";
    private const string SWFOBJECT_JS_TOKEN = "##JavascriptSourcePath##";
    private const string PLAYER_SWF_TOKEN = "##PlayerSourcePath##";

    //used to set the field values of the binaries
    private const string VIDEO_DIV_HTML_FIELD = "VideoEmbedCode";
    private const string SWFOBJECT_JS_FIELD = "JavascriptSource";
    private const string PLAYER_SWF_FIELD = "PlayerSource";

    //###### Internal Data Stores ######
    //used to track the current slots video url - if the component is a multimedia type then this ends up as a pointer to that multimedia url.
    string videoUrl = string.Empty;

    //###### Entry Point ######
    public override void Transform(Engine engine, Package package)
    {

      //## Initialize session and debugging flags ##
      // Initialize the base templates methods and properties
      Initialize(engine, package);

      // Make sure we only proceed when this TBB is used to render a Page,
      // as it will be called for the Page and for the linked Component Templates
      if (!IsPageTemplate)
      {
        // Check if this template is called with in a Page context
        // Get the output item of the page
        var outputItem = package.GetByName(Package.OutputName);
        if (outputItem.Type == PackageItemType.String || outputItem.Type == PackageItemType.Stream)
        {
          Logger.Debug("Start rendering video components.");

          //get the package output item as a string
          string outputToConvert = outputItem.GetAsString();

          //parse the page for known hyperlinks, swap out hyperlinks to video and add it to the package as an item.
          string transformedOutputItem = InjectVideo(outputToConvert);

          Logger.Debug("Finished rendering video components of output item.");

          //from channel9 recipie: remove the string item and add the updated one. saves having to reference
          //each file by index rather than name...
          package.Remove(outputItem);
          outputItem.SetAsString(transformedOutputItem);
          package.PushItem(Package.OutputName, outputItem);
        }
      }


    }

    //###### HELPER METHODS ######
    /// <summary>
    /// This method replaces the videos that are hyperlinked with the video div
    /// </summary>
    /// <param name="outputToConvert"></param>
    /// <returns></returns>
    private string InjectVideo(string outputToConvert)
    {
      string output = outputToConvert;

      //Get all links that are used in the XHTML-
      //In all other occasions we can use 

      //Package.OutputName, but here we only want to check the output of the page (not its components)
      string[] input = new string[] { outputToConvert };

      // We need to make sure that we get the complete tag, so we have to make sure 
      // that we only match the closing bracket when it is not found in between quotes
      string patternPart1 = @"(";
      // This matches from "<a" through the same tag, which holds tridion:href, up to its closing
      // bracket, then lazily on to the next ">", which normally ends the closing </a>.
      string patternPart2 = @"<a[^>]+?tridion:href[^>]+?(?<x>>).*?";
      string patternPart3 = @"\k<x>";//Backreference
      string patternPart4 = @")";

      var pattern = patternPart1 + patternPart2 + patternPart3 + patternPart4;//"(<a[^>]+?tridion:href[^>]+?(?<x>>).*?\k<x>)";

      // It could be that links are broken over multiple lines, that is why we use this option
      var regexOptions = RegexOptions.Singleline | RegexOptions.Compiled;
      Regex regex = new Regex(pattern, regexOptions);

      // Walk through the items
      foreach (var match in TemplateUtilities.GetRegexMatches(input, regex))
      {
        //This is the entire <a href .. /a>section
        string aTagText = match.Groups[0].Value;

        // Get the component being linked to.
        Component linkedComponent = this.ExtractComponentFromAnchorTag(aTagText);

        //This is required as the link could be a Page or another component or a YouTube, etc.
        if (this.IsVideoLink(linkedComponent))
        {
          // Construct the link
          string AlteredHtml = SetupVideoDiv(linkedComponent);

          // Do the actual replace
          output = output.Replace(aTagText, AlteredHtml);
        }
      }

      return output;
    }

    /// <summary>
    /// Method for rendering the video div based on html stored in a "RawCode" field of the
    /// videoComponent being transformed.
    /// </summary>
    /// <param name="videoComponent"></param>
    /// <returns></returns>
    private string SetupVideoDiv(Component videoComponent)
    {

      //1 - retrieve the HTML from the package item defined in the xslt
      Logger.Debug("Entered method SetupVideDiv");
      // The markup template and both player paths are read from package values, so each call
      // reuses the same template with its tokens still in place.
      string videoDivHtml = m_Package.GetValue(VIDEO_DIV_HTML_FIELD);

      //2 - determine the paths for the js and swf

      //get the item path that was stored as a value in the package (via the xslt definition)
      string swfObjectJsPath = m_Package.GetValue(SWFOBJECT_JS_FIELD);
      string jwPlayerSwfPath = m_Package.GetValue(PLAYER_SWF_FIELD);

      if (string.IsNullOrEmpty(swfObjectJsPath))
      {
        string errorMessage = "The SWF object JS file must be specified in the parameters.";
        throw new InvalidDataException(errorMessage);
      }
      if (string.IsNullOrEmpty(jwPlayerSwfPath))
      {
        string errorMessage = "The JW Player SWF file must be specified in the parameters.";
        throw new InvalidDataException(errorMessage);
      }

      //get the objects and add as files to the output
      Component jsEmbedBinary = (Component)m_Engine.GetObject(swfObjectJsPath);
      Component swfPlayerBinary = (Component)m_Engine.GetObject(jwPlayerSwfPath);

      //add binaries to package as File Objects.
      string outputSwfObjectJsPath = this.AddVideoBinaryToPackage(jsEmbedBinary, EMBED_JS_SRC_PACKAGE_ITEM_NAME);
      string outputSwfPlayerSwfPath = this.AddVideoBinaryToPackage(swfPlayerBinary, PLAYER_SWF_SRC_PACKAGE_ITEM_NAME);

      //update the JS url in the video div html
      videoDivHtml = videoDivHtml.Replace(SWFOBJECT_JS_TOKEN, outputSwfObjectJsPath);
      videoDivHtml = videoDivHtml.Replace(PLAYER_SWF_TOKEN, outputSwfPlayerSwfPath);

      // Video components are split into two, a Multimedia Component and a Struct Component 
      // Test whether this is a multimedia component or a structured component.
      if (videoComponent.ComponentType != ComponentType.Normal)
      {
        // Type 1 Components are multimedia content types that have been uploaded into the CMS and stored
        // so we can add them into the package as a URL which should point to th media file
        videoUrl = this.AddVideoBinaryToPackage(videoComponent, VIDEO_SRC_PACKAGE_ITEM_NAME);

        //replace the VIDEO_TOKEN in the html with the actual filename
        videoDivHtml = videoDivHtml.Replace(VIDEO_TOKEN, videoUrl);
      }
      else
      {
        //S-Type structured component 
        // structured components could either have the fields inline, or within the 
        // metadata array. We need to check both for the HTML.
        //Current solution demands at least one string token VideoFileUrl in the Html field.
        string fieldName = VIDEO_TOKEN.Replace("##", string.Empty);
        ItemFields videoFields = new ItemFields(videoComponent.Content, videoComponent.Schema); // Don't forget to use the content of the component

        // Check if the field that has the html is contained within this component
        if (!videoFields.Contains(fieldName))
        {
          throw new InvalidDataException("A field named \"" + fieldName + "\" must exist and it must contain the url to the video.");
        }
        // The cast assumes the field is a text field, and any other field type throws here.
        videoUrl = ((TextField)videoFields[fieldName]).Value;
        videoDivHtml = videoDivHtml.Replace(VIDEO_TOKEN, videoUrl);

        // convert each item field into a normal token for replacement in the outputitem.
        foreach (var videoField in videoFields)
        {
          videoDivHtml = this.UpdateVideoDivForField(videoDivHtml, videoField);
        }
      }

      //component can have metadata as well - check
      ItemFields metaFields = videoComponent.Metadata == null ? null : new ItemFields(videoComponent.Metadata, videoComponent.MetadataSchema);
      // Content fields are applied first and metadata fields after, so when both have a field of
      // the same name, the content value fills the token.
      if (metaFields != null)
      {
        if (metaFields.Count > 0)
        {
          foreach (var videoField in metaFields)
          {
            videoDivHtml = this.UpdateVideoDivForField(videoDivHtml, videoField);
          }
        }
      }

      return videoDivHtml;
    }

    /// <summary>
    /// Returns an empty string for null or non-multimedia components, so their token is replaced
    /// with nothing. Otherwise it returns the published path.
    /// </summary>
    private string AddVideoBinaryToPackage(Component mmComponent, string packageItemName)
    {
      string packagePath = string.Empty;

      if (mmComponent != null && (mmComponent.ComponentType == ComponentType.Multimedia))
      {
        // make sure we have got a url
        // Use the BinaryContent to get access to the BinaryContent
        MemoryStream ms = new MemoryStream();
        mmComponent.BinaryContent.WriteToStream(ms);

        //get filename
        var filename = Utilities.GetIconFilename(
        mmComponent.BinaryContent.Filename,
        m_Engine.LocalizeUri(mmComponent.Id).ToString());

        // Publish the media item as a package STRING item (using AddBinary)
        // This uses Engine.AddBinary which returns a structure containing information about the binary.
        // This needs to be saved to an xml output document.
        Logger.Debug(String.Format("Adding video binary to package: {0}", filename));
        packagePath = m_Engine.AddBinary(mmComponent.Id,
                TcmUri.UriNull,
                null,
                ms.ToArray(),
                filename);

        // Add the url to the package
        Logger.Debug(String.Format("Adding video url to package. {0}: {1}", packageItemName, packagePath));
        // The package item is pushed again under a fixed name on every call, so the last video or
        // player sets its value.
        m_Package.PushItem(packageItemName, m_Package.CreateStringItem(ContentType.Text, packagePath));
      }

      return packagePath;
    }

    /// <summary>
    /// Tests if the passed component is a Multimedia binary
    /// </summary>
    /// <param name="testComponent"></param>
    /// <returns></returns>
    private bool IsVideoLink(Component testComponent)
    {
      bool isVideoLink = false;
      if (testComponent != null)
      {
        // The comparison is an exact, case-sensitive match on the schema title.
        if (testComponent.Schema.Title == VIDEO_SCHEMA_NAME_1 || testComponent.Schema.Title == VIDEO_SCHEMA_NAME_2)
        {
          //this is a link to a video file, so we need to embed it.
          isVideoLink = true;
        }
      }
      return isVideoLink;
    }

    /// <summary>
    /// This method extracts the link from the tridion anchor and returns the component
    /// as a TridionComponent object to the caller.
    /// </summary>
    /// <param name="tridionAnchor"></param>
    /// <returns></returns>
    private Component ExtractComponentFromAnchorTag(string tridionAnchor)
    {
      //we can just use this as we know the format of the anchor tag & we are not transforming XHTML headers.
      string hrefStart = "tridion:href=\"";
      string hrefEnd = "\"";

      Component linkedComponent = null;

      //get the This is a link to a tridion component - find the substring.
      if (tridionAnchor.ToLower().StartsWith("<a "))
      {
        int start = -1;
        int end = -1;

        if (tridionAnchor.IndexOf(hrefStart) != -1)
        {
          start = tridionAnchor.IndexOf(hrefStart) + hrefStart.Length;
          end = tridionAnchor.IndexOf(hrefEnd, start);
        }

        // If the closing quote is missing, end is -1 and not greater than start, so no lookup
        // happens.
        if (end > start)
        {
          // Extract the uri
          string componentUri = tridionAnchor.Substring(start, end - start);
          Logger.Debug("ExtractComponentFromAnchorTag - Found a component link: " + componentUri);

          //a link to a page or another non-component item gives null here
          linkedComponent = m_Engine.GetObject(componentUri) as Component;
        }
      }

      return linkedComponent;
    }
  }
}
