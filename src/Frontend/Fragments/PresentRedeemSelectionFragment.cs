/*
 * Dialog offering two ways to redeem a present: take it now or add it to an order. Each choice is
 * a row inflated into the container that closes the dialog and then calls the backend with the
 * present id from the arguments. Cancel only closes the dialog.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;

namespace Frontend.Fragments
{
	/// <summary>
	/// A present that can also be taken in a digital order: the client picks taking it now or
	/// adding it to an order.
	/// </summary>
	public class PresentRedeemSelectionFragment : BaseDialogFragment
	{
		private int _presentId;

		public static PresentRedeemSelectionFragment NewInstance(int presentId)
		{
			var fragment = new PresentRedeemSelectionFragment();
			var args = new Bundle();
			args.PutInt(Consts.PresentId, presentId);
			fragment.Arguments = args;
			return fragment;
		}

		public override void OnCreateDialogView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			_presentId = Arguments.GetInt(Consts.PresentId);
			SetTitle(I18N.DO_REDEEM_PRESENT_TITLE);
			// This overrides the base frame's default, so Back closes the dialog.
			Cancelable = true;

			AddChoice(container, Resource.Id.redeem_now_button, I18N.DO_REDEEM_PRESEN_NOW_HEADER, I18N.DO_REDEEM_PRESEN_NOW_DESCRIPTION,
				() => LpBackend.Instance.OnClickedGetPresentNowButton(_presentId));
			AddChoice(container, Resource.Id.redeem_in_order_button, I18N.DO_REDEEM_PRESEN_IN_ORDER_HEADER, I18N.DO_REDEEM_PRESEN_IN_ORDER_DESCRIPTION,
				() => LpBackend.Instance.OnClickedToGetInOrderButton(_presentId));

			SetNegativeButton(I18N.CANCEL, (sender, args) => Dismiss());
		}

		private void AddChoice(ViewGroup container, int id, string header, string description, Action action)
		{
			var choice = LayoutInflater.From(container.Context).Inflate(Resource.Layout.messagebox_choose_item, container, false);
			// Both rows come from the same layout, so each one gets its own id to tell them apart.
			choice.Id = id;
			choice.FindViewById<TextView>(Resource.Id.item_header_text).Text = header;
			choice.FindViewById<TextView>(Resource.Id.description_text).Text = description;
			choice.Click += (sender, args) =>
			{
				// The dialog closes before the backend call, so anything the call shows is not
				// covered by this dialog.
				Dismiss();
				action();
			};
			container.AddView(choice);
		}
	}
}
