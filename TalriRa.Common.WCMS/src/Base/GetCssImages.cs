using System;
using System.Collections.Generic;
using System.Linq;
using Tridion.ContentManager;
using Tridion.ContentManager.CommunicationManagement;
using Tridion.ContentManager.Templating;
using Tridion.ContentManager.Templating.Assembly;
using Tridion.ContentManager.ContentManagement;

namespace TalriRa.Common.WCMS.Base
{
    /// <summary>
    /// Pushes every multimedia component found in the subfolders of a configured folder into the
    /// package, so images referenced by stylesheets are published with the page.
    /// </summary>
    [TcmTemplateTitle("Get CSS Images")]
    public class GetCssImages : TemplateBase
    {
        public override void Transform(Engine engine, Package package)
        {
            //## Initialize session and debugging flags ##
            // Initialize the base templates methods and properties
            Initialize(engine, package);

            // Get the ouput publication/page

            // Get the publication uri to find the TBBs folder for CSS backgrounds.
            Page page = GetPage();
            // The root folder's WebDAV URL ends with the publication's own segment, so cutting
            // after the last slash leaves the base that the default folder path is appended to.
            string uri = (page.ContextRepository as Publication).RootFolder.WebDavUrl;

            // Remove the last part of the publication uri, this will be the publication name
            uri = uri.Substring(0, uri.LastIndexOf("/"));

            // Get the specified binaries folder path from the package
            string backgroundFolderPath = package.GetValue("ImageFolderPath");
            // Without an "ImageFolderPath" package value, the path falls back to the page layouts
            // TBB folder of the same publication.
            if (backgroundFolderPath == null)//Defaults
                backgroundFolderPath = uri + "/Building%20Blocks/System/TBBs/TBBs%20-%20Page%20Layouts";
            Logger.Debug(string.Format("Looking for folder: {0}", backgroundFolderPath));
            // A path that resolves to nothing or to a non-folder gives null here, which stops the
            // template and leaves the package as it was.
            Folder folder = engine.GetObject(backgroundFolderPath) as Folder;
            if (folder == null)
            {
                Logger.Error(string.Format("Could not find folder {0} in CMS. Exiting...", backgroundFolderPath));
                return;
            }
            Logger.Debug("Localizing folder uri to: " + engine.LocalizeUri(folder.Id));

            // localize the uri of the folder to the target publication
            folder = engine.GetObject(engine.LocalizeUri(folder.Id)) as Folder;

            // Get all subfolders binaries 
            Filter filter = new Filter();
            // The search is recursive, so nested subfolders are scanned too, but binaries sitting
            // directly in the top folder are never read.
            filter.Conditions["ItemType"] = ItemType.Folder;
            filter.Conditions["Recursive"] = true;
            foreach (Folder subfolder in folder.GetItems(filter))
            {
                if (subfolder != null)
                {
                    Logger.Debug(string.Format("Finding binary contents of folder {0}...", folder.WebDavUrl));

                    // Find all the binaries in the folder
                    Filter binaryFilter = new Filter();
                    binaryFilter.Conditions["ItemType"] = ItemType.Component;
                    // This is non-recursive because the outer folder search already reaches every
                    // nested subfolder.
                    binaryFilter.Conditions["Recursive"] = false;
                    foreach (Component component in subfolder.GetItems(binaryFilter))
                    {
                        if (component.ComponentType == ComponentType.Multimedia)
                        {
                            // Copy the binary binary to the package
                            string binaryFilename = Utilities.GetFilename(component.BinaryContent.Filename);

                            // Package items are looked up by file name, so two components with the
                            // same file name clash on that name.
                            Item existingItem = package.GetByName(binaryFilename);
                            bool addItem = true;
                            if (existingItem != null)
                            {
                                Logger.Debug("An item with the same name exists in the package");
                                KeyValuePair<string, string> keyValueUri = new KeyValuePair<string, string>("TCMURI", component.Id.ToString());
                                // A skip happens only when the existing item carries this
                                // component's TCMURI. A different component with the same file
                                // name is still pushed.
                                if (existingItem.Properties.Contains(keyValueUri))
                                {
                                    Logger.Debug("An item with the same uri exists in the package, we will not push it twice to the package.");
                                    addItem = false;
                                }
                            }

                            if (addItem)
                            {
                                Logger.Debug(string.Format("Pushing item {0} to the package", binaryFilename));
                                package.PushItem(binaryFilename, package.CreateMultimediaItem(component.Id));
                            }
                        }
                    }
                }
            }
        }
    }

}
