using Tridion.ContentManager.CommunicationManagement;
using Tridion.ContentManager.Templating;

namespace TalriRa.Common.WCMS.Base
{
    /// <summary>
    /// The base of the template building blocks: keeps the engine, the package and a logger for
    /// the current transformation.
    /// </summary>
    public abstract class TemplateBase
    {
        protected Engine m_Engine;
        protected Package m_Package;
        private TemplatingLogger _logger;

        public abstract void Transform(Engine engine, Package package);

        protected void Initialize(Engine engine, Package package)
        {
            m_Engine = engine;
            m_Package = package;
            _logger = TemplatingLogger.GetLogger(GetType());
        }

        protected TemplatingLogger Logger
        {
            get { return _logger; }
        }

        /// <summary>
        /// Whether the engine renders a page with a page template.
        /// </summary>
        protected bool IsPageTemplate
        {
            get { return m_Engine.RenderedItem is Page && m_Engine.Template is PageTemplate; }
        }

        /// <summary>
        /// The page being rendered, or null when the engine renders something else.
        /// </summary>
        protected Page GetPage()
        {
            return m_Engine.RenderedItem as Page;
        }
    }
}
