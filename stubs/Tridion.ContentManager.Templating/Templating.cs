// Stand-in for the publishing host's templating API (skeleton; filled by the templating work).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using Tridion.ContentManager;

namespace Tridion.ContentManager.Templating
{
    public enum PackageItemType { String, Stream, Xml }

    public enum ContentType { Text, Xml, Html }

    public class Engine
    {
        public Engine(Session session, IdentifiableObject renderedItem, CommunicationManagement.Template template) { throw new NotImplementedException(); }
        public Session Session { get { throw new NotImplementedException(); } }
        public IdentifiableObject RenderedItem { get { throw new NotImplementedException(); } }
        public CommunicationManagement.Template Template { get { throw new NotImplementedException(); } }
        public IdentifiableObject GetObject(string uriOrWebDavPath) { throw new NotImplementedException(); }
        public TcmUri LocalizeUri(TcmUri uri) { throw new NotImplementedException(); }
        public string AddBinary(TcmUri componentUri, TcmUri templateUri, string variantId, byte[] data, string fileName) { throw new NotImplementedException(); }
    }

    public class Package
    {
        public const string OutputName = "Output";
        public Item GetByName(string name) { throw new NotImplementedException(); }
        public string GetValue(string name) { throw new NotImplementedException(); }
        public void PushItem(string name, Item item) { throw new NotImplementedException(); }
        public void Remove(Item item) { throw new NotImplementedException(); }
        public Item CreateMultimediaItem(TcmUri componentUri) { throw new NotImplementedException(); }
        public Item CreateStringItem(ContentType contentType, string value) { throw new NotImplementedException(); }
    }

    public class Item
    {
        public PackageItemType Type { get { throw new NotImplementedException(); } }
        public IDictionary<string, string> Properties { get { throw new NotImplementedException(); } }
        public string GetAsString() { throw new NotImplementedException(); }
        public XmlDocument GetAsXmlDocument() { throw new NotImplementedException(); }
        public void SetAsString(string value) { throw new NotImplementedException(); }
    }

    public class TemplatingLogger
    {
        public static TemplatingLogger GetLogger(Type type) { throw new NotImplementedException(); }
        public void Debug(string message) { throw new NotImplementedException(); }
        public void Info(string message) { throw new NotImplementedException(); }
        public void Warning(string message) { throw new NotImplementedException(); }
        public void Error(string message) { throw new NotImplementedException(); }
    }

    public static class TemplateUtilities
    {
        public static XmlNode SelectSingleNode(XmlDocument document, string xpath) { throw new NotImplementedException(); }
        public static IEnumerable<Match> GetRegexMatches(string[] inputs, Regex regex) { throw new NotImplementedException(); }
    }

    public interface ITcdlTag
    {
        string Text { get; set; }
        TcmUri GetAttributeAsTcmUri(string attributeName);
    }

    public class TcdlParser
    {
        public const string ComponentPresentationTagFilter = "ComponentPresentation";
        public TcdlParser(string tagFilter) { throw new NotImplementedException(); }
        public void Process(Item item, Action<ITcdlTag> handler) { throw new NotImplementedException(); }
    }
}

namespace Tridion.ContentManager.Templating.Assembly
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TcmTemplateTitleAttribute : Attribute
    {
        public TcmTemplateTitleAttribute(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }
}
