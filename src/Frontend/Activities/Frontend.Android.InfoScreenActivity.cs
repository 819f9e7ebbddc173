/*
 * Builds the about screen from partner data held by the backend: the name, the partner image, an
 * optional address row, social contact rows, phone and site rows, and two optional HTML texts.
 * Each contact, phone and site row is inflated from the InfoScreenContactRow layout. It gets its
 * icon as a glyph of icon_fonts.ttf and a click handler that passes the action to the backend. The
 * HTML texts go through LoadWebView, which styles them and attaches
 * OpenLinksInExternalBrowserWebClient, so no link is followed inside the WebView itself. All
 * content is set once in OnCreate, and nothing in this class refreshes it later.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;
using Utils.WebHelpers;
using View = Android.Views.View;
using Android.Content.PM;




namespace Frontend.Activities
{
    [Activity( Theme = "@style/SyveTorTheme",
        LaunchMode = LaunchMode.SingleTask,
        ScreenOrientation = ScreenOrientation.Portrait,
        ParentActivity = typeof( MainScreenActivity ) )]
    [MetaData( "android.support.PARENT_ACTIVITY", Value = "frontend.activities.MainScreenActivity" )]
    public class InfoScreenActivity : BaseActivity
    {
        protected override void OnCreate( Bundle bundle )
        {
            base.OnCreate( bundle );

            SetContentView( Resource.Layout.InfoScreenActivity );

            FindViewById<TextView>( Resource.Id.infoScreenPartnerName ).Text = LpBackend.Instance.ApplicationName;

            SupportActionBar.SetDisplayHomeAsUpEnabled( true );
            SupportActionBar.Title = I18N.NAVIGATION_ABOUT_US;

            var addressText = FindViewById<TextView>( Resource.Id.infoScreenPosText );
            var addressContainer = FindViewById<ViewGroup>( Resource.Id.infoScreenPosContainer );
            var mapPlaceholderImageView = FindViewById<ImageView>( Resource.Id.infoScreenMapPlaceholder );

            // The image is loaded only when the backend has one; otherwise the placeholder keeps
            // what the layout gives it.
            if( LpBackend.Instance.PartnerImage != null )
            {
                LoadLPImage( mapPlaceholderImageView, LpBackend.Instance.PartnerImage, Consts.ImageTypesToLoad.ImageView );
            }

            // The address heading, the row and its click handler exist only when a map card is
            // present; otherwise both views are hidden.
            if( LpBackend.Instance.PosOnMapCard != null )
            {
                FindViewById( Resource.Id.infoScreenTextAboutAddress ).Visibility = ViewStates.Visible;
                addressContainer.Visibility = ViewStates.Visible;

                addressText.Text = LpBackend.Instance.PosOnMapCard.PreviewText.ToUpper();

                // The handler reads PosOnMapCard when the row is tapped, so it opens whatever card
                // the backend holds at that moment.
                addressContainer.Click += ( sender, args ) =>
                {
                    LpBackend.Instance.Frontend.ShowPosOnMapCardScreen( LpBackend.Instance.PosOnMapCard );
                };
            }
            else
            {
                addressContainer.Visibility = ViewStates.Gone;
                FindViewById( Resource.Id.infoScreenTextAboutAddress ).Visibility = ViewStates.Gone;
            }


            // The logo is a single icon-font glyph rather than an image.
            var logoView = FindViewById<TextView>( Resource.Id.infoScreenPartnerLogo );
            logoView.SetTypeface( FontsLoader.LoadTypeface( this, "icon_fonts.ttf" ), TypefaceStyle.Normal );
            logoView.Text = "c";

            // This is the same view as mapPlaceholderImageView, sized to the full screen width
            // with a height of width × 359 / 796, truncated; for example, a screen 1080 px wide
            // gives 1080 × 359 / 796 ≈ 487.1, so 487 px.
            var mapPlaceholderView = FindViewById<View>( Resource.Id.infoScreenMapPlaceholder );
            mapPlaceholderView.LayoutParameters.Width = LpBackend.Instance.PlatformConfiguration.GetScreenWidthPx();
            mapPlaceholderView.LayoutParameters.Height = ( int )( LpBackend.Instance.PlatformConfiguration.GetScreenWidthPx() * 359f / 796f );

            var socialLinksList = FindViewById<ViewGroup>( Resource.Id.infoScreenSocialContainer );

            // With no contacts the whole social container is hidden; otherwise each contact adds
            // one row.
            if( LpBackend.Instance.PartnerContacts.Count > 0 )
            {
                foreach( PartnerContact contact in LpBackend.Instance.PartnerContacts )
                {
                    SetInfoScreenSocialButton( contact, socialLinksList );
                }
            }
            else
            {
                socialLinksList.Visibility = ViewStates.Gone;
            }

            Phone phoneCard = LpBackend.Instance.PartnerPhone;
            Site siteCard = LpBackend.Instance.PartnerSite;

            var contactsListView = FindViewById<ViewGroup>( Resource.Id.infoScreenContactsContainer );

            // Phone and site rows are both optional and are added phone first, then site.
            if( phoneCard != null )
            {
                var phoneView = LayoutInflater.From( this ).Inflate( Resource.Layout.InfoScreenContactRow, contactsListView, false );
                phoneView.Click += ( sender, args ) =>
                {
                    // The number shown (PhoneToShow) and the number dialled (PhoneToCall) are
                    // separate fields.
                    LpBackend.Instance.Frontend.MakeCall( phoneCard.PhoneToCall );
                };

                TextView phoneViewLogo = phoneView.FindViewById<TextView>( Resource.Id.infoScreenContactRowIcon );
                phoneViewLogo.SetTypeface( FontsLoader.LoadTypeface( this, "icon_fonts.ttf" ), TypefaceStyle.Normal );
                phoneView.FindViewById<TextView>( Resource.Id.infoScreenContactRowInfo ).Text = phoneCard.PhoneToShow;
                phoneViewLogo.Text = "J";

                contactsListView.AddView( phoneView );
            }

            if( siteCard != null )
            {
                var siteView = LayoutInflater.From( this ).Inflate( Resource.Layout.InfoScreenContactRow, contactsListView, false );
                siteView.Click += ( sender, args ) =>
                {
                    LpBackend.Instance.OpenUrl( siteCard.Url, true );
                };

                TextView siteViewLogo = siteView.FindViewById<TextView>( Resource.Id.infoScreenContactRowIcon );
                siteViewLogo.SetTypeface( FontsLoader.LoadTypeface( this, "icon_fonts.ttf" ), TypefaceStyle.Normal );
                siteView.FindViewById<TextView>( Resource.Id.infoScreenContactRowInfo ).Text = siteCard.TextToShow;
                siteViewLogo.Text = "W";

                contactsListView.AddView( siteView );
            }

            var partnerInfoWebView = FindViewById<WebView>( Resource.Id.infoScreenTextAboutPartner );
            // Text made only of whitespace counts as empty here, but the app-text check below
            // treats only null or "" as empty, so a whitespace-only app text still shows its
            // heading and WebView.
            if( string.IsNullOrWhiteSpace( LpBackend.Instance.TextAboutPartner ) )
            {
                partnerInfoWebView.Visibility = ViewStates.Gone;
            }
            else
            {
                partnerInfoWebView.Visibility = ViewStates.Visible;
                LoadWebView( partnerInfoWebView, LpBackend.Instance.TextAboutPartner );
            }
            var appInfoTextView = FindViewById<TextView>( Resource.Id.infoScreenTextAboutApp );
            var appInfoWebView = FindViewById<WebView>( Resource.Id.infoScreenTextAboutLpApp );
            if( string.IsNullOrEmpty( LpBackend.Instance.TextAboutApp ) )
            {
                appInfoTextView.Visibility = ViewStates.Gone;
                appInfoWebView.Visibility = ViewStates.Gone;
            }
            else
            {
                appInfoTextView.Visibility = ViewStates.Visible;
                appInfoWebView.Visibility = ViewStates.Visible;

                appInfoTextView.Text = I18N.INFO_SCREEN_ABOUT_APP;
                LoadWebView( appInfoWebView, LpBackend.Instance.TextAboutApp );
            }
        }

        /// <summary>
        /// WebView client that keeps every link out of the WebView: tel: links start a call, and
        /// every other URL goes to the backend's OpenUrl.
        /// </summary>
        class OpenLinksInExternalBrowserWebClient : WebViewClient
        {
            public override bool ShouldOverrideUrlLoading( WebView view, string url )
            {
                //handle phone calls
                if( url.StartsWith( "tel:" ) )
                {
                    // Strips the four-character "tel:" prefix, so "tel:12345" becomes "12345".
                    LpBackend.Instance.Frontend.MakeCall( url.Substring( 4 ) );
                    return true;
                }
                LpBackend.Instance.OpenUrl( url, true );
                // Returning true for every URL means the WebView never navigates away from the
                // HTML it was given.
                return true;
            }
        }

        /// <summary>
        /// Wraps the text in a paragraph inside a font element styled with 10pt Roboto, a line
        /// height of 1.6 and the black_lp colour as produced by HtmlHelper.GetRgbaColor. It then
        /// gives links that same colour, wraps the result and loads it with the link-handling
        /// client attached.
        /// </summary>
        private void LoadWebView( WebView webView, string text )
        {
            var textColor = new Android.Graphics.Color( ContextCompat.GetColor( this, Resource.Color.black_lp ) );
            var colorString = HtmlHelper.GetRgbaColor( textColor );

            var colorStyle = @"color: " + colorString;
            var processedTextAboutPartner = new HtmlHelper( @"<font style='font-size: 10pt;font-family: Roboto;line-height: 1.6;" + colorStyle + @"'><p>" + text + @"</p></font>" );
            processedTextAboutPartner.ColoredHtmlLinks( textColor ).WrapHtmlTag();
            webView.SetWebViewClient( new OpenLinksInExternalBrowserWebClient() );
            LoadHtmlToWebView( processedTextAboutPartner.Html, webView );
        }

        /// <summary>
        /// Adds one social row for the contact to rootView, with an icon chosen by contact type.
        /// </summary>
        private void SetInfoScreenSocialButton( PartnerContact contact, ViewGroup rootView )
        {
            // A null contact hides the whole social container, including rows already added for
            // earlier contacts, and adds nothing.
            if( contact == null )
            {
                rootView.Visibility = ViewStates.Gone;
                return;
            }

            var contactView = LayoutInflater.From( this ).Inflate( Resource.Layout.InfoScreenContactRow, rootView, false );
            contactView.Click += ( sender, args ) =>
            {
                // The contact's GroupId is passed to OpenUrl together with its URL.
                LpBackend.Instance.OpenUrl( contact.Url, true, id: contact.GroupId );
            };

            TextView contactViewLogo = contactView.FindViewById<TextView>( Resource.Id.infoScreenContactRowIcon );
            contactViewLogo.SetTypeface( FontsLoader.LoadTypeface( this, "icon_fonts.ttf" ), TypefaceStyle.Normal );
            contactView.FindViewById<TextView>( Resource.Id.infoScreenContactRowInfo ).Text = contact.TextToShow;

            // A contact type not listed here leaves the icon text as it was inflated from the
            // layout.
            switch( contact.Type )
            {
                case ContactType.Twitter:
                    contactViewLogo.Text = "X";
                    break;
                case ContactType.Facebook:
                    contactViewLogo.Text = "U";
                    break;
                case ContactType.Vkontakte:
                    contactViewLogo.Text = "T";
                    break;
                case ContactType.Instagram:
                    contactViewLogo.Text = "V";
                    break;
                case ContactType.Odnoklassniki:
                    contactViewLogo.Text = "a";
                    break;
                case ContactType.Foursquare:
                    contactViewLogo.Text = "m";
                    break;
                case ContactType.Tripadvisor:
                    contactViewLogo.Text = "n";
                    break;
                case ContactType.Email:
                    contactViewLogo.Text = "}";
                    break;
            }

            // Rows are appended in the order in which PartnerContacts lists them.
            rootView.AddView( contactView );
        }
    }
}
