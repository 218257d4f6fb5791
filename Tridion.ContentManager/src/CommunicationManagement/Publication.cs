using System;
using System.Collections.Generic;
using System.Xml;

using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.Interop.TDSBL;
using Tridion.ContentManager.Interop.TDSDefines;
using Tridion.Logging;

namespace Tridion.ContentManager.CommunicationManagement
{
    /// <summary>
    /// Represents a Publication.
    /// </summary>
    [Publishable(true)]
    public class Publication : Repository
    {
        #region Constructors
        /// <summary>
        /// Constructor to create a new Publication.
        /// </summary>
        /// <param name="session">Session instance providing environment to work within</param>
        public Publication(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Constructur for retreiving an existing Publication.
        /// </summary>
        /// <param name="id">Fully qualified identifier of existing Publication item</param>
        /// <param name="session">Session instance providing environment to work within</param>
        public Publication(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Constructor to create instance of Publication from MPEL of Publication.
        /// </summary>
        /// <param name="xmlRepresentation">Xml representation of Publication</param>
        /// <param name="session">Session instance providing environment to work within</param>
        public Publication(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// The <link StructureGroup, structure group> that represents the root of a Publication.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public StructureGroup RootStructureGroup
        {
            get
            {
                // A fresh filter with only an ItemType condition; the first returned structure
                // group counts as the root.
                Filter lFilter = new Filter();
                lFilter.Conditions["ItemType"] = ItemType.StructureGroup;
                IList<RepositoryLocalObject> structureGroupCollection = GetItems(lFilter);
                // Null when no structure groups are listed. The Count check assumes GetItems
                // returns a list, even though its documentation allows null for an empty result.
                return (structureGroupCollection.Count > 0) ? (StructureGroup)structureGroupCollection[0] : null;
            }
        }

        /// <summary>
        /// Path to folder where content should be stored for this Publication.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public string PublicationPath
        {
            get
            {
                return GetPropertyString("PublicationPath");
            }
            set
            {
                SetProperty("PublicationPath", value);
            }
        }

        /// <summary>
        /// Type of this Publication. (not localized)
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public string PublicationType
        {
            get
            {
                return GetPropertyString("PublicationType");
            }
            set
            {
                SetProperty("PublicationType",value);
            }
        }

        /// <summary>
        /// URL for this Publication.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public string PublicationUrl
        {
            get
            {
                // The stored property name is "PublicationURL", spelled differently from this
                // member name.
                return GetPropertyString("PublicationURL");
            }
            set
            {
                SetProperty("PublicationURL", value);
            }
        }

        /// <summary>
        /// Folder where all multimedia-content should be published to.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public string MultimediaPath
        {
            get
            {
                return GetPropertyString("MultimediaPath");
            }
            set
            {
                SetProperty("MultimediaPath", value);
            }
        }

        /// <summary>
        /// Directory URL which all multimedia-content should use.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public string MultimediaUrl
        {
            get
            {
                // The stored property name is "MultimediaURL", spelled differently from this
                // member name.
                return GetPropertyString("MultimediaURL");
            }
            set
            {
                SetProperty("MultimediaURL", value);
            }
        }

        /// <summary>
        /// Default component template which is used when linking to a content item in a resolving link tag.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public ComponentTemplate DefaultComponentTemplate
        {
            get
            {
                return GetPropertyObject<ComponentTemplate>("DefaultComponentTemplate");
            }
            set
            {
                SetProperty("DefaultComponentTemplate", value);
            }
        }

        /// <summary>
        /// Default page template which is used when linking to a content item in a resolving link tag.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public PageTemplate DefaultPageTemplate
        {
            get
            {
                return GetPropertyObject<PageTemplate>("DefaultPageTemplate");
            }
            set
            {
                SetProperty("DefaultPageTemplate", value);
            }
        }

        /// <summary>
        /// Default Template Building Block.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public TemplateBuildingBlock DefaultTemplateBuildingBlock
        {
            get
            {
                return GetPropertyObject<TemplateBuildingBlock>("DefaultTemplateBuildingBlock");
            }
            set
            {
                SetProperty("DefaultTemplateBuildingBlock", value);
            }
        }
        #endregion Public Properties
    }
}
