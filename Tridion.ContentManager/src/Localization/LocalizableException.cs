/*
 * Exception whose text is its localizable message's ToString, with an optional inner exception;
 * its constructor is protected, so only subclasses create it.
 */
using System;
using Tridion.Localization;

namespace Tridion.ContentManager.Localization
{
    [Serializable]
    public class LocalizableException : TridionException
    {
        protected LocalizableException(LocalizableMessage message, Exception innerException, TcmErrorCode errorCode, LogCategory category)
            : base(message.ToString(), innerException)
        {
        }
    }
}
