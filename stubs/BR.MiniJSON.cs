// Stand-in for the maker's BR.MiniJSON and the VALVINOR.MiniJSON plug-in: a small JSON reader and
// writer. Objects read as Dictionary<string, object>, arrays as List<object>, whole numbers as long,
// others as double. Written from the callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace BR.MiniJSON
{
	public static class Json
	{
		/// <summary>Parses JSON text; null when the text is not JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			int i = 0;
			try
			{
				object v = value(json, ref i);
				skip(json, ref i);
				return i == json.Length ? v : null;
			}
			catch (FormatException) { return null; }
			catch (IndexOutOfRangeException) { return null; }
		}
		static void skip(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
		static object value(string s, ref int i)
		{
			skip(s, ref i);
			char c = s[i];
			if (c == '{')
			{
				var d = new Dictionary<string, object>();
				i++; skip(s, ref i);
				if (s[i] == '}') { i++; return d; }
				while (true)
				{
					skip(s, ref i);
					string k = str(s, ref i);
					skip(s, ref i);
					if (s[i++] != ':') throw new FormatException();
					d[k] = value(s, ref i);
					skip(s, ref i);
					if (s[i] == ',') { i++; continue; }
					if (s[i++] == '}') return d;
					throw new FormatException();
				}
			}
			if (c == '[')
			{
				var l = new List<object>();
				i++; skip(s, ref i);
				if (s[i] == ']') { i++; return l; }
				while (true)
				{
					l.Add(value(s, ref i));
					skip(s, ref i);
					if (s[i] == ',') { i++; continue; }
					if (s[i++] == ']') return l;
					throw new FormatException();
				}
			}
			if (c == '"') return str(s, ref i);
			if (word(s, ref i, "true")) return true;
			if (word(s, ref i, "false")) return false;
			if (word(s, ref i, "null")) return null;
			int start = i;
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
			string n = s.Substring(start, i - start);
			if (long.TryParse(n, NumberStyles.Integer, CultureInfo.InvariantCulture, out long lv)) return lv;
			if (double.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out double dv)) return dv;
			throw new FormatException();
		}
		static bool word(string s, ref int i, string w)
		{
			if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
			i += w.Length; return true;
		}
		static string str(string s, ref int i)
		{
			if (s[i++] != '"') throw new FormatException();
			var b = new StringBuilder();
			while (true)
			{
				char c = s[i++];
				if (c == '"') return b.ToString();
				if (c != '\\') { b.Append(c); continue; }
				c = s[i++];
				switch (c)
				{
					case 'b': b.Append('\b'); break;
					case 'f': b.Append('\f'); break;
					case 'n': b.Append('\n'); break;
					case 'r': b.Append('\r'); break;
					case 't': b.Append('\t'); break;
					case 'u': b.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
					default: b.Append(c); break;
				}
			}
		}

		/// <summary>Writes dictionaries, lists, strings, numbers, booleans and null as JSON.</summary>
		public static string Serialize(object obj)
		{
			var b = new StringBuilder();
			write(obj, b);
			return b.ToString();
		}
		static void write(object o, StringBuilder b)
		{
			switch (o)
			{
				case null: b.Append("null"); break;
				case string s: quote(s, b); break;
				case bool v: b.Append(v ? "true" : "false"); break;
				case char ch: quote(ch.ToString(), b); break;
				case IDictionary d:
					b.Append('{');
					bool first = true;
					foreach (DictionaryEntry e in d)
					{
						if (!first) b.Append(',');
						first = false;
						quote(e.Key.ToString(), b); b.Append(':'); write(e.Value, b);
					}
					b.Append('}');
					break;
				case IEnumerable l:
					b.Append('[');
					bool f = true;
					foreach (object x in l) { if (!f) b.Append(','); f = false; write(x, b); }
					b.Append(']');
					break;
				case float fl: b.Append(((double)fl).ToString("R", CultureInfo.InvariantCulture)); break;
				case double db: b.Append(db.ToString("R", CultureInfo.InvariantCulture)); break;
				case Enum en: b.Append(Convert.ToInt64(en)); break;
				default:
					if (o is IConvertible && o.GetType().IsPrimitive || o is decimal) b.Append(Convert.ToString(o, CultureInfo.InvariantCulture));
					else quote(o.ToString(), b);
					break;
			}
		}
		static void quote(string s, StringBuilder b)
		{
			b.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': b.Append("\\\""); break;
					case '\\': b.Append("\\\\"); break;
					case '\n': b.Append("\\n"); break;
					case '\r': b.Append("\\r"); break;
					case '\t': b.Append("\\t"); break;
					case '\b': b.Append("\\b"); break;
					case '\f': b.Append("\\f"); break;
					default:
						if (c < ' ') b.Append("\\u").Append(((int)c).ToString("x4"));
						else b.Append(c);
						break;
				}
			}
			b.Append('"');
		}
	}
}

namespace VALVINOR.MiniJSON
{
	/// <summary>The plug-in's JSON reader and writer: the same format as BR.MiniJSON.</summary>
	public static class Json
	{
		public static object Deserialize(string json) { return BR.MiniJSON.Json.Deserialize(json); }
		public static string Serialize(object obj) { return BR.MiniJSON.Json.Serialize(obj); }
	}
}
