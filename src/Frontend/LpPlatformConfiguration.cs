using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads.Identifier;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Opengl;
using Android.Provider;
using Android.Runtime;
using Android.Telephony;
using BackendLibrary;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Utils;
using BackendLibrary.LogFolder;
using BackendLibrary.PlatformConfiguration;
using BackendLibrary.UtilsFolder;
using Connectivity.Plugin;
using Connectivity.Plugin.Abstractions;
using Frontend.Helpers;
using Frontend.Utils.Security;
using Java.Lang;
using Java.Net;
using TorriDor.Configuration;
using GooglePlayServicesNotAvailableException = Android.Gms.Common.GooglePlayServicesNotAvailableException;
using MD5 = BackendLibrary.SocialNetworks.MD5;
using Frontend.Utils.JavaUtils;


namespace Frontend
{
	public class LpPlatformConfiguration : IPlatformConfiguration
	{
        private readonly SystemPropertyChecker _systemPropertyChecker = new SystemPropertyChecker();
        private readonly EmulatorPackageChecker _emulatorPackageChecker = new EmulatorPackageChecker();
        private readonly FilesChecker _filesChecker = new FilesChecker();

        private readonly object _rootLock = new object();
        private AdvertisingIdClient.Info _adInfo;

        public string ApplicationVersion => "8357";
        public int BuildVersion => 8357;
        public int DefaultLanguageId => Configuration.DefaultLanguageId;
        public int PartnerId => Configuration.PartnerId;
        public bool IsDebugConfiguration => Configuration.BuildMode == BuildMode.Test;
        public static string ApplicationName => Configuration.ApplicationName;

		public AdvertisingIdClient.Info AdInfoInitiate(Android.Content.Context context)
		{
			try
			{
				if (_adInfo == null)
				{
					// The outer check skips the lock once the info is cached. The inner check
					// stops two threads from both querying the advertising id. With a null context
					// nothing is cached and null is returned, so a later call that has a context
					// can still load it.
					lock (_rootLock)
					{
						if (_adInfo == null && context != null)
						{
							_adInfo = AdvertisingIdClient.GetAdvertisingIdInfo(context);
						}
					}
				}
				return _adInfo;
			}
			catch (System.Exception e)
			{
				// Missing Play Services is expected on some devices and is not logged. Any failure
				// caches an empty id with tracking not limited, so later calls never retry.
				if (!(e is GooglePlayServicesNotAvailableException))
				{
					LpLogger.LOG_E("AdInfoInitiate exception: ", e);
				}
				_adInfo = new AdvertisingIdClient.Info("", false);
				return _adInfo;
			}
		}

		/// <summary>
		/// Идентификатор рекламы Android (AdId)
		/// </summary>
		public string AndroidAdvertisingId => AdInfoInitiate(LpFrontend.Context)?.Id;

        /// <summary>
		/// Включен ли рекламный трекинг?
		/// </summary>
        public bool AdTrackingEnabled
		{
			get
			{
				var info = AdInfoInitiate(LpFrontend.Context);
				// Null info (no context) counts as tracking disabled.
				return info != null && !info.IsLimitAdTrackingEnabled;
			}
		}

        public string OSName => Build.Brand + " " + Build.Model + " " + Build.VERSION.Release;

        public string OSVersion => Build.VERSION.Release;

        public int PlatformNumber => 1;

        public bool IsAndroidDeviceRooted => RootHelper.IsDeviceRooted();

        public string AndroidFingerprint => Build.Fingerprint;

        public string AndroidManufacturer => Build.Manufacturer;

        public string AndroidOpenGlRender => GLES20.GlGetString(GLES20.GlRenderer);
		public string AndroidBuildDevice => Build.Device;
		public string AndroidBuildHardware => Build.Hardware;
		public string AndroidBuildTags => Build.Tags;
		public string AndroidBuildBoard => Build.Board;

        public string AndroidBuildSerial
		{
			get
			{
			    string serial;
			    try
			    {
			        // Build.SERIAL is read through Java reflection. Any failure is treated as
			        // "unknown".
			        serial = Class.ForName("android.os.Build").GetField("SERIAL")
			            .Get(null)
			            .ToString();
			    }
			    catch (System.Exception)
			    {
			        LpLogger.LOG_E("build serial unknown!", null);
			        serial = "unknown";
			    }
				// The literal "unknown" is replaced by an id derived from build fields, whether
				// the system reported it or it was set after a failure.
				if (serial.Equals("unknown"))
				{
				    return GetUniqueBuildId();
				}
				else
				{
					return serial;
				}
			}
		}

