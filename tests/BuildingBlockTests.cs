/*
 * Exercises three building blocks: FixedActivateTracking, GetCssImages, and the renderer that
 * NewPlayer loads by name. Each runs in a session opened as root on the exampledata folder. Each
 * test builds an engine with NewEngine, fills a package with NewPackage and calls Transform. It
 * then checks the output item, the names of the pushed items, package values, the binaries the
 * engine collected, or the trace log. Most expected output is derived from the example's HTML
 * files by string replacement, so those files and the literals here must change together.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TalriRa.Common.WCMS.Base;
using Tridion.ContentManager;
using Tridion.ContentManager.CommunicationManagement;
using Tridion.ContentManager.Templating;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The building blocks run the way the example host runs them: an engine for an item and its
    /// template, and a package with the output and the parameters, on the example's data.
    /// </summary>
    public class BuildingBlockTests
    {
        /// <summary>
        /// The suffixes 128, 256 and 32 are the item type numbers that BLObject.ItemTypes gives
        /// Page, PageTemplate and ComponentTemplate.
        /// </summary>
        private const string Page = "tcm:2-32-128";
        private const string PageTemplate = "tcm:2-31-256";
        private const string Article = "tcm:2-24";
        private const string PlainTemplate = "tcm:2-30-32";
        /// <summary>
        /// URL-escaped WebDAV path of the image folder, passed as the ImageFolderPath parameter;
        /// one test appends "/Nothing" to it to name a folder that does not exist.
        /// </summary>
        private const string Images = "/webdav/Example%20Publication/Building%20Blocks/System/TBBs/TBBs%20-%20Page%20Layouts/Images";
        /// <summary>
        /// Each entry is split at its first '=' by NewPackage, so the embed code read from the file
        /// may itself hold '=' characters. Its trailing whitespace is trimmed.
        /// </summary>
        private static readonly string[] PlayerParameters =
        {
            "VideoEmbedCode=" + File.ReadAllText(ExampleFile("video-embed.html")).TrimEnd(),
            "JavascriptSource=/webdav/Example%20Publication/Building%20Blocks/swfobject.js",
            "PlayerSource=tcm:2-28"
        };

        [Fact]
        public void FixedActivateTrackingAddsIncrementTagsAfterPresentationsWithTrackedKeywords()
        {
            using (Session session = TestData.SessionOn("exampledata", "root"))
            {
                Engine engine = NewEngine(session, Page, PageTemplate);
                string output = File.ReadAllText(ExampleFile("page-output.html"));
                Package package = NewPackage(engine, ContentType.Text, output);

                new FixedActivateTracking().Transform(engine, package);

                // Only the first presentation's template tracks "Interests", which holds two of the
                // article's three keywords; the second (self-closing) presentation is left alone.
                string increments = "<tcdl:IncrementTrackingKey name=\"Sports &amp; Games\" tcmURI=\"tcm:2-24\"/>"
                    + "<tcdl:IncrementTrackingKey name=\"Music\" tcmURI=\"tcm:2-24\"/>";
                // Replace acts on every closing ComponentPresentation tag, so this expectation
                // relies on the page output holding exactly one such tag.
                Assert.Equal(output.Replace("</tcdl:ComponentPresentation>", "</tcdl:ComponentPresentation>" + increments), package.GetValue(Package.OutputName));
            }
        }

        [Fact]
        public void FixedActivateTrackingRefusesOutputThatHoldsTargetGroups()
        {
            using (Session session = TestData.SessionOn("exampledata", "root"))
            {
                Engine engine = NewEngine(session, Page, PageTemplate);
                string text = "<p><tcdl:TargetGroup/></p>";
                string xml = "<body xmlns:tcdl=\"urn:example:tcdl\"><tcdl:TargetGroup/></body>";

                // Target groups are refused in both text and XML output, with the same message.
                foreach (Package package in new[] { NewPackage(engine, ContentType.Text, text), NewPackage(engine, ContentType.Xml, xml) })
                {
                    Exception e = Assert.Throws<InvalidOperationException>(() => new FixedActivateTracking().Transform(engine, package));
                    Assert.Equal("Target Group information already added to the output", e.Message);
                }
            }
        }

        [Fact]
        public void GetCssImagesPushesMultimediaOfTheNestedSubfoldersOfTheDefaultFolder()
        {
            using (Session session = TestData.SessionOn("exampledata", "root"))
            {
                Engine engine = NewEngine(session, Page, PageTemplate);
                Package package = NewPackage(engine, ContentType.Text, "<html/>");

                new GetCssImages().Transform(engine, package);

                // Not the logo directly in the folder, nor the normal component beside the background.
                Assert.Equal(new[] { "Output", "background.gif", "icon.png" }, package.ItemNames);
                Item icon = package.GetByName("icon.png");
                Assert.Equal("tcm:2-21", icon.Properties["TCMURI"]);
                Assert.Equal("PNG icon", icon.GetAsString());
            }
        }

        [Fact]
        public void GetCssImagesSearchesTheGivenFolderAndSkipsItemsAlreadyInThePackage()
        {
            using (Session session = TestData.SessionOn("exampledata", "root"))
            {
                Engine engine = NewEngine(session, Page, PageTemplate);
                // icon.png is pushed beforehand, so after the transform it must still appear only
                // once.
                Package package = NewPackage(engine, ContentType.Text, "<html/>", "ImageFolderPath=" + Images);
                package.PushItem("icon.png", package.CreateMultimediaItem(new TcmUri("tcm:2-21")));

                new GetCssImages().Transform(engine, package);

                Assert.Equal(new[] { "Output", "ImageFolderPath", "icon.png" }, package.ItemNames);

                // A folder that is not there is logged, and the package stays as it was.
                Package missing = NewPackage(engine, ContentType.Text, "<html/>", "ImageFolderPath=" + Images + "/Nothing");
                // The listener goes on the process-wide Trace.Listeners and is removed in the
                // finally block, so a failing transform does not leave it attached for other
                // tests.
                StringWriter log = new StringWriter();
                TextWriterTraceListener listener = new TextWriterTraceListener(log);
                Trace.Listeners.Add(listener);
                try
                {
                    new GetCssImages().Transform(engine, missing);
                }
                finally
                {
                    Trace.Listeners.Remove(listener);
                }
                // Flushing first makes sure everything the listener wrote has reached the
                // StringWriter before it is read.
                listener.Flush();
                Assert.Contains("Error GetCssImages: Could not find folder " + Images + "/Nothing in CMS. Exiting...", log.ToString());
                Assert.Equal(new[] { "Output", "ImageFolderPath" }, missing.ItemNames);
            }
        }

        [Fact]
        public void JWPlayerReplacesLinksToVideosWithTheEmbedMarkup()
        {
            using (Session session = TestData.SessionOn("exampledata", "root"))
            {
                Engine engine = NewEngine(session, Article, PlainTemplate);
                string output = File.ReadAllText(ExampleFile("video-output.html"));
                Package package = NewPackage(engine, ContentType.Text, output, PlayerParameters);

                NewPlayer().Transform(engine, package);

                // {0} is the video width, {1} the file URL and {2} the title. The intro becomes
                // width 640 with a local flv URL that carries tcm2-25. The launch becomes width
                // 480 with its external mp4 URL.
                string markup = "<div class=\"video\"><script src=\"/example/media/swfobject_tcm2-27.js\"></script>"
                    + "<object data=\"/example/media/player_tcm2-28.swf\" width=\"{0}\"><param name=\"flashvars\" value=\"file={1}\"/></object><p>{2}</p></div>";
                string expected = output
                    .Replace("<a href=\"#\" tridion:href=\"tcm:2-25\" title=\"Intro\">the intro</a>", String.Format(markup, "640", "/example/media/intro_tcm2-25.flv", "Welcome to the festival"))
                    .Replace("<a href=\"#\" tridion:href=\"tcm:2-26\">the launch</a>", String.Format(markup, "480", "https://videos.example/launch.mp4", "The launch"));
                Assert.Equal(expected, package.GetValue(Package.OutputName));
                // The engine collects only the script, the player and the local flv, in that
                // order; the external launch video is not added as a binary.
                Assert.Equal(new[] { "/example/media/swfobject_tcm2-27.js", "/example/media/player_tcm2-28.swf", "/example/media/intro_tcm2-25.flv" },
                    engine.Binaries.Select(binary => binary.Url));
                // Index 2 is the flv, the third binary in the order checked above.
                Assert.Equal("FLV intro video", System.Text.Encoding.UTF8.GetString(engine.Binaries[2].Data));
                Assert.Equal("/example/media/intro_tcm2-25.flv", package.GetValue("videoUrl"));
                Assert.Equal("/example/media/swfobject_tcm2-27.js", package.GetValue("embedJsUrl"));
                Assert.Equal("/example/media/player_tcm2-28.swf", package.GetValue("PlayerSwfUrl"));

                // A match keeps to one anchor: no earlier tag starting with "a", nor a plain link
                // on the line before, is taken into it; the video link's tag may still span lines.
                string before = "<article>\n<p>About <a href=\"/about\">us</a></p>\n<p>Watch ";
                package = NewPackage(engine, ContentType.Text, before + "<a href=\"#\"\ntridion:href=\"tcm:2-26\">the\nlaunch</a></p>\n</article>", PlayerParameters);
                NewPlayer().Transform(engine, package);
                // Only the video anchor is replaced, line breaks inside it included; the about
                // link and the text before it stay byte for byte.
                Assert.Equal(before + String.Format(markup, "480", "https://videos.example/launch.mp4", "The launch") + "</p>\n</article>", package.GetValue(Package.OutputName));
            }
        }

        [Fact]
        public void JWPlayerFillsTheContentTokensOfAVideoWithoutMetadataAndLeavesPageLinks()
        {
            using (Session session = TestData.SessionOn("exampledata", "root"))
            {
                Engine engine = NewEngine(session, Article, PlainTemplate);
                string pageLink = "<a href=\"#\" tridion:href=\"tcm:2-32-128\">the page</a>";
                // The teaser is a video without metadata, and tcm:2-32-128 is a page, which the
                // renderer must leave alone.
                Package package = NewPackage(engine, ContentType.Text, "<p><a href=\"#\" tridion:href=\"tcm:2-33\">the teaser</a>" + pageLink + "</p>", PlayerParameters);

                NewPlayer().Transform(engine, package);

                // With no metadata the width token ##Width## stays unfilled in the markup, while
                // the file URL and title are still filled.
                Assert.Equal("<p><div class=\"video\"><script src=\"/example/media/swfobject_tcm2-27.js\"></script><object data=\"/example/media/player_tcm2-28.swf\" width=\"##Width##\">"
                    + "<param name=\"flashvars\" value=\"file=https://videos.example/teaser.mp4\"/></object><p>The teaser</p></div>" + pageLink + "</p>", package.GetValue(Package.OutputName));
            }
        }

        [Fact]
        public void JWPlayerNeedsTheJavascriptSourceAndLeavesPageOutputAlone()
        {
            using (Session session = TestData.SessionOn("exampledata", "root"))
            {
                string output = File.ReadAllText(ExampleFile("video-output.html"));
                Engine engine = NewEngine(session, Article, PlainTemplate);
                // Every parameter except JavascriptSource is given, so the renderer must stop
                // before changing anything.
                Package package = NewPackage(engine, ContentType.Text, output, PlayerParameters.Where(p => !p.StartsWith("JavascriptSource=")).ToArray());
                Exception e = Assert.Throws<InvalidDataException>(() => NewPlayer().Transform(engine, package));
                Assert.Equal("The SWF object JS file must be specified in the parameters.", e.Message);

                // Running with the page and its template and no parameters must return the output
                // unchanged.
                engine = NewEngine(session, Page, PageTemplate);
                package = NewPackage(engine, ContentType.Text, output);
                NewPlayer().Transform(engine, package);
                Assert.Equal(output, package.GetValue(Package.OutputName));
            }
        }

        private static string ExampleFile(string name)
        {
            return Path.Combine(TestData.Folder("exampledata"), name);
        }

        private static Engine NewEngine(Session session, string itemUri, string templateUri)
        {
            // The cast throws InvalidCastException if templateUri names an item that is not a
            // template.
            return new Engine(session, session.GetObject(itemUri), (Template)session.GetObject(templateUri));
        }

        /// <summary>
        /// A package with the output and the name=value parameters, as the example fills it.
        /// </summary>
        private static Package NewPackage(Engine engine, ContentType outputType, string output, params string[] parameters)
        {
            Package package = new Package(engine);
            package.PushItem(Package.OutputName, package.CreateStringItem(outputType, output));
            foreach (string parameter in parameters)
            {
                // For "PlayerSource=tcm:2-28", equals is 12, giving the name "PlayerSource" and
                // the value "tcm:2-28". A parameter without '=' makes IndexOf return -1, and
                // Substring then throws ArgumentOutOfRangeException.
                int equals = parameter.IndexOf('=');
                package.PushItem(parameter.Substring(0, equals), package.CreateStringItem(ContentType.Text, parameter.Substring(equals + 1)));
            }
            return package;
        }

        private static TemplateBase NewPlayer()
        {
            // The type is looked up by its full name in TemplateBase's assembly. If it is missing,
            // GetType returns null and CreateInstance throws ArgumentNullException.
            return (TemplateBase)Activator.CreateInstance(typeof(TemplateBase).Assembly.GetType("TalriRa.Common.WCMS.JWPlayerVideoRenderer"));
        }
    }
}
