// Plain JSON writer and reader shared by the SDK stand-ins (Prime31 Json, SignalR Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

internal static class JsonText
{
    public static string Write(object value)
    {
        StringBuilder sb = new StringBuilder();
        WriteValue(sb, value, 0);
        return sb.ToString();
    }

    private static void WriteValue(StringBuilder sb, object value, int depth)
    {
        if (value == null || depth > 32)
        {
            sb.Append("null");
        }
        else if (value is string s)
        {
            WriteString(sb, s);
        }
        else if (value is bool b)
        {
            sb.Append(b ? "true" : "false");
        }
        else if (value is char c)
        {
            WriteString(sb, c.ToString());
        }
        else if (value is Enum)
        {
            sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
        }
        else if (value is float || value is double || value is decimal)
        {
            sb.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
        }
        else if (value.GetType().IsPrimitive)
        {
            sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
        else if (value is IDictionary dict)
        {
            sb.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in dict)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                WriteString(sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                sb.Append(':');
                WriteValue(sb, entry.Value, depth + 1);
            }
            sb.Append('}');
        }
        else if (value is IEnumerable list)
        {
            sb.Append('[');
            bool first = true;
            foreach (object item in list)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                WriteValue(sb, item, depth + 1);
            }
            sb.Append(']');
        }
        else
        {
            sb.Append('{');
            bool first = true;
            Type type = value.GetType();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                WriteMember(sb, field.Name, field.GetValue(value), ref first, depth);
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.GetIndexParameters().Length == 0)
                {
                    WriteMember(sb, property.Name, property.GetValue(value, null), ref first, depth);
                }
            }
            sb.Append('}');
        }
    }

    private static void WriteMember(StringBuilder sb, string name, object value, ref bool first, int depth)
    {
        if (!first)
        {
            sb.Append(',');
        }
        first = false;
        WriteString(sb, name);
        sb.Append(':');
        WriteValue(sb, value, depth + 1);
    }

    private static void WriteString(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                default:
                    if (c < ' ')
                    {
                        sb.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        sb.Append(c);
                    }
                    break;
            }
        }
        sb.Append('"');
    }

    // Objects become Dictionary<string, object>, arrays List<object>, numbers double, and
    // true/false/null themselves. Returns false on malformed text.
    public static bool TryRead(string json, out object result)
    {
        result = null;
        if (json == null)
        {
            return false;
        }
        int pos = 0;
        try
        {
            result = ReadValue(json, ref pos);
            SkipSpace(json, ref pos);
            return pos == json.Length;
        }
        catch (FormatException)
        {
            result = null;
            return false;
        }
    }

    private static void SkipSpace(string s, ref int pos)
    {
        while (pos < s.Length && char.IsWhiteSpace(s[pos]))
        {
            pos++;
        }
    }

    private static object ReadValue(string s, ref int pos)
    {
        SkipSpace(s, ref pos);
        if (pos >= s.Length)
        {
            throw new FormatException("unexpected end");
        }
        char c = s[pos];
        if (c == '{')
        {
            pos++;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            SkipSpace(s, ref pos);
            if (pos < s.Length && s[pos] == '}')
            {
                pos++;
                return dict;
            }
            while (true)
            {
                SkipSpace(s, ref pos);
                if (pos >= s.Length || s[pos] != '"')
                {
                    throw new FormatException("key expected");
                }
                string key = ReadString(s, ref pos);
                SkipSpace(s, ref pos);
                Expect(s, ref pos, ':');
                dict[key] = ReadValue(s, ref pos);
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ',')
                {
                    pos++;
                    continue;
                }
                Expect(s, ref pos, '}');
                return dict;
            }
        }
        if (c == '[')
        {
            pos++;
            List<object> list = new List<object>();
            SkipSpace(s, ref pos);
            if (pos < s.Length && s[pos] == ']')
            {
                pos++;
                return list;
            }
            while (true)
            {
                list.Add(ReadValue(s, ref pos));
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ',')
                {
                    pos++;
                    continue;
                }
                Expect(s, ref pos, ']');
                return list;
            }
        }
        if (c == '"')
        {
            return ReadString(s, ref pos);
        }
        if (Word(s, ref pos, "true"))
        {
            return true;
        }
        if (Word(s, ref pos, "false"))
        {
            return false;
        }
        if (Word(s, ref pos, "null"))
        {
            return null;
        }
        int start = pos;
        while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
        {
            pos++;
        }
        double number;
        if (pos == start || !double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            throw new FormatException("bad value");
        }
        return number;
    }

    private static bool Word(string s, ref int pos, string word)
    {
        if (string.CompareOrdinal(s, pos, word, 0, word.Length) == 0)
        {
            pos += word.Length;
            return true;
        }
        return false;
    }

    private static void Expect(string s, ref int pos, char c)
    {
        if (pos >= s.Length || s[pos] != c)
        {
            throw new FormatException("'" + c + "' expected");
        }
        pos++;
    }

    private static string ReadString(string s, ref int pos)
    {
        pos++;
        StringBuilder sb = new StringBuilder();
        while (pos < s.Length)
        {
            char c = s[pos++];
            if (c == '"')
            {
                return sb.ToString();
            }
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }
            if (pos >= s.Length)
            {
                break;
            }
            char e = s[pos++];
            switch (e)
            {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u':
                    if (pos + 4 > s.Length)
                    {
                        throw new FormatException("bad escape");
                    }
                    sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                    pos += 4;
                    break;
                default: sb.Append(e); break;
            }
        }
        throw new FormatException("unterminated string");
    }

    // Re-indents JSON text, two spaces a level, leaving strings as they are.
    public static string Indent(string json)
    {
        if (json == null)
        {
            return null;
        }
        StringBuilder sb = new StringBuilder();
        int level = 0;
        bool inString = false;
        for (int i = 0; i < json.Length; i++)
        {
            char c = json[i];
            if (inString)
            {
                sb.Append(c);
                if (c == '\\' && i + 1 < json.Length)
                {
                    sb.Append(json[++i]);
                }
                else if (c == '"')
                {
                    inString = false;
                }
                continue;
            }
            switch (c)
            {
                case '"':
                    inString = true;
                    sb.Append(c);
                    break;
                case '{':
                case '[':
                    level++;
                    sb.Append(c).Append('\n').Append(' ', level * 2);
                    break;
                case '}':
                case ']':
                    level = Math.Max(0, level - 1);
                    sb.Append('\n').Append(' ', level * 2).Append(c);
                    break;
                case ',':
                    sb.Append(c).Append('\n').Append(' ', level * 2);
                    break;
                case ':':
                    sb.Append(": ");
                    break;
                default:
                    if (!char.IsWhiteSpace(c))
                    {
                        sb.Append(c);
                    }
                    break;
            }
        }
        return sb.ToString();
    }
}
