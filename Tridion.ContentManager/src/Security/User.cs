using System;
using System.Xml;

namespace Tridion.ContentManager.Security
{
    /// <summary>
    /// Object that represents a Tridion Content Manager CM User.
    /// </summary>
    /// <remarks>
    /// <para>Tridion Content Manager CM Users are associated with the authentication mechanism
    /// and have all rights granted them provided by their role and their privileges.</para>
    /// <para>The user context under which this application is running must have permission to access information
    /// about Tridion Content Manager CM Users--either by having system administrator rights or an administrator role.
    /// If the user context does not have the required permissions, an <see cref="ItemNotAvailableException">exception</see>
    /// will be thrown.</para>
    /// </remarks>
    /// <threadsafety static="true" instance="false" />
    public class User : Trustee
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        /// <param name="session">An existing session which will be reused. 
        /// The session may not be disposed.</param>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
        public User(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        /// <param name="id">The object's unique identifier.</param>
        /// <param name="session">The session to which this <see cref="User"/> object is bound, and which it
        /// will use to retrieve information from and commit information to the server.</param>
        /// <exception cref="ArgumentNullException"><paramref name="id"/> or 
        /// <paramref name="session"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidUriException">
        /// <paramref name="id"/> is not in a valid URI format.</exception>
        /// <exception cref="InvalidUriTypeException"><paramref name="id"/> is the URI of 
        /// the incorrect type for this class.</exception>
        /// <seealso cref="Session.GetObject(String)"/>
        public User(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class from its XML representation.
        /// </summary>
        /// <param name="xmlRepresentation">The XML representation of the object.</param>
        /// <param name="session">The session to which this <see cref="User"/> object is bound.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public User(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether this object is enabled.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if this instance is enabled; otherwise, <see langword="false"/>.
        /// </value>
        public Boolean IsEnabled
        {
            // The stored property name is "Enabled", not "IsEnabled". These names must match the
            // server's names exactly.
            get { return GetPropertyBoolean("Enabled"); }
            set { SetProperty("Enabled", value); }
        }

        /// <summary>
        /// Gets or sets the language Id. 
        /// </summary>
        /// <value>The language Id.</value>
        public Int32 LanguageId
        {
            // The stored name uses an uppercase "ID" suffix, and so does LocaleID below.
            get { return GetPropertyInteger("LanguageID"); }
            set { SetProperty("LanguageID", value); }
        }

        /// <summary>
        /// Gets or sets the locale Id.
        /// </summary>
        /// <value>The locale Id.</value>
        public Int32 LocaleId
        {
            get { return GetPropertyInteger("LocaleID"); }
            set { SetProperty("LocaleID", value); }
        }

        /// <summary>
        /// Gets or sets the privileges.
        /// </summary>
        /// <value>The privileges.</value>
        public Int32 Privileges
        {
            // Passed through as a raw integer. No bit meanings are applied in this class.
            get { return GetPropertyInteger("Privileges"); }
            set { SetProperty("Privileges", value); }
        }

        /// <summary>
        /// Gets a value indicating whether [is privileges editable].
        /// </summary>
        /// <value><see langword="true"/> if [is privileges editable]; otherwise, <see langword="false"/>.
        /// </value>
        public Boolean IsPrivilegesEditable
        {
            get
            {
                // GetAttribute returns an empty string when IsEditable is absent, and
                // XmlConvert.ToBoolean then throws FormatException.
                XmlElement privilegesElement = GetPropertyElement("Privileges", false);
                return XmlConvert.ToBoolean(privilegesElement.GetAttribute("IsEditable"));
            }
        }
    }
}
