/*
 * Base of the other Tridion exceptions; message and inner exception pass unchanged to Exception.
 */
using System;

namespace Tridion
{
    [Serializable]
    public class TridionException : Exception
    {
        public TridionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
