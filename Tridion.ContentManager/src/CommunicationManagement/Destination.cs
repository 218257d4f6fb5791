using Tridion.ContentManager.Interop.TDSBL;
using Tridion.ContentManager.ContentManagement;
using System.Xml;

namespace Tridion.ContentManager.CommunicationManagement
{
    /// <summary>
    /// Destination of a publication target.
    /// Shortcut class, is not inherited from <link Tridion.ContentManager.IdentifiableObject, IdentifiableObject>
    /// </summary>
    public class Destination
    {
        private string _title;
        private Schema _protocol;
        private XmlElement _protocolFields;

        #region Constructors
        /// <summary>
        /// Constructor to create a new <link Destination>.
        /// </summary>
        /// <param name="title">Title of destination</param>
        /// <param name="protocol">Schema to be used with <paramref name="protocolFields"/></param>
        /// <param name="protocolFields">Extra properties for publication-target to destination specific settings</param>
        public Destination(string title, Schema protocol, XmlElement protocolFields)
        {
            // The constructor stores its arguments without null checks, although the property
            // setters reject null.
            _title = title;
            _protocol = protocol;
            _protocolFields = protocolFields;
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Title of the Destination
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // Null is refused on assignment, even though the constructor may already have
                // stored a null title.
                Tridion.CommonUtilities.AssertArgumentNotNull(value, "Title");
                _title = value;
            }
        }

        /// <summary>
        /// Protocol
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public Schema Protocol
        {
            get
            {
                return _protocol;
            }
            set
            {
                Tridion.CommonUtilities.AssertArgumentNotNull(value, "Protocol");
                _protocol = value;
            }
        }

        /// <summary>
        /// ProtocolFields
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public XmlElement ProtocolFields
        {
            get
            {
                return _protocolFields;
            }
            set
            {
                Tridion.CommonUtilities.AssertArgumentNotNull(value, "ProtocolFields");
                // The element is stored by reference, so later edits to it by the caller are
                // visible through this property.
                _protocolFields = value;
            }
        }
        #endregion Public Properties
    }
}
