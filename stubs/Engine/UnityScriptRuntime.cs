// Stand-in for the Boo.Lang / UnityScript.Lang runtime libraries that shipped with the engine
// (Boo.Lang.dll, UnityScript.Lang.dll): the helpers that scripts ported from UnityScript call
// (UnityScript's Array, parseInt/parseFloat, string length, for-in enumeration, and Boo's
// RuntimeServices for casts, truth, equality, array indexing/concatenation and late-bound lookups).
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Set by the engine: tells whether a non-null object is alive (false for a destroyed
		// UnityEngine.Object). Left null, every non-null object counts as alive.
		public static Func<object, bool> ObjectTruth;

		static bool IsNumber(object o)
		{
			return o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint
				|| o is long || o is ulong || o is float || o is double || o is decimal;
		}

		static bool IsNull(object o)
		{
			return o == null || (ObjectTruth != null && !IsNumber(o) && !(o is bool) && !(o is string) && !ObjectTruth(o));
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (value is IConvertible) return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot cast " + value.GetType() + " to " + toType + ".");
		}

		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool) return (bool)value;
			if (IsNumber(value)) return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			if (value is string) return ((string)value).Length != 0;
			return !IsNull(value);
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			bool ln = IsNull(lhs), rn = IsNull(rhs);
			if (ln || rn) return ln && rn;
			if (IsNumber(lhs) && IsNumber(rhs))
				return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			return lhs.Equals(rhs);
		}

		public static int NormalizeArrayIndex(System.Array target, int index)
		{
			return index < 0 ? index + target.Length : index;
		}

		public static System.Array AddArrays(Type elementType, params System.Array[] arrays)
		{
			int total = 0;
			foreach (System.Array a in arrays) total += a.Length;
			System.Array result = System.Array.CreateInstance(elementType, total);
			int at = 0;
			foreach (System.Array a in arrays)
			{
				System.Array.Copy(a, 0, result, at, a.Length);
				at += a.Length;
			}
			return result;
		}

		public static object GetProperty(object target, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, flags);
				if (f != null) return f.GetValue(target);
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(target, null);
			}
			throw new MissingMemberException(target.GetType().FullName, name);
		}

		public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }
	}
}

namespace UnityScript.Lang
{
	// UnityScript's dynamic Array: a list of objects; setting an index past the end grows it with nulls.
	public class Array : CollectionBase
	{
		public Array() { }

		public object this[int index]
		{
			get { return InnerList[index]; }
			set
			{
				while (InnerList.Count <= index) InnerList.Add(null);
				InnerList[index] = value;
			}
		}

		public int length { get { return InnerList.Count; } }

		public void Add(object value) { InnerList.Add(value); }

		// Nulls are ordinary elements (CollectionBase would refuse them in RemoveAt).
		protected override void OnValidate(object value) { }
	}

	public static class UnityBuiltins
	{
		static readonly Regex IntPrefix = new Regex(@"^\s*[+-]?\d+");
		static readonly Regex FloatPrefix = new Regex(@"^\s*[+-]?(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?");

		public static int parseInt(string value)
		{
			Match m = value == null ? Match.Empty : IntPrefix.Match(value);
			int result;
			return m.Success && int.TryParse(m.Value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result) ? result : 0;
		}

		public static int parseInt(float value) { return (int)value; }

		public static float parseFloat(string value)
		{
			Match m = value == null ? Match.Empty : FloatPrefix.Match(value);
			float result;
			return m.Success && float.TryParse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
		}

		public static float parseFloat(int value) { return value; }
	}

	public static class Extensions
	{
		public static int get_length(string value) { return value.Length; }
	}

	public static class UnityRuntimeServices
	{
		// The enumerator a for-in loop walks: anything enumerable (a Transform gives its children); null is empty.
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null) return new object[0].GetEnumerator();
			if (obj is IEnumerable) return ((IEnumerable)obj).GetEnumerator();
			if (obj is IEnumerator) return (IEnumerator)obj;
			throw new ArgumentException(obj.GetType() + " is not enumerable.");
		}

		// Writes a changed loop variable back into the collection; reference elements need nothing.
		public static void Update(IEnumerator enumerator, object newValue) { }
	}
}
