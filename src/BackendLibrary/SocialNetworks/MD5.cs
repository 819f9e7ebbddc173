using System;

namespace BackendLibrary.SocialNetworks
{
    /// <summary>
    /// MD5 digest as the social network signatures and device ids use it.
    /// </summary>
    public sealed class MD5 : IDisposable
    {
        private readonly System.Security.Cryptography.MD5 _md5;

        private MD5()
        {
            _md5 = System.Security.Cryptography.MD5.Create();
        }

        public static MD5 Create()
        {
            return new MD5();
        }

        public byte[] ComputeHash(byte[] buffer)
        {
            return _md5.ComputeHash(buffer);
        }

        public void Dispose()
        {
            _md5.Dispose();
        }
    }
}
