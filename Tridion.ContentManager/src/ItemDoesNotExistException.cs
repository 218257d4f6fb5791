using System;
using Tridion.ContentManager.ContentManagement;
using Tridion.Localization;
using Tridion.Logging;

namespace Tridion.ContentManager
{
	/// <summary>
	/// Exception that occurs when an <code>IdentifiableObject</code> with a given
	/// <code>TcmUri</code> could not be created.
	/// </summary>
	/// <remarks>By design, this exception is logged when it is constructed.</remarks>
	public class ItemDoesNotExistException : KernelException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ItemDoesNotExistException"/> class
		/// with a given message.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		/// <param name="errorCode">
		/// The error code that groups this exception with others.
		/// </param>
		/// <param name="category">
		/// The <see cref="T: LogCategory"/>
		/// </param>
		public ItemDoesNotExistException(LocalizableMessage message, TcmErrorCode errorCode, LogCategory category) 
			: base(message, errorCode, category){}
	}
}
