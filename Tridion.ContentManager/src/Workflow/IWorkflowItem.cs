// ReSharper disable CheckNamespace

namespace Tridion.ContentManager.Workflow
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Represents a workflow item.
    /// </summary>
    public interface IWorkflowItem
	{
        /// <summary>
        /// Gets or sets the approval status of the item.
        /// </summary>
        ApprovalStatus ApprovalStatus { get; set; }
    }
}
