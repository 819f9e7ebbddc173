/*
 * Main-screen element that pairs a fixed label with a replaceable event handler; it always reports
 * the button-text element type, whatever screen type is passed.
 */
using System;
using BackendLibrary;
using BackendLibrary.UserInterface;

namespace TorriDor.Utils.UserInterface
{
	public class ButtonTextElement : IMainScreenElement
	{
		public readonly string Text;
		public EventHandler Action { get; set; }

		public ButtonTextElement(string text, EventHandler action)
		{
			Action = action;
			Text = text;
		}

		public MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default)
		{
			return MainScreenElementType.ButtonTextElement;
		}
	}
}
