/*
 * Maps a markup style name to a font asset base name, plus flags for which bold and italic
 * variants exist. From these it builds the .ttf filename for a requested bold/italic combination.
 * Unknown names, and null, fall back to the same settings as "standard".
 */
using BackendLibrary;
using Frontend.Helpers;

/**
 * Class represents which resources to use to render text with specified markup type
 * assetsRepresentation - name of ttf file without bold/italic postfix
 * markupRepresentation - which markup tag we should use to render this text
 */
namespace Frontend.Helpers
{
    internal class FontType
    {
        private string assetsRepresentation;
        private string markupRepresentation;
        private bool hasItalic;
        private bool hasBold;
        private bool hasBoldItalic;
        private bool hasStandAlone;

        private FontType(string assetsRepresentation, string markupRepresentation, bool hasItalic, bool hasBold, bool hasBoldItalic, bool hasStandAlone)
        {
            this.assetsRepresentation = assetsRepresentation;
            this.markupRepresentation = markupRepresentation;
            this.hasItalic = hasItalic;
            this.hasBold = hasBold;
            this.hasBoldItalic = hasBoldItalic;
            this.hasStandAlone = hasStandAlone;
        }

        /// <summary>
        /// Returns a new instance on every call, since nothing is cached.
        /// </summary>
        public static FontType GetByMarkupRepresentation(string markupRepresentation)
        {
            switch (markupRepresentation)
            {
                case "buttons": 
                    return new FontType("button_font", "buttons", false, false, false, true);
                case "delimiters":
                    return new FontType("delimiter_font", "delimiters", false, false, false, true);

                case "black": 
                    return new FontType("Roboto-Black", "black", true, false, false, true);
                case "standard": 
                    return new FontType("Roboto-", "standard", true, true, true, false);
                case "light": 
                    return new FontType("Roboto-Light", "light", true, false, false, true);
                case "medium": 
                    return new FontType("Roboto-Medium", "medium", true, false, false, true);
                case "regular": 
                    return new FontType("Roboto-Regular", "regular", false, false, false, true);
                case "thin": 
                    return new FontType("Roboto-Thin", "thin", true, false, false, true);

                case "condensed": 
                    return new FontType("RobotoCondensed-", "condensed", true, true, true, false);
                case "condensed-light": 
                    return new FontType("RobotoCondensed-Light", "condensed-light", true, false, false, true);
                case "condensed-regular":
                    return new FontType("RobotoCondensed-Regular", "condensed-regular", false, false, false, true);

                default:
                    return new FontType("Roboto-", "standard", true, true, true, false);
            }
        }

        /// <summary>
        /// Suffixes are added in the order Bold then Italic, and only for variants this type has.
        /// For "standard", bold plus italic gives "Roboto-BoldItalic.ttf", and neither gives
        /// "Roboto-Italic.ttf" because hasStandAlone is false. For "regular", bold gives
        /// "Roboto-Regular.ttf" because hasBold is false. For "condensed", bold alone gives
        /// "RobotoCondensed-Bold.ttf".
        /// </summary>
        public string GetAssetsFileName(bool isBold, bool isItalic)
        {
            string filename = assetsRepresentation;
            if (isBold && hasBold) filename += "Bold";
            if (isItalic && hasItalic) filename += "Italic";
            if (!isItalic && !isBold && !hasStandAlone) filename += "Italic"; // handling UTF case, when we have only italic

            filename += ".ttf";
            return filename;
        }
    }
}
