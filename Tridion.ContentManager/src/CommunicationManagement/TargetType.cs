namespace Tridion.ContentManager.CommunicationManagement
{
    /// <summary>
    /// Object representing a Target Type.
    /// </summary>
    public class TargetType : SystemWideObject
    {
        /// <summary>
        /// Initializes a new instance of the TargetType class
        /// </summary>
        /// <param name="session">Session to use for loading.</param>
        public TargetType(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Initializes a new instance of the TargetType class
        /// </summary>
        /// <param name="id">ItemID of the Target Type.</param>
        /// <param name="session">Session to use for loading.</param>
        public TargetType(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        ///
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            // Stored as a plain property on the system-wide object, with no validation of the
            // text.
            get { return GetPropertyString("Description"); }
            set { SetProperty("Description", value); }
        }
    }
}
