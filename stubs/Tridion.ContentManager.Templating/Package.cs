// Stand-in for the publishing host's templating API: the package of named items that the
// building blocks of one render share.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Tridion.ContentManager.ContentManagement;

namespace Tridion.ContentManager.Templating
{
    public enum PackageItemType { String, Stream, Xml }

    public enum ContentType { Text, Xml, Html }

    /// <summary>
    /// Named items in the order they were pushed. Several items may carry the same name; the one
    /// pushed last is the one found by that name.
    /// </summary>
    public class Package
    {
        public const string OutputName = "Output";

        private readonly Engine _engine;
        private readonly List<KeyValuePair<string, Item>> _items = new List<KeyValuePair<string, Item>>();

        public Package(Engine engine)
        {
            _engine = engine;
        }

        /// <summary>
        /// The names of the items, in the order they were pushed.
        /// </summary>
        public IEnumerable<string> ItemNames
        {
            get { return _items.Select(entry => entry.Key).ToList(); }
        }

        /// <summary>
        /// The item pushed last under the name, or null.
        /// </summary>
        public Item GetByName(string name)
        {
            return _items.Where(entry => entry.Key == name).Select(entry => entry.Value).LastOrDefault();
        }

        /// <summary>
        /// The text of the string item of that name, or null when there is none.
        /// </summary>
        public string GetValue(string name)
        {
            Item item = GetByName(name);
            return item != null && item.Type == PackageItemType.String ? item.GetAsString() : null;
        }

        public void PushItem(string name, Item item)
        {
            _items.Add(new KeyValuePair<string, Item>(name, item));
        }

        public void Remove(Item item)
        {
            _items.RemoveAll(entry => entry.Value == item);
        }

        /// <summary>
        /// A stream item holding the binary of a multimedia component, with the component's URI in
        /// its TCMURI property.
        /// </summary>
        public Item CreateMultimediaItem(TcmUri componentUri)
        {
            Component component = (Component)_engine.GetObject(componentUri);
            Item item = new Item(PackageItemType.Stream, component.BinaryContent.GetByteArray());
            item.Properties["TCMURI"] = componentUri.ToString();
            return item;
        }

        /// <summary>
        /// An item holding text: an XML item for XML content, a string item otherwise.
        /// </summary>
        public Item CreateStringItem(ContentType contentType, string value)
        {
            return new Item(contentType == ContentType.Xml ? PackageItemType.Xml : PackageItemType.String, Encoding.UTF8.GetBytes(value));
        }
    }

    /// <summary>
    /// One package item: its content (text is held as UTF-8) and its properties.
    /// </summary>
    public class Item
    {
        private byte[] _content;

        internal Item(PackageItemType type, byte[] content)
        {
            Type = type;
            _content = content;
            Properties = new Dictionary<string, string>();
        }

        public PackageItemType Type { get; private set; }

        public IDictionary<string, string> Properties { get; private set; }

        public string GetAsString()
        {
            return Encoding.UTF8.GetString(_content);
        }

        public XmlDocument GetAsXmlDocument()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(GetAsString());
            return document;
        }

        public void SetAsString(string value)
        {
            _content = Encoding.UTF8.GetBytes(value);
        }
    }
}
