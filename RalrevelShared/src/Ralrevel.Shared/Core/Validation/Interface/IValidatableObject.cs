/*
 * Wraps a value of type T with a validity flag and error list; Validate and Compare check it,
 * ResetValidation resets it.
 */
using System.Collections.Generic;

namespace Ralrevel.Shared.Core.Validation.Interface
{
	public interface IValidatableObject<T>
	{
		T Value { get; set; }

		bool IsValid { get; }

		List<string> Errors { get; }

		void ResetValidation();

		bool Validate();

		bool Compare(IValidatableObject<T> comparableObject, string error);
	}
}