		private string GetUniqueBuildId()
		{
			// Only build fields go in, so the id is stable across calls and identical for devices
			// whose build fields match.
			var uniqueStr = Build.Board +
				Build.Brand +
				Build.CpuAbi +
				Build.Device +
				Build.Manufacturer +
				Build.Model +
				Build.Product;
			using (MD5 md5 = MD5.Create())
			{
				// Guid(byte[]) requires exactly 16 bytes, the length of an MD5 digest. The result
				// is a hyphenated 8-4-4-4-12 hex string.
				var hash = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(uniqueStr));
				var guid = new System.Guid(hash);
				return guid.ToString();
			}
		}

        public string DeviceId
		{
			get
			{
				Android.Content.Context context = LpFrontend.Context;
				if (context == null)
				{
					return "";
				}
				string deviceId = "";
				try
				{
					if (Build.VERSION.SdkInt < BuildVersionCodes.M)
					{
						// In API < 23 READ_PHONE_STATE gives us access to device info
						// In API >= 23 READ_PHONE_STATE gives us access to phone state 
						// and permissions are different
						if (context.GetSystemService(Android.Content.Context.TelephonyService) is TelephonyManager telManager)
						{
							deviceId = telManager.DeviceId;
						}
					}
				}
				catch (System.Exception ex)
				{
					LpLogger.LOG_W("Is emulator", ex);
				}
				// The result is empty on API 23 and above, with no context, or when the read
				// throws.
				return deviceId;
			}
		}


		public string AndroidMacAddress
        {
            get
            {
                // From API 23 the MAC is read from the wlan0 interface instead of WifiManager.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
				{
                    return GetMacAdressMarshMallow();
				}
                var manager = (WifiManager)LpFrontend.Context.GetSystemService(Context.WifiService);
                var info = manager.ConnectionInfo;
                return info.MacAddress ?? "";
            }
        }

        public static string GetMacAddressString(byte[] macBytes)
        {
            if (macBytes == null) return null;
            // Example: bytes 0A 1B 2C 3D 4E 5F give "0A-1B-2C-3D-4E-5F", which becomes
            // "0a:1b:2c:3d:4e:5f".
            return BitConverter.ToString(macBytes).Replace("-", ":").ToLower();
        }

        public static string GetMacAdressMarshMallow()
        {
            try
            {
                foreach (NetworkInterface netInterface in NetworkInterface.NetworkInterfaces.GetEnumerator())
                {
                    // Only an interface named wlan0, compared case-insensitively, is considered.
                    // The first one with a hardware address wins. The result is empty if none has
                    // one or enumeration throws.
                    if (netInterface.Name.ToLower() == "wlan0")
                    {
                        var ans = GetMacAddressString(netInterface.GetHardwareAddress());
                        if (ans != null) return ans;
                    }
                }
            }
            catch
            {
                // ignored
            }
            return "";
        }

        /// <summary>
        /// Серийный номер SIM карты (ICCID)
        /// </summary>
        public string AndroidSimId
        {
            get
            {
                var simSerialNumber = "";    // ICCID
                // The SIM serial is read only below API 23. Otherwise an empty string is returned.
                if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                {
                    var manager = (TelephonyManager)LpFrontend.Context.GetSystemService(Context.TelephonyService);
                    simSerialNumber = manager.SimSerialNumber ?? "";
                }
                return simSerialNumber;
            }
        }

        /// <summary>
        /// ANDROID_ID для устройства
        /// </summary>
        public string DeviceIdAndroid => Settings.Secure.GetString(LpFrontend.Context.ContentResolver,
            Settings.Secure.AndroidId);
		
