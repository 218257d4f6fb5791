using System;
using Tridion.ContentManager.ContentManagement;
using Tridion.Localization;
using Tridion.Logging;

namespace Tridion.ContentManager
{
	/// <summary>
	/// Exception that occurs when an include is invalid.
	/// </summary>
	/// <remarks>By design, this exception is logged when it is constructed.</remarks>
	public class InvalidIncludeException : KernelException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidIncludeException"/> class
		/// with a given message.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		/// <param name="category">
		/// The <see cref="T: LogCategory"/>
		/// </param>
		public InvalidIncludeException(LocalizableMessage message, LogCategory category) : base(message, TcmErrorCode.InvalidInclude, category){}
	}
}
