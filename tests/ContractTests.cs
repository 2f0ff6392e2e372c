// Tests of the ContractIf library (001_contractif): job J21 and the library's rules.
using System;
using HelperLib;
using Xunit;

public class ContractTests
{
    /// <summary>
    /// Gives the thrown message. Assert.Throws needs this exact type, so a subclass of
    /// ContractViolationException or no throw at all fails the test.
    /// </summary>
    static string Fails(Action check) => Assert.Throws<ContractViolationException>(check).Message;

    // J21: as `dotnet run --project 001_contractif/example` does, each check passes
    // when it holds and throws ContractViolationException with its message when it does not.
    [Fact]
    public void J21_EachCheckPassesWhenItHoldsAndThrowsWhenNot()
    {
        int[] numbers = { 1, 2, 3 };
        // Each entry holds a call that must not throw, one that must, and the exact message the
        // failing call gives. Messages are compared verbatim, double spaces and odd wording
        // included.
        var checks = new (Action holds, Action fails, string message)[]
        {
            (() => Contract.Assert(true), () => Contract.Assert(false), "Condition is not satisfied."),
            (() => Contract.Assert(() => true), () => Contract.Assert(() => false), "Condition is not satisfied."),
            (() => Contract.NotNull("text"), () => Contract.NotNull((string)null), "Variable of type String cannot be null."),
            (() => Contract.IsNull((string)null), () => Contract.IsNull("text"), "Variable of type String should be null."),
            (() => Contract.Exists(numbers, x => x == 2), () => Contract.Exists(numbers, x => x > 5),
                "None of IEnumerable<Int32> elements doesn't satisfy condition."),
            (() => Contract.ForAll(numbers, x => x > 0), () => Contract.ForAll(numbers, x => x > 1),
                "One or more of IEnumerable<Int32> elements  doesn't satisfy condition."),
            (() => Contract.Equals(5, 5), () => Contract.Equals(5, 6), "Arguments of type Int32 must be equal."),
            (() => Contract.AssertEquals("a", "a"), () => Contract.AssertEquals(1, 2), "Arguments of must be equal."),
        };
        foreach (var (holds, fails, message) in checks)
        {
            // Run first, so a check that throws when it holds fails the test before its message is
            // compared.
            holds();
            Assert.Equal(message, Fails(fails));
        }
    }

    // Messages: the check's own text, then " Message: " and the caller's text.
    [Fact]
    public void Message_WithCallerText_AppendsItVerbatim()
    {
        // The caller's "{0}" comes back as typed: the text is not formatted.
        Assert.Equal("Condition is not satisfied. Message: size {0}",
            Fails(() => Contract.Assert(false, "size {0}")));
    }

    // The predicate form: the predicate is called once, at the check, and decides like the bool.
    [Fact]
    public void Predicate_IsCalledOnceAndDecides()
    {
        int calls = 0;
        Contract.Assert(() => { calls++; return true; });
        Assert.Equal(1, calls);
        Assert.Equal("Condition is not satisfied.", Fails(() => Contract.Assert(() => false)));
    }

    // IsNull names the declared type T, not the value's run-time type.
    [Fact]
    public void IsNull_NamesTheDeclaredType()
    {
        Assert.Equal("Variable of type Object should be null.", Fails(() => Contract.IsNull((object)"text")));
    }

    // Exists / ForAll over an empty enumeration.
    [Fact]
    public void EmptyEnumeration_ForAllHoldsExistsFails()
    {
        // ForAll holds when there is no element; Exists fails because no element is found.
        Contract.ForAll(Array.Empty<int>(), x => false);
        Fails(() => Contract.Exists(Array.Empty<int>(), x => true));
    }

    // AssertEquals compares with object.Equals.
    [Fact]
    public void AssertEquals_UsesObjectEquals()
    {
        // new string gives a separate instance, so passing shows that values are compared, not
        // references.
        Contract.AssertEquals(new string('a', 2), "aa");
        // A boxed Int32 1 and a boxed Int64 1 are unequal under object.Equals, so the check fails
        // though the numbers match.
        Assert.Equal("Arguments of must be equal.", Fails(() => Contract.AssertEquals(1, 1L)));
    }
}