        /// <summary>
        /// Список IIMEI устройства для устройств с двумя SIM - картами
        /// </summary>
		public List<string> ImeiList { get
		   {
			    var imei = new List<string>();
			    var context = LpFrontend.Context;
				if (context == null)
				{
					return imei;
				}
				var telManager = (TelephonyManager)context.GetSystemService(Context.TelephonyService);
				var imei1Str = "";
		        var imei2Str = "";

		        // getDeviceIdGemini is called through JNI for slots 0 and 1. Devices without it
		        // throw, and the throw is caught. If the first call succeeds and the second
		        // throws, the first IMEI is kept.
		        try
		        {
		            var handle = telManager.Handle;
		            var cls = JNIEnv.FindClass("android/telephony/TelephonyManager");

		            // test imei1
		            var method = JNIEnv.GetMethodID(cls,
		                "getDeviceIdGemini", "(I)Ljava/lang/String;");
		            imei1Str = JNIEnv.GetString(
		                JNIEnv.CallObjectMethod(handle, method, new JValue(0)),
		                JniHandleOwnership.TransferLocalRef);

		            // test imei2
		            method = JNIEnv.GetMethodID(cls, "getDeviceIdGemini",
		                "(I)Ljava/lang/String;");
		            imei2Str = JNIEnv.GetString(
		                JNIEnv.CallObjectMethod(handle, method, new JValue(1)),
		                JniHandleOwnership.TransferLocalRef);
		        }
		        catch
		        {
		            // if the target device is not a dual phone that very probably applied exception
		        }

		        // Null or empty results are dropped, so the list holds zero, one or two entries.
		        if (!string.IsNullOrEmpty(imei1Str))
		        {
		            imei.Add(imei1Str);
		        }
		        if (!string.IsNullOrEmpty(imei2Str))
		        {
		            imei.Add(imei2Str);
		        }

                return imei;
            }
        // Assignments are ignored. The list is read fresh on every get.
        set
			{
				// Do nothing.
			}
		}

