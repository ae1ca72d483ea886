// Stand-in for the SimpleJSON plug-in (namespace SimpleJSON): a small JSON parser and writer written
// from the behaviour the game's scripts rely on (shared/reference/engine-api.md section 3), with only
// the members src/ calls: JSON.Parse, JSONNode indexers, AsInt/AsBool/AsFloat, Count, ToString,
// the string conversions and the == / != operators.
//  - Every value is kept as a string; scalars are written quoted ("5", "true", "").
//  - == / != compare references, except that a node for a missing key or index equals null.
//  - A missing key or index gives such a node; assigning through it builds the missing part of the tree.
//    Setting an array index past the end appends.
//  - JSON.Parse of "" or null gives null; the parser drops empty quoted values.
using System;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		public virtual JSONNode this[int aIndex] { get { return null; } set { } }
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual int Count { get { return 0; } }
		internal virtual string Value { get { return ""; } set { } }

		public virtual int AsInt {
			get { int v; return int.TryParse(Value, out v) ? v : 0; }
			set { Value = value.ToString(); }
		}

		public virtual float AsFloat {
			get { float v; return float.TryParse(Value, out v) ? v : 0f; }
			set { Value = value.ToString(); }
		}

		public virtual bool AsBool {
			get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
			set { Value = value ? "true" : "false"; }
		}

		public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
		public static implicit operator string(JSONNode n) { return ReferenceEquals(n, null) ? null : n.Value; }

		public static bool operator ==(JSONNode a, object b)
		{
			return (b == null && a is JSONLazyCreator && !((JSONLazyCreator)a).HasMade) || ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }

		internal static string Quote(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s) {
				switch (c) {
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.Append('"').ToString();
		}
	}

	// An object: keys in insertion order.
	internal class JSONClass : JSONNode
	{
		private readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string aKey] {
			get {
				int i = IndexOf(aKey);
				return i >= 0 ? items[i].Value : new JSONLazyCreator(this, aKey);
			}
			set {
				int i = IndexOf(aKey);
				if (i >= 0)
					items[i] = new KeyValuePair<string, JSONNode>(aKey, value);
				else
					items.Add(new KeyValuePair<string, JSONNode>(aKey, value));
			}
		}

		public override int Count { get { return items.Count; } }

		private int IndexOf(string aKey)
		{
			for (int i = 0; i < items.Count; i++)
				if (items[i].Key == aKey) return i;
			return -1;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			for (int i = 0; i < items.Count; i++) {
				if (i > 0) sb.Append(", ");
				sb.Append(Quote(items[i].Key)).Append(':').Append(items[i].Value.ToString());
			}
			return sb.Append('}').ToString();
		}
	}

	// An array: a set past the end appends.
	internal class JSONArray : JSONNode
	{
		private readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int aIndex] {
			get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : new JSONLazyCreator(this, null); }
			set {
				if (aIndex >= 0 && aIndex < items.Count) items[aIndex] = value;
				else items.Add(value);
			}
		}

		public override int Count { get { return items.Count; } }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < items.Count; i++)
				sb.Append(i > 0 ? ", " : " ").Append(items[i].ToString());
			return sb.Append(" ]").ToString();
		}
	}

	// A scalar, always held as a string. Indexing it gives null.
	internal class JSONData : JSONNode
	{
		private string data;

		public JSONData(string aData) { data = aData; }

		internal override string Value { get { return data; } set { data = value; } }

		public override string ToString() { return Quote(data); }
	}

	// Stands for a key or index that is not there: equal to null, empty, 0, false. Assigning through
	// it creates the missing node (an object for a key, an array for an index) and hangs it on the
	// parent; later reads and writes through the same creator go to the node it made (and it then
	// no longer equals null).
	internal class JSONLazyCreator : JSONNode
	{
		private readonly JSONNode parent;
		private readonly string key;   // null: append to the parent array
		private JSONNode made;

		internal bool HasMade { get { return made != null; } }

		public JSONLazyCreator(JSONNode aParent, string aKey) { parent = aParent; key = aKey; }

		private void Attach(JSONNode node)
		{
			made = node;
			if (key == null) parent[-1] = node;
			else parent[key] = node;
		}

		public override JSONNode this[int aIndex] {
			get { return made != null ? made[aIndex] : new JSONLazyCreator(this, null); }
			set {
				if (made == null) Attach(new JSONArray());
				made[aIndex] = value;
			}
		}

		public override JSONNode this[string aKey] {
			get { return made != null ? made[aKey] : new JSONLazyCreator(this, aKey); }
			set {
				if (made == null) Attach(new JSONClass());
				made[aKey] = value;
			}
		}

		public override int Count { get { return made != null ? made.Count : 0; } }

		internal override string Value {
			get { return made != null ? made.Value : ""; }
			set {
				if (made == null) Attach(new JSONData(value));
				else made.Value = value;
			}
		}

		public override string ToString() { return made != null ? made.ToString() : ""; }
	}

	public static class JSON
	{
		// Reads a JSON text into nodes. Whitespace outside quotes is skipped; an empty token (as "")
		// adds nothing. Gives null when the text holds no object or array.
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null) return null;
			Stack<JSONNode> stack = new Stack<JSONNode>();
			JSONNode root = null;
			StringBuilder token = new StringBuilder();
			string tokenName = null;
			bool quoted = false;

			for (int i = 0; i < aJSON.Length; i++) {
				char c = aJSON[i];
				if (quoted) {
					if (c == '"') quoted = false;
					else if (c == '\\' && i + 1 < aJSON.Length) {
						char e = aJSON[++i];
						switch (e) {
							case 'n': token.Append('\n'); break;
							case 'r': token.Append('\r'); break;
							case 't': token.Append('\t'); break;
							case 'b': token.Append('\b'); break;
							case 'f': token.Append('\f'); break;
							case 'u':
								token.Append((char)Convert.ToInt32(aJSON.Substring(i + 1, 4), 16));
								i += 4;
								break;
							default: token.Append(e); break;
						}
					}
					else token.Append(c);
					continue;
				}
				switch (c) {
					case '"': quoted = true; break;
					case '{':
					case '[':
						JSONNode node = c == '{' ? (JSONNode)new JSONClass() : new JSONArray();
						if (stack.Count > 0) Add(stack.Peek(), tokenName, node);
						else root = node;
						stack.Push(node);
						token.Length = 0;
						tokenName = null;
						break;
					case '}':
					case ']':
						if (token.Length > 0) Add(stack.Peek(), tokenName, new JSONData(token.ToString()));
						stack.Pop();
						token.Length = 0;
						tokenName = null;
						break;
					case ':':
						tokenName = token.ToString();
						token.Length = 0;
						break;
					case ',':
						if (token.Length > 0) Add(stack.Peek(), tokenName, new JSONData(token.ToString()));
						token.Length = 0;
						tokenName = null;
						break;
					case ' ':
					case '\t':
					case '\r':
					case '\n':
						break;
					default: token.Append(c); break;
				}
			}
			return root;
		}

		private static void Add(JSONNode container, string name, JSONNode item)
		{
			if (container is JSONArray) container[-1] = item;
			else container[name ?? ""] = item;
		}
	}
}
