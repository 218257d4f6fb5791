/*
 * Reads the version history and lock state of one component, and checks which version render mode
 * returns. ActivateRenderMode changes what GetObject returns on that session until
 * DeActivateRenderMode is called. RenderedTitle therefore always switches it off in a finally
 * block, so one session can serve several calls in a row.
 */
using System;
using System.Linq;
using Tridion.ContentManager;
using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.Workflow;
using Xunit;

namespace Tests
{
    public class VersionTests
    {
        [Fact]
        public void ListsVersionsAndReadsTheLock()
        {
            using (Session session = TestData.Session())
            {
                Component note = (Component)session.GetObject("tcm:1-320");
                // Version ids carry a -vN suffix and are listed from oldest to newest.
                Assert.Equal(new[] { "tcm:1-320-v1", "tcm:1-320-v2", "tcm:1-320-v3" },
                    note.GetListVersions(null).SelectNodes("*/@ID").Cast<System.Xml.XmlNode>().Select(id => id.Value));
                VersionedItem first = note.GetVersions(null)[0];
                Assert.Equal(new object[] { "First note", 1, 0, "root", false, LockType.None },
                    new object[] { first.Title, first.Version, first.Revision, first.Revisor.Title, first.IsCheckedOut, first.LockType });
                // A single version returns an empty rollback-comments element, while the component
                // itself returns a ListRollbackComments element holding one comment.
                Assert.Empty(first.GetRollbackComments().ChildNodes);
                System.Xml.XmlElement comments = note.GetRollbackComments();
                Assert.Equal("ListRollbackComments", comments.LocalName);
                // The Comment child is looked up in the comment element's own namespace, so no
                // namespace is hard-coded here.
                Assert.Equal(new[] { "Back to the first text" }, comments.ChildNodes.Cast<System.Xml.XmlElement>().Select(comment => comment["Comment", comment.NamespaceURI].InnerText));

                // Outside render mode the title is "Draft note" although the item is checked out,
                // so the edited text is seen only through render mode.
                Assert.Equal(new object[] { "Draft note", 2, true, LockType.CheckedOut, "DOMAIN\\editor", new DateTime(2024, 6, 1, 10, 0, 0) },
                    new object[] { note.Title, note.Version, note.IsCheckedOut, note.LockType, note.CheckOutUser.Title, note.CheckOutDate });
            }
        }

        [Fact]
        public void RenderModeTakesTheDynamicVersionWhenEveryCheckPasses()
        {
            using (Session root = TestData.Session())
            using (Session editor = TestData.Session("DOMAIN\\editor"))
            {
                // checkDynamicVersion alone picks the edited version. checkLockUser keeps it only
                // for the lock holder, editor. Of the two minimum approval statuses,
                // tcm:0-361-131074 allows the edited version and tcm:0-362-131074 does not.
                Assert.Equal("Draft note", RenderedTitle(root, false, null, false));
                Assert.Equal("Draft note, edited", RenderedTitle(root, true, null, false));
                Assert.Equal("Draft note", RenderedTitle(root, true, null, true));
                Assert.Equal("Draft note, edited", RenderedTitle(editor, true, null, true));
                Assert.Equal("Draft note, edited", RenderedTitle(root, true, "tcm:0-361-131074", false));
                Assert.Equal("Draft note", RenderedTitle(root, true, "tcm:0-362-131074", false));
            }
        }

        private static string RenderedTitle(Session session, bool checkDynamicVersion, string minApprovalStatus, bool checkLockUser)
        {
            // A null minimum approval status is passed on as null without a lookup.
            session.ActivateRenderMode(checkDynamicVersion,
                minApprovalStatus == null ? null : (ApprovalStatus)session.GetObject(minApprovalStatus), checkLockUser);
            try
            {
                return session.GetObject("tcm:1-320").Title;
            }
            finally
            {
                session.DeActivateRenderMode();
            }
        }

        [Fact]
        public void VersionsOfAnUnknownItemIsItemDoesNotExist()
        {
            using (Session session = TestData.Session())
            {
                Component missing = (Component)session.GetObject("tcm:1-398");
                Assert.Throws<ItemDoesNotExistException>(() => missing.GetVersions(null));
                // Both the version list and the rollback comments fail for an item that does not
                // exist.
                Assert.Throws<ItemDoesNotExistException>(() => missing.GetRollbackComments());
            }
        }
    }
}
