using System;

namespace Tridion.ContentManager
{
    /// <summary>
    /// Indicates whether objects of the marked class can be published.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class PublishableAttribute : Attribute
    {
        /// <summary>
        /// Inherited = true lets subclasses such as User and Group carry Trustee's
        /// Publishable(true) marking without repeating it.
        /// </summary>
        private Boolean _isPublishable;

        /// <summary>
        /// Initializes a new instance of the <see cref="PublishableAttribute"/> class.
        /// </summary>
        /// <param name="isPublishable">Whether objects of the marked class can be published.</param>
        public PublishableAttribute(Boolean isPublishable)
        {
            _isPublishable = isPublishable;
        }

        /// <summary>
        /// Gets a value indicating whether objects of the marked class can be published.
        /// </summary>
        public Boolean IsPublishable
        {
            get { return _isPublishable; }
        }
    }
}
