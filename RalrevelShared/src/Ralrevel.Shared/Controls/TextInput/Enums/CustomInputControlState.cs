/*
 * Focus state of a custom input control: unfocused is 0, focused is 1.
 */
namespace Ralrevel.Shared.Controls.TextInput.Enums
{
	public enum CustomInputControlState
	{
		Unfocused = 0,
		Focused = 1
	}
}
