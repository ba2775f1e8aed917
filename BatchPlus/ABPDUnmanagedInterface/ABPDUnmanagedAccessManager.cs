using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;

namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// The dialogs' access to the host program: the host's callback object, the version of the
    /// program and the compression of molecule texts.
    /// </summary>
    public static class ABPDUnmanagedAccessManager
    {
        /// <summary>
        /// Gets or sets the callback object the host program hands in; null without a host.
        /// </summary>
        public static IABPDUnmanagedCallBack ABPDUnmanagedCallBack { get; set; }

        /// <summary>
        /// Gets whether the dialogs run inside the host program, i.e. a host handed in its callback.
        /// </summary>
        public static bool IsUnmanagedRuntimeEnvironment
        {
            get
            {
                return ABPDUnmanagedCallBack != null;
            }
        }

        /// <summary>
        /// Gets the major version number of the program, which names its settings folders.
        /// </summary>
        /// <returns>The major version, e.g. 12.</returns>
        public static int GetVersionNumber()
        {
            Assembly program = Assembly.GetEntryAssembly() ?? typeof(ABPDUnmanagedAccessManager).Assembly;
            return program.GetName().Version.Major;
        }

        /// <summary>
        /// Compresses a text (e.g. a MOL file) into a short Base64 string.
        /// </summary>
        /// <param name="strText">The text.</param>
        /// <returns>The Base64 of the GZip-compressed UTF-8 text.</returns>
        public static string Compress(string strText)
        {
            byte[] abyText = Encoding.UTF8.GetBytes(strText ?? string.Empty);
            using (MemoryStream msOut = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(msOut, CompressionLevel.Optimal, true))
                {
                    gzip.Write(abyText, 0, abyText.Length);
                }
                return Convert.ToBase64String(msOut.ToArray());
            }
        }

        /// <summary>
        /// Restores a text compressed by Compress.
        /// </summary>
        /// <param name="strCompressed">The compressed Base64 string.</param>
        /// <returns>The original text; empty for an empty input.</returns>
        public static string DeCompress(string strCompressed)
        {
            if (string.IsNullOrEmpty(strCompressed))
            {
                return string.Empty;
            }
            using (MemoryStream msIn = new MemoryStream(Convert.FromBase64String(strCompressed)))
            using (GZipStream gzip = new GZipStream(msIn, CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
