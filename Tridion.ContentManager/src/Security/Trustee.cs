using System;
using System.Xml;

namespace Tridion.ContentManager.Security
{
    /// <summary>
    /// Abstract base class for all security principals: User and Group.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    [Publishable(true)]
    public abstract class Trustee : SystemWideObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Trustee"/> class.
        /// </summary>
        /// <param name="session">An existing session which will be reused. 
        /// The session may not be disposed.</param>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
        /// <seealso cref="Session(String)"/>
        protected Trustee(Session session) : base(session) 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Trustee"/> class.
        /// </summary>
        /// <param name="id">The object's unique identifier.</param>
        /// <param name="session">The session to which this <see cref="Trustee"/> object is bound, 
        /// and which it will use to retrieve information from and commit information to the 
        /// server.</param>
        /// <exception cref="ArgumentNullException"><paramref name="id"/> or 
        /// <paramref name="session"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidUriException">
        /// <paramref name="id"/> is not in a valid URI format.</exception>
        /// <exception cref="InvalidUriTypeException"><paramref name="id"/> is the URI of 
        /// the incorrect type for this class.</exception>
        /// <seealso cref="Session.GetObject(String)"/>
        protected Trustee(TcmUri id, Session session) : base(id, session) 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Trustee"/> class from its XML representation.
        /// </summary>
        /// <param name="xmlRepresentation">The XML representation of the object.</param>
        /// <param name="session">The session to which this <see cref="Trustee"/> object is bound.</param>
        /// <exception cref="ArgumentNullException"></exception>
        protected Trustee(XmlElement xmlRepresentation, Session session) : base(xmlRepresentation, session) 
        {
        }

        /// <summary>
        /// Gets or sets the description of this object.
        /// </summary>
        /// <value>A String containing a description of this object.</value>
        /// <remarks>
        /// The theoretical limit of the length of this string is 255 characters; however, the 
        /// maximum length supported by Tridion Content Manager is lower than that: see the 
        /// Administrator's Manual for more information.
        /// </remarks>
        public String Description
        {
            // Stored under the property name "Description". The server may enforce a shorter
            // maximum than 255.
            get { return GetPropertyString("Description"); }
            set { SetProperty("Description", value); }
        }

        /// <summary>
        /// Gets a value indicating whether this object is a Tridion Content Manager predefined system object.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if this object is a Tridion Content Manager predefined system object; 
        /// otherwise, <see langword="false"/>.
        /// </value>
        public Boolean IsPredefined
        {
            get
            {
                // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws
                // FormatException on any other text.
                return XmlConvert.ToBoolean(GetRootAttribute("IsPredefined").Value);
            }
        }

        /// <summary>
        /// Trustees keep their title in the "Name" property rather than the default title property.
        /// </summary>
        protected override String GetTitlePropertyName()
        {
            return "Name";
        }
    }
}
