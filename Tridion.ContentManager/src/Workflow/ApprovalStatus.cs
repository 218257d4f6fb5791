using System;
namespace Tridion.ContentManager.Workflow
{
    /// <summary>
    /// Represents a Tridion Content Manager ApprovalStatus object.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    public class ApprovalStatus : SystemWideObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApprovalStatus"/> class.
        /// </summary>
        /// <param name="session">An existing session which will be reused. 
        /// The session may not be disposed.</param>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
        public ApprovalStatus(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApprovalStatus"/> class.
        /// </summary>
        /// <param name="id">The object's unique identifier.</param>
        /// <param name="session">The session to which this <see cref="ApprovalStatus"/> object is bound, 
        /// and which it will use to retrieve information from and commit information to the 
        /// server.</param>
        /// <exception cref="ArgumentNullException"><paramref name="id"/> or 
        /// <paramref name="session"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidUriException">
        /// <paramref name="id"/> is not in a valid URI format.</exception>
        /// <exception cref="InvalidUriTypeException"><paramref name="id"/> is the URI of 
        /// the incorrect type for this class.</exception>
        /// <seealso cref="Session.GetObject(String)"/>
        public ApprovalStatus(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating the numeric position of this ApprovalStatus value in the Approval flow.
        /// </summary>
        /// <value>An integer representing the position of this approval status value in the approval flow.  
        /// The higher the value the more positive approved the status is.</value>
        public Int32 Position
        {
            // Session creates this type by reflection: GetObject uses the (TcmUri, Session)
            // constructor and GetNewObject uses the (Session) constructor, so both must stay. Per
            // its documentation, a higher Position means a more approved status.
            get { return GetPropertyInteger("Position"); }
            set { SetProperty("Position", value); }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ApprovalStatus"/> is deleted.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if this <see cref="ApprovalStatus"/> is deleted; otherwise, <see langword="false"/>.
        /// </value>
        public Boolean IsDeleted
        {
            // No setter. The value only reflects the stored "Deleted" property.
            get { return GetPropertyBoolean("Deleted"); }
        }
    }
}
