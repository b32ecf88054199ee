/*
 * Registers per-type child validators for the polymorphic validator: each entry wraps a factory
 * given the parent object and the value, carries an optional rule-set string, and replaces any
 * earlier entry for the same type.
 */
using System;
using System.Collections.Generic;

namespace FluentValidation.Validators {
	public partial class PolymorphicValidator<T, TProperty> {
		readonly Dictionary<Type, ChildValidatorAdaptor> validators = new();

		/// <summary>
		/// Counts BaseType steps up from type, e.g. Kitten to Pet gives 2; int.MaxValue when
		/// ancestor is not in the chain.
		/// </summary>
		static int GetDistanceFromAncestor(Type type, Type ancestor) {
			for (var distance = 0; type != null; type = type.BaseType, distance++) {
				if (type == ancestor) return distance;
			}
			return int.MaxValue;
		}

		PolymorphicValidator<T, TProperty> Add(Type subclassType, Func<T, IValidator> validatorFactory, params string[] ruleSets) {
			return Add<TProperty>(subclassType, (parent, _) => validatorFactory(parent), ruleSets);
		}

		PolymorphicValidator<T, TProperty> Add<TDerived>(Type subclassType, Func<T, TDerived, IValidator> validatorFactory, params string[] ruleSets) where TDerived : TProperty {
			var wrappedValidator = new ChildValidatorAdaptor((parent, value) => validatorFactory(parent, (TDerived)value));
			// Rule sets "A", "B" become "A, B"; null or empty leaves RuleSet null.
			if (ruleSets?.Length > 0) wrappedValidator.RuleSet = string.Join(", ", ruleSets);
			validators[subclassType] = wrappedValidator;
			return this;
		}

		class ChildValidatorAdaptor(Func<T, TProperty, IValidator> validatorFactory) : IValidator<TProperty> {
			public ChildValidatorAdaptor(IValidator validator, Type validatorType) : this((_, _) => validator) {
			}

			public string RuleSet { get; set; }

			public IEnumerable<string> Validate(IValidationContext context) {
				// Overwrites any rule set already on the context, even with null, and the factory
				// is then called again on every validation.
				context.RuleSet = RuleSet;
				return validatorFactory((T)context.ParentContext.InstanceToValidate, (TProperty)context.InstanceToValidate).Validate(context);
			}
		}
	}
}
