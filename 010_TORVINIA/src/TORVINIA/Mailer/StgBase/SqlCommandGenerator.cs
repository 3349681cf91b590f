using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace TORVINIA.Mailer.StgBase
{
	/// <summary>
	/// Builds the command of a data-access wrapper method from the method itself: its
	/// SqlCommandMethod attribute gives the command type and text (the method's name when the text
	/// is unset), and each parameter not marked NonCommandParameter becomes "@" + its name, with
	/// the value at the same place in values. Out and ref parameters become output parameters.
	/// The attributes are matched by name, so the copies that evleria declares work too.
	/// </summary>
	public static class SqlCommandGenerator
	{
		/// <param name="method">The wrapper method; null means the caller, which must not be inlined.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SqlCommand GenerateCommand(SqlConnection connection, MethodInfo method, params object[] values)
		{
			if (method == null)
				method = (MethodInfo)new StackFrame(1).GetMethod();

			Attribute commandAttribute = FindAttribute(method.GetCustomAttributes(false), "SqlCommandMethodAttribute");
			if (commandAttribute == null)
				throw new ArgumentException(method.Name + " has no SqlCommandMethod attribute.");

			SqlCommand command = new SqlCommand();
			command.Connection = connection;
			command.CommandType = (CommandType)GetProperty(commandAttribute, "CommandType");
			string text = (string)GetProperty(commandAttribute, "CommandText");
			command.CommandText = text.Length > 0 ? text : method.Name;

			int index = 0;
			foreach (ParameterInfo info in method.GetParameters())
			{
				object[] attributes = info.GetCustomAttributes(false);
				if (FindAttribute(attributes, "NonCommandParameterAttribute") != null)
					continue;

				Type type = info.ParameterType;
				SqlParameter parameter = new SqlParameter("@" + info.Name, GetDbType(type.IsByRef ? type.GetElementType() : type));
				if (type.IsByRef)
					parameter.Direction = info.IsOut ? ParameterDirection.Output : ParameterDirection.InputOutput;

				Attribute sizeAttribute = FindAttribute(attributes, "SqlParameterAttribute");
				if (sizeAttribute != null)
					parameter.Size = (int)GetProperty(sizeAttribute, "Size");
				else if (type.IsByRef && parameter.SqlDbType == SqlDbType.NVarChar)
					parameter.Size = 4000;

				object value = index < values.Length ? values[index] : null;
				index++;
				parameter.Value = value ?? DBNull.Value;
				command.Parameters.Add(parameter);
			}
			return command;
		}

		private static Attribute FindAttribute(object[] attributes, string name)
		{
			foreach (object attribute in attributes)
			{
				if (attribute.GetType().Name == name)
					return (Attribute)attribute;
			}
			return null;
		}

		private static object GetProperty(Attribute attribute, string name)
		{
			return attribute.GetType().GetProperty(name).GetValue(attribute, null);
		}

		private static SqlDbType GetDbType(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type.IsEnum)
				type = Enum.GetUnderlyingType(type);

			if (type == typeof(Guid)) return SqlDbType.UniqueIdentifier;
			if (type == typeof(System.Data.SqlTypes.SqlGuid)) return SqlDbType.UniqueIdentifier;
			if (type == typeof(int) || type == typeof(System.Data.SqlTypes.SqlInt32)) return SqlDbType.Int;
			if (type == typeof(long)) return SqlDbType.BigInt;
			if (type == typeof(short)) return SqlDbType.SmallInt;
			if (type == typeof(byte)) return SqlDbType.TinyInt;
			if (type == typeof(bool)) return SqlDbType.Bit;
			if (type == typeof(DateTime) || type == typeof(System.Data.SqlTypes.SqlDateTime)) return SqlDbType.DateTime;
			if (type == typeof(double)) return SqlDbType.Float;
			if (type == typeof(float)) return SqlDbType.Real;
			if (type == typeof(decimal)) return SqlDbType.Money;
			if (type == typeof(byte[])) return SqlDbType.Image;
			if (type == typeof(System.Data.SqlTypes.SqlBinary)) return SqlDbType.Binary;
			return SqlDbType.NVarChar;
		}
	}
}
