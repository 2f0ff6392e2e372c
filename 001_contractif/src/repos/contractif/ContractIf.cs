/*
 * Static guard checks that each throw ContractViolationException when their condition fails. Every
 * check builds a default text, most with the checked type's name, and hands it to
 * ThrowWithMessage, which appends any caller message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HelperLib;

public static class Contract
{		
	public static void Assert(Func<bool> predicate, string message=null)
	{
		// The predicate runs once, right at the call.
		if(!predicate()) ThrowWithMessage("Condition is not satisfied.", message);
	}
	
	public static void Assert(bool val, string message=null)
	{
		if(!val)
		 ThrowWithMessage("Condition is not satisfied.", message);
	}

	public static void NotNull<T>(T param, string message=null) where T : class
	{
	 if (param == null) ThrowWithMessage("Variable of type {0} cannot be null.", message, typeof(T).Name);
	}

	public static void IsNull<T>(T param, string message=null) where T : class
	{
		if (param != null) 
			ThrowWithMessage(string.Format("Variable of type {0} should be null.", typeof(T).Name), message);
	}

  public static void Exists<T>(IEnumerable<T> enumeration, Func<T, bool> predicate, string message = null)
  {
			// Any returns false for an empty sequence, so Exists throws on empty input.
			if (!enumeration.Any(predicate))
				ThrowWithMessage(string.Format("None of IEnumerable<{0}> elements doesn't satisfy condition.",typeof(T).Name), message);
  }

  public static void ForAll<T>(IEnumerable<T> enumeration, Func<T, bool> predicate, string message = null)
  {
  	  // All returns true for an empty sequence, so ForAll passes on empty input.
  	  if (!enumeration.All(predicate))
				ThrowWithMessage(string.Format("One or more of IEnumerable<{0}> elements  doesn't satisfy condition.", typeof(T).Name), message);
  }
  

	public static void Equals<T>(IEquatable<T> obj, T val, string message=null)
	{
		if (!obj.Equals(val))
			ThrowWithMessage(string.Format("Arguments of type {0} must be equal.", typeof(T).Name), message);
	}

	public static void AssertEquals(Object obj, Object val, string message=null)
	{
		// obj must not be null, since its own Equals override decides the result.
		if (!obj.Equals(val))
			ThrowWithMessage("Arguments of must be equal.", message);
	}


	/// <summary>
	/// Example: a failed Assert with message "id" gives "Condition is not satisfied. Message: id";
	/// a null or empty message leaves only the default text.
	/// </summary>
	private static void ThrowWithMessage(string format, string message, params Object[] pars)
	{
		if(String.IsNullOrEmpty(message))
			throw new ContractViolationException(string.Format(format, pars));
		else
			throw new ContractViolationException(string.Format(format, pars)+" Message: "+message);
	}
	
}

namespace HelperLib{
public class ContractViolationException : Exception
{
    /// <summary>
    /// The constructors are internal, so only this assembly can create the exception.
    /// </summary>
    internal ContractViolationException(string message) : base(message)
    {

    }

    internal ContractViolationException() { }
}

}
