using Tridion.Localization;

namespace Tridion.ContentManager
{
    /// <summary>
    /// Thrown if the backend reports a session whose language settings are not in agreement with 
    /// its locale settings.
    /// </summary>
    /// <remarks>
    /// <b>Both</b> the language and the locale must be set to that of the user.
    /// If the language and/or locale are not set, then the language or locale setting
    /// of the program that is being executed is used.
    /// </remarks>
    /// <threadsafety static="true" instance="false" />
    public class MixedLanguagesException : KernelException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MixedLanguagesException"/> class
        /// with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="category">The <see cref="LogCategory"/> of this exception.
        /// </param>
        public MixedLanguagesException(LocalizableMessage message, LogCategory category)
            : base(message, TcmErrorCode.MixedLanguages, category)
        {
        }
    }
}
