/*
 * Checks the polymorphic validator on pets under an owner named Ann, covering rule sets, factory
 * arguments, null and unmatched values, replacement and nearest-type selection.
 */
using System.Collections.Generic;
using FluentValidation;
using FluentValidation.Validators;
using Xunit;
using Validator = FluentValidation.Validators.PolymorphicValidator<Owner, Pet>;

public class Owner { public string Name = "Ann"; }
public class Pet { public string Name = "Tom"; }
public class Cat : Pet { }
public class Kitten : Cat { }
public class Dog : Pet { }

/// <summary>
/// Reports the given name, the pet's name and the rule set, or none when it is null.
/// </summary>
class Says<TPet>(string who) : IValidator<TPet> where TPet : Pet {
	public IEnumerable<string> Validate(IValidationContext context) => [$"{who}: {((TPet)context.InstanceToValidate).Name} {context.RuleSet ?? "none"}"];
}

public class PolymorphicValidatorTests {
	/// <summary>
	/// Parents the pet with a new Owner and joins messages with " | ", so no messages gives an
	/// empty string.
	/// </summary>
	static string Validate(Validator validator, object pet) {
		return string.Join(" | ", validator.Validate(new PropertyValidatorContext(new ValidationContext<Owner>(new Owner()), pet)));
	}

	[Fact]
	public void InstanceRunsOnTheValueWithItsRuleSets() {
		Assert.Equal("cat: Tom A, B", Validate(new Validator().Add(new Says<Cat>("cat"), "A", "B"), new Cat()));
	}

	[Fact]
	public void FactoriesAreGivenTheParentAndTheValue() {
		Assert.Equal("Ann: Tom none", Validate(new Validator().Add<Cat>(owner => new Says<Cat>(owner.Name)), new Cat()));
		Assert.Equal("AnnTom: Tom C", Validate(new Validator().Add<Cat>((owner, cat) => new Says<Cat>(owner.Name + cat.Name), "C"), new Cat()));
	}

	[Fact]
	public void NullUnregisteredAndReplaced() {
		// The second Cat registration replaces the first.
		var validator = new Validator().Add(new Says<Cat>("first")).Add(new Says<Cat>("second"));
		Assert.Equal("", Validate(validator, null));
		Assert.Equal("", Validate(validator, new Dog()));
		// A string is not a Pet, so a thrown exception is expected here.
		Assert.Throws<System.InvalidOperationException>(() => Validate(validator, "x"));
		Assert.Equal("second: Tom none", Validate(validator, new Cat()));
	}

	[Fact]
	public void ClosestRegisteredTypeWins() {
		var validator = new Validator().Add(new Says<Pet>("pet")).Add(new Says<Cat>("cat"));
		// Kitten is one step from Cat and two from Pet, so Cat's validator is expected.
		Assert.Equal("cat: Tom none", Validate(validator, new Kitten()));
		Assert.Equal("pet: Tom none", Validate(validator, new Dog()));
	}
}
