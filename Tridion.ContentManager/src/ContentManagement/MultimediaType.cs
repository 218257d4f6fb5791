using System.Xml;
using System.Collections.Generic;

namespace Tridion.ContentManager.ContentManagement
{
	/// <summary>
	/// Represents a multimedia (MIME) type.
	/// </summary>
	public class MultimediaType : SystemWideObject
	{
		/// <summary>
		/// Constructor. Use this constructor to create a new MultimediaType.
		/// </summary>
		/// <param name="session">The session to use</param>
		public MultimediaType(Session session) : base(session)
		{
		}

		/// <summary>
		/// Constructor. Use this constructor to create an object representation based on an existing repository item.
		/// </summary>
		/// <param name="id">The TCM URI of the MultimediaType</param>
		/// <param name="session">The session to use</param>
		public MultimediaType(TcmUri id, Session session) : base(id, session)
		{
		}

		/// <summary>
		/// The MIME type string, e.g. "application/pdf".
		/// </summary>
		public string MimeType
		{
			get
			{
				return GetPropertyString("MIMEType");
			}
			set
			{
				SetProperty("MIMEType", value);
			}
		}

		/// <summary>
		/// The collection of extensions for files of this MIME type, e.g. "pdf", "ai", "eps", "ps"...
		/// </summary>
		public ICollection<string> FileExtensions
		{
			get
			{
				// Each child element of FileExtensions is one extension, in document order.
				XmlElement fileExtensionsElement = GetPropertyElement("FileExtensions", false);

				XmlNodeList fileExtensionList = fileExtensionsElement.SelectNodes("*");
				// The returned list is a new copy; adding to it does not change the stored
				// extensions.
				List<string> fileExtensions = new List<string>(fileExtensionList.Count);
				foreach (XmlElement fileExtension in fileExtensionList)
				{
					fileExtensions.Add(fileExtension.InnerText);
				}

				return fileExtensions;
			}
			set
			{
				// A null collection is rejected; an empty one writes no FileExtension elements.
				CommonUtilities.AssertArgumentNotNull(value, "FileExtensions");

				XmlElement fileExtensionsElement = GetPropertyElement("FileExtensions", true);

				XmlDocument ownerDocument = fileExtensionsElement.OwnerDocument;
				// The given extensions replace those of an earlier assignment.
				fileExtensionsElement.RemoveAll();

				foreach (string fileExtension in value)
				{
					// Each extension gets its own FileExtension element in the tcm namespace, in
					// the order given.
					XmlElement fileExtensionElement = XmlUtilities.CreateTcmElement(ownerDocument, "FileExtension");
					fileExtensionElement.InnerText = fileExtension;
					fileExtensionsElement.AppendChild(fileExtensionElement);
				}
			}
		}
	}
}
