using System;
using Tridion.ContentManager.ContentManagement;
using Tridion.Localization;
using Tridion.Logging;

namespace Tridion.ContentManager
{
	/// <summary>
	/// Exception that occurs when a <code>TcmUri</code> is not
	/// in the proper format.
	/// </summary>
	/// <remarks>By design, this exception is logged when it is constructed.</remarks>
	public class InvalidUriException : KernelException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidUriException"/> class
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
		public InvalidUriException(LocalizableMessage message, TcmErrorCode errorCode, LogCategory category) : base(message, errorCode, category){}

		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidUriException"/> class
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
		/// <param name="inner">
		/// The inner exception.
		/// </param>
		public InvalidUriException(LocalizableMessage message, TcmErrorCode errorCode, LogCategory category, Exception inner) : base(message, errorCode, category, inner){}
	}
}
