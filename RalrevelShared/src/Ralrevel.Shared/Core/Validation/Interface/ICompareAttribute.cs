/*
 * Names the property another value should be compared against.
 */
namespace Ralrevel.Shared.Core.Validation.Interface
{
	public interface ICompareAttribute
	{
		string CompareToProperty { get; }
	}
}
