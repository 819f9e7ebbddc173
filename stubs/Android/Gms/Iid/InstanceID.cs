// Stand-in of Android.Gms.Iid.InstanceID: tokens are made on the device and kept in its data folder until deleted.
using System;
using System.IO;
using System.Security.Cryptography;
using Android.Content;
using Android.OS;

namespace Android.Gms.Iid
{
    public class InstanceID : Java.Lang.Object
    {
        private static readonly object Lock = new object();
        private static InstanceID _instance;

        private InstanceID()
        {
        }

        public static InstanceID GetInstance(Context context)
        {
            lock (Lock)
            {
                return _instance ?? (_instance = new InstanceID());
            }
        }

        private static string TokenFile(string authorizedEntity, string scope)
        {
            var name = "gcm-instance-id-" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(authorizedEntity + "|" + scope))
                .Replace('/', '_').Replace('+', '-').TrimEnd('=');
            return Path.Combine(Android.Runtime.DeviceHost.DataDir, name);
        }

        public string GetToken(string authorizedEntity, string scope, Bundle extras)
        {
            lock (Lock)
            {
                var file = TokenFile(authorizedEntity, scope);
                if (File.Exists(file))
                {
                    return File.ReadAllText(file);
                }
                // The token is random bytes made on the device, and the extras are ignored; the
                // real call fetches the token from the server over the network and can throw
                // IOException.
                var bytes = new byte[48];
                RandomNumberGenerator.Fill(bytes);
                var token = Convert.ToBase64String(bytes).Replace('/', '_').Replace('+', '-').TrimEnd('=');
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, token);
                return token;
            }
        }

        public void DeleteToken(string authorizedEntity, string scope)
        {
            lock (Lock)
            {
                var file = TokenFile(authorizedEntity, scope);
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }
    }
}
