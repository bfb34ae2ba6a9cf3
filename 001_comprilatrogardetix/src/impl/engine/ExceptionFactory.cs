/*
 * Builds exceptions from native integer error codes by looking up the class registered for each
 * code in a static table and calling its public constructor through reflection. Codes without a
 * registration produce the nested Unknown exception instead, which drops any message or cause.
 */
using System;
using System.Collections;
using System.Reflection;

namespace com.prilatro.gardetix.impl.engine
{
	/// <summary>
	/// Stateless exception factory.
	/// </summary>
	public sealed class ExceptionFactory
	{
		private const int INITIAL_SIZE = 10;
		private static readonly IDictionary registry = new Hashtable(INITIAL_SIZE);

		[Serializable]
		internal sealed class Unknown : Exception
		{
			/// <summary>
			/// For code 42 the message reads "Unknown exception, error code is: 42".
			/// </summary>
			internal Unknown(int code) : base("Unknown exception, error code is: " + code)
			{
			}
		}

		public static Exception Create(int code)
		{
			Type exc = (Type)registry[code];

			if (exc == null)
			{
				return new Unknown(code);
			}
			ConstructorInfo constructor = exc.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.ExactBinding, null, Type.EmptyTypes, null);
			return (Exception) constructor.Invoke(new object[0]);
		}

		public static Exception Create(int code, string message)
		{
			Type exc = (Type)registry[code];

			if (exc == null)
			{
				return new Unknown(code);
			}
			ConstructorInfo constructor = exc.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.ExactBinding, null, new Type[] {typeof(string)}, null);

			return (Exception) constructor.Invoke(new object[] {message});
		}

		internal static Exception Create(int code, Exception cause)
		{
			Type exc = (Type)registry[code];

			if (exc == null)
			{
				return new Unknown(code);
			}
			// The cause-only overload still uses the (string, Exception) constructor, passing a
			// null message.
			ConstructorInfo constructor = exc.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.ExactBinding, null, new Type[] {typeof(string), typeof(Exception)}, null);
			return (Exception) constructor.Invoke(new object[] {null, cause});
		}

		internal static Exception Create(int code, string message, Exception cause)
		{
			Type exc = (Type)registry[code];

			if (exc == null)
			{
				return new Unknown(code);
			}
			ConstructorInfo constructor = exc.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.ExactBinding, null, new Type[] {typeof(string), typeof(Exception)}, null);
			return (Exception) constructor.Invoke(new object[] {message, cause});
		}

		/// <summary>
		/// A registered type must be an Exception with public constructors taking (), (string) and
		/// (string, Exception), since Create looks them up with exact binding; registering a code
		/// again replaces the earlier type.
		/// </summary>
		public static void Register(int code, Type type)
		{
			if (type == null)
			{
				throw new NullReferenceException("invalid type: null it not allowed");
			}
			if (!typeof(Exception).IsAssignableFrom(type))
			{
				throw new ArgumentException("invalid type: only derived types of Exception are allowed");
			}
			registry[code] = type;
		}
		private ExceptionFactory()
		{
		}
	}
}
