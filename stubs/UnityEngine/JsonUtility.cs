// Stand-in of the Unity engine: JsonUtility, Unity's field-based JSON reader and writer.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const int MaxDepth = 10;
		static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();

		public static T FromJson<T>(string json)
		{
			Type type = typeof(T);
			// Types derived from UnityEngine.Object are not rejected here, unlike Unity, which
			// throws for MonoBehaviour and ScriptableObject and points to FromJsonOverwrite.
			if (type.IsPrimitive || type.IsEnum || type.IsArray || type.IsAbstract || type == typeof(string))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			if (string.IsNullOrWhiteSpace(json))
				throw new ArgumentException("JSON parse error: The document is empty.");
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
			using (doc)
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object)
					throw new ArgumentException("JSON must represent an object type.");
				object obj = Create(type);
				Fill(obj, doc.RootElement);
				return (T)obj;
			}
		}

		public static string ToJson(object obj)
		{
			if (obj == null)
				return "";
			StringBuilder sb = new StringBuilder();
			WriteObject(sb, obj, 0);
			return sb.ToString();
		}

		static object Create(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		static FieldInfo[] Fields(Type type) => fieldCache.GetOrAdd(type, t =>
		{
			List<Type> chain = new List<Type>();
			for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
				chain.Insert(0, b);
			return chain.SelectMany(b => b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).OrderBy(f => f.MetadataToken))
				.Where(f => !f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
					&& !f.IsDefined(typeof(NonSerializedAttribute), false) && Supported(f.FieldType, true))
				.ToArray();
		});

		static Type ListElement(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		static bool Supported(Type t, bool allowCollection)
		{
			if (t.IsPrimitive)
				return t != typeof(char) && t != typeof(IntPtr) && t != typeof(UIntPtr);
			if (t == typeof(string) || t.IsEnum)
				return true;
			Type element = t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null) : ListElement(t);
			if (element != null || t.IsArray)
				return allowCollection && element != null && Supported(element, false);
			return !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsDefined(typeof(SerializableAttribute), false)
				&& !(t.Namespace ?? "").StartsWith("System");
		}

		static void Fill(object obj, JsonElement json)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
				if (json.TryGetProperty(f.Name, out JsonElement value) && Read(value, f.FieldType, out object result))
					f.SetValue(obj, result);
		}

		static bool Read(JsonElement e, Type t, out object result)
		{
			result = null;
			JsonValueKind kind = e.ValueKind;
			if (t == typeof(string))
			{
				if (kind == JsonValueKind.String)
					result = e.GetString();
				return kind == JsonValueKind.String || kind == JsonValueKind.Null;
			}
			if (t == typeof(bool))
			{
				if (kind != JsonValueKind.True && kind != JsonValueKind.False)
					return false;
				result = kind == JsonValueKind.True;
				return true;
			}
			if (t.IsPrimitive || t.IsEnum)
			{
				if (kind != JsonValueKind.Number)
					return false;
				Type p = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
				if (p == typeof(float) || p == typeof(double))
					result = p == typeof(float) ? (object)(float)e.GetDouble() : e.GetDouble();
				else if (p == typeof(ulong) && e.TryGetUInt64(out ulong u))
					result = u;
				else
					result = Integer(e.TryGetInt64(out long l) ? l : (long)e.GetDouble(), Type.GetTypeCode(p));
				if (t.IsEnum)
					result = Enum.ToObject(t, result);
				return true;
			}
			Type element = t.IsArray ? t.GetElementType() : ListElement(t);
			if (element != null)
			{
				if (kind != JsonValueKind.Array)
					return false;
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(Read(item, element, out object value) && value != null ? value : (element.IsValueType ? Activator.CreateInstance(element) : null));
				if (t.IsArray)
				{
					Array array = Array.CreateInstance(element, list.Count);
					list.CopyTo(array, 0);
					list = array;
				}
				result = list;
				return true;
			}
			if (kind != JsonValueKind.Object)
				return false;
			result = Create(t);
			Fill(result, e);
			return true;
		}

		static object Integer(long l, TypeCode code) => code switch
		{
			TypeCode.SByte => (sbyte)l,
			TypeCode.Byte => (byte)l,
			TypeCode.Int16 => (short)l,
			TypeCode.UInt16 => (ushort)l,
			TypeCode.Int32 => (int)l,
			TypeCode.UInt32 => (uint)l,
			TypeCode.UInt64 => (ulong)l,
			_ => l,
		};

		static void WriteObject(StringBuilder sb, object obj, int depth)
		{
			sb.Append('{');
			bool first = true;
			foreach (FieldInfo f in depth > MaxDepth ? Array.Empty<FieldInfo>() : Fields(obj.GetType()))
			{
				if (!first)
					sb.Append(',');
				first = false;
				WriteString(sb, f.Name);
				sb.Append(':');
				WriteValue(sb, f.GetValue(obj), f.FieldType, depth + 1);
			}
			sb.Append('}');
		}

		static void WriteValue(StringBuilder sb, object v, Type t, int depth)
		{
			if (t == typeof(string))
				WriteString(sb, (string)v ?? "");
			else if (t == typeof(bool))
				sb.Append((bool)v ? "true" : "false");
			else if (t == typeof(float))
				sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
			else if (t == typeof(double))
				sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture));
			else if (t.IsEnum)
				sb.Append(Enum.Format(t, v, "D"));
			else if (t.IsPrimitive)
				sb.Append(((IFormattable)v).ToString(null, CultureInfo.InvariantCulture));
			else if (t.IsArray || ListElement(t) != null)
			{
				Type element = t.IsArray ? t.GetElementType() : ListElement(t);
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)v ?? Array.Empty<object>())
				{
					if (!first)
						sb.Append(',');
					first = false;
					WriteValue(sb, item, element, depth);
				}
				sb.Append(']');
			}
			else
				WriteObject(sb, v ?? Create(t), depth);
		}

		static void WriteString(StringBuilder sb, string s)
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
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
