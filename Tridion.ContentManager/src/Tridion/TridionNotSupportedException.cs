/*
 * Error for an operation the item doesn't support, always with one fixed message.
 */
using System;

namespace Tridion
{
    [Serializable]
    public class TridionNotSupportedException : TridionException
    {
        public TridionNotSupportedException()
            : base("The operation is not supported for this item.", null)
        {
        }
    }
}
