/*
 * Loads typefaces from the app's assets by filename and keeps them in a static dictionary, so a
 * typeface that was created once is reused on later requests. On failure it logs and returns
 * Typeface.Default without caching anything, so the next request for that file tries again. It
 * also defines asset filename constants and a nested class of one-character string constants.
 */
using System.Collections.Generic;
using Android.Content.Res;
using Android.Content;
using Android.Graphics;
using BackendLibrary.LogFolder;
using Java.Lang;

namespace Frontend.Helpers
{
    internal class FontsLoader
    {
        public const string IconFontFilename = "icon_fonts.ttf";
        public const string CoinFontFilename = "coin_font.ttf";
        public const string ButtonFontFilename = "button_font.ttf";

        /// <summary>
        /// Shared by every caller for the life of the process and never locked. Entries are never
        /// removed.
        /// </summary>
        private static Dictionary<string, Typeface> loadedFonts = new Dictionary<string, Typeface>();

        /// <summary>
        /// The context is used only for its Assets, and only on a cache miss.
        /// </summary>
        public static Typeface LoadTypeface(Context context, string typefaceFilename)
        {
            if (loadedFonts.ContainsKey(typefaceFilename))
                return loadedFonts[typefaceFilename];
            try
            {
                // The typeface is added to the cache only after creation returns. Only a Java
                // RuntimeException is caught here.
                var typeface = Typeface.CreateFromAsset(context.Assets, typefaceFilename);
                loadedFonts.Add(typefaceFilename, typeface);
                return typeface;
            }
            catch (RuntimeException e)
            {
                LpLogger.LOG_E("For some reason can't make typeface " + e);
                return Typeface.Default;
            }
        }

        /// <summary>
        /// One-character string constants grouped by what they label. Some values are shared: Coin
        /// and StarInBox are both "A", and QrCode and QrOrder are both "Z", so those names produce
        /// identical text.
        /// </summary>
        public class IconFontSymbols
        {
            #region Icons
            //Coins
            public const string Coin = "A";
            public const string StarInBox = "A";
            public const string StarFull = "B";
            public const string StarEmpty = "C";

            //Buttons

            public const string Home = "D";
            public const string TechSupport = "E";
            public const string Settings = "F";
            public  const string Share = "G";
            public const string Info = "H";
            public const string Clock = "I";
            public const string Call = "J";
            public  const string Point = "K";
            public const string FoundPosition = "L";
            public const string EmptyPosition = "M";
            public const string Metro = "N";
            public const string Calendar = "O";
            public const string Cart = "P";
            public const string More = "Q";
            public const string Globe = "R";
            public const string Back = "S";
            public const string Vk = "T";
            public const string Facebook = "U";
            public const string Instagram = "V";
            public const string Internet = "W";
            public const string Twitter = "X";
            public const string Sms = "Y";
            public const string QrCode = "Z";
            public  const string Odnoklassniki = "a";
            public  const string SettingsLight = "b";
            public const string PointLight = "c";
            public const string Alphabet = "d";
            public const string Pen = "e";
            public const string Headphones = "f";
            public const string HintHandFigures = "g";
            public const string HintHandQr = "h";
            public const string HintTalk = "i";
            public const string HintGift = "j";
            public const string HintGiftCoin = "k";
            public const string Cross = "l";
            public const string Foursquare = "m";
            public const string Tripadvisor = "n";
            public const string EmptyCart = "o";
            public const string Debug = "p";
            public const string SplitOrder = "q";
            public const string LetterI = "r";
            public const string ShowMenu = "s";
            public const string Search = "t";
            public const string AutoOrder = "u";
            public const string SuccessSign = "v"; 
            public const string Timer = "w";
            public const string SubIndicator = "x";
            public const string BankCard = "y";
            public const string Trash = "z";
			public const string QrOrder = "Z";
			public const string Plus = "+";
			public const string Minus = "-";
            public const string Photo = "1";
            public const string HappySmile = "2";
            public const string SadSmile = "3";
            public const string Vega = "4";
            public const string Hot1 = "5";
            public const string Hot2 = "6";
            public const string Hot3 = "7";
            public const string Instruments = "8";
            public const string Email = "9";
            public const string EmailSend = "}";
            public const string Google = "0";
            public const string Pin = "!";

            /// <summary>
            /// Past the letters and digits, the values use punctuation characters.
            /// </summary>
            public const string DeliveryIcon = "~";
            public const string TakeoutIcon = "$";
            public const string SadSearch = "'";
                        /// <summary>
                        /// The value is an escaped double quote, still a one-character string.
                        /// </summary>
                        public const string NowGetGift = "\""; // got gift in time
            public const string LateGetGift = "#"; // got gift late
            public const string GiftIcon = "@"; // for video bonus
            #endregion

        }
    }
}
