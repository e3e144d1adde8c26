/*
 * Packages one file for an upload: its file name, its form field name and its bytes. The bytes
 * come either from reading a file from disk or from a byte array the caller passes in.
 */
using System.IO;
using System.Net.NetworkInformation;



using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
namespace ComBusinessLayer.WebApiBusiness
{
    public class HttpUploadingFile
    {
        private string fileName;

        private string fieldName;

        private byte[] data;

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }
        public byte[] Data
        {
            get { return data; }
            set { data=value; }
        }

        /// <summary>
        /// The fileName argument is both the stored name and the disk path opened, so it must name
        /// an existing file. FileMode.Open throws if the file is missing.
        /// </summary>
        public HttpUploadingFile(string fileName, string fieldName)
        {
            this.fileName = fileName;
            this.fieldName = fieldName;

            using (FileStream fs = new FileStream(fileName, FileMode.Open))
            {
                // The buffer is sized to the whole stream length.
                byte[] b = new byte[fs.Length];
                fs.Read(b, 0, b.Length);
                this.data = b;
            }
        }
        public HttpUploadingFile(byte[] data,string fileName, string fieldName)
        {
            this.data = data;
            this.fileName = fileName;
            this.fieldName = fieldName;
        }
    }
}
