// Stand-in for the late-bound calls of the Boo and UnityScript runtimes (Boo.Lang and UnityScript.Lang,
// which no registry serves): the members that scr_player calls, done by reflection.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static void SetProperty(object target, string name, object value)
		{
			FieldInfo field = target.GetType().GetField(name);
			if (field != null)
			{
				field.SetValue(target, value);
			}
			else
			{
				target.GetType().GetProperty(name).SetValue(target, value);
			}
		}

		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			if (operatorName == "op_LessThanOrEqual")
			{
				return Convert.ToDouble(lhs) <= Convert.ToDouble(rhs);
			}
			// Any operator other than <= throws here, unlike the Boo runtime, which resolves the
			// other binary operators as well.
			throw new MissingMethodException(operatorName);
		}

		public static bool ToBool(object value)
		{
			return value is bool ? (bool)value : value != null;
		}

		public static object Coerce(object value, Type toType)
		{
			return Convert.ChangeType(value, toType);
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			return Equals(lhs, rhs);
		}
	}
}

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static object GetProperty(object target, string name)
		{
			FieldInfo field = target.GetType().GetField(name);
			return field != null ? field.GetValue(target) : target.GetType().GetProperty(name).GetValue(target);
		}

		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			return target.GetType().GetMethod(name).Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}
