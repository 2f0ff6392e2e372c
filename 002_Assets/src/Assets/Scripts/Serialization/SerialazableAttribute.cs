/*
 * Declares an empty marker attribute with no members or usage restrictions.
 */
using System;

namespace Assets.Scripts
{
	internal class SerialazableAttribute : Attribute
	{
	}
}
