/*
 * Checks binary content read through the object API on the test data. For a multimedia component
 * it checks the file name, size, MIME type and extensions, and that its bytes equal the stored
 * data file both as an array and when written to a stream. It also covers a binary template
 * building block, which has no multimedia type, items with no binary content at all, and a binary
 * whose file is missing.
 */
using System.IO;
using Tridion.ContentManager;
using Tridion.ContentManager.CommunicationManagement;
using Tridion.ContentManager.ContentManagement;
using Xunit;

namespace Tests
{
    public class BinaryTests
    {
        [Fact]
        public void ReadsTheBinaryOfAMultimediaComponentAndOfABinaryTemplate()
        {
            using (Session session = TestData.Session())
            {
                BinaryContent logo = ((Component)session.GetObject("tcm:1-331")).BinaryContent;
                Assert.Equal(new object[] { "logo.png", 16, "image/png", "png" },
                    new object[] { logo.Filename, logo.FileSize, logo.MultimediaType.MimeType, string.Join(",", logo.MultimediaType.FileExtensions) });
                MultimediaType type = logo.MultimediaType;
                // Setting the extensions twice shows that a set replaces the whole list rather
                // than adding to it, so only png and apng remain.
                type.FileExtensions = new[] { "gif" };
                type.FileExtensions = new[] { "png", "apng" };
                Assert.Equal(new[] { "png", "apng" }, type.FileExtensions);
                byte[] bytes = logo.GetByteArray();
                Assert.Equal(File.ReadAllBytes(Path.Combine(TestData.Folder("data"), "comp-331.bin")), bytes);
                MemoryStream stream = new MemoryStream();
                logo.WriteToStream(stream);
                Assert.Equal(bytes, stream.ToArray());

                BinaryContent helper = ((TemplateBuildingBlock)session.GetObject("tcm:1-332-2048")).BinaryContent;
                // The size is compared with the length of the template's own bytes, so the check
                // holds for whatever file is stored.
                Assert.Equal(new object[] { "helper.dll", helper.FileSize, null }, new object[] { helper.Filename, helper.GetByteArray().Length, helper.MultimediaType });
            }
        }

        [Fact]
        public void OnlyMultimediaComponentsAndBinaryTemplateTypesHaveBinaryContent()
        {
            using (Session session = TestData.Session())
            {
                Assert.Null(((Component)session.GetObject("tcm:1-343")).BinaryContent);
                Assert.Null(((TemplateBuildingBlock)session.GetObject("tcm:1-333-2048")).BinaryContent);
            }
        }

        [Fact]
        public void MissingBinaryIsItemDoesNotExist()
        {
            using (Session session = TestData.Session())
            {
                BinaryContent lost = ((Component)session.GetObject("tcm:1-334")).BinaryContent;
                // Getting BinaryContent still succeeds; the missing file only shows when the bytes
                // are read.
                Assert.Throws<ItemDoesNotExistException>(() => lost.GetByteArray());
            }
        }
    }
}
