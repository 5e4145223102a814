using System.Xml.Serialization;
using System.Security.Cryptography;

namespace DVK.SP2007.UniversalClient
{
    /// <summary>
    /// Class for constructing digi doc signed document.
    /// </summary>
    public class SignedDoc
    {
        /// <summary>
        /// File data for containing as data file (<DataFile ...>) in signed document.
        /// </summary>
        DigiDocFileData[] _digiDocFileDatas = null;

        /// <summary>
        /// Generated XML signed doc string.
        /// </summary>
        string signedDocString;

        /// <summary>
        /// Construct SignedDocument with with file data for containing as data file (<DataFile ...>) in signed document.
        /// </summary>
        /// <param name="digiDocFileDatas">File data for containing as data file (<DataFile ...>) in signed document.</param>
        public SignedDoc(params DigiDocFileData[] digiDocFileDatas)
        {
            // The params array is kept by reference. Passing nothing gives an empty array, and
            // ToString then yields an empty SignedDoc.
            _digiDocFileDatas = digiDocFileDatas;
        }

        public override string ToString()
        {
            // The string is built once and cached. Later changes to the file data are not picked
            // up.
            if (string.IsNullOrEmpty(signedDocString))
            {
                // if null then make it
                signedDocString +=
                    "<SignedDoc format=\"DIGIDOC-XML\" version=\"1.3\" xmlns=\"http://www.sk.ee/DigiDoc/v1.3.0#\">";

                // DataFile strings are joined directly with no separator. Their own trailing
                // newlines keep the elements on separate lines.
                foreach(DigiDocFileData dfData in _digiDocFileDatas)
                {
                    signedDocString += dfData.GetDataFileXml();
                }

                signedDocString += "</SignedDoc>";
            }

            return signedDocString;
        }
    }
}
