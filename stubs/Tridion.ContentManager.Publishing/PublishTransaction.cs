// Stand-in for the content manager's publishing assembly, which Session loads by name: the
// publish transaction item type that Session registers.
namespace Tridion.ContentManager.Publishing
{
    /// <summary>
    /// A publish transaction, a system-wide item read like any other.
    /// </summary>
    public class PublishTransaction : SystemWideObject
    {
        public PublishTransaction(TcmUri id, Session session)
            : base(id, session)
        {
        }
    }
}
