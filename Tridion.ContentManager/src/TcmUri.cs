/*
 * Holds an item's identity as publication, item, type and version numbers, parsed from tcm: text
 * or given directly, and never changed afterwards. The text form is canonical: ToString rebuilds
 * it, and equality, hashing and the string conversion all compare that text, so two instances are
 * equal exactly when they print alike.
 */
using System;
using System.Text.RegularExpressions;
using Tridion.Localization;

namespace Tridion.ContentManager
{
    /// <summary>
    /// The identity of an item: tcm:Publication-Item[-Type][-vVersion]. A URI of two parts is a
    /// Component; one without a version part has a negative <see cref="Version"/>.
    /// </summary>
    public class TcmUri
    {
        /// <summary>
        /// Anchored at both ends and digits only, so trailing text, negative numbers and an
        /// upper-case TCM prefix all fail.
        /// </summary>
        private static readonly Regex UriPattern =
            new Regex(@"^tcm:(?<pub>\d+)-(?<item>\d+)(-(?<type>\d+))?(-v(?<version>\d+))?$", RegexOptions.Compiled);

        private readonly int _publicationId;
        private readonly int _itemId;
        private readonly ItemType _itemType;
        private readonly int _version;

        /// <summary>
        /// Parses the text of a TCM URI.
        /// </summary>
        /// <exception cref="InvalidUriException"><paramref name="uri"/> is not a TCM URI.</exception>
        public TcmUri(string uri)
        {
            // Surrounding whitespace is trimmed away; null takes Match.Empty, whose Success is
            // false, so it also ends in InvalidUriException.
            Match match = uri == null ? Match.Empty : UriPattern.Match(uri.Trim());
            if (!match.Success)
            {
                throw new InvalidUriException(new LocalizableMessage("ErrGENERAL_InvalidURI", new object[] { uri }), TcmErrorCode.InvalidURI, LogCategory.Data);
            }
            // The pattern bounds no digit count, so a number beyond int range makes int.Parse
            // throw OverflowException.
            _publicationId = int.Parse(match.Groups["pub"].Value);
            _itemId = int.Parse(match.Groups["item"].Value);
            // Example: tcm:5-42-64-v3 gives publication 5, item 42, TargetGroup and version 3;
            // tcm:5-42-7 keeps type 7 though no member has that value.
            _itemType = match.Groups["type"].Success ? (ItemType)int.Parse(match.Groups["type"].Value) : ItemType.Component;
            _version = match.Groups["version"].Success ? int.Parse(match.Groups["version"].Value) : -1;
        }

        public TcmUri(int itemId, ItemType itemType, int publicationId)
            : this(itemId, itemType, publicationId, -1)
        {
        }

        public TcmUri(int itemId, ItemType itemType, int publicationId, int version)
        {
            _itemId = itemId;
            _itemType = itemType;
            _publicationId = publicationId;
            _version = version;
        }

        /// <summary>
        /// The null URI, tcm:0-0-0.
        /// </summary>
        public static TcmUri UriNull
        {
            // Each read builds a new instance, so compare it with == or Equals, which compare
            // text.
            get { return new TcmUri(0, ItemType.None, 0); }
        }

        public int PublicationId
        {
            get { return _publicationId; }
        }

        public int ItemId
        {
            get { return _itemId; }
        }

        public ItemType ItemType
        {
            get { return _itemType; }
        }

        /// <summary>
        /// The version, or a negative number when the URI names no version.
        /// </summary>
        public int Version
        {
            get { return _version; }
        }

        public static bool IsValid(string uri)
        {
            return uri != null && UriPattern.IsMatch(uri.Trim());
        }

        public override string ToString()
        {
            // Because Components drop the type part, the parsed tcm:5-42-16 prints as, and so
            // equals, tcm:5-42.
            string text = _itemType == ItemType.Component
                ? String.Format("tcm:{0}-{1}", _publicationId, _itemId)
                : String.Format("tcm:{0}-{1}-{2}", _publicationId, _itemId, (int)_itemType);
            return _version >= 0 ? text + "-v" + _version : text;
        }

        public override bool Equals(object obj)
        {
            TcmUri other = obj as TcmUri;
            return !ReferenceEquals(other, null) && other.ToString() == ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public static bool operator ==(TcmUri left, TcmUri right)
        {
            // Two nulls are equal; otherwise Equals decides, which is false when only the right
            // side is null.
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(TcmUri left, TcmUri right)
        {
            return !(left == right);
        }

        public static implicit operator string(TcmUri uri)
        {
            return ReferenceEquals(uri, null) ? null : uri.ToString();
        }
    }
}
