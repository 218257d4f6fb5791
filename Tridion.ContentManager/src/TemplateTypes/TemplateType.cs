namespace Tridion.ContentManager.TemplateTypes
{
    /// <summary>
    /// A kind of template, such as XSLT, named by the template's Type.
    /// </summary>
    public class TemplateType
    {
        private readonly bool _hasBinaryContent;

        internal TemplateType(bool hasBinaryContent)
        {
            _hasBinaryContent = hasBinaryContent;
        }

        public bool HasBinaryContent
        {
            get { return _hasBinaryContent; }
        }
    }
}
