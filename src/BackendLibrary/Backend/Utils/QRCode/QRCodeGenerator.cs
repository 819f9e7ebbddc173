using System;

namespace BackendLibrary.Backend.Utils.QRCode
{
    /// <summary>
    /// QR codes of the validation screens. The encoding (error correction level M) is done by
    /// the QRCoder package; the result is the module matrix without the quiet zone.
    /// </summary>
    public static class QRCodeGenerator
    {
        private const int QuietZone = 4;

        /// <summary>
        /// [row, column], true = dark module.
        /// </summary>
        public static bool[,] GenerateQrCodeBits(string text)
        {
            using (var generator = new QRCoder.QRCodeGenerator())
            using (var data = generator.CreateQrCode(text ?? "", QRCoder.QRCodeGenerator.ECCLevel.M))
            {
                var matrix = data.ModuleMatrix;
                var size = matrix.Count - 2 * QuietZone;
                var bits = new bool[size, size];
                for (var row = 0; row < size; row++)
                {
                    for (var column = 0; column < size; column++)
                    {
                        bits[row, column] = matrix[row + QuietZone][column + QuietZone];
                    }
                }
                return bits;
            }
        }
    }
}
