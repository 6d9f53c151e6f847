// Stand-in for Puppycode, the game maker's utility library (a working replacement): values kept in PlayerPrefs as
// text. Enums by name; numbers, strings and bools as they are; lists and arrays of those comma-joined; lists and
// arrays of engine objects (e.g. Gem[]) are not storable and are kept empty. Deserialize throws on a missing or
// unreadable key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Puppycode.Util
{
	public static class PuppyPlayerPrefs
	{
		public static void Serialize<T>(string key, T value)
		{
			PlayerPrefs.SetString(key, ToText(value, typeof(T)));
		}

		public static T Deserialize<T>(string key)
		{
			if (!PlayerPrefs.HasKey(key))
				throw new KeyNotFoundException("PuppyPlayerPrefs: nothing stored under " + key);
			string text = PlayerPrefs.GetString(key, null);
			if (text == null)
				throw new FormatException("PuppyPlayerPrefs: " + key + " is not text");
			return (T)FromText(text, typeof(T), key);
		}

		static string ToText(object value, Type type)
		{
			if (value == null)
				return string.Empty;
			Type element = ElementType(type);
			if (element != null)
			{
				if (typeof(UnityEngine.Object).IsAssignableFrom(element))
					return string.Empty;
				List<string> parts = new List<string>();
				foreach (object item in (IEnumerable)value)
					parts.Add(ToText(item, element));
				return string.Join(",", parts.ToArray());
			}
			if (type.IsEnum)
				return value.ToString();
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		static object FromText(string text, Type type, string key)
		{
			try
			{
				Type element = ElementType(type);
				if (element != null)
				{
					string[] parts = typeof(UnityEngine.Object).IsAssignableFrom(element) || text.Length == 0 ? new string[0] : text.Split(',');
					Array array = Array.CreateInstance(element, parts.Length);
					for (int i = 0; i < parts.Length; i++)
						array.SetValue(FromText(parts[i], element, key), i);
					if (type.IsArray)
						return array;
					IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
					foreach (object item in array)
						list.Add(item);
					return list;
				}
				if (type.IsEnum)
				{
					object result = Enum.Parse(type, text.Trim());
					if (!Enum.IsDefined(type, result))
						throw new FormatException(text + " is not a " + type.Name);
					return result;
				}
				if (type == typeof(string))
					return text;
				return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new FormatException("PuppyPlayerPrefs: " + key + " can't be read as " + type.Name + ": " + e.Message, e);
			}
		}

		// The element type of an array or of a list interface/class (IList<T>, List<T>, ICollection<T>, IEnumerable<T>), else null.
		static Type ElementType(Type type)
		{
			if (type.IsArray)
				return type.GetElementType();
			if (type.IsGenericType)
			{
				Type def = type.GetGenericTypeDefinition();
				if (def == typeof(IList<>) || def == typeof(List<>) || def == typeof(ICollection<>) || def == typeof(IEnumerable<>) || def == typeof(IReadOnlyList<>))
					return type.GetGenericArguments()[0];
			}
			return null;
		}
	}
}
