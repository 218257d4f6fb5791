/*
 * Checks communication-management items read from test data: a page with its page template,
 * component presentations, conditions, structure group and publication, and how include
 * instructions in templates are kept, expanded or refused depending on how the template is loaded.
 */
using System.Linq;
using Tridion.ContentManager;
using Tridion.ContentManager.CommunicationManagement;
using Tridion.ContentManager.ContentManagement;
using Xunit;

namespace Tests
{
    public class PageTemplateTests
    {
        [Fact]
        public void PageWithItsTemplatesStructureGroupAndPublication()
        {
            using (Session session = TestData.Session())
            {
                // Worked example: publication URL "/test" plus structure group directory "section"
                // plus file name "index" and the page template's extension "html" give
                // "/test/section/index.html"; PublishPath is the same folders with backslashes.
                Page page = (Page)session.GetObject("/webdav/Test%20Publication/Root/Section/Home.tpg");
                Assert.Equal("index", page.FileName);
                Assert.True(page.IsPageTemplateInherited);
                Assert.Equal(@"\test\section", page.PublishPath);
                Assert.Equal("/test/section/index.html", page.PublishLocationUrl);
                // Approval statuses are compared by their numeric Position.
                Assert.Equal(500, page.ApprovalStatus.Position);

                PageTemplate pageTemplate = page.PageTemplate;
                Assert.Equal("html", pageTemplate.FileExtension);
                Assert.Equal("Template Parameters", pageTemplate.ParameterSchema.Title);

                ComponentPresentation first = page.ComponentPresentations[0];
                Assert.Equal(2, page.ComponentPresentations.Count);
                Assert.Equal("News", first.Component.Title);
                // The first presentation has exactly one condition, negated; the second has none.
                Assert.True(first.Conditions.Single().Negate);
                Assert.Equal("Sports Fans", first.Conditions.Single().TargetGroup.Title);
                Assert.Empty(page.ComponentPresentations[1].Conditions);

                ComponentTemplate template = first.ComponentTemplate;
                Assert.Equal("XSLT", template.TemplateType);
                Assert.Equal("HTML Fragment", template.OutputFormat);
                Assert.Equal(200, template.Priority);
                Assert.True(template.AllowOnPage);
                Assert.Equal("Article", template.RelatedSchemas.Single().Title);
                Assert.Equal("Interests", template.TrackingCategories.Single().Title);
                Assert.False(template.ApprovalStatus.IsDeleted);

                // The page's parent is a structure group that sets its own default page template,
                // which the page inherits.
                StructureGroup structureGroup = (StructureGroup)page.OrganizationalItem;
                Assert.Equal("section", structureGroup.Directory);
                Assert.False(structureGroup.IsDefaultPageTemplateInherited);
                Assert.Equal(pageTemplate.Id, structureGroup.DefaultPageTemplate.Id);
                Assert.True(structureGroup.IsActive);

                Publication publication = (Publication)session.GetObject("tcm:0-1-1");
                Assert.Equal("/test", publication.PublicationUrl);
                Assert.Equal(template.Id, publication.DefaultComponentTemplate.Id);
                Assert.Equal(pageTemplate.Id, publication.DefaultPageTemplate.Id);
                Assert.Equal("Site", publication.DefaultTemplateBuildingBlock.Title);
            }
        }

        [Fact]
        public void IncludesAreExpandedOnlyWhenLoadedExpanded()
        {
            using (Session session = TestData.Session())
            {
                // Loaded normally, both DynamicTemplate and Content keep their xsl:include
                // instructions with the included block's URI.
                ComponentTemplate plain = (ComponentTemplate)session.GetObject("tcm:1-403-32");
                Assert.Contains("xsl:include href=\"tcm:1-401-2048\"", plain.DynamicTemplate);
                Assert.Contains("xsl:include href=\"tcm:1-400-2048\"", plain.Content);

                ComponentTemplate expanded = (ComponentTemplate)session.GetObject("tcm:1-403-32");
                // An expanded load replaces include instructions with the included stylesheet's
                // variables and templates inline.
                expanded.Load(LoadFlags.Expanded);
                // The dynamic template is expanded by the object, the content by the read.
                Assert.Equal("<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">"
                    + "<xsl:template name=\"format\"><b><xsl:value-of select=\"$site\" /></b></xsl:template></xsl:stylesheet>",
                    expanded.DynamicTemplate);
                // Nested: tcm:1-400-2048 includes the same block by its WebDAV URL.
                Assert.Equal("<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">"
                    + "<xsl:variable name=\"site\" select=\"'Test'\" /><xsl:template name=\"format\"><b><xsl:value-of select=\"$site\" /></b></xsl:template>"
                    + "<xsl:template match=\"/\"><xsl:call-template name=\"format\" /></xsl:template></xsl:stylesheet>",
                    expanded.Content);
            }
        }

        [Fact]
        public void InvalidIncludesAreRefused()
        {
            using (Session session = TestData.Session())
            {
                // For each of these templates Load succeeds, and the failure appears only when
                // DynamicTemplate is read, with a different exception type per template.
                ComponentTemplate schemaInclude = (ComponentTemplate)session.GetObject("tcm:1-408-32");
                schemaInclude.Load(LoadFlags.Expanded);
                Assert.Throws<InvalidIncludeException>(() => schemaInclude.DynamicTemplate);

                ComponentTemplate scriptInclude = (ComponentTemplate)session.GetObject("tcm:1-409-32");
                scriptInclude.Load(LoadFlags.Expanded);
                Assert.Throws<MixedLanguagesException>(() => scriptInclude.DynamicTemplate);

                ComponentTemplate loopInclude = (ComponentTemplate)session.GetObject("tcm:1-411-32");
                loopInclude.Load(LoadFlags.Expanded);
                Assert.Throws<InvalidIncludeException>(() => loopInclude.DynamicTemplate);

                TemplateBuildingBlock loop = (TemplateBuildingBlock)session.GetObject("tcm:1-410-2048");
                // For this building block the expanded Load itself throws, with a message about
                // including itself; a later plain load succeeds and the content still refers to
                // the block's own URI.
                Assert.Contains("includes itself", Assert.Throws<KernelException>(() => loop.Load(LoadFlags.Expanded)).Message);
                loop.Load(LoadFlags.None);
                Assert.Contains("tcm:1-410-2048", loop.Content);
            }
        }
    }
}
