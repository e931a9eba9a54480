// Stand-in for the Boo runtime helpers (Boo.Lang.Runtime) that UnityScript-converted files call.
using System;

namespace Boo.Lang
{
	// Marks a member whose result is used duck-typed; carries no behaviour.
	public class DuckTypedAttribute : Attribute
	{
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// The operators over boxed int and float, with C#'s numeric promotion: int with int gives
		// an int, anything with a float gives a float.
		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			if (lhs is int a && rhs is int b)
			{
				switch (operatorName)
				{
					case "op_Addition": return a + b;
					case "op_Subtraction": return a - b;
					case "op_Multiply": return a * b;
					case "op_Division": return a / b;
				}
			}
			else
			{
				float x = UnboxSingle(lhs), y = UnboxSingle(rhs);
				switch (operatorName)
				{
					case "op_Addition": return x + y;
					case "op_Subtraction": return x - y;
					case "op_Multiply": return x * y;
					case "op_Division": return x / y;
				}
			}
			throw new ArgumentException("Unsupported operator " + operatorName);
		}

		public static int UnboxInt32(object value)
		{
			return value is int i ? i : Convert.ToInt32(value);
		}

		public static float UnboxSingle(object value)
		{
			return value is float f ? f : Convert.ToSingle(value);
		}

		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}
	}
}
