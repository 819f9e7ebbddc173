/*
 * Shows an invite screen with a title, a main text and a QR code image, all taken from the Bundle
 * given to NewInstance. OnCreateView inflates the layout, fills both text views from the
 * "VALIDATION_SCREEN_TITLE_TEXT" and "VALIDATION_SCREEN_MAIN_TEXT" strings, and passes the
 * "QR_CODE" byte array to the hosting activity's LoadImage.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.SocialNetworks.Vkontakte;
using Frontend.Customviews;
using Frontend.Fragments;
using Frontend.Helpers;
using BackendLibrary.Utils.i18n;
using Android.Support.V7.Widget;
using BackendLibrary.Backend.ModelFolder;
using Android.Support.V4.App;
using BackendLibrary.Utils;
using Android.Text.Method;
using Android.Text.Style;
using Android.Text;

namespace Frontend.Fragments
{
	public class InviteFriendQrCodeFragment: Android.Support.V4.App.Fragment
	{
		public InviteFriendQrCodeFragment()
		{
		}
		/// <summary>
		/// The caller's bundle becomes Arguments unchanged, so it must already hold both text keys
		/// and the QR code bytes that OnCreateView reads.
		/// </summary>
		public static InviteFriendQrCodeFragment NewInstance(Bundle dataBundle)
		{
			InviteFriendQrCodeFragment fragment = new InviteFriendQrCodeFragment { Arguments = dataBundle };
			return fragment;
		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// attachToRoot is false because the fragment manager attaches the returned view
			// itself.
			View view = inflater.Inflate (Resource.Layout.InviteCodeView, container, false);
			view.FindViewById<TextView> (Resource.Id.invite_friend_screen_top_text).Text = Arguments.GetString ("VALIDATION_SCREEN_TITLE_TEXT");
			// The next line requires the host activity to be a BaseActivity, since the result of
			// the as-cast is dereferenced without a null check.
			view.FindViewById<TextView> (Resource.Id.invite_friend_screen_main_text).Text = Arguments.GetString ("VALIDATION_SCREEN_MAIN_TEXT");
			(Activity as BaseActivity).LoadImage (view.FindViewById<ImageView>(Resource.Id.invite_friend_qr_code_image), Arguments.GetByteArray("QR_CODE"), Helpers.Consts.ImageTypesToLoad.QRcode);
			return view;
		}
	}
}
