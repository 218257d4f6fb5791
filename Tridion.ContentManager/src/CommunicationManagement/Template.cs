using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Tridion.Logging;
using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.Interop.TDSDefines;
using Tridion.Localization;
using Tridion.ContentManager.Interop.TDSBL;
using Tridion.ContentManager.TemplateTypes;

namespace Tridion.ContentManager.CommunicationManagement
{
    /// <summary>
    /// Base-class for <link Tridion.ContentManager.CommunicationManagement.PageTemplate, PageTemplate> and 
    /// <link Tridion.ContentManager.CommunicationManagement.ComponentTemplate, ComponentTemplate>.
    /// </summary>
    public abstract class Template : VersionedItem
    {
        /// <summary>
        /// Cached on the first read of BinaryContent and never reset here, so later changes to
        /// TemplateType or the multimedia properties do not rebuild it.
        /// </summary>
        private BinaryContent _binaryContent;
        /// <summary>
        /// The building blocks whose includes ExpandXsltIncludes is expanding, outermost first.
        /// </summary>
        private readonly List<string> _expandingIncludes = new List<string>();

        #region Constructors
        /// <summary>
        /// Constructor to create a new Template.
        /// </summary>
        /// <param name="session">Session instance providing environment to work within</param>
        /// <param name="parentId">
        /// <link Tridion.ContentManager.ContentManagement.Repository, Publication> identifier or
        /// <link Tridion.ContentManager.CommunicationManagement.Folder, Folder> identifier of
        /// object where this new Template should be stored when saved
        /// </param>
        protected Template(Session session, TcmUri parentId)
            : base(session, parentId)
        {
        }

