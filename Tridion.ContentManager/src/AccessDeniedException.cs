using Tridion.ContentManager.Localization;
using Tridion.Localization;

namespace Tridion.ContentManager
{
	/// <summary>
	/// An exception caused by something going wrong in DotNetKernel related to access rights.
	/// </summary>
	public class AccessDeniedException : KernelException
	{
		/// <summary>Create a new AccessDeniedException object.</summary>
		/// <param name="message">The localizable message explaining the exception.</param>
		/// <param name="errorCode">An error code to be attached to the exception.</param>
		/// <param name="category"></param>
		public AccessDeniedException(LocalizableMessage message, TcmErrorCode errorCode, LogCategory category)
			: base(message, errorCode, category)
		{
		}
	}
}
