// ReSharper disable CheckNamespace

namespace Tridion.ContentManager.CommunicationManagement
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// An interface representing a publish location of a publication.
    /// </summary>
    public interface IPublishLocation
    {
        /// <summary>
        /// Gets the logical path of the publish location.
        /// </summary>
        string PublishLocationPath { get; }

        /// <summary>
        /// Gets the URL with which the publish location can be accessed.
        /// </summary>
        string PublishLocationUrl { get; }
    }
}
