using System;
using System.Linq;

namespace FluentValidation.Validators {
	using Internal;
	using Resources;

	public partial class PolymorphicValidator<T, TProperty> : ChildValidatorAdaptor<T, TProperty> {

		/// <summary>
		/// Associates a validator with this polymorphic validator.
		/// </summary>
		public PolymorphicValidator<T, TProperty> Add<TDerived>(IValidator<TDerived> derivedValidator, params string[] ruleSets) where TDerived : TProperty {
#pragma warning disable 618
			return Add(typeof(TDerived), derivedValidator, ruleSets);
#pragma warning restore 618
		}

		/// <summary>
		/// Associates a validator with this polymorphic validator.
		/// </summary>
		public PolymorphicValidator<T, TProperty> Add<TDerived>(Func<T, IValidator<TDerived>> validatorFactory, params string[] ruleSets) where TDerived : TProperty {
#pragma warning disable 618
			return Add(typeof(TDerived), validatorFactory, ruleSets);
#pragma warning restore 618
		}

		/// <summary>
		/// Associates a validator with this polymorphic validator.
		/// </summary>
		public PolymorphicValidator<T, TProperty> Add<TDerived>(Func<T, TDerived, IValidator<TDerived>> validatorFactory, params string[] ruleSets) where TDerived : TProperty {
#pragma warning disable 618
			return Add(typeof(TDerived), validatorFactory, ruleSets);
#pragma warning restore 618
		}

		/// <summary>
		/// Associates a validator with this polymorphic validator.
		/// </summary>
		[Obsolete("This overload is maintained for back compatibility and will be removed. Use one of the strongly typed overloads of Add<TDerived>")]
#pragma warning disable 618
		protected PolymorphicValidator<T, TProperty> Add(Type subclassType, IValidator validator, params string[] ruleSets) {
#pragma warning restore 618
			var wrappedValidator = new ChildValidatorAdaptor(validator, typeof(IValidator<>).MakeGenericType(subclassType));
			// Several rule sets are joined into one comma separated string; with none, RuleSet is
			// left unset.
			if (ruleSets?.Length > 0) wrappedValidator.RuleSet = string.Join(", ", ruleSets);
			// Registering the same derived type again replaces the earlier validator instead of
			// adding a second one.
			validators[subclassType] = wrappedValidator;
			return this;
		}

		/// <summary>
		/// Returns the correct validator based on the type being validated.
		/// </summary>
		public override IValidator<TProperty> GetValidator(PropertyValidatorContext context) {
			// A null value gets no validator, so a null property is not checked by any derived
			// validator.
			if (context.PropertyValue == null) return null;
			var keyType = context.PropertyValue.GetType();
			// Candidates are tried in ascending order of GetDistanceFromAncestor between the
			// runtime type and each registered type, so the first registered type the value is
			// assignable to is the closest one; interfaces and unrelated types come last.
			foreach (var validator in validators.OrderBy(x => GetDistanceFromAncestor(keyType, x.Key))) {
				if (validator.Key.IsAssignableFrom(keyType)) {
					return validator.Value;
				}
			}

			// Reached when no registered type is assignable from the runtime type, including an
			// empty registration set.
			if (context.PropertyValue is TProperty) return null;
			throw new InvalidOperationException($"Cannot validate instance of type '{keyType.Name}'. This validator can only be used to validate instances of type '{typeof(TProperty).Name}'.");
		}

		protected override IValidationContext CreateNewValidationContextForChildValidator(PropertyValidatorContext context, IValidator<TProperty> validator) {
			// The child context is built from the parent context and the property value, so the
			// derived validator runs against that value.
			return ValidationContext<T>.GetFromNonGenericContext(context.ParentContext).CloneForChildValidator(context.PropertyValue);
		}


	}
}
