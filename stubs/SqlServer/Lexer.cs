// Part of a stand-in for Microsoft SQL Server, used because none can be had here.
// Tokenizer for the T-SQL subset: identifiers ([x], "x"), @variables, @@globals, strings
// ('..', N'..'), numbers, 0x binary literals, operators; comments (--, /* */) are skipped.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    enum Tk { Ident, QuotedIdent, Var, GlobalVar, Str, NStr, Int, Dec, Float, Binary, Op, End }

    sealed class Token
    {
        public Tk Kind;
        public string Text;   // identifier name (unquoted), variable name with @, string contents, operator
        public int Pos;       // offset in the source text
        public int Line;
        public override string ToString() => Kind switch
        {
            Tk.Str => "'" + Text + "'",
            Tk.NStr => "N'" + Text + "'",
            Tk.QuotedIdent => "[" + Text + "]",
            Tk.End => "end of batch",
            _ => Text,
        };
        // A bare identifier equal (case-insensitively) to the keyword.
        public bool Is(string kw) => Kind == Tk.Ident && string.Equals(Text, kw, StringComparison.OrdinalIgnoreCase);
        public bool IsOp(string op) => Kind == Tk.Op && Text == op;
    }

    static class Lexer
    {
        public static List<Token> Tokenize(string s)
        {
            var list = new List<Token>();
            int i = 0, line = 1;
            while (true)
            {
                // whitespace and comments
                while (i < s.Length)
                {
                    char c = s[i];
                    if (c == '\n') { line++; i++; }
                    else if (char.IsWhiteSpace(c)) i++;
                    else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
                    {
                        while (i < s.Length && s[i] != '\n') i++;
                    }
                    else if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
                    {
                        int depth = 1; i += 2;
                        while (i < s.Length && depth > 0)
                        {
                            if (s[i] == '/' && i + 1 < s.Length && s[i + 1] == '*') { depth++; i += 2; }
                            else if (s[i] == '*' && i + 1 < s.Length && s[i + 1] == '/') { depth--; i += 2; }
                            else { if (s[i] == '\n') line++; i++; }
                        }
                    }
                    else break;
                }
                if (i >= s.Length) { list.Add(new Token { Kind = Tk.End, Text = "", Pos = i, Line = line }); return list; }

                int start = i;
                char ch = s[i];
                var t = new Token { Pos = start, Line = line };
                if ((ch == 'N' || ch == 'n') && i + 1 < s.Length && s[i + 1] == '\'')
                {
                    t.Kind = Tk.NStr; i++;
                    t.Text = ReadQuoted(s, ref i, '\'', '\'', ref line);
                }
                else if (ch == '\'')
                {
                    t.Kind = Tk.Str;
                    t.Text = ReadQuoted(s, ref i, '\'', '\'', ref line);
                }
                else if (ch == '[')
                {
                    t.Kind = Tk.QuotedIdent;
                    t.Text = ReadQuoted(s, ref i, '[', ']', ref line);
                }
                else if (ch == '"')
                {
                    // Double quotes always give an identifier here, whatever SET QUOTED_IDENTIFIER
                    // says; SQL Server reads them as a string literal when that option is OFF.
                    t.Kind = Tk.QuotedIdent;
                    t.Text = ReadQuoted(s, ref i, '"', '"', ref line);
                }
                else if (ch == '@')
                {
                    i++;
                    bool global = i < s.Length && s[i] == '@';
                    if (global) i++;
                    while (i < s.Length && IsIdentChar(s[i])) i++;
                    t.Kind = global ? Tk.GlobalVar : Tk.Var;
                    t.Text = s.Substring(start, i - start);
                }
                else if (ch == '0' && i + 1 < s.Length && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                {
                    i += 2;
                    while (i < s.Length && Uri.IsHexDigit(s[i])) i++;
                    t.Kind = Tk.Binary;
                    t.Text = s.Substring(start + 2, i - start - 2);
                }
                else if (char.IsDigit(ch) || (ch == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    bool dot = false, exp = false;
                    while (i < s.Length)
                    {
                        char c = s[i];
                        if (char.IsDigit(c)) i++;
                        else if (c == '.' && !dot && !exp) { dot = true; i++; }
                        else if ((c == 'e' || c == 'E') && !exp) { exp = true; i++; if (i < s.Length && (s[i] == '+' || s[i] == '-')) i++; }
                        else break;
                    }
                    t.Kind = exp ? Tk.Float : dot ? Tk.Dec : Tk.Int;
                    t.Text = s.Substring(start, i - start);
                }
                else if (IsIdentStart(ch))
                {
                    while (i < s.Length && IsIdentChar(s[i])) i++;
                    t.Kind = Tk.Ident;
                    t.Text = s.Substring(start, i - start);
                }
                else
                {
                    t.Kind = Tk.Op;
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                    // Only these compound operators are read as one token; %=, &=, |= and ^=,
                    // which SQL Server accepts, come out here as two separate operator tokens.
                    if (two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "!<" || two == "!>"
                        || two == "+=" || two == "-=" || two == "*=" || two == "/=" || two == "||")
                    {
                        t.Text = two; i += 2;
                    }
                    else if ("(),.;+-*/%=<>&|^~!:".IndexOf(ch) >= 0)
                    {
                        t.Text = ch.ToString(); i++;
                    }
                    else throw new SqlError(102, "Incorrect syntax near '" + ch + "'.");
                }
                list.Add(t);
            }
        }

        static bool IsIdentStart(char c) => char.IsLetter(c) || c == '_' || c == '#';
        static bool IsIdentChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == '$';

        static string ReadQuoted(string s, ref int i, char open, char close, ref int line)
        {
            var sb = new StringBuilder();
            i++; // opening quote
            while (true)
            {
                if (i >= s.Length)
                    throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                char c = s[i];
                if (c == close)
                {
                    if (i + 1 < s.Length && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                    i++;
                    return sb.ToString();
                }
                if (c == '\n') line++;
                sb.Append(c);
                i++;
            }
        }
    }

    // An error to report to the client as an ERROR token (class 16 unless given).
    sealed class SqlError : Exception
    {
        public int Number;
        public byte Class;
        public byte State;
        public SqlError(int number, string message, byte cls = 16, byte state = 1) : base(message)
        {
            Number = number; Class = cls; State = state;
        }
        public static SqlError Unsupported(string what) =>
            new SqlError(40000, "stand-in: unsupported " + what + " (this SQL Server stand-in runs only the T-SQL subset the project uses).");
    }
}
