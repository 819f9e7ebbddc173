/*
 * Supplies device and platform facts to BackendLibrary: identifiers, OS and application version
 * data, network state, screen metrics, and the image sizes to request. The Android-prefixed
 * members and the QEmu and emulator lists are Android-specific. ImeiList is the only property with
 * a setter.
 */
using System;
using System.Collections.Generic;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.PlatformConfiguration
{
	public interface IPlatformConfiguration
	{
        string DeviceId { get; }
		bool AdTrackingEnabled { get; }
		/// <summary>
		/// Returns a fresh check each call, unlike the read-only properties above.
		/// </summary>
		bool IsConnectedViaProxy();

        List<string> ImeiList { get; set; }
        string DeviceIdAndroid { get; }
        string AndroidFingerprint { get; }
        string AndroidManufacturer { get; }
        string AndroidOperator { get; }
        bool IsAndroidDeviceRooted { get; }
        string AndroidMacAddress { get; }
        string AndroidSimId { get; }
        bool IsAndroidInstalledOnSdCard { get; }
        string AndroidAdvertisingId { get; }
        string AndroidBuildSerial { get; }
        string AndroidBuildDevice { get; }
        string AndroidBuildHardware { get; }
        string AndroidBuildTags { get; }
        string AndroidBuildBoard { get; }

        /// <summary>
        /// Each entry is a pair of strings; the interface gives no meaning to the two items beyond
        /// their order.
        /// </summary>
        IList<Tuple<string, string>> GetQEmuFiles();
        IList<Tuple<string, string>> GetQEmuProps();
        IList<string> GetEmulatorPackages();
        string AndroidOpenGlRender { get; }

        string OSName { get; }
		string OSVersion { get; }
		int PlatformNumber { get; }
		string ApplicationVersion { get; }
		int BuildVersion { get; }
		int PartnerId { get; }

		bool IsDebugConfiguration { get; }
		
		int DefaultLanguageId { get; }

		bool IsCellularDataEnabled();
		bool IsWiFiEnabled();
		bool IsConnectedViaWiFi();

        void SetNetworkChangesHandler();
		int GetScreenWidthPx();
		int GetScreenHeightPx();
		int GetScreenDepthPx();

		ImageSize GetPreviewIconSize();
		ImageSize GetSpecialCardImageSize();
		ImageSize GetCardImageSize();
		ImageSize GetParentSectionHeaderImageSize();
		ImageSize GetChildSectionHeaderImageSize();
		ImageSize GetMenuCategoryImageSize();
		ImageSize GetMenuItemPreviewImage();
		ImageSize GetMenuItemBigImageSize();
	}
}
