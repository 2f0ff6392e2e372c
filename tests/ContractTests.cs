// Tests of the ContractIf library (001_contractif): job J21 and the library's rules.
using System;
using HelperLib;
using Xunit;

public class ContractTests
{
    static string Fails(Action check) => Assert.Throws<ContractViolationException>(check).Message;

    // J21: as `dotnet run --project 001_contractif/example` does, each check passes
    // when it holds and throws ContractViolationException when it does not.
    [Fact]
    public void J21_EachCheckPassesWhenItHoldsAndThrowsWhenNot()
    {
        int[] numbers = { 1, 2, 3 };
        var checks = new (Action holds, Action fails)[]
        {
            (() => Contract.Assert(true), () => Contract.Assert(false)),
            (() => Contract.Assert(() => true), () => Contract.Assert(() => false)),
            (() => Contract.NotNull("text"), () => Contract.NotNull((string)null)),
            (() => Contract.IsNull((string)null), () => Contract.IsNull("text")),
            (() => Contract.Exists(numbers, x => x == 2), () => Contract.Exists(numbers, x => x > 5)),
            (() => Contract.ForAll(numbers, x => x > 0), () => Contract.ForAll(numbers, x => x > 1)),
            (() => Contract.Equals(5, 5), () => Contract.Equals(5, 6)),
            (() => Contract.AssertEquals("a", "a"), () => Contract.AssertEquals(1, 2)),
        };
        foreach (var (holds, fails) in checks)
        {
            holds();
            Assert.Throws<ContractViolationException>(fails);
        }
    }

    // Messages: the check's own text, then " Message: " and the caller's text, if any.
    [Fact]
    public void Message_WithoutCallerText_IsTheCheckTextOnly()
    {
        Assert.Equal("Condition is not satisfied.", Fails(() => Contract.Assert(false)));
    }

    [Fact]
    public void Message_WithCallerText_AppendsItVerbatim()
    {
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

    // NotNull / IsNull name the declared type T, not the value's run-time type.
    [Fact]
    public void NotNull_NamesTheType()
    {
        Assert.Equal("Variable of type String cannot be null.", Fails(() => Contract.NotNull((string)null)));
    }

    [Fact]
    public void IsNull_NamesTheDeclaredType()
    {
        Assert.Equal("Variable of type Object should be null.", Fails(() => Contract.IsNull((object)"text")));
    }

    // Exists / ForAll over an enumeration.
    [Fact]
    public void Exists_FailsWhenNoElementSatisfies()
    {
        Assert.Equal("None of IEnumerable<Int32> elements doesn't satisfy condition.",
            Fails(() => Contract.Exists(new[] { 1, 2, 3 }, x => x > 5)));
    }

    [Fact]
    public void ForAll_FailsWhenOneElementDoesNotSatisfy()
    {
        Assert.Equal("One or more of IEnumerable<Int32> elements  doesn't satisfy condition.",
            Fails(() => Contract.ForAll(new[] { 1, 2, 3 }, x => x != 2)));
    }

    [Fact]
    public void EmptyEnumeration_ForAllHoldsExistsFails()
    {
        Contract.ForAll(Array.Empty<int>(), x => false);
        Fails(() => Contract.Exists(Array.Empty<int>(), x => true));
    }

    // Equals names the type; AssertEquals compares with object.Equals and names none.
    [Fact]
    public void Equals_NamesTheType()
    {
        Assert.Equal("Arguments of type Int32 must be equal.", Fails(() => Contract.Equals(5, 6)));
    }

    [Fact]
    public void AssertEquals_UsesObjectEquals()
    {
        Contract.AssertEquals(new string('a', 2), "aa");
        Assert.Equal("Arguments of must be equal.", Fails(() => Contract.AssertEquals(1, 1L)));
    }
}
