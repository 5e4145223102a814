using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml.Linq;

namespace DVK.SP2007.UniversalClient
{
    /// <summary>
    /// Data file data for adding DataFile instance to SignedDocument.
    /// </summary>
    public class DigiDocFileData
    {
        /// <summary>
        /// DataFile element ContentType default value.
        /// </summary>
        public const string DefaultContentType = "HASHCODE";
        /// <summary>
        /// DataFile element ContentType value for embedded data.
        /// </summary>
        public const string ContentTypeEmbeddedBase64 = "EMBEDDED_BASE64";

        /// <summary>
        /// default value for DataFile element Id field - "D0".
        /// </summary>
        public const string DefaultDataFileDataId = "D0";
        
        /// <summary>
        /// Default Digest type, "SHA1"
        /// </summary>
        public const string DefaultDigestType = "SHA1";

        /// <summary>
        /// Default value for DigiDoc XML namespace
        /// </summary>
        public const string DefaultDigiDocXmlNamespace = "http://www.sk.ee/DigiDoc/v1.3.0#";

        /// <summary>
        /// The id of DataFile element. Currently supported at least "D0".
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// File name of DataFile element.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Mime type of data file.
        /// </summary>
        public string MimeType { get; set; }

        /// <summary>
        /// Type of data file (content).
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// Message digest algorith and encoding. Currently supported at least default "SHA1".
        /// </summary>
        public string DigestType { get; set; }

        /// <summary>
        /// Digest signature (message digest value) for checking contents (integrity).
        /// </summary>
        public string DigestValue { get; set; }

        /// <summary>
        /// DataFile data in base64 format (ContentType=EMBEDDED_BASE64).
        /// </summary>
        public string DataFieldData { get; set; }
        
        /// <summary>
        /// file size in bytes.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Raw contents of file.
        /// </summary>
        public byte[] Contents { get; set; }

        /// <summary>
        /// Default constructor for initializing common fields.
        /// </summary>
        public DigiDocFileData()
        {
            // New instances default to hash-code content. GetDataFileXml always writes
            // EMBEDDED_BASE64, whatever ContentType holds.
            Id = DefaultDataFileDataId;
            DigestType = DefaultDigestType;
            ContentType = DefaultContentType;
        }

        /// <summary>
        /// Creates DataFile element XML string (wiith newline at the end).
        /// </summary>
        /// <returns>DataFile element XML string (wiith newline at the end).</returns>
        public string GetDataFileXml()
        {
            // Contents must be set first. A null array makes Convert throw.
            string base64Data = Convert.ToBase64String(Contents);

            // Capacity allows for one newline per 64 characters, plus room for the start tag
            // inserted later.
            StringBuilder dataFileContentsSb =
                new StringBuilder(base64Data.Length + base64Data.Length / 64 + 512);

            // Splits the base64 text into 64-character lines, each ending with a newline. For
            // example, 150 characters give lines of 64, 64 and 22.
            for (int i = 0; i < base64Data.Length; i += 64)
            {
                dataFileContentsSb.Append(
                    base64Data.Substring(i, Math.Min(64, base64Data.Length - i)));
                dataFileContentsSb.Append('\n');
            }

            // The start tag is built after the body and inserted at position 0. Filename and
            // MimeType are XML-escaped, so a quote or & in them stays well-formed.
            dataFileContentsSb.Insert(0,
                string.Format("<DataFile ContentType=\"{0}\" Filename=\"{1}\" Id=\"{2}\" MimeType=\"{3}\" Size=\"{4}\" xmlns=\"{5}\" >",
                    ContentTypeEmbeddedBase64, 
                    SecurityElement.Escape(Filename), 
                    Id, 
                    SecurityElement.Escape(MimeType), 
                    Size, 
                    DefaultDigiDocXmlNamespace));

            // The trailing newline is part of the returned string. SignedDoc joins these strings
            // directly.
            dataFileContentsSb.Append("</DataFile>");
            dataFileContentsSb.Append('\n');

            return dataFileContentsSb.ToString();
        }

        [DllImport(@"urlmon.dll", CharSet = CharSet.Unicode, ExactSpelling = true,
            SetLastError = false)]
        private static extern int FindMimeFromData(
            IntPtr pBC,
            [MarshalAs(UnmanagedType.LPWStr)] string pwzUrl,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 3)]
            byte[] pBuffer,
            int cbSize,
            [MarshalAs(UnmanagedType.LPWStr)] string pwzMimeProposed,
            int dwMimeFlags,
            out IntPtr ppwzMimeOut,
            int dwReserved);

        /// <summary>
        /// Tries to determine the MIME type of the data supplied.
        /// </summary>
        /// <param name="dataBytes">Data to determine MIME type for.</param>
        /// <returns>Mime type of given data.</returns>
        public static string MimeTypeFrom(byte[] dataBytes, string mimeProposed)
        {
            if (dataBytes == null)
                throw new ArgumentNullException("dataBytes");

            string mime = String.Empty;
            IntPtr mimeOut = IntPtr.Zero;

            if (mimeProposed != null && mimeProposed.Length > 0)
                mime = mimeProposed;

            // The proposed type is passed to urlmon, and its result wins when the call succeeds.
            // The fallback is returned only when the call fails or gives no pointer.
            int retVal = FindMimeFromData(IntPtr.Zero, null, dataBytes, dataBytes.Length, mimeProposed, 0, out mimeOut, 0);
            if (retVal == 0 && mimeOut != IntPtr.Zero)
            {
                // The string is copied, then the unmanaged buffer urlmon allocated is freed.
                string mimeOutText = Marshal.PtrToStringUni(mimeOut);
                Marshal.FreeCoTaskMem(mimeOut);
                return mimeOutText;
            }
            else
            {
                return mime;
            }
        }

        /// <summary>
        /// Computes hash for given data file data.
        /// </summary>
        /// <param name="fileDat">File data to compute hashcode for.</param>
        /// <returns>hash code  (SHA1 currently supported)</returns>
        public static string ComputeSHA1Hash(DigiDocFileData fileDat)
        {
            // The element is hashed after C14N canonicalization, so attribute order and whitespace
            // inside tags do not affect the digest. The base64 line breaks inside the content do.
            XElement el = XElement.Parse(fileDat.GetDataFileXml());

            XmlDsigC14NTransform t = new System.Security.Cryptography.Xml.XmlDsigC14NTransform();
            System.Xml.XmlDocument document = new System.Xml.XmlDocument { PreserveWhitespace = true };
            document.LoadXml(el.ToString(SaveOptions.DisableFormatting));
            t.LoadInput(document);
            Stream s = (Stream)t.GetOutput(typeof(System.IO.Stream));
            StreamReader sr = new StreamReader(s);

            SHA1 sha = SHA1.Create();
            // Canonical output is read as text and encoded back to UTF-8 bytes before hashing. The
            // result is base64 SHA-1, 28 characters.
            byte[] hash = sha.ComputeHash(new UTF8Encoding().GetBytes(sr.ReadToEnd()));
            return System.Convert.ToBase64String(hash);
        }

    }
}
