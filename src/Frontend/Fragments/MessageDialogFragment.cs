/*
 * Fills the dialog frame with the content of one message-center message and keeps the widgets it
 * creates, so that the answer getters can read them back. The message is looked up by the id in
 * the arguments; when no message is found the container stays empty and no buttons are shown.
 * Content is added in a fixed order: HTML, text, the points line, the widget chosen by the visual
 * type, and then the neutral button. The positive and negative buttons go in the frame's button
 * bar, and each one calls Answer with the message's matching click action.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;

namespace Frontend.Fragments
{
	/// <summary>
	/// Dialog of a message of the message center: its title, text and buttons, and what its visual
	/// type asks for (a text field, a list to pick from, a check box, stars with a comment, the
	/// points, an HTML page). The answers are read back from this instance, which the
	/// message keeps as its PlatformMessage.
	/// </summary>
	public class MessageDialogFragment : MessageCenterDialogFragment, IPlainMessage, IMessageWithTextField, IMessageSelectAnswer,
		IMessageWithCheckBox, IMessageWithPoints
	{
		/// <summary>
		/// Set in OnCreateDialogView and returned as ShownMessage.
		/// </summary>
		private Message _message;
		private EditText _textField;
		private RadioGroup _choiceList;
		/// <summary>
		/// Answer ids in the same order as the radio buttons in _choiceList, so index i of this
		/// list belongs to child i of the list view.
		/// </summary>
		private readonly List<int> _choiceIds = new List<int>();
		private CheckBox _checkBox;
		private RatingBar _ratingBar;

		protected override Message ShownMessage => _message;

		public static MessageDialogFragment NewInstance(long messageId)
		{
			return NewInstance<MessageDialogFragment>(messageId);
		}

		public override void OnCreateDialogView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			_message = LpBackend.Instance.GetMessageById(Arguments.GetLong(Consts.MessageId));
			if (_message == null)
			{
				return;
			}
			var elements = LayoutInflater.From(container.Context);
			var applicationMessage = _message as ApplicationMessage;
			var serverMessage = _message as ServerMessage;

			SetTitle(_message.Title);
			// Server messages and any other non-application messages can always be closed with
			// Back; an application message decides for itself.
			Cancelable = applicationMessage == null || applicationMessage.IsCancelable;

			if (!string.IsNullOrEmpty(_message.Html))
			{
				var webView = (WebView)elements.Inflate(Resource.Layout.messagebox_webview_element, container, false);
				// A null base URL and history URL load the HTML as given, in UTF-8.
				webView.LoadDataWithBaseURL(null, _message.Html, "text/html", "UTF-8", null);
				container.AddView(webView);
			}

			if (!string.IsNullOrEmpty(_message.Text))
			{
				var textView = (TextView)elements.Inflate(Resource.Layout.messagebox_textview_element, container, false);
				textView.Text = _message.Text;
				container.AddView(textView);
			}

			if (_message.VisualType == MessageVisualType.BadgePoints && serverMessage != null)
			{
				var pointsView = (TextView)elements.Inflate(Resource.Layout.messagebox_new_points, container, false);
				// For example, 50 points give "+50 " followed by the message's PointsString.
				pointsView.Text = "+" + serverMessage.Points + " " + serverMessage.PointsString;
				container.AddView(pointsView);
			}

			switch (_message.VisualType)
			{
				case MessageVisualType.MessageWithTextField:
					AddTextField(elements, container, applicationMessage == null ? null : applicationMessage.TextFieldPlaceholder);
					break;
				case MessageVisualType.MessageWithSelection:
					// A message with no answers gets an empty list instead of an exception.
					AddChoiceList(elements, container, (_message.Answers ?? new List<BackendLibrary.Backend.ModelFolder.Questions.Answer>())
						.Select(answer => new KeyValuePair<int, string>(answer.Id, answer.Text)));
					break;
				case MessageVisualType.MessageWithCheckBox:
					_checkBox = (CheckBox)elements.Inflate(Resource.Layout.messagebox_checkbox_element, container, false);
					_checkBox.Text = _message.CheckBoxText;
					container.AddView(_checkBox);
					break;
				case MessageVisualType.MessageWithStarsAndTextField:
					_ratingBar = (RatingBar)elements.Inflate(Resource.Layout.messagebox_ratingbar_element, container, false);
					container.AddView(_ratingBar);
					// The application's feedback asks for a comment only when it has a placeholder;
					// the server's feedback form always does.
					if (serverMessage != null || (applicationMessage != null && applicationMessage.TextFieldPlaceholder != null))
					{
						AddTextField(elements, container, applicationMessage != null ? applicationMessage.TextFieldPlaceholder : I18N.FEEDBACK_PLACEHOLDER);
					}
					break;
			}

			if (!string.IsNullOrEmpty(_message.NeutralButtonText))
			{
				// The neutral button is added to the content container, below the other content,
				// not to the frame's button bar.
				var neutralButton = (Button)elements.Inflate(Resource.Layout.messagebox_action_button, container, false);
				neutralButton.Text = _message.NeutralButtonText;
				neutralButton.Click += (sender, args) => Answer(_message.NeutralButtonClicked);
				container.AddView(neutralButton);
			}

			// An empty button text keeps that button hidden, through the base frame.
			SetPositiveButton(_message.PositiveButtonText, (sender, args) => Answer(_message.OkButtonClicked));
			SetNegativeButton(_message.NegativeButtonText, (sender, args) => Answer(_message.CancelButtonClicked));
		}

		private void AddTextField(LayoutInflater elements, ViewGroup container, string placeholder)
		{
			_textField = (EditText)elements.Inflate(Resource.Layout.messagebox_edittext_element, container, false);
			_textField.Hint = placeholder;
			// The field starts with the message's default value, or empty.
			_textField.Text = _message.DefaultTextFieldValue ?? "";
			container.AddView(_textField);
		}

		private void AddChoiceList(LayoutInflater elements, ViewGroup container, IEnumerable<KeyValuePair<int, string>> items)
		{
			_choiceList = (RadioGroup)elements.Inflate(Resource.Layout.messasgebox_single_choice_element, container, false);
			foreach (var item in items)
			{
				_choiceIds.Add(item.Key);
				// Id and button are added in the same step, so both lists stay the same length.
				_choiceList.AddView(new RadioButton(container.Context) { Text = item.Value });
			}
			container.AddView(_choiceList);
		}

		public string GetTextFieldAnswer()
		{
			// Null when the visual type did not add a text field.
			return _textField == null ? null : _textField.Text;
		}

		/// <summary>
		/// "id,checked" of every item, separated by ';', e.g. "3,0;5,1".
		/// </summary>
		public string GetSelectorAnswer()
		{
			if (_choiceList == null)
			{
				return null;
			}
			var items = new List<string>();
			for (int i = 0; i < _choiceIds.Count; i++)
			{
				// This relies on the radio group holding only the buttons added by AddChoiceList,
				// in the same order.
				var radio = (RadioButton)_choiceList.GetChildAt(i);
				items.Add(_choiceIds[i] + "," + (radio.Checked ? "1" : "0"));
			}
			return string.Join(";", items);
		}

		public bool GetCheckBoxState()
		{
			// False when there is no check box.
			return _checkBox != null && _checkBox.Checked;
		}

		public int GetRatingNumber()
		{
			// The rating is truncated, so 3.5 stars give 3; with no rating bar the answer is 0.
			return _ratingBar == null ? 0 : (int)_ratingBar.Rating;
		}
	}
}
