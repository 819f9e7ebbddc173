/*
 * Builds an Android form screen whose questions, header, submit text, optional licence notice and
 * submit action depend on which of three screen types the launching intent names. OnCreate reads
 * the intent, picks the question list and a done-button action for that screen type, then inflates
 * one row per question and tags it with the question id and type. Later code never goes back to
 * the question objects: GetAnswers and OnSaveInstanceState walk the container's child rows and
 * read those two tags to find each row's input widget. Date and time rows share
 * _currentDateTimePickerView, a single field that points at the text box a picker dialog will
 * fill. Saved state is keyed by question id and is read back in OnCreate rather than in
 * OnRestoreInstanceState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Accounts;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.LogFolder;
using BackendLibrary.QuestionProxy;
using BackendLibrary.Utils;
using BackendLibrary.Utils.i18n;
using Frontend.Constants;
using Frontend.Customviews;
using Frontend.Fragments;
using Frontend.Helpers;
using Java.Text;
using Java.Util;

namespace Frontend.Activities
{
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FormActivity : BaseActivity, DatePickerDialog.IOnDateSetListener
    {
        /// <summary>
        /// Comes from an integer intent extra, with 0 when the extra is missing, and picks one of
        /// the three setups in OnCreate. Any other value makes the activity finish.
        /// </summary>
        private ApplicationScreenType _applicationScreenType;
        private List<Question> _questions;
        private string _headerText;
        private string _doneButtonText;
        private string _eulaText;
        /// <summary>
        /// True only when the launching intent sets the exit-on-close extra to false. When the
        /// extra is missing, the default of true makes this false, so the personal info screen
        /// hides its action bar and shows a header.
        /// </summary>
        private bool _canGoBack;
        private bool _needToShowEULA;
        private WhenShow _whenShow;
        /// <summary>
        /// Set by each screen-type case in OnCreate. The bottom button and the keyboard Done action
        /// on the last question both invoke it, so both submit the form in the same way.
        /// </summary>
        private Action _onDoneButtonAction;
        private FormCard _formCard;

        private LinearLayout _questionsContainer;
        /// <summary>
        /// Points at the text box that the open date or time picker will write into. The picker's
        /// ValueSet handler sets it back to null after writing, so a later callback does nothing
        /// until another picker is opened.
        /// </summary>
        private TextView _currentDateTimePickerView;
        private Button _doneFormButton;

        /// <summary>
        /// Tag id for the licence row. GetAnswers uses it to leave that row out of the answers, and
        /// OnSaveInstanceState stores its checkbox under the key "-100" because the row is tagged
        /// as a Toggle.
        /// </summary>
        private const int IdTagForEula = -100;

        /// <summary>
        /// Mirrors the licence checkbox through its CheckedChange handler. It is passed to the
        /// delivery checkout call only.
        /// </summary>
        private bool _isEulaChecked = false;

        /// <summary>
        /// Saves one string per row under the row's id tag, so OnCreate can give restored values
        /// priority over stored answers. Text-like rows save their raw text, toggles save "true" or
        /// "false", and comboboxes save the selected item's text, not its index. Rows of other
        /// types, and comboboxes with nothing selected, store nothing, so their lookup in OnCreate
        /// returns null.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            for (int i = 0; i < _questionsContainer.ChildCount; i++)
            {
                ViewGroup child = (ViewGroup)_questionsContainer.GetChildAt(i);

                // Every row must carry both tags, because the casts here would fail on a child
                // without them. OnCreate adds only tagged rows.
                int id = (int)child.GetTag(Resource.String.tag_id);
                QuestionType type = (QuestionType)(int)child.GetTag(Resource.String.tag_type);

                switch (type)
                {
                    case QuestionType.EditPhone:
                    case QuestionType.EditEmail:
                    case QuestionType.EditNumber:
                    case QuestionType.EditText:
                    case QuestionType.Date:
                    case QuestionType.Password:
                    case QuestionType.MutliLineEditText:
                    case QuestionType.Time:
                        var editText = child.FindViewById<StyledEditText>(Resource.Id.answers_input);
                        
                        outState.PutString(""+ id, editText.Text);
                        break;
                    case QuestionType.Toggle:
                        var checkBox = child.FindViewById<CheckBox>(Resource.Id.toggle_button);
                        outState.PutString(""+ id, checkBox.Checked ? "true" : "false");
                        break;
                    case QuestionType.Combobox:
                        Spinner spinner = child.FindViewById<Spinner>(Resource.Id.spinner);
                        if (spinner.SelectedItem != null)
                        {
                            outState.PutString(""+ id, spinner.SelectedItem.ToString());
                        }
                        break;
                }
            }
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            return _applicationScreenType;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.form_layout);

            _applicationScreenType = (ApplicationScreenType) Intent.GetIntExtra(ConstantsFrontend.ApplicationScreenTypeNameExtra, 0);
			// Inverted, so a true exit flag, or no flag at all, means the screen cannot go back.
			_canGoBack = !Intent.GetBooleanExtra (ConstantsFrontend.ExitApplicationOnClosingActivityNameExtra, true);
            _whenShow = (WhenShow) Intent.GetIntExtra(ConstantsFrontend.PersonalInfoScreenWhenShowNameExtra, 0);

			int cardId = Intent.GetIntExtra (ConstantsFrontend.CardIdNameExtra, 0);
			// Only a positive id loads a card. Otherwise _formCard stays null, and the
			// FormCardScreen case then logs a warning and finishes.
			if (cardId > 0) {
				_formCard = (FormCard)LpBackend.Instance.GetCard (cardId);
			}

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            SupportActionBar.Title = "";

            switch (_applicationScreenType)
            {
                case ApplicationScreenType.PersonalInfoScreen:
					if (!_canGoBack) {
						SupportActionBar.Hide();
					}

                    _questions = LpBackend.Instance.GetPersonalInfoQuestions(_whenShow);

	                // With a back route, the header is null, so the block after this switch hides
	                // it.
	                _headerText = _canGoBack ? null : LpBackend.Instance.GetTextEnterPersonalInfo(_whenShow);
                    _doneButtonText = _canGoBack ? I18N.SAVE : I18N.SUBMIT;
                    _eulaText = LpBackend.Instance.EulaText;
	                _needToShowEULA = LpBackend.Instance.NeedToShowEulaText(_whenShow);
	                _onDoneButtonAction = () =>
	                {
		                // Reads the exit flag from the intent again each time the button is
		                // pressed, this time with a default of false, and passes its inverse to
		                // the backend. The last argument is null.
		                LpBackend.Instance.OnClickedNextButtonOnPersonalInfoScreen(GetAnswers(), !Intent.GetBooleanExtra(ConstantsFrontend.ExitApplicationOnClosingActivityNameExtra, false), null);
	                };

	                break;

                case ApplicationScreenType.DeliveryFormScreen:
                    _questions = LpBackend.Instance.DeliveryQuestions;
	                _headerText = LpBackend.Instance.DeliveryFormText;
                    _doneButtonText = I18N.COMPLETE_CHECKOUT;
                    _eulaText = LpBackend.Instance.Menu.DeliveryEula;
                    _needToShowEULA = LpBackend.Instance.NeedToShowDeliveryEulaText();
                    _onDoneButtonAction = () =>
                    {
                        // Blocks a second tap on the bottom button while the checkout call runs.
                        PreventViewDoubleClick(NavigationButtons.SingleNaviButton);
                        LpBackend.Instance.OnClickedCompleteCheckoutButtonOnDeliveryFormScreen(LpBackend.Instance.DeliveryQuestions, GetAnswers(), _isEulaChecked);
                    };
                    break;
                
                case ApplicationScreenType.FormCardScreen:
                    SupportActionBar.Hide();
                    if (_formCard == null)
                    {
                        LpLogger.LOG_W("FormCard is null");
                        Finish();
                        // Finish only schedules the close, so the return is needed to stop the
                        // view setup below from running with no questions.
                        return;
                    }
                    _questions = _formCard.FormQuestions;
                    _headerText = _formCard.Header;
                    _doneButtonText = _formCard.SubmitButtonText;
                    _eulaText = "";
                    _needToShowEULA = false;
                    _onDoneButtonAction = () =>
                    {
                        LpBackend.Instance.OnClickedSubmitButtonOnFormCardScreen(_formCard, GetAnswers());
                    };
                    break;
                default:
                    LpLogger.LOG_W("Unsupported screen type");
                    Finish();
                    return;
			}

            if (!string.IsNullOrEmpty(_headerText))
            {
                FindViewById<TextView>(Resource.Id.header).Text = _headerText;
                FindViewById<TextView>(Resource.Id.header).Visibility = ViewStates.Visible;
            }
            else
            {
                FindViewById<TextView>(Resource.Id.header).Visibility = ViewStates.Gone;
            }

			NavigationButtons = FindViewById<NavigationButtonsView> (Resource.Id.bottom_buttons_bar);
			NavigationButtons.SetOneLongAccentButton (_doneButtonText, (sender, args) => {
				_onDoneButtonAction.Invoke();
				});

			_questionsContainer = FindViewById<LinearLayout>(Resource.Id.container_questions_and_answers);

		
            // Reused for each row: it holds the restored string for that row, or null when there
            // is no saved state or no saved entry for the question's id.
            string value = "";

			var inflater = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);

            foreach (Question question in _questions)
            {
				var questionView = inflater.Inflate (Resource.Layout.item_form_layout, null);

                // Both tags are what OnSaveInstanceState and GetAnswers later read to find and
                // interpret the row. The type is stored as an int and cast back to QuestionType
                // when read.
                questionView.SetTag(Resource.String.tag_id, question.Id);
				questionView.SetTag(Resource.String.tag_type, (int)question.Type);

				TextView questionLabel = questionView.FindViewById<TextView>(Resource.Id.question_text);
				questionLabel.Text = question.Text;

				// Each row layout holds all three input widgets, and every type case below shows
				// only the one it needs.
				Spinner spinner = questionView.FindViewById<Spinner>(Resource.Id.spinner);
				StyledEditText answersInput = questionView.FindViewById<StyledEditText> (Resource.Id.answers_input);
				CheckBox toggleButton = questionView.FindViewById<CheckBox>(Resource.Id.toggle_button);

                if (bundle != null)
                {
                    value = bundle.GetString(""+ question.Id);
                }
                else
                {
                    value = null;
                }
				answersInput.Hint = question.Placeholder;
                answersInput.TextChanged += (sender, args) => { };

				switch (question.Type)
				{
					case QuestionType.EditNumber:

						//edittext
						spinner.Visibility = ViewStates.Gone;
						answersInput.Visibility = ViewStates.Visible;
						toggleButton.Visibility = ViewStates.Gone;

						answersInput.InputType = InputTypes.ClassNumber;

                        // A restored value wins over the stored answer, and an empty string is
                        // used when neither exists. The other text-like cases follow the same
                        // order.
                        if (value != null)
						{
							answersInput.Text = value;
						}
						else
						{
                            answersInput.Text = question.EnteredAnswer == null ? "" : question.EnteredAnswer.Value.ToString();
                        }

						break;

					case QuestionType.EditText:
						
						//edittext
						spinner.Visibility = ViewStates.Gone;
						answersInput.Visibility = ViewStates.Visible;
						toggleButton.Visibility = ViewStates.Gone;

						answersInput.InputType = InputTypes.ClassText;
                        if (value != null)
                        {
                            answersInput.Text = value;
                        }
                        else
                        {
                            answersInput.Text = question.EnteredAnswer == null ? "" : question.EnteredAnswer.Value.ToString();
                        }
						break;

					case QuestionType.MutliLineEditText:

						//edittext
						spinner.Visibility = ViewStates.Gone;
						answersInput.Visibility = ViewStates.Visible;
						toggleButton.Visibility = ViewStates.Gone;

						answersInput.InputType = InputTypes.ClassText;
						answersInput.SetSingleLine (false);

                        if (value != null)
                        {
                            answersInput.Text = value;
                        }
                        else
                        {
                            answersInput.Text = question.EnteredAnswer == null ? "" : question.EnteredAnswer.Value.ToString();
                        }

						break;

					case QuestionType.EditPhone:
						
						//phone number
						spinner.Visibility = ViewStates.Gone;
						answersInput.Visibility = ViewStates.Visible;
						toggleButton.Visibility = ViewStates.Gone;

						answersInput.InputType = InputTypes.ClassPhone;
						// Limits typed characters to a plus sign and the digits.
						answersInput.KeyListener = DigitsKeyListener.GetInstance ("+0123456789");

                        if (value != null)
                        {
                            answersInput.Text = value;
                        }
                        else
                        {
                            // With nothing restored or stored, the field starts with the backend's
                            // phone prefix. The next line moves the cursor to the end, so typing
                            // continues after the prefix.
                            answersInput.Text = question.EnteredAnswer == null ? LpBackend.Instance.PhonePrefix : question.EnteredAnswer.Value.ToString();
                        }

						answersInput.SetSelection(answersInput.Text.Length);
						break;

					case QuestionType.EditEmail:
						
						//email
						spinner.Visibility = ViewStates.Gone;
						answersInput.Visibility = ViewStates.Visible;
						answersInput.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
						toggleButton.Visibility = ViewStates.Gone;

                        if (value != null)
						{
							answersInput.Text = value;
                        }
                        else if (question.EnteredAnswer != null)
                        {
                            answersInput.Text = question.EnteredAnswer.Value.ToString();
						}
                        else if (GetDefaultUsersEmail() != null)
						{
							answersInput.Text = GetDefaultUsersEmail();
						}

						break;

					case QuestionType.Password:
						
						//password
						spinner.Visibility = ViewStates.Gone;
						answersInput.Visibility = ViewStates.Visible;
						answersInput.InputType = InputTypes.TextVariationPassword;
						// The transformation masks the shown characters. The input type alone sets
						// only the password variation, without a class.
						answersInput.TransformationMethod = PasswordTransformationMethod.Instance;
						toggleButton.Visibility = ViewStates.Gone;

                        if (value != null)
						{
							answersInput.Text = value;
                        }
                        else
                        {
                            answersInput.Text = question.EnteredAnswer == null ? "" : question.EnteredAnswer.Value.ToString();
						}

						break;

					case QuestionType.Date:
						
						//date
						spinner.Visibility = ViewStates.Gone;
						answersInput.Visibility = ViewStates.Visible;
						toggleButton.Visibility = ViewStates.Gone;

                        if (value != null)
                        {
                            answersInput.Text = value;
						}
                        else
                        {
                            answersInput.Text = question.EnteredAnswer == null ? "" : question.EnteredAnswer.Value.ToString();
                        }

						// A null input type stops the soft keyboard from being used for typing.
						// The value can only come from the picker, which both a click and gaining
						// focus open.
						answersInput.InputType = InputTypes.Null;
                        answersInput.Click += (sender, args) =>
                        {
							// The lambda captures this row's own text box and question, so each
							// date row opens a picker for itself even though the picker code
							// shares one field.
							ShowDatePickerDialog(answersInput, question.EnteredAnswer);
                        };
						answersInput.FocusChange += (sender, args) =>
						{
							if (args.HasFocus)
							{
								ShowDatePickerDialog(answersInput, question.EnteredAnswer);
							}
						};

						break;

					case QuestionType.Time:

						//time
						spinner.Visibility = ViewStates.Gone;
						answersInput.Visibility = ViewStates.Visible;
						toggleButton.Visibility = ViewStates.Gone;

                        if (value != null)
                        {
                            answersInput.Text = value;
						}
                        else if (question.EnteredAnswer != null)
                        {
                            answersInput.Text = question.EnteredAnswer.Value.ToString();
                        }
                        else
                        {
                        // With no restored or stored time, a time field shows
                        // the current hour plus one. The hour comes from now plus one hour, but
                        // the minute comes from now. For example, 23:05 shows as 00:05.
                        DateTime now = LpDateTime.Now;
                        answersInput.Text = now.AddHours(1).ToString("HH:mm");
						_currentDateTimePickerView = answersInput;

						int hour = now.AddHours(1).Hour;
						int minute = now.Minute;
						_currentDateTimePickerView.Text = (hour < 10 ? "0"+hour : ""+hour)+":"+(minute < 10 ? "0"+minute : ""+minute);
                        }

						answersInput.InputType = InputTypes.Null;

						answersInput.Click += (sender, args) =>
						{
							ShowTimePickerDialog(answersInput, question.EnteredAnswer);
						};
						answersInput.FocusChange += (sender, args) =>
						{
							if (args.HasFocus)
							{
								ShowTimePickerDialog(answersInput, question.EnteredAnswer);
							}
						};

						break;

					case QuestionType.Toggle:
						
						//toggle
						spinner.Visibility = ViewStates.Gone;
						answersInput.Visibility = ViewStates.Gone;
						toggleButton.Visibility = ViewStates.Visible;

                        if (value != null)
						{
							toggleButton.Checked = "true".Equals(value);
                        }
                        else if (question.EnteredAnswer != null)
                        {
                            // Compares "true" with the string form of the entered-answer object
                            // itself, while restored state is compared as a plain string.
                            toggleButton.Checked = "true".Equals(question.EnteredAnswer.ToString());
						}

						break;

					case QuestionType.Combobox:

						//comboBox
						spinner.Visibility = ViewStates.Visible;
						answersInput.Visibility = ViewStates.Gone;
						toggleButton.Visibility = ViewStates.Gone;

						var items = new string[question.Answers.Count];

						for (var i = 0; i < question.Answers.Count; i++)
						{
							items[i] = question.Answers[i].Text;
						}

						var adapter = new ArrayAdapter<string>(BaseContext, Android.Resource.Layout.SimpleSpinnerItem, items);
						// Devices at SDK level 14 or higher use the platform dropdown row, and
						// older ones use the app's support layout.
						adapter.SetDropDownViewResource((int) Build.VERSION.SdkInt >= 14 ? Android.Resource.Layout.SimpleSpinnerDropDownItem : Resource.Layout.support_simple_spinner_dropdown_item);

						spinner.Adapter = adapter;

                        // Selection is applied in three passes: none, then the stored answer, then
                        // the restored text. So a restored value overrides the stored one.
                        spinner.SetSelection(-1);
                        if (question.EnteredAnswer != null)
						{
                            // The stored answer holds an answer id. It is mapped to that answer's
                            // text, and the text to a position in items. With duplicate texts the
                            // last match wins, and if nothing matches, position 0 is selected.
                            int answerId = Convert.ToInt32(question.EnteredAnswer.Value);
                            string answerText = "";
							foreach (Answer ans in question.Answers)
							{
								if (ans.Id == answerId)
								{
									answerText = ans.Text;
								}
							}

							int selectedItemId = 0;
							for (int i = 0; i < items.Length; i++)
							{
								if (answerText.Equals(items[i]))
								{
									selectedItemId = i;
								}
							}

							spinner.SetSelection(selectedItemId);
						}

                        if (value != null)
						{
                            // Matches the saved item text from OnSaveInstanceState against the
                            // list. If the list has changed and no item matches, the first item is
                            // selected.
                            int selectedItemId = 0;
                            for (int i = 0; i < items.Length; i++)
                            {
                                if (value.Equals(items[i]))
                                {
                                    selectedItemId = i;
                                }
                            }

                            spinner.SetSelection(selectedItemId);
						}

						break;

					case QuestionType.TextOnly:
						
						//text
						var textView = questionView.FindViewById<TextView>(Resource.Id.question_text);
						textView.Text = "";
#pragma warning disable 618
                        // Renders the question text as HTML, and the link movement method makes
                        // its links tappable.
                        textView.Append(Html.FromHtml(question.Text));
#pragma warning restore 618
						textView.MovementMethod = new LinkMovementMethod();

						break;

					default:
						break;
				}

		        // A reference comparison with the last question. Only that row's text box gets the
		        // Done keyboard action, even when the row shows a toggle or spinner instead.
		        if (question == _questions[_questions.Count - 1])
		        {
                    SetSubmitActionKeyboard(answersInput);
                }

		        _questionsContainer.AddView(questionView);
            }

			if (_needToShowEULA)
			{
				// The licence row reuses the question row layout and is tagged as a Toggle. This
				// way OnSaveInstanceState saves its checkbox, while GetAnswers skips it by its id.
				var eulaView = inflater.Inflate (Resource.Layout.item_form_layout, null);

				eulaView.SetTag(Resource.String.tag_id, IdTagForEula);
				eulaView.SetTag(Resource.String.tag_type, (int)QuestionType.Toggle);

				var eulaCheckbox = eulaView.FindViewById<CheckBox>(Resource.Id.toggle_button);

				var eulaTextView = eulaView.FindViewById<TextView>(Resource.Id.question_text);

				// Removes the wrapping html tags before passing the text to the HTML parser.
				_eulaText = _eulaText.Replace("<html>", "").Replace("</html>", "");

				Color color = new Color(ContextCompat.GetColor(this, Resource.Color.lp_dark_blue_purple));
				eulaTextView.SetTextColor(color);
				eulaTextView.SetHintTextColor(color);
				eulaTextView.SetLinkTextColor(color);
				eulaTextView.Gravity = GravityFlags.Center;
			
				eulaTextView.Text = "";
#pragma warning disable 618
				eulaTextView.Append(Html.FromHtml(_eulaText));
#pragma warning restore 618
				eulaTextView.MovementMethod = new LinkMovementMethod();
				eulaTextView.Visibility = ViewStates.Visible;

				// The checkbox stays hidden, so its state changes only when it is restored below,
				// not through the user.
				eulaCheckbox.Visibility = ViewStates.Gone;
				eulaCheckbox.CheckedChange += (sender, args) =>
				{
					LpBackend.Instance.OnCheckEulaTextAgree(eulaCheckbox.Checked);
				    _isEulaChecked = eulaCheckbox.Checked;
				};

			    value = bundle != null ? bundle.GetString("" + IdTagForEula) : null;
                if (value != null)
			    {
			        // Android raises CheckedChange only when the state actually changes. So
			        // restoring "true" runs the handler above, which notifies the backend and sets
			        // _isEulaChecked, while restoring false on a fresh box does neither.
			        eulaCheckbox.Checked = "true".Equals(value);
			    }
                else
			    {
			        eulaCheckbox.Checked = false;
			    }

				_questionsContainer.AddView(eulaView);
			}
		}

        private void SetSubmitActionKeyboard(EditText answersInput)
        {
            answersInput.ImeOptions = ImeAction.Done;
            // Pressing Done on the keyboard runs the same action as the bottom button.
            answersInput.EditorAction += (sender, e) =>
            {
                if (e.ActionId == ImeAction.Done)
                {
                    _onDoneButtonAction.Invoke();
                }
            };
        }

        /// <summary>
        /// Chooses the picker's start date in this order: the text already in the box, then the
        /// stored answer, then a default. The default is 1 January 1950 on the personal info screen
        /// and today elsewhere. Months are zero-based for the fragment, so a stored "05.03.2020"
        /// splits into day 5, month index 2 and year 2020. Any exception, for example from
        /// int.Parse on a malformed answer, is logged and no dialog is shown.
        /// </summary>
        public void ShowDatePickerDialog(TextView v, EnteredAnswer enteredAnswer)
        {
            try
            {
                HideSoftKeyboard();
                _currentDateTimePickerView = v;
                DatePickerFragment fragment;
                Calendar calendar = Calendar.Instance;
                Date date = ParseDate(_currentDateTimePickerView.Text);
                if (date != null)
                {
                    calendar.Time = date;
                    fragment = DatePickerFragment.NewInstance(calendar.Get(CalendarField.Year), calendar.Get(CalendarField.Month), calendar.Get(CalendarField.Date));
                }
                else if (enteredAnswer != null)
                {
                    string[] dateSplit = enteredAnswer.Value.ToString().Split(new char[] { '.' }, 3);
                    fragment = DatePickerFragment.NewInstance(int.Parse(dateSplit[2]), int.Parse(dateSplit[1]) - 1, int.Parse(dateSplit[0]));
                }
                else
                {
                    if (_applicationScreenType == ApplicationScreenType.PersonalInfoScreen)
                    {
                        fragment = DatePickerFragment.NewInstance(1950, 0, 1);
                    }
                    else
                    {
                        fragment = DatePickerFragment.NewInstance(LpDateTime.Now.Year, LpDateTime.Now.Month - 1, LpDateTime.Now.Day);
                    }
                }
                fragment.ValueSet += (sender, args) =>
                {
                    if (_currentDateTimePickerView != null)
                    {
                        // Writes the date without zero padding: picking 5 March (month index 2) of
                        // 2020 gives "5.3.2020". ParseDate reads it back with dd.MM.yyyy, since
                        // SimpleDateFormat accepts single-digit fields when parsing.
                        _currentDateTimePickerView.Text = args.SelectedDay + "." + (args.SelectedMonth + 1) + "." + args.SelectedYear;
                        _currentDateTimePickerView = null;
                    }
                };
                fragment.Show(SupportFragmentManager, "datePicker");
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Cant show datePickerDialog", e);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int itemId = item.ItemId;

            if (itemId == global::Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private Date ParseDate(string text)
        {
            try
            {
                // Returns null for text that does not parse, such as an empty box. That sends
                // ShowDatePickerDialog on to its fallbacks.
                return new SimpleDateFormat("dd.MM.yyyy").Parse(text);
            }
            catch (ParseException)
            {
                return null;
            }
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
        }

		/// <summary>
		/// Starts from the time in the box when it parses as HH:mm. Otherwise it starts from the
		/// current minute of the next hour. The stored answer is passed in but not read here.
		/// </summary>
		public void ShowTimePickerDialog(TextView v, EnteredAnswer enteredAnswer)
		{
            try
            {
                HideSoftKeyboard();
                _currentDateTimePickerView = v;
                TimePickerFragment fragment;
                Calendar calendar = Calendar.Instance;
                Date date = ParseTime(_currentDateTimePickerView.Text);
                if (date != null)
                {
                    calendar.Time = date;
                    fragment = TimePickerFragment.NewInstance(calendar.Get(CalendarField.HourOfDay), calendar.Get(CalendarField.Minute), false);
                }
                else
                {
                    fragment = TimePickerFragment.NewInstance(LpDateTime.Now.AddHours(1).Hour, LpDateTime.Now.Minute, false);
                }
                fragment.ValueSet += (sender, args) =>
                {
                    if (_currentDateTimePickerView != null)
                    {
                        // Pads both parts to two digits, so picking 9 and 5 writes "09:05", the
                        // same form that ParseTime reads.
                        _currentDateTimePickerView.Text = (args.SelectedHour < 10 ? "0" + args.SelectedHour : "" + args.SelectedHour) + ":" + (args.SelectedMinute < 10 ? "0" + args.SelectedMinute : "" + args.SelectedMinute);
                        _currentDateTimePickerView = null;
                    }
                };
                fragment.Show(SupportFragmentManager, "timePicker");
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Cant show timePickerDialog", e);
            }
		}

		private Date ParseTime(string text)
		{
			try
			{
				return new SimpleDateFormat("HH:mm").Parse(text);
			}
			catch (ParseException)
			{
				return null;
			}
		}

        /// <summary>
        /// Builds one proxy per row from the row's input widget, not from its current value. What a
        /// proxy reads from its widget is defined in the QuestionProxy type. Rows whose type has no
        /// case here, such as text-only rows, add nothing, so the list can be shorter than the
        /// question list.
        /// </summary>
        private List<IQuestionProxy> GetAnswers()
        {
            List<IQuestionProxy> res = new List<IQuestionProxy>();
            for (int i = 0; i < _questionsContainer.ChildCount; i++)
            {
                ViewGroup child = (ViewGroup)_questionsContainer.GetChildAt(i);

                // The licence row is left out through its IdTagForEula id.
                if ((int)child.GetTag(Resource.String.tag_id) != IdTagForEula && !"eula".Equals((string)child.GetTag(Resource.String.tag_id)))
                {
                    int id = (int)child.GetTag(Resource.String.tag_id);

                    switch ((QuestionType)(int)child.GetTag(Resource.String.tag_type))
                    {
                        case QuestionType.EditPhone:
                            res.Add(new QuestionProxy(child.FindViewById(Resource.Id.answers_input), QuestionType.EditPhone, id));
                            break;
                        case QuestionType.EditEmail:
                            res.Add(new QuestionProxy(child.FindViewById(Resource.Id.answers_input), QuestionType.EditEmail, id));
                            break;
                        case QuestionType.EditNumber:
                            res.Add(new QuestionProxy(child.FindViewById(Resource.Id.answers_input), QuestionType.EditNumber, id));
                            break;
                        case QuestionType.MutliLineEditText:
                            res.Add(new QuestionProxy(child.FindViewById(Resource.Id.answers_input), QuestionType.MutliLineEditText, id));
                            break;
                        case QuestionType.EditText:
                            res.Add(new QuestionProxy(child.FindViewById(Resource.Id.answers_input), QuestionType.EditText, id));
                            break;
                        case QuestionType.Password:
                            res.Add(new QuestionProxy(child.FindViewById(Resource.Id.answers_input), QuestionType.Password, id));
                            break;
                        case QuestionType.Date:
                            res.Add(new QuestionProxy(child.FindViewById(Resource.Id.answers_input), QuestionType.Date, id));
                            break;
                        case QuestionType.Time:
                            res.Add(new QuestionProxy(child.FindViewById(Resource.Id.answers_input), QuestionType.Time, id));
                            break;
                        case QuestionType.Toggle:
                            res.Add(new QuestionProxy(child.FindViewById(Resource.Id.toggle_button), QuestionType.Toggle, id));
                            break;
                        case QuestionType.Combobox:
                            res.Add(new QuestionProxy(child.FindViewById(Resource.Id.spinner), QuestionType.Combobox, id));
                            break;
                        default:
                            break;
                    }
                }
            }
            return res;
        }

		/// <summary>
		/// Leaving out the base call also skips the framework's automatic restore of the view
		/// hierarchy, so the values OnCreate set from the bundle are not overwritten.
		/// </summary>
		protected override void OnRestoreInstanceState(Bundle savedInstanceState)
		{
			//does not need to restore since it handles on OnCreate
		}

        private string GetDefaultUsersEmail()
        {
            try
            {
                // Takes the first account name that contains "@", or null when none does. Any
                // exception from the account lookup gives an empty string instead.
                return AccountManager.Get(this).GetAccounts().Where(account => account.Name.Contains("@")).Select(account => account.Name).FirstOrDefault();
            }
            catch (Exception)
            {
                return "";
            }
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // On the delivery form only, the current answers go to the backend's temporary save
            // every time the activity is destroyed. GetAnswers still reads the views, which exist
            // at this point because the activity is only now being torn down.
            if (_applicationScreenType == ApplicationScreenType.DeliveryFormScreen)
            {
                LpBackend.Instance.TemporarySaveDeliveryForm(LpBackend.Instance.DeliveryQuestions, GetAnswers());
            }
        }

        /// <summary>
        /// Returns the same value as GetCurrentScreenType, as a property.
        /// </summary>
        public ApplicationScreenType ApplicationScreenType
        {
            get { return _applicationScreenType; }
        }
    }
}