        /// <summary>
        /// Constructur for retreiving an existing Template.
        /// </summary>
        /// <param name="id">Fully qualified identifier of existing Template item</param>
        /// <param name="session">Session instance providing environment to work within</param>
        protected Template(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Constructor to create instance of Template from MPEL of Template
        /// </summary>
        /// <param name="xmlRepresentation">Xml representation of Template</param>
        /// <param name="session">Session instance providing environment to work within</param>
        protected Template(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }
        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Type
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public string TemplateType
        {
            get
            {
                // Reads the stored "Type" property; BinaryContent passes this name to
                // TemplateTypeRegistry to decide whether binary content exists.
                return GetPropertyString("Type");
            }
            set
            {
                SetProperty("Type", value);
            }
        }

        /// <summary>
        /// Content for Template as a String.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public virtual string Content
        {
            get
            {
                // Content lives as text inside a PublisherScript child of the Content element; an
                // absent child reads as an empty string rather than null.
                XmlElement xmlElemContent = GetPropertyElement("Content", false);
                XmlElement xmlElemScript =
                    xmlElemContent["PublisherScript", "http://www.tridion.com/ContentManager/5.0"];
                // Do not return null ever, same as other string properties.
                return xmlElemScript == null ? string.Empty : xmlElemScript.InnerText;
            }
            set
            {
                // Null is rejected so the getter can keep returning an empty string when no script
                // has been written.
                CommonUtilities.AssertArgumentNotNull(value, "Content");

                // Passing true here asks for the Content element to be available for writing,
                // since the script child is appended under it.
                XmlElement xmlElemContent = GetPropertyElement("Content", true);
                XmlElement xmlElemScript =
                    xmlElemContent["PublisherScript", "http://www.tridion.com/ContentManager/5.0"];
                // There is no PublisherScript element yet, create it.
                if (xmlElemScript == null)
                {
                    // The script element is created on the first write only; later writes replace
                    // its text in place.
                    xmlElemScript = XmlUtilities.CreateTcmElement(xmlElemContent.OwnerDocument, "PublisherScript");
                    xmlElemContent.AppendChild(xmlElemScript);
                }

                // Setting InnerText escapes markup, so XSLT or other script is stored as text and
                // not as child nodes.
                xmlElemScript.InnerText = value;
            }
        }

        /// <summary>
        /// Parameter Schema used to hold input for this/these Template(s).
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public Schema ParameterSchema
        {
            get
            {
                return GetPropertyObject<Schema>("ParameterSchema");
            }
            set
            {
                CommonUtilities.AssertArgumentNotNull(value, "ParameterSchema");
                SetProperty("ParameterSchema", value);
            }
        }

        /// <summary>
        /// Provides access to the binary content for this Template.
        /// Please review this class for additional relevant methods.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public BinaryContent BinaryContent
        {
            get
            {
                // Lazy Load returned object, if BinaryContent
                if (_binaryContent == null)
                {
                    // Only template types whose registry entry reports binary content get a
                    // BinaryContent object; for the others this getter returns null every time.
                    TemplateType templateType = TemplateTypeRegistry.GetTemplateType(TemplateType);
                    if (templateType.HasBinaryContent)
                    {
                        // The object is built from the multimedia properties read at this moment
                        // and is not refreshed on later property changes.
                        _binaryContent = new BinaryContent(
                            Session, GetBLClassName()
                            , (string)Id, null
                            , GetPropertyBoolean
                                  ("IsExternalMultimediaFile")
                            , GetPropertyString
                                  ("MultimediaFilename"), GetPropertyInteger(
                                                                          "MultimediaFileSize")
                            );
                    }
                }
                return _binaryContent;
            }
        }
        #endregion Public Properties

        /// <summary>
        /// Retrieves (read-only) Building Blocks, which are used by this Template.
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve used Building Blocks</param>
        /// <returns>
        /// Collection of <link Tridion.ContentManager.CommunicationManagement.TemplateBuildingBlock, TemplateBuildingBlock>
        /// containing all Used Building Blocks as defined by the filter.
        /// When the list does not contain any items then null will be returned
        /// </returns>
        public IList<TemplateBuildingBlock> GetUsedBuildingBlocks(Filter filter)
        {
            // The caller's filter is copied so forcing id-and-title columns does not alter the
            // caller's instance.
            Filter lFilter = new Filter(filter);
            // Only id and title are requested because the list rows are turned into objects, which
            // load their own data.
            lFilter.BaseColumns = ListBaseColumns.IdAndTitle;
            lFilter.AdditionalColumns.Clear();

            XmlElement elementList = GetListUsedBuildingBlocks(lFilter);
            return GetObjectsFromXmlList<TemplateBuildingBlock>(elementList);
        }

        /// <summary>
        /// Gets the used building blocks in an Xml list format
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve used Building Blocks</param>
        /// <returns>
        /// Returns the document element of a list Xml document. When the returned value is null then
        /// no container was raised during gathering the list.
        /// A <link Tridion.ContentManager.CommunicationManagement.Template.GetUsedBuildingBlocks, GetUsedBuildingBlocks>, 
        /// <link Tridion.ContentManager.CommunicationManagement.ComponentTemplate.GetUsedComponentTemplates, GetUsedComponentTemplates>
        /// and <link Tridion.ContentManager.CommunicationManagement.PageTemplate.GetUsedPageTemplates, GetUsedPageTemplates> 
        /// do raise the container if no containers are found.
        /// </returns>
        public XmlElement GetListUsedBuildingBlocks(Filter filter)
        {
            // Copied before the ItemType condition is added, so the caller's filter keeps its own
            // conditions.
            Filter lFilter = new Filter(filter);
            lFilter.Conditions["ItemType"] = ItemType.TemplateBuildingBlock;
            return GetListUsedItems(lFilter);
        }

        /// <summary>
        /// Expand includes for XSLT Building Blocks either from the database or locally
        /// </summary>
        /// <param name="xslt">The input Xslt document with the includes</param>
        /// <returns>The document with the includes expanded recursively</returns>
        protected virtual XmlDocument ExpandXsltIncludes(XmlDocument xslt)
        {
            // Works on a reparsed copy so the caller's document is left unchanged while include
            // elements are replaced.
            XmlDocument expandedDocument = XmlUtilities.GetNewXmlDocument();
            expandedDocument.LoadXml(xslt.OuterXml);
            XmlNamespaceManager NsManager = XmlUtilities.GetNamespaceManager();
            NsManager.AddNamespace("xsl", "http://www.w3.org/1999/XSL/Transform");

            // The selected nodes are copied to a list first, so removing include elements inside
            // this loop does not end the iteration.
            foreach (XmlElement include in expandedDocument.SelectNodes("//xsl:include", NsManager).Cast<XmlElement>().ToList())
            {
                string sIncludeUri = include.GetAttribute("href");
                // The href is treated as an item identifier resolved by the session, not as a file
                // path or URL.
                TcmUri includeTcmUri = Session.GetTcmUri(sIncludeUri);

                // Only Template Building Blocks may be included; any other item type stops the
                // whole expansion with an exception.
                if (includeTcmUri.ItemType != ItemType.TemplateBuildingBlock)
                {
                    throw new InvalidIncludeException(new LocalizableMessage("tdsconstant_OnlyTBBsCanBeIncluded",
                         "tdsconstant_TemplateBuildingBlocks"), LogCategory.Data);
                }

                TemplateBuildingBlock  tbb = (TemplateBuildingBlock)Session.GetObject((string)includeTcmUri);
                // Included blocks must also be XSLT, because their content is parsed as XML and
                // merged into this stylesheet.
                if (tbb.TemplateType != "XSLT")
                {
                    throw new MixedLanguagesException(new LocalizableMessage("ErrBL_Publish_IncludeMix", "XSLT",
                        tbb.TemplateType), LogCategory.Data);
                }

                XmlDocument childDocument = XmlUtilities.GetNewXmlDocument();
                childDocument.LoadXml(tbb.Content);

                // Expansion is recursive, so nested includes are flattened before the children are
                // copied; a block that includes itself, directly or through others, is refused.
                if (_expandingIncludes.Contains((string)includeTcmUri))
                {
                    throw new InvalidIncludeException(new LocalizableMessage("ErrBL_Publish_RecursiveInclude",
                        sIncludeUri), LogCategory.Data);
                }
                _expandingIncludes.Add((string)includeTcmUri);
                XmlDocument expandedChildDocument;
                try
                {
                    expandedChildDocument = ExpandXsltIncludes(childDocument);
                }
                finally
                {
                    _expandingIncludes.Remove((string)includeTcmUri);
                }
                XmlNode newChild;
                XmlNode parentNode = include.ParentNode;

                // Only the children of the included stylesheet's root are copied, so its root
                // xsl:stylesheet element is dropped and its declarations take its place.
                foreach (XmlNode childNode in expandedChildDocument.DocumentElement.ChildNodes)
                {
                    // Nodes from another document must be imported before insertion, otherwise
                    // InsertBefore throws.
                    newChild = expandedDocument.ImportNode(childNode, true);
                    parentNode.InsertBefore(newChild, include);
                }
                // Removed only after all children are inserted, because InsertBefore uses the
                // include element as its anchor.
                parentNode.RemoveChild(include);
            }

            return expandedDocument;
        }
    }
}
