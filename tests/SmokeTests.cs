using Tridion.ContentManager;
using Tridion.ContentManager.CommunicationManagement;
using Xunit;

namespace Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Smoke()
        {
            using (Session session = TestData.Session())
            {
                Assert.Equal("root", session.User.Title);
                Publication publication = (Publication)session.GetObject("tcm:0-1-1");
                Assert.Equal("Building Blocks", publication.RootFolder.Title);
                Assert.Equal("Root", publication.RootStructureGroup.Title);
                Assert.Equal("tcm:1-2-2", session.GetObject("/webdav/Test%20Publication/Building%20Blocks").Id.ToString());
            }
        }
    }
}
