/*
 * Opens a session for the named user, builds an Engine for the item and template looked up by URI,
 * and seeds a Package whose Output item holds the output file's text. Each later argument either
 * pushes a text item (name=value) or picks a building block; the blocks then run in order on that
 * one engine and package, and the output, item names and collected binaries are printed. It
 * returns 0 on success, 1 after any exception and 2 on too few arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using TalriRa.Common.WCMS.Base;
using Tridion.ContentManager;
using Tridion.ContentManager.CommunicationManagement;
using Tridion.ContentManager.Templating;
using Tridion.ContentManager.Templating.Assembly;

namespace Example
{
    /// <summary>
    /// Does the publishing host's part: renders one item with one template by running building
    /// blocks of TalriRa.Common.WCMS.dll on a package, then prints what they left.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 5)
            {
                Console.Error.WriteLine("Usage (items from the store in TCM_DATA): Example.exe <user> <item uri> <template uri> <output file> \"<building block>\"... [name=value]...");
                return 2;
            }
            Trace.Listeners.Add(new ConsoleTraceListener(true));
            try
            {
                using (Session session = new Session(args[0]))
                {
                    // The template's object is cast to Template, so another kind of item throws
                    // InvalidCastException and exits with 1.
                    Engine engine = new Engine(session, session.GetObject(args[1]), (Template)session.GetObject(args[2]));
                    Package package = new Package(engine);
                    package.PushItem(Package.OutputName, package.CreateStringItem(ContentType.Text, File.ReadAllText(args[3])));
                    List<TemplateBase> buildingBlocks = new List<TemplateBase>();
                    // Blocks are only collected here, so every name=value item is in the package
                    // before the first block runs, wherever it stands in the arguments.
                    foreach (string arg in args.Skip(4))
                    {
                        int equals = arg.IndexOf('=');
                        // A name must be non-empty: an argument with no '=' or starting with '='
                        // is a block name, and a=b=c pushes item a with text b=c.
                        if (equals > 0)
                        {
                            package.PushItem(arg.Substring(0, equals), package.CreateStringItem(ContentType.Text, arg.Substring(equals + 1)));
                        }
                        else
                        {
                            buildingBlocks.Add(FindBuildingBlock(arg));
                        }
                    }
                    foreach (TemplateBase buildingBlock in buildingBlocks)
                    {
                        buildingBlock.Transform(engine, package);
                    }

                    Console.WriteLine("Output:");
                    Console.WriteLine(package.GetByName(Package.OutputName).GetAsString().TrimEnd());
                    Console.WriteLine("Package items: {0}", String.Join(", ", package.ItemNames));
                    Console.WriteLine("Binaries:");
                    foreach (Binary binary in engine.Binaries)
                    {
                        Console.WriteLine("  {0} ({1}, {2} bytes)", binary.Url, binary.ComponentUri, binary.Data.Length);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("{0}: {1}", e.GetType().Name, e.Message);
                return 1;
            }
        }

        /// <summary>
        /// A new instance of the building block of that template title or class name.
        /// </summary>
        private static TemplateBase FindBuildingBlock(string name)
        {
            // Searches concrete TemplateBase subclasses in TemplateBase's own assembly; the first
            // match by exact class name or template title wins, and each call creates a new
            // instance through a parameterless constructor, so a block named twice runs as two
            // instances.
            foreach (Type type in typeof(TemplateBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(TemplateBase)) && !t.IsAbstract))
            {
                TcmTemplateTitleAttribute title = type.GetCustomAttribute<TcmTemplateTitleAttribute>();
                if (type.Name == name || (title != null && title.Title == name))
                {
                    return (TemplateBase)Activator.CreateInstance(type);
                }
            }
            throw new ArgumentException(String.Format("No building block is named {0}.", name));
        }
    }
}
