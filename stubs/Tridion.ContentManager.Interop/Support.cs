// Stand-in for the content manager's system, XML DOM and constants type libraries: the user
// context, the read document and the tcm namespace constant.
using System;
using System.Collections.Generic;
using System.Xml;

namespace Tridion.ContentManager.Interop.cm_sys
{
    /// <summary>
    /// The context of one user: the user's URI and the session variables.
    /// </summary>
    public class UserContext
    {
        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public UserContext(string userId)
        {
            UserID = userId;
        }

        public string UserID { get; private set; }

        public bool ExistVariable(string name)
        {
            return _variables.ContainsKey(name);
        }

        public void SetVariable(string name, object value)
        {
            _variables[name] = value;
        }

        public void DeleteVariable(string name)
        {
            _variables.Remove(name);
        }
    }
}

namespace Tridion.ContentManager.Interop.msxml4
{
    public interface IXMLDOMElement
    {
        string xml { get; }
    }

    public interface IXMLDOMDocument2
    {
        IXMLDOMElement documentElement { get; }
    }

    /// <summary>
    /// A read document over a System.Xml element.
    /// </summary>
    internal class DomDocument : IXMLDOMDocument2, IXMLDOMElement
    {
        private readonly XmlElement _element;

        internal DomDocument(XmlElement element)
        {
            _element = element;
        }

        public IXMLDOMElement documentElement
        {
            get { return this; }
        }

        public string xml
        {
            get { return _element.OuterXml; }
        }
    }
}

namespace Tridion.ContentManager.Interop.MLM
{
    public static class Tcm
    {
        public const string Namespace = "http://www.tridion.com/ContentManager/5.0";
    }
}
