// Stand-in for the publishing host's templating API: the engine that renders one item with one
// template, over a session of the object API.
using System;
using System.Collections.Generic;
using Tridion.ContentManager.CommunicationManagement;

namespace Tridion.ContentManager.Templating
{
    /// <summary>
    /// The render context of the building blocks: the session, the item being rendered and its
    /// template. The context publication is the publication of the rendered item.
    /// </summary>
    public class Engine
    {
        private readonly List<Binary> _binaries = new List<Binary>();

        public Engine(Session session, IdentifiableObject renderedItem, Template template)
        {
            Session = session;
            RenderedItem = renderedItem;
            Template = template;
        }

        public Session Session { get; private set; }

        public IdentifiableObject RenderedItem { get; private set; }

        public Template Template { get; private set; }

        /// <summary>
        /// The binaries added while rendering, in the order they were first added.
        /// </summary>
        public IList<Binary> Binaries
        {
            get { return _binaries.AsReadOnly(); }
        }

        /// <summary>
        /// The item of a TCM URI or WebDAV URL, or null when no such item exists.
        /// </summary>
        public IdentifiableObject GetObject(string uriOrWebDavPath)
        {
            return Session.IsExistingObject(uriOrWebDavPath) ? Session.GetObject(uriOrWebDavPath) : null;
        }

        /// <summary>
        /// The same item (and version) in the context publication.
        /// </summary>
        public TcmUri LocalizeUri(TcmUri uri)
        {
            int publicationId = RenderedItem.Id.PublicationId;
            return uri.Version < 0
                ? new TcmUri(uri.ItemId, uri.ItemType, publicationId)
                : new TcmUri(uri.ItemId, uri.ItemType, publicationId, uri.Version);
        }

        /// <summary>
        /// Records a binary to be published under the given file name and returns its URL below the
        /// context publication's multimedia URL. A binary added again under the same name replaces
        /// the earlier one; there is one variant of each binary, so the template and variant are not used.
        /// </summary>
        public string AddBinary(TcmUri componentUri, TcmUri templateUri, string variantId, byte[] data, string fileName)
        {
            Publication publication = (Publication)Session.GetObject(new TcmUri(RenderedItem.Id.PublicationId, ItemType.Publication, 0).ToString());
            string url = String.Format("{0}/{1}", publication.MultimediaUrl.TrimEnd('/'), fileName);
            Binary binary = new Binary(url, componentUri, data);
            int index = _binaries.FindIndex(added => added.Url == url);
            if (index < 0)
            {
                _binaries.Add(binary);
            }
            else
            {
                _binaries[index] = binary;
            }
            return url;
        }
    }

    /// <summary>
    /// A binary recorded by <see cref="Engine.AddBinary"/>.
    /// </summary>
    public class Binary
    {
        internal Binary(string url, TcmUri componentUri, byte[] data)
        {
            Url = url;
            ComponentUri = componentUri;
            Data = data;
        }

        public string Url { get; private set; }

        public TcmUri ComponentUri { get; private set; }

        public byte[] Data { get; private set; }
    }
}
