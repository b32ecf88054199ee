/*
 * Runs a child validator on a property value: subclasses choose the validator and build the
 * context it runs in, and Validate ties the two together.
 */
using System.Collections.Generic;

namespace FluentValidation.Validators {
	public class PropertyValidatorContext(IValidationContext parentContext, object propertyValue) {
		public IValidationContext ParentContext { get; } = parentContext;
		public object PropertyValue { get; } = propertyValue;
	}

	public abstract class ChildValidatorAdaptor<T, TProperty> {
		public abstract IValidator<TProperty> GetValidator(PropertyValidatorContext context);

		protected abstract IValidationContext CreateNewValidationContextForChildValidator(PropertyValidatorContext context, IValidator<TProperty> validator);

		public IEnumerable<string> Validate(PropertyValidatorContext context) {
			var validator = GetValidator(context);
			// When no validator is found, no child context is built and the result is an empty
			// sequence.
			return validator?.Validate(CreateNewValidationContextForChildValidator(context, validator)) ?? [];
		}
	}
}
