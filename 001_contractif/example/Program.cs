// Example of the ContractIf library: each check once where it holds, once where it fails.
using System;

// Runs each Contract check twice through the local Try helper, first with arguments where it holds
// and then where it fails. Try prints the label followed by "ok", or by the type name and message
// of whatever the check threw. Try catches every exception, so one failing check never stops the
// calls after it.
int[] numbers = { 1, 2, 3 };

Try("Assert(true)", () => Contract.Assert(true));
Try("Assert(false)", () => Contract.Assert(false, "must be true"));
Try("Assert(() => true)", () => Contract.Assert(() => true));
Try("Assert(() => false)", () => Contract.Assert(() => false));
Try("NotNull(\"text\")", () => Contract.NotNull("text"));
Try("NotNull((string)null)", () => Contract.NotNull((string)null, "name is required"));
Try("IsNull((string)null)", () => Contract.IsNull((string)null));
Try("IsNull(\"text\")", () => Contract.IsNull("text"));
Try("Exists({1,2,3}, x => x == 2)", () => Contract.Exists(numbers, x => x == 2));
Try("Exists({1,2,3}, x => x > 5)", () => Contract.Exists(numbers, x => x > 5));
Try("ForAll({1,2,3}, x => x > 0)", () => Contract.ForAll(numbers, x => x > 0));
Try("ForAll({1,2,3}, x => x > 1)", () => Contract.ForAll(numbers, x => x > 1, "all must exceed 1"));
Try("Equals(5, 5)", () => Contract.Equals(5, 5));
Try("Equals(5, 6)", () => Contract.Equals(5, 6));
Try("AssertEquals(\"a\", \"a\")", () => Contract.AssertEquals("a", "a"));
Try("AssertEquals(1, 2)", () => Contract.AssertEquals(1, 2));

static void Try(string label, Action check)
{
    // "ok" prints only when check returns without throwing; a throw skips it and goes to the catch
    // line.
    try { check(); Console.WriteLine(label + ": ok"); }
    catch (Exception e) { Console.WriteLine(label + ": " + e.GetType().Name + ": " + e.Message); }
}
