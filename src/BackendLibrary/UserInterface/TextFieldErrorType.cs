/*
 * Tells SetTextFieldError which input an error belongs to: the external registration fields or the
 * bank card fields.
 */
namespace BackendLibrary.UserInterface
{
	public enum TextFieldErrorType
	{
        ExternalRegistrationStartScreenPhoneError,
		ExternalRegistrationFormScreenPhoneError,
		ExternalRegistrationFormScreenNameError,
		ExternalRegistrationFormScreenSurnameError,
		ExternalRegistrationFormSmsCodeError,
		ExternalRegistrationFormScreenEmailError,
		BankCardPanError,
		BankCardDateError,
		BankCardCvvError
	}
}
