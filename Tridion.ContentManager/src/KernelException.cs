using System;
using System.Xml;
using Tridion.ContentManager.Localization;
using Tridion.Localization;

namespace Tridion.ContentManager
{
	/// <summary>
	/// An exception caused by something going wrong in DotNetKernel.
	/// </summary>
	[Serializable]
	public class KernelException: LocalizableException
	{
		/// <summary>Create a new KernelException object.</summary>
		/// <param name="message">The localizable message explaining the exception.</param>
		/// <param name="errorCode">An error code to be attached to the exception.</param>
		/// <param name="category"></param>
		public KernelException(LocalizableMessage message, TcmErrorCode errorCode, LogCategory category)
			: base(message, null, errorCode, category)
		{
		}

		/// <summary>Create a new KernelException object.</summary>
		/// <param name="message">The localizable message explaining the exception.</param>
		/// <param name="errorCode">An error code to be attached to the exception.</param>
		/// <param name="category"></param>
		/// <param name="inner">The inner exception.</param>
		public KernelException(LocalizableMessage message, TcmErrorCode errorCode, LogCategory category, Exception inner)
			: base(message, inner, errorCode, category)
		{
		}

		// Helper functions

		public static Exception CreateFromCOMException(System.Runtime.InteropServices.COMException e)
		{
			// The message of a COM exception raised by the kernel may hold an XML error document;
			// anything else is passed back unchanged.
			XmlDocument xmlDoc = Tridion.XmlUtilities.GetNewXmlDocument();
			try
			{
				xmlDoc.LoadXml(e.Message);
			}
			catch (XmlException)
			{
				// Exception message was not XML -> ignore
				return e;
			}

			// Are we dealing with a kernel error returning as XML here?
			XmlElement error = xmlDoc.DocumentElement;
			// Only a tcm Error root is treated as a kernel error; other XML documents return the
			// original exception.
			if ((error.NamespaceURI != "http://www.tridion.com/ContentManager/5.0") ||
				(error.LocalName != "Error"))
			{
				return e;
			}
			TcmErrorCode errorCode = TcmErrorCode.GeneralError;
			// The HRESULT is negative as an int, so the cast to uint must not be overflow-checked.
			unchecked
			{
				uint hresult = (uint)e.ErrorCode;
				// Only codes in the 0x8004xxxx range map to TcmErrorCode; for 0x80040123 the code
				// is 0x123. Other codes stay GeneralError.
				if (((hresult >> 16) == 0x8004))
				{
					errorCode = (TcmErrorCode)(hresult - 0x80040000);
				}
			}

			// Read the error category
			LogCategory category;
			string categoryString;
			// A missing or unknown Category attribute makes Enum.Parse throw; that is logged and
			// General is used instead.
			try
			{
				categoryString = error.GetAttribute("Category");
				category = (LogCategory)Enum.Parse(typeof(LogCategory), categoryString);
			}
			catch (Exception Ex)
			{
				TcmLogger.Write(Ex, System.Diagnostics.TraceEventType.Warning);
				category = LogCategory.General;
			}


			// Read the actual error message
			try
			{
				XmlNamespaceManager manager = Tridion.XmlUtilities.GetNamespaceManager();
				XmlElement errorLine = (XmlElement)error.SelectSingleNode("/tcm:Error/tcm:Line[@Cause='true']", manager);

				// errorLine may still be null if the XML error document does not contain a Cause='true' element. Select the first Line in that case.
				if (errorLine == null)
				{
					// Without a cause line the first Line is used, and with no Line at all the
					// original exception is returned.
					errorLine = (XmlElement)error.SelectSingleNode("/tcm:Error/tcm:Line[1]", manager);

					if(errorLine == null)
					{
						return e;
					}
				}
					
				LocalizableMessage messageText = GetLocalizableErrorMessage(errorLine);

				// Only these codes get a more specific type; every other code becomes a plain
				// KernelException.
				switch (errorCode)
				{
					case TcmErrorCode.PermissionDenied:
					case TcmErrorCode.AccessDenied:
						return new AccessDeniedException(messageText, errorCode, category);
					case TcmErrorCode.ItemDoesNotExist:
						return new ItemDoesNotExistException(messageText, errorCode, category);
					case TcmErrorCode.InvalidURL:
					case TcmErrorCode.InvalidURI:
						return new InvalidUriException(messageText, errorCode, category);
					default:
						return new KernelException(messageText, errorCode, category);
				}

			}
			catch (Exception ex)
			{
				TcmLogger.Write(ex, System.Diagnostics.TraceEventType.Warning);
				return e;
			}
		}

		/// <summary>
		/// With a MessageID the message is a resource with tokens as arguments; without one the
		/// line text goes into msgError.
		/// </summary>
		private static LocalizableMessage GetLocalizableErrorMessage(XmlElement errorLine)
		{
			LocalizableMessage messageText;
			if (errorLine.HasAttribute("MessageID"))
			{
				// First Token is the ID of the message.
				int resourceId = int.Parse(errorLine.GetAttribute("MessageID"));
				string resourceName = ResourceConstantLookup.GetResourceName(resourceId);

				// Retrieve any tokens that may be attached.
				XmlNamespaceManager manager = XmlUtilities.GetNamespaceManager();
				XmlNodeList tokenNodes = errorLine.SelectNodes("tcm:Token", manager);
				// Arguments keep the document order of the Token elements.
				object[] arguments = new object[tokenNodes.Count];
				int i = 0;
				foreach (XmlElement tokenNode in tokenNodes)
				{
					string token = tokenNode.InnerText;
					// A token such as RESID_42 refers to resource 42 and becomes a nested
					// localizable message; the prefix is six characters long.
					if (token.StartsWith("RESID_"))
					{
						int id = int.Parse(token.Substring(6));
						string name = ResourceConstantLookup.GetResourceName(id);
						arguments[i] = new LocalizableMessage(name);
					}
					else
					{
						arguments[i] = token;
					}
					i++;
				}

				messageText = new LocalizableMessage(resourceName, arguments);
			}
			else
			{
				string text = errorLine.InnerText;
				messageText = new LocalizableMessage("msgError", text);
			}


				return messageText;
		}
	}
}
