/*
 * Declares attributes that describe how methods map onto SQL commands. A method carries its
 * command type and optional text, and its parameters can be flagged or given a size.
 */
using System;
using System.Data;

namespace TORVINIA.Mailer.StgBase
{
    #region SqlProcedureAttribute
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SqlCommandMethodAttribute : Attribute
    {
        private string _commandText;
        private CommandType _commandType;

        /// <summary>
        /// Leaves the command text null, which CommandText reports as an empty string.
        /// </summary>
        public SqlCommandMethodAttribute(CommandType commandType) :
            this(commandType, null)
        {
        }

        public SqlCommandMethodAttribute(CommandType commandType, string commandText)
        {
            _commandText = commandText;
            _commandType = commandType;
        }

        public string CommandText
        {
            get
            {
                // Null reads back as empty, so the getter never returns null, even after null is
                // set.
                if (_commandText != null)
                    return _commandText;
                else
                    return string.Empty;
            }
            set => _commandText = value;
        }

        public CommandType CommandType
        {
            get => _commandType;
            set => _commandType = value;
        }
    }
    #endregion

    #region SqlParameterFlagAttribute
    /// <summary>
    /// A marker with no data that can be placed only on method parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NonCommandParameterAttribute : Attribute
    {
        public NonCommandParameterAttribute()
        {
        }
    }
    #endregion

    #region SqlParameterAttribute
    /// <summary>
    /// The size of a string or binary command parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class SqlParameterAttribute : Attribute
    {
        public SqlParameterAttribute(int size)
        {
            Size = size;
        }

        public int Size { get; }
    }
    #endregion
}
