using System;
using System.Xml;

namespace Tridion.ContentManager.Security
{
    /// <summary>
    /// Object that represents a Tridion Content Manager CM Group (a set of rights [security capabilities]).
    /// </summary>
    /// <remarks>
    /// The user context under which this application is running must have permission to access information
    /// about Tridion Content Manager CM Groups--either by having system administrator rights or an administrator role.
    /// If the user context does not have the required permissions, an <see cref="ItemNotAvailableException">exception</see>
    /// will be thrown.
    /// </remarks>
    /// <threadsafety static="true" instance="false" />
    public class Group : Trustee
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Group"/> class.
        /// </summary>
        /// <param name="session">An existing session which will be reused. 
        /// The session may not be disposed.</param>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
        public Group(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Group"/> class.
        /// </summary>
        /// <param name="id">The object's unique identifier.</param>
        /// <param name="session">The session to which this <see cref="Group"/> object is bound, 
        /// and which it will use to retrieve information from and commit information to the 
        /// server.</param>
        /// <exception cref="ArgumentNullException"><paramref name="id"/> or 
        /// <paramref name="session"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidUriException">
        /// <paramref name="id"/> is not in a valid URI format.</exception>
        /// <exception cref="InvalidUriTypeException"><paramref name="id"/> is the URI of 
        /// the incorrect type for this class.</exception>
        /// <seealso cref="Session.GetObject(String)"/>
        public Group(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Group"/> class from its XML representation.
        /// </summary>
        /// <param name="xmlRepresentation">The XML representation of the object.</param>
        /// <param name="session">The session to which this <see cref="Group"/> object is bound.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public Group(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }
    }
}
