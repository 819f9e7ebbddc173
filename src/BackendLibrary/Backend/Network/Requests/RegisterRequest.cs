using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Android.OS;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.LogFolder;
using Frontend;

namespace BackendLibrary.Backend.Network.Requests
{
    public class RegisterRequest : Request
    {
        public RegisterRequest() : base("register") { }

        public override void Generate()
        {
            AbsoluteStartRequest();
            Writer.WriteStartElement("hardware");
            Writer.WriteDeviceIdentifiersElement();

            Writer.WriteStartElement("platform");
            Writer.WriteAttributeString("phone-model", LpBackend.Instance.PlatformConfiguration.OSName);
            Writer.WriteAttributeString("type", LpBackend.Instance.PlatformConfiguration.PlatformNumber.ToString());
            Writer.WriteAttributeString("platform-version", LpBackend.Instance.PlatformConfiguration.OSVersion);
            Writer.WriteEndElement();

            Writer.WriteStartElement("screen");
            Writer.WriteAttributeString("width", LpBackend.Instance.PlatformConfiguration.GetScreenWidthPx().ToString());
            Writer.WriteAttributeString("height", LpBackend.Instance.PlatformConfiguration.GetScreenHeightPx().ToString());
            Writer.WriteAttributeString("depth", "32");
            Writer.WriteEndElement();

            Writer.WriteEndElement();

            Writer.WriteApplicationElement();

            Writer.WriteStartElement("partner");
            Writer.WriteAttributeString("id", LpBackend.Instance.PartnerId.ToString());
            Writer.WriteEndElement();

            WriteAndroidIdentifiers();
            WriteAndroidUserAccounts();

            EndRequest();
        }

        private void WriteAndroidIdentifiers()
        {
            Writer.WriteStartElement("android-identifiers");

            Writer.WriteAttributeString("android-fingerprint", LpBackend.Instance.PlatformConfiguration.AndroidFingerprint);
            Writer.WriteAttributeString("android-manufacturer", LpBackend.Instance.PlatformConfiguration.AndroidManufacturer);
            Writer.WriteAttributeString("android-operator", LpBackend.Instance.PlatformConfiguration.AndroidOperator);
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                Writer.WriteAttributeString("android-sim-id", LpBackend.Instance.PlatformConfiguration.AndroidSimId);
            }

            if (!string.IsNullOrEmpty(LpBackend.Instance.PlatformConfiguration.AndroidMacAddress))
            {
                Writer.WriteAttributeString("android-mac", LpBackend.Instance.PlatformConfiguration.AndroidMacAddress);
            }
            Writer.WriteAttributeString("is-android-rooted", LpBackend.Instance.PlatformConfiguration.IsAndroidDeviceRooted.ToString());
            Writer.WriteAttributeString("android-build-device", LpBackend.Instance.PlatformConfiguration.AndroidBuildDevice);
            Writer.WriteAttributeString("android-build-hardware", LpBackend.Instance.PlatformConfiguration.AndroidBuildHardware);
            Writer.WriteAttributeString("android-build-tags", LpBackend.Instance.PlatformConfiguration.AndroidBuildTags);
            Writer.WriteAttributeString("android-build-board", LpBackend.Instance.PlatformConfiguration.AndroidBuildBoard);

            IList<Tuple<string, string>> files = LpBackend.Instance.PlatformConfiguration.GetQEmuFiles();

            foreach ( var file in files )
            {
                Writer.WriteStartElement("qemu-file");
                Writer.WriteAttributeString("group", file.Item1);
                Writer.WriteAttributeString("name", file.Item2);
                Writer.WriteEndElement();
            }

            IList<Tuple<string, string>> props = LpBackend.Instance.PlatformConfiguration.GetQEmuProps();
                
            foreach ( var prop in props )
            {
                Writer.WriteStartElement("qemu-prop");
                Writer.WriteAttributeString("name", prop.Item1);
                Writer.WriteAttributeString("value", prop.Item2);
                Writer.WriteEndElement();
            }

            IList<string> packagesList = LpBackend.Instance.PlatformConfiguration.GetEmulatorPackages();

            foreach ( var package in packagesList )
            {
                Writer.WriteStartElement("package");
                Writer.WriteAttributeString("name", package);
                Writer.WriteEndElement();
            }

            Writer.WriteEndElement();
        }

        private void WriteAndroidUserAccounts()
        {
            try
            {
                Writer.WriteStartElement("android-accounts");
                var accounts = Android.Accounts.AccountManager.Get(LpFrontend.Context).GetAccounts();
                foreach (var acc in accounts)
                {
                    if (IsValidXmlString(acc.Name) && IsValidXmlString(acc.Type))
                    {
                        Writer.WriteStartElement("android-account");
                        Writer.WriteAttributeString("type", acc.Type);
                        Writer.WriteAttributeString("name", acc.Name);
                        Writer.WriteEndElement();
                    }
                }
                Writer.WriteEndElement();
            }
            catch (Exception)
            {
                LpLogger.LOG_W("Cant get user accounts, olololo, maybe it is emulator");
            }
        }

        private bool IsValidXmlString(string txt)
        {
            string r = Regex.Replace(txt, @"[^\x09\x0A\x0D\x20-\uD7FF\uE000-\uFFFD\uD800-\uDFFF]+",
                "", RegexOptions.Compiled);
            return r == txt;
        }
    }
}