        public bool IsConnectedViaProxy()
        {
            try
            {
                // Starting from Android 4.0 Ice Cream Sandwitch(API 14), it's possible 
                // to access the whole Android WebView API so to get System proerties is not so easy.
                if (Build.VERSION.SdkInt < BuildVersionCodes.IceCreamSandwich)
                {
                    // Below API 14, a proxy counts only with a non-blank host and a positive port.
                    // From API 14 on, http.proxyHost and http.proxyPort must both be non-blank,
                    // and https properties are not consulted.
                    if (!string.IsNullOrWhiteSpace(Android.Net.Proxy.GetHost(Application.Context)) &&
                        Android.Net.Proxy.GetPort(Application.Context) > 0)
                        return true;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(JavaSystem.GetProperty("http.proxyHost")) 
                        && !string.IsNullOrWhiteSpace(JavaSystem.GetProperty("http.proxyPort")))
                        return true;
                }
            }
            catch (System.Exception)
            {
                // can't check, so let's assume no proxy
                return false;
            }
            return false;
        }

        public string AndroidOperator
		{
			get
			{
				var context = LpFrontend.Context;
				if (context != null)
				{
                    return ((TelephonyManager)context.GetSystemService(Context.TelephonyService)).NetworkOperatorName;
                }
				// Without a context this returns "0" rather than an empty string.
				return "0";
			}
		}

        public IList<Tuple<string, string>> GetQEmuFiles()
        {
            // Results are appended group by group in this fixed order, each group named by the
            // first argument.
            var result = new List<Tuple<string, string>>();
            result.AddRange(FilesChecker.CheckFiles("andy", _filesChecker.AndyFiles));
            result.AddRange(FilesChecker.CheckFiles("nox", _filesChecker.NoxFiles));
            result.AddRange(FilesChecker.CheckFiles("geny", _filesChecker.GenyFiles));
            result.AddRange(FilesChecker.CheckFiles("pipe", _filesChecker.Pipes));
            result.AddRange(FilesChecker.CheckFiles("x86", _filesChecker.X86Files));
            return result;
        }

        public IList<Tuple<string, string>> GetQEmuProps()
        {
            return _systemPropertyChecker.CheckQEmuProps(LpFrontend.Context);
        }

        public IList<string> GetEmulatorPackages()
        {
            return _emulatorPackageChecker.GetEmulatorPackages(LpFrontend.Context);
        }

        /// <summary>
        /// Есть ли доступ к сети сотового оператора?
        /// </summary>
        public bool IsCellularDataEnabled()
        {
            var cm = (ConnectivityManager) LpFrontend.Context.GetSystemService(Context.ConnectivityService);
            // True only when the active network is connected and is a mobile network.
            var info = cm.ActiveNetworkInfo;
            return info != null && info.IsConnected && info.Type == ConnectivityType.Mobile;
        }

        /// <summary>
        /// Включен ли в данный момент Wi-Fi?
        /// </summary>
        public bool IsWiFiEnabled()
        {
            var wifi = (WifiManager)LpFrontend.Context.GetSystemService(Context.WifiService);
            return wifi.IsWifiEnabled;
        }

        public bool IsConnectedViaWiFi()
        {
            var cm = (ConnectivityManager)LpFrontend.Context.GetSystemService(Context.ConnectivityService);
            var wifiInfo = cm.GetNetworkInfo(ConnectivityType.Wifi);
            return wifiInfo.IsConnected;
        }

        public void SetNetworkChangesHandler()
        {
            // Each call adds another handler and none is removed here, so calling this twice
            // reports every change twice.
            CrossConnectivity.Current.ConnectivityChanged +=
                (sender, args) =>
                {
                    LpBackend.Instance.SetConnectionType(args.IsConnected
                        ? NetworkState.NormalConnection
                        : NetworkState.NoInternetConnection);
                };
        }


        /// <summary>
        /// Размер экрана
        /// </summary>
        /// <returns>Ширина экрана в пикселах</returns>
        public int GetScreenWidthPx()
        {
            // LpFrontend.Context must be an Activity, or this cast throws.
            var display = ((Android.App.Activity)LpFrontend.Context).WindowManager.DefaultDisplay;
            return display.Width;
        }

        /// <summary>
        /// Размер экрана
        /// </summary>
        /// <returns>Высота экрана в пикселах</returns>
        public int GetScreenHeightPx()
        {
            var display = ((Android.App.Activity)LpFrontend.Context).WindowManager.DefaultDisplay;
            return display.Height;
        }

        /// <summary>
        /// Размер экрана
        /// </summary>
        /// <returns>Глубина цвета в битах</returns>
        public int GetScreenDepthPx()
        {
            // A constant; the display is not queried.
            return 32;
        }

        /// <summary>
        /// Узнать рекомендуемый размер картинки для просмотра в карточке ядра. Если размер картинки или части
        /// картинок динамически меняется при существующей компоновке, каждый раз при запросе светового билета следует
        /// передавать этот размер. Платформа в любом случае масштабирует изображение до доступной ширины.
        /// </summary>
        /// <returns>Размер в пикселах</returns>
        public ImageSize GetPreviewIconSize()
        {
           // -40 как отступы #1st FrameLayout 40
            var width = GetScreenWidthPx() - 2 * LpFrontend.Context.Resources.GetDimensionPixelSize(Resource.Dimension.default_px_margin);
            return new ImageSize(width * 2 / 3, width);
        }

        /// <summary>
        /// Узнать рекомендуемый размер картинки для просмотра в карточке ядра. Если размер картинки или части
        /// картинок динамически меняется при существующей компоновке, каждый раз при запросе светового билета следует
        /// передавать этот размер. Платформа в любом случае масштабирует изображение до доступной ширины.
        /// </summary>
        /// <returns>Размер в пикселах</returns>
        public ImageSize GetSpecialCardImageSize()
        {
            // -40 как отступы #1st FrameLayout 40 и две картинки 40, маленькая просто в два раза меньше
            var width =
                (GetScreenWidthPx() -
                 2 * LpFrontend.Context.Resources.GetDimensionPixelSize(Resource.Dimension.default_px_margin)) / 2 / 2;
            return new ImageSize(width, width * 2);
        }

        /// <summary>
        /// Узнать рекомендуемый размер картинки для просмотра в карточке стартового экрана и режима присвечивания. 
        /// Если размер картинки или части картинок динамически меняется при существующей компоновке, каждый раз при
        /// запросе светового билета следует передавать этот размер. Платформа в любом случае масштабирует 
        /// изображение до доступной ширины.
        /// </summary>
        /// <returns>Размер в пикселах</returns>
        public ImageSize GetStartPresentPreviewIconSize()
        {
            return GetPreviewIconSize();
        }

        /// <summary>
        /// Узнать рекомендуемый размер картинки для просмотра сканированной карты в списке сканированных карт.  
        /// Если размер картинки или части картинок динамически меняется при существующей компоновке, каждый раз при
        /// запросе светового билета следует передавать этот размер. Платформа в любом случае масштабирует 
        /// изображение до доступной ширины.
        /// </summary>
        /// <returns>Размер в пикселах</returns>
        public ImageSize GetLoyalyCardPreviewIconSize()
        {
            return GetPreviewIconSize();
        }

        /// <summary>
        /// Узнать рекомендуемый размер картинки для просмотра карточки. В Android это вся доступная высота и 
        /// ширина.
        /// </summary>
        /// <returns>Размер в пикселах</returns>
        public ImageSize GetCardImageSize()
        {
            return new ImageSize(GetScreenHeightPx(), GetScreenWidthPx());
        }

        /// <summary>
        /// Узнать рекомендуемый размер картинки в верхней части раздела программы (11.6.2)
        /// </summary>
        /// <returns>Размер в пикселах</returns>
        public ImageSize GetParentSectionHeaderImageSize()
        {
            return new ImageSize(1, 1);
        }

        /// <summary>
        /// Узнать рекомендуемый размер картинки в верхней части типа спецпредложений (11.7.3) и (11.8.3)
        /// </summary>
        /// <returns>Размер в пикселах</returns>
        public ImageSize GetChildSectionHeaderImageSize()
        {
            // Three margins for two columns: (1080 - 3 * 20) / 2 = 510, and 510 * 87 / 300 = 147
            // by integer division.
            var itemWidth = (GetScreenWidthPx() -
                          3 * LpFrontend.Context.Resources.GetDimensionPixelSize(Resource.Dimension.default_px_margin)) /
                         2;
  
            return new ImageSize(itemWidth * 87 / 300, itemWidth);
        }

        public ImageSize GetChildSectionArrowImageSize()
        {
            return new ImageSize(1, 1);
        }

        public ImageSize GetMenuCategoryImageSize()
        {
            var midMargin = LpFrontend.Context.Resources.GetDimensionPixelSize(Resource.Dimension.default_px_margin);
            var cardWidth =
                (GetScreenWidthPx() - 3 *midMargin) / 2;

            // The first value comes from two dimension resources alone and does not depend on
            // screen width.
            return new ImageSize(
            LpFrontend.Context.Resources.GetDimensionPixelSize(Resource.Dimension.gridview_picisonly_size) - LpFrontend.Context.Resources.GetDimensionPixelSize(Resource.Dimension.menu_category_img_horizontal_margin), cardWidth);
        }

        public ImageSize GetMenuItemPreviewImage()
        {
            var midMargin = LpFrontend.Context.Resources.GetDimensionPixelSize(Resource.Dimension.default_px_margin);
            var cardWidth =
                (GetScreenWidthPx() - 3 * midMargin) / 2;

            return new ImageSize(
            LpFrontend.Context.Resources.GetDimensionPixelSize(Resource.Dimension.gridview_picisonly_size) - LpFrontend.Context.Resources.GetDimensionPixelSize(Resource.Dimension.menu_category_img_horizontal_margin), cardWidth);
        }

        public ImageSize GetMenuItemBigImageSize()
        {
            var screenWidth = GetScreenWidthPx();
            // Float math, then truncation: 1080 gives 720.
            return new ImageSize((int)(screenWidth * 2f / 3f),  screenWidth);
        }

        public bool IsAndroidInstalledOnSdCard
        {
            get
            {
                var appInfo = LpFrontend.Context.ApplicationInfo;
                // Only source paths starting with /mnt/ or /sdcard/ count as installed on external
                // storage.
                return appInfo.SourceDir.StartsWith("/mnt/") || appInfo.SourceDir.StartsWith("/sdcard/");
            }
        }

        private string GetSecondPartPathToKeychainId()
        {
            // ExternalCacheDir may be null when shared storage is unavailable. Only
            // IsSdDeviceIdExists catches the resulting exception.
            return System.IO.Path.Combine(Application.Context.ExternalCacheDir.AbsolutePath, "analytics_app_token");
        }
        public bool IsSdDeviceIdExists()
        {
            try
            {
                return File.Exists(GetSecondPartPathToKeychainId());
            }
            catch (System.Exception e)
            {
                LpLogger.LOG_W("Can't read device-id-sd-android dir", e);
                return false;
            }
        }

        public void DeleteSdDeviceId()
        {
            File.Delete(GetSecondPartPathToKeychainId());
        }

        public void SaveSdDeviceId()
        {
            // The id is stored encrypted with Crypto.LpEncryptString. GetSdDeviceIdValue reads it
            // back through Crypto.LpDecryptString.
            File.WriteAllText(GetSecondPartPathToKeychainId(), Crypto.LpEncryptString(Engine.Instance.Model.DeviceIdSdAndroid));
        }

        public string GetSdDeviceIdValue()
        {
            // Returns null when the file does not exist.
            return !File.Exists(GetSecondPartPathToKeychainId()) ? null : Crypto.LpDecryptString(File.ReadAllText(GetSecondPartPathToKeychainId()));
        }
    }
}
