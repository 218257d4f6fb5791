/*
 * Finds a publication target by title among all targets and checks its settings, linked
 * publications and target types, minimum approval status, priority and ordered destinations with
 * their protocol fields.
 */
using System.Linq;
using Tridion.ContentManager;
using Tridion.ContentManager.CommunicationManagement;
using Xunit;

namespace Tests
{
    public class PublicationTargetTests
    {
        [Fact]
        public void PublicationTargetWithItsDestinationsAndTargetTypes()
        {
            using (Session session = TestData.Session())
            {
                // A filter without conditions returns every target; First throws if none is titled
                // "Production".
                PublicationTarget target = session.GetObjects<PublicationTarget>(new Filter()).First(item => item.Title == "Production");
                Assert.Equal("Live servers", target.Description);
                Assert.Equal("Test Publication", target.Publications.Single().Title);
                Assert.Equal("Public web site", target.TargetTypes.Single().Description);
                Assert.Equal("ASP.NET", target.TargetLanguage);
                Assert.Equal(65001, target.DefaultCodePage);
                Assert.Equal(500, target.MinApprovalStatus.Position);
                Assert.Equal(2, target.Priority);

                Destination web = target.Destinations[0];
                Assert.Equal("Web server", web.Title);
                Assert.Equal("FTP", web.Protocol.Title);
                // The ProtocolFields indexer takes an element's local name and namespace; the host
                // is that element's text.
                Assert.Equal("web.example.org", web.ProtocolFields["Host", "urn:protocol:ftp"].InnerText);
                // A destination without protocol fields has none.
                Assert.Equal("Backup", target.Destinations[1].Title);
                // The result is null, not an empty element.
                Assert.Null(target.Destinations[1].ProtocolFields);
            }
        }
    }
}
