/*
 * Declares the validator and context contracts: a validator turns a context into messages, and a
 * context holds the object under check, the context it was cloned from, and a settable rule-set
 * name.
 */
using System.Collections.Generic;

namespace FluentValidation {
	public interface IValidator {
		IEnumerable<string> Validate(IValidationContext context);
	}

	public interface IValidator<in T> : IValidator {
	}

	public interface IValidationContext {
		object InstanceToValidate { get; }
		IValidationContext ParentContext { get; }
		string RuleSet { get; set; }
	}

	public class ValidationContext<T>(T instanceToValidate) : IValidationContext {
		public T InstanceToValidate { get; } = instanceToValidate;
		object IValidationContext.InstanceToValidate => InstanceToValidate;
		public IValidationContext ParentContext { get; private set; }
		public string RuleSet { get; set; }

		/// <summary>
		/// A direct cast, so any other context type throws InvalidCastException.
		/// </summary>
		public static ValidationContext<T> GetFromNonGenericContext(IValidationContext context) => (ValidationContext<T>)context;

		/// <summary>
		/// The child gets this context as its parent; RuleSet is not copied and starts null.
		/// </summary>
		public ValidationContext<TChild> CloneForChildValidator<TChild>(TChild instanceToValidate) => new(instanceToValidate) { ParentContext = this };
	}
}

namespace FluentValidation.Internal {
}

namespace FluentValidation.Resources {
}
