/*
 * The two directions a gradient can run: horizontal or vertical.
 */
namespace Ralrevel.Shared.Controls.Gradient
{
	public enum GradientOrientationType
	{
		Horizontal,
		Vertical
	}
}
