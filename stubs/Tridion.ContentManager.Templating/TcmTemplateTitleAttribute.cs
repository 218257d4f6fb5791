// Stand-in for the publishing host's templating API: the title under which a building block is known.
using System;

namespace Tridion.ContentManager.Templating.Assembly
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TcmTemplateTitleAttribute : Attribute
    {
        public TcmTemplateTitleAttribute(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }
}
