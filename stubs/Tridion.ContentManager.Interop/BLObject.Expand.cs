using System.Xml;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal partial class BLObject
    {
        /// <summary>
        /// Expands the includes of a read item (XR_EXPANDED).
        /// </summary>
        private void Expand(XmlElement item)
        {
        }
    }
}
