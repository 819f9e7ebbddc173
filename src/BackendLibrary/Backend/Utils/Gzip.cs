/*
 * Detects and unpacks gzip data in memory. IsGzipped checks only the first two bytes against the
 * gzip header and returns false for null or shorter input. Decompress inflates the whole array and
 * returns the result as a new array.
 */
using System.IO;
using System.IO.Compression;

namespace BackendLibrary.Backend.Utils
{
    public static class Gzip
    {
        public static bool IsGzipped(byte[] bytes)
        {
            return bytes != null && bytes.Length >= 2 && bytes[0] == 0x1F && bytes[1] == 0x8B;
        }

        public static byte[] Decompress(byte[] bytes)
        {
            using (var input = new MemoryStream(bytes))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
