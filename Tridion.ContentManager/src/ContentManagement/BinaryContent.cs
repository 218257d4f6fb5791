using System.IO;

namespace Tridion.ContentManager.ContentManagement
{
    /// <summary>
    /// Entity reflecting descriptive information of TcmContent of Multimedia Component.
    /// </summary>
    public class BinaryContent
    {
        private Session _session;
        private string _blClassName;
        private string _id;
        private MultimediaType _multimediaType;
        private bool _isExternal;
        private string _filename;
        private int _fileSize;
        private string _uploadedFilename;
        private bool _isDirty;

        /// <summary>
        /// Instantiates a new BinaryContent object
        /// </summary>
        /// <param name="session"></param>
        /// <param name="blClassName"></param>
        /// <param name="id"></param>
        /// <param name="multimediaType"></param>
        /// <param name="isExternal"></param>
        /// <param name="filename"></param>
        /// <param name="fileSize"></param>
        internal BinaryContent(Session session, string blClassName, string id, MultimediaType multimediaType,
                               bool isExternal, string filename, int fileSize)
        {
            // The id and business layer class name are kept so that the bytes are fetched lazily
            // from the server, not held in memory.
            _session = session;
            _blClassName = blClassName;
            _id = id;

            _multimediaType = multimediaType;
            _isExternal = isExternal;
            _filename = filename;
            _fileSize = fileSize;
            // No new upload is pending until ReadFromFile is called.
            _uploadedFilename = null;

            // Starts clean; only the setters and ReadFromFile mark the metadata as needing to be
            // saved.
            _isDirty = false;
        }

        #region Properties

        /// <summary>
        /// Retrieves or sets the multimedia type of TcmContent.
        /// </summary>
        public MultimediaType MultimediaType
        {
            get { return _multimediaType; }
            set
            {
                CommonUtilities.AssertArgumentNotNull(value, "MultimediaType");
                _multimediaType = value;
                _isDirty = true;
            }
        }

        /// <summary>
        /// Retrieves or sets whether TcmContent is external.
        /// </summary>
        public bool IsExternal
        {
            get { return _isExternal; }
            set
            {
                _isExternal = value;
                _isDirty = true;
            }
        }

        /// <summary>
        /// Retrieves or sets the filename of TcmContent.
        /// </summary>
        public string Filename
        {
            get { return _filename; }
            set
            {
                CommonUtilities.AssertArgumentNotNull(value, "Filename");
                _filename = value;
                _isDirty = true;
            }
        }

        /// <summary>
        /// Retrieves the size of a binary content.
        /// </summary>
        public int FileSize
        {
            // Size as reported when the object was built; it is not updated by ReadFromFile.
            get { return _fileSize; }
        } 
        #endregion

        /// <summary>
        /// Retrieves TcmContent as a byte array.
        /// </summary>
        /// <returns>TcmContent as a byte array.</returns>
        public byte[] GetByteArray()
        {
            // Every call makes a server round trip and returns the stored content, not the file
            // queued by ReadFromFile.
            object blBinaryObject = _session.GetBLObject(_blClassName, false);
            try
            {
                Interop.TDSBL.IBLBinaryST blBinary = (Interop.TDSBL.IBLBinaryST)blBinaryObject;
                return blBinary.GetBinaryContent(_session.UserContext, _id);
            }
            catch (System.Runtime.InteropServices.COMException comException)
            {
                throw KernelException.CreateFromCOMException(comException);
            }
            finally
            {
                // Released in finally so the business layer object is returned even when the call
                // throws.
                _session.ReleaseBLObject(blBinaryObject);
            }
        }

        /// <summary>
        /// Writes TcmContent to the specified stream.
        /// </summary>
        /// <param name="binaryStream">Stream to write TcmContent to.</param>
        public void WriteToStream(System.IO.Stream binaryStream)
        {
            // The whole content is loaded into memory before writing; nothing is streamed in
            // chunks.
            CommonUtilities.AssertArgumentNotNull(binaryStream, "binaryStream");
            byte[] content = GetByteArray();
            binaryStream.Write(content, 0, content.Length);
        }

        /// <summary>
        /// Reads TcmContent from the specified file path.
        /// </summary>
        /// <param name="path">Physical path to file containing TcmContent.</param>
        public void ReadFromFile(string path)
        {
            CommonUtilities.AssertArgumentNotNull(path, "path");
            // Only the path is recorded here; the file is not opened or checked until the owning
            // item is saved.
            _uploadedFilename = path;
            _isDirty = true;
        }

        #region Internal members

        internal bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        internal string UploadedFilename
        {
            get { return _uploadedFilename; }
        }

        #endregion
    }
}
