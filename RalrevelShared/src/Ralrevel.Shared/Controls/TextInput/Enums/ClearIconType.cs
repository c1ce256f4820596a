/*
 * Selects a light or dark clear icon for text inputs, valued 0 and 1.
 */
namespace Ralrevel.Shared.Controls.TextInput.Enums
{
	public enum ClearIconType
	{
		Light = 0,
		Dark = 1
	}
}
