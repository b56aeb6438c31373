/*
 * Represents one JSON value as a mutable node whose type decides which fields hold data: list and
 * keys for containers, str for strings and raw text, integer or number for numbers, boolean for
 * bools. Objects keep parallel lists, with keys[i] naming list[i], and lookups take the first
 * matching key. The parsing constructor runs the nested Parser over a position index. Parser
 * builds nodes with the same CF and EF that callers use, and the constructor adopts the result
 * through CopyFrom. Printing goes back through BF and the recursive Print.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace A
{
	/// <summary>
	/// JSON tree: a null, bool, number, string, array or object node. Objects keep their fields in
	/// insertion order. A field that is not there reads as a Null node, never as null.
	/// </summary>
	public sealed class NXF : IEnumerable<KeyValuePair<string, NXF>>
	{
		public enum Type
		{
			Null,
			String,
			NumberLong,
			NumberFloat,
			Object,
			Array,
			Bool,
			/// <summary>
			/// Holds JSON text kept unparsed beyond the depth limit; it is printed back verbatim.
			/// </summary>
			Baked
		}

		public delegate void FieldNotFound(string name);

		private Type type;

		/// <summary>
		/// For objects, list[i] is the value of keys[i]; CF and GF keep the two lists the same
		/// length.
		/// </summary>
		private List<NXF> list;

		private List<string> keys;

		private string str;

		private long integer;

		private float number;

		private bool boolean;

		public NXF()
		{
			this.type = Type.Null;
		}

		/// <summary>
		/// Only Object and Array get lists; any other type leaves them null.
		/// </summary>
		public NXF(Type type)
		{
			this.type = type;
			if (type == Type.Object)
			{
				this.list = new List<NXF>();
				this.keys = new List<string>();
			}
			else if (type == Type.Array)
			{
				this.list = new List<NXF>();
			}
		}

		public NXF(bool value)
		{
			this.type = Type.Bool;
			this.boolean = value;
		}

		/// <summary>
		/// Ints widen to long, so every whole number built in code is NumberLong.
		/// </summary>
		public NXF(int value) : this((long)value)
		{
		}

		public NXF(long value)
		{
			this.type = Type.NumberLong;
			this.integer = value;
		}

		public NXF(float value)
		{
			this.type = Type.NumberFloat;
			this.number = value;
		}

		public NXF(List<NXF> items)
		{
			this.type = Type.Array;
			// The list is copied, so later adds to the caller's list do not show here, but the
			// item nodes are shared.
			this.list = new List<NXF>(items);
		}

		/// <summary>
		/// Parses JSON text. Empty text or text that is not JSON gives a Null node. A maxDepth of
		/// -2 means no limit; deeper levels are kept as unparsed (Baked) text when
		/// storeExcessLevels is set, otherwise left out. With strict, only an object or array is
		/// accepted at the top.
		/// </summary>
		public NXF(string json, int maxDepth, bool storeExcessLevels, bool strict)
		{
			this.type = Type.Null;
			if (string.IsNullOrEmpty(json))
			{
				return;
			}
			Parser parser = new Parser(json, maxDepth, storeExcessLevels);
			NXF parsed;
			try
			{
				parsed = parser.ParseDocument();
			}
			catch (FormatException)
			{
				return;
			}
			// Under strict, a lone scalar such as 42 parses but is dropped, leaving Null.
			if (strict && parsed.type != Type.Object && parsed.type != Type.Array)
			{
				return;
			}
			// CopyFrom shares the parsed node's lists, which causes no trouble because parsed is
			// not kept.
			this.CopyFrom(parsed);
		}

		public static NXF NA(string value)
		{
			NXF result = new NXF(Type.String);
			result.str = value;
			return result;
		}

		private static NXF Baked(string text)
		{
			NXF result = new NXF(Type.Baked);
			result.str = text;
			return result;
		}

		#region Values
		public Type EA
		{
			get { return this.type; }
		}

		public bool KF
		{
			get { return this.type == Type.Null; }
		}

		public bool JF
		{
			get { return this.type == Type.Object; }
		}

		/// <summary>
		/// Reads false on any non-Bool node, since boolean is set only for Bool.
		/// </summary>
		public bool YA
		{
			get { return this.boolean; }
		}

		/// <summary>
		/// The number as a long; a float number is truncated.
		/// </summary>
		public long SA
		{
			// Truncates toward zero: 2.9f gives 2 and -2.9f gives -2.
			get { return this.type == Type.NumberFloat ? (long)this.number : this.integer; }
		}

		/// <summary>
		/// The float number as stored; 0 for a long number.
		/// </summary>
		public float GA
		{
			get { return this.number; }
		}

		/// <summary>
		/// The number as a float, whichever way it is stored.
		/// </summary>
		public float XA
		{
			// A long beyond 2^24 loses precision here: 16777217 reads as 16777216.
			get { return this.type == Type.NumberLong ? this.integer : this.number; }
		}

		public string HA
		{
			get { return this.str; }
		}

		/// <summary>
		/// Array items or object values; null for other nodes.
		/// </summary>
		public List<NXF> CA
		{
			get { return this.list; }
		}

		/// <summary>
		/// Object keys, in the order of CA; null for other nodes.
		/// </summary>
		public List<string> RA
		{
			get { return this.keys; }
		}
		#endregion

		#region Building
		public void EF(NXF value)
		{
			// A Null node becomes an empty array on the first add. A null value is stored as a
			// Null node, so the tree holds no null entries.
			if (this.type == Type.Null)
			{
				this.type = Type.Array;
				this.list = new List<NXF>();
			}
			this.list.Add(value ?? new NXF());
		}

		/// <summary>
		/// Names are not checked for duplicates: a second "a" is added after the first, and WF, UF
		/// and GF find only the first. A Null node turns into an object, and any other non-object
		/// throws.
		/// </summary>
		public void CF(string name, NXF value)
		{
			if (this.type == Type.Null)
			{
				this.type = Type.Object;
				this.list = new List<NXF>();
				this.keys = new List<string>();
			}
			if (this.type != Type.Object)
			{
				throw new InvalidOperationException("Cannot add field " + name + " to a " + this.type + " node");
			}
			this.keys.Add(name);
			this.list.Add(value ?? new NXF());
		}

		public void CF(string name, bool value)
		{
			this.CF(name, new NXF(value));
		}

		public void CF(string name, int value)
		{
			this.CF(name, new NXF(value));
		}

		public void CF(string name, long value)
		{
			this.CF(name, new NXF(value));
		}

		public void CF(string name, float value)
		{
			this.CF(name, new NXF(value));
		}

		public void CF(string name, string value)
		{
			this.CF(name, NA(value));
		}

		/// <summary>
		/// Enum values are stored by name.
		/// </summary>
		public void RF<T>(string name, T value) where T : struct
		{
			// Any struct is accepted, so a non-enum is stored as its text: the int 5 becomes the
			// string "5", not a number.
			this.CF(name, NA(value.ToString()));
		}

		/// <summary>
		/// Replaces the first field of that name, or adds it.
		/// </summary>
		public void GF(string name, NXF value)
		{
			// On a node with no keys IndexOf gives -1, so this falls through to CF, which converts
			// a Null node or throws for the rest.
			int index = this.IndexOf(name);
			if (index < 0)
			{
				this.CF(name, value);
				return;
			}
			this.list[index] = value ?? new NXF();
		}
		#endregion

		#region Reading
		public NXF WF(string name)
		{
			int index = this.IndexOf(name);
			// A missing field gives a new, detached Null node; adding to it does not add the field
			// here.
			return index < 0 ? new NXF() : this.list[index];
		}

		/// <summary>
		/// On a missing field the ref target keeps its value and fail, if given, gets the name. A
		/// present field is read through SA, so 3.7 stores 3.
		/// </summary>
		public bool WF(ref int field, string name, FieldNotFound fail)
		{
			int index = this.IndexOf(name);
			if (index < 0)
			{
				if (fail != null)
				{
					fail(name);
				}
				return false;
			}
			field = (int)this.list[index].SA;
			return true;
		}

		public bool UF(string name, bool fallback)
		{
			int index = this.IndexOf(name);
			// A present field that is not a bool reads as false rather than as the fallback.
			return index < 0 ? fallback : this.list[index].boolean;
		}

		private int IndexOf(string name)
		{
			return this.keys == null ? -1 : this.keys.IndexOf(name);
		}

		public IEnumerator<KeyValuePair<string, NXF>> GetEnumerator()
		{
			// Arrays and scalars enumerate as empty; only object fields are yielded, in insertion
			// order.
			if (this.keys == null)
			{
				yield break;
			}
			for (int i = 0; i < this.keys.Count; i++)
			{
				yield return new KeyValuePair<string, NXF>(this.keys[i], this.list[i]);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		#endregion

		#region Printing
		public string BF(bool pretty)
		{
			StringBuilder builder = new StringBuilder();
			this.Print(builder, pretty, 0);
			return builder.ToString();
		}

		public override string ToString()
		{
			return this.BF(false);
		}

		/// <summary>
		/// Pretty output puts each item on its own line, indented by depth+1 tabs, with the closing
		/// bracket at depth. So {"a":1} prints as "{", then a tab and "a": 1, then "}". Empty
		/// containers print as {} or [] with no newline.
		/// </summary>
		private void Print(StringBuilder builder, bool pretty, int depth)
		{
			switch (this.type)
			{
				case Type.Null:
					builder.Append("null");
					break;
				case Type.Bool:
					builder.Append(this.boolean ? "true" : "false");
					break;
				case Type.NumberLong:
					builder.Append(this.integer.ToString(CultureInfo.InvariantCulture));
					break;
				case Type.NumberFloat:
					PrintFloat(builder, this.number);
					break;
				case Type.String:
					PrintString(builder, this.str);
					break;
				case Type.Baked:
					builder.Append(this.str);
					break;
				case Type.Array:
				case Type.Object:
					bool isObject = this.type == Type.Object;
					builder.Append(isObject ? '{' : '[');
					for (int i = 0; i < this.list.Count; i++)
					{
						if (i > 0)
						{
							builder.Append(',');
						}
						if (pretty)
						{
							builder.Append('\n').Append('\t', depth + 1);
						}
						if (isObject)
						{
							PrintString(builder, this.keys[i]);
							builder.Append(pretty ? ": " : ":");
						}
						this.list[i].Print(builder, pretty, depth + 1);
					}
					if (pretty && this.list.Count > 0)
					{
						builder.Append('\n').Append('\t', depth);
					}
					builder.Append(isObject ? '}' : ']');
					break;
			}
		}

		private static void PrintFloat(StringBuilder builder, float value)
		{
			// NaN and the infinities are written as bare words, which ParseNumber reads back.
			if (float.IsNaN(value))
			{
				builder.Append("NaN");
			}
			else if (float.IsPositiveInfinity(value))
			{
				builder.Append("Infinity");
			}
			else if (float.IsNegativeInfinity(value))
			{
				builder.Append("-Infinity");
			}
			else
			{
				// "R" keeps enough digits to read back the same float. 3f prints "3" and gets ".0"
				// so it returns as NumberFloat, while 1E+20 already has an exponent.
				string text = value.ToString("R", CultureInfo.InvariantCulture);
				builder.Append(text);
				// A whole float keeps a decimal point so it reads back as a float.
				if (text.IndexOfAny(new[] { '.', 'E', 'e' }) < 0)
				{
					builder.Append(".0");
				}
			}
		}

		private static void PrintString(StringBuilder builder, string value)
		{
			builder.Append('"');
			foreach (char c in value ?? string.Empty)
			{
				switch (c)
				{
					case '"':
						builder.Append("\\\"");
						break;
					case '\\':
						builder.Append("\\\\");
						break;
					case '\n':
						builder.Append("\\n");
						break;
					case '\r':
						builder.Append("\\r");
						break;
					case '\t':
						builder.Append("\\t");
						break;
					case '\b':
						builder.Append("\\b");
						break;
					case '\f':
						builder.Append("\\f");
						break;
					default:
						if (c < ' ')
						{
							builder.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							builder.Append(c);
						}
						break;
				}
			}
			builder.Append('"');
		}
		#endregion

		private void CopyFrom(NXF other)
		{
			this.type = other.type;
			// The lists are shared, not copied, so afterwards both nodes see the same items.
			this.list = other.list;
			this.keys = other.keys;
			this.str = other.str;
			this.integer = other.integer;
			this.number = other.number;
			this.boolean = other.boolean;
		}

		private sealed class Parser
		{
			private readonly string text;

			private readonly int maxDepth;

			private readonly bool storeExcessLevels;

			/// <summary>
			/// Index of the next unread character; each Parse method leaves it just past what it
			/// consumed.
			/// </summary>
			private int position;

			public Parser(string text, int maxDepth, bool storeExcessLevels)
			{
				this.text = text;
				this.maxDepth = maxDepth;
				this.storeExcessLevels = storeExcessLevels;
			}

			public NXF ParseDocument()
			{
				NXF result = this.ParseValue(0);
				this.SkipWhitespace();
				// Anything but whitespace after the top value is an error, so "1 2" fails.
				if (this.position != this.text.Length)
				{
					throw new FormatException("Unexpected text after JSON value at " + this.position);
				}
				return result;
			}

			private NXF ParseValue(int depth)
			{
				this.SkipWhitespace();
				if (this.position >= this.text.Length)
				{
					throw new FormatException("Unexpected end of JSON");
				}
				char c = this.text[this.position];
				// The top value is at depth 0. With maxDepth 1, containers at depths 0 and 1 are
				// parsed and any at depth 2 are skipped. Scalars are parsed at every depth, and -2
				// turns the limit off.
				if ((c == '{' || c == '[') && this.maxDepth != -2 && depth > this.maxDepth)
				{
					int start = this.position;
					this.SkipContainer();
					// The Baked text is the exact source slice from the opening to the closing
					// bracket, inner whitespace included.
					return this.storeExcessLevels ? Baked(this.text.Substring(start, this.position - start)) : new NXF();
				}
				switch (c)
				{
					case '{':
						return this.ParseObject(depth);
					case '[':
						return this.ParseArray(depth);
					case '"':
						return NA(this.ParseString());
					case 't':
						this.Expect("true");
						return new NXF(true);
					case 'f':
						this.Expect("false");
						return new NXF(false);
					case 'n':
						this.Expect("null");
						return new NXF();
					default:
						// Anything not matched above goes here. A character outside the number set
						// gives an empty token, which fails to parse and throws.
						return this.ParseNumber();
				}
			}

			private NXF ParseObject(int depth)
			{
				NXF result = new NXF(Type.Object);
				// Steps over the opening brace. Peek throws at the end of the text, so an unclosed
				// object ends in FormatException.
				this.position++;
				this.SkipWhitespace();
				if (this.Peek() == '}')
				{
					this.position++;
					return result;
				}
				while (true)
				{
					this.SkipWhitespace();
					if (this.Peek() != '"')
					{
						throw new FormatException("Expected a field name at " + this.position);
					}
					string name = this.ParseString();
					this.SkipWhitespace();
					if (this.Peek() != ':')
					{
						throw new FormatException("Expected ':' at " + this.position);
					}
					this.position++;
					result.CF(name, this.ParseValue(depth + 1));
					this.SkipWhitespace();
					char c = this.Peek();
					// The position moves before the check, so the error reports position-1, the
					// offending character.
					this.position++;
					if (c == '}')
					{
						return result;
					}
					if (c != ',')
					{
						throw new FormatException("Expected ',' or '}' at " + (this.position - 1));
					}
				}
			}

			private NXF ParseArray(int depth)
			{
				NXF result = new NXF(Type.Array);
				this.position++;
				this.SkipWhitespace();
				if (this.Peek() == ']')
				{
					this.position++;
					return result;
				}
				while (true)
				{
					result.EF(this.ParseValue(depth + 1));
					this.SkipWhitespace();
					char c = this.Peek();
					this.position++;
					if (c == ']')
					{
						return result;
					}
					if (c != ',')
					{
						throw new FormatException("Expected ',' or ']' at " + (this.position - 1));
					}
				}
			}

			private string ParseString()
			{
				StringBuilder builder = new StringBuilder();
				this.position++;
				while (true)
				{
					if (this.position >= this.text.Length)
					{
						throw new FormatException("Unterminated string");
					}
					char c = this.text[this.position++];
					if (c == '"')
					{
						return builder.ToString();
					}
					if (c != '\\')
					{
						builder.Append(c);
						continue;
					}
					if (this.position >= this.text.Length)
					{
						throw new FormatException("Unterminated string");
					}
					char escaped = this.text[this.position++];
					switch (escaped)
					{
						case 'n':
							builder.Append('\n');
							break;
						case 'r':
							builder.Append('\r');
							break;
						case 't':
							builder.Append('\t');
							break;
						case 'b':
							builder.Append('\b');
							break;
						case 'f':
							builder.Append('\f');
							break;
						case 'u':
							if (this.position + 4 > this.text.Length)
							{
								throw new FormatException("Bad unicode escape");
							}
							// Exactly four hex digits are read; a surrogate pair arrives as two
							// escapes appended in turn.
							builder.Append((char)int.Parse(this.text.Substring(this.position, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
							this.position += 4;
							break;
						default:
							// Any other escaped character stands for itself: \" gives ", \/ gives
							// /, and \q gives q.
							builder.Append(escaped);
							break;
					}
				}
			}

			private NXF ParseNumber()
			{
				int start = this.position;
				// Collects the longest run of signs, digits, dots, exponent marks and the letters
				// of NaN and Infinity, then decides what the run is.
				while (this.position < this.text.Length && "+-0123456789.eEINainfty".IndexOf(this.text[this.position]) >= 0)
				{
					this.position++;
				}
				string token = this.text.Substring(start, this.position - start);
				switch (token)
				{
					case "NaN":
						return new NXF(float.NaN);
					case "Infinity":
						return new NXF(float.PositiveInfinity);
					case "-Infinity":
						return new NXF(float.NegativeInfinity);
				}
				long integer;
				// Only a token with no '.', 'e' or 'E' is tried as a long. So "12" is NumberLong,
				// "12.0" and "1e3" are NumberFloat, and an integer too large for long falls
				// through to float.
				if (token.IndexOfAny(new[] { '.', 'e', 'E' }) < 0
				    && long.TryParse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer))
				{
					return new NXF(integer);
				}
				float number;
				if (float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					return new NXF(number);
				}
				throw new FormatException("Bad value '" + token + "' at " + start);
			}

			private void SkipContainer()
			{
				// Called at an opening bracket. Level counts the nesting, and the loop returns
				// when it drops back to 0, leaving position past the matching close. Brackets
				// inside strings are ignored, and a backslash in a string skips the next character
				// so \" does not end it.
				int level = 0;
				bool inString = false;
				while (this.position < this.text.Length)
				{
					char c = this.text[this.position++];
					if (inString)
					{
						if (c == '\\')
						{
							this.position++;
						}
						else if (c == '"')
						{
							inString = false;
						}
						continue;
					}
					if (c == '"')
					{
						inString = true;
					}
					else if (c == '{' || c == '[')
					{
						level++;
					}
					else if ((c == '}' || c == ']') && --level == 0)
					{
						return;
					}
				}
				throw new FormatException("Unterminated container");
			}

			private void Expect(string word)
			{
				if (string.CompareOrdinal(this.text, this.position, word, 0, word.Length) != 0)
				{
					throw new FormatException("Expected " + word + " at " + this.position);
				}
				this.position += word.Length;
			}

			private char Peek()
			{
				if (this.position >= this.text.Length)
				{
					throw new FormatException("Unexpected end of JSON");
				}
				return this.text[this.position];
			}

			private void SkipWhitespace()
			{
				// char.IsWhiteSpace accepts any Unicode space, not only the four JSON whitespace
				// characters.
				while (this.position < this.text.Length && char.IsWhiteSpace(this.text[this.position]))
				{
					this.position++;
				}
			}
		}
	}
}
