using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace COCLocalization
{
	public static partial class L
	{
		/// <summary>
		/// The text of the field named key, each {NAME} token replaced by the text of field NAME.
		/// Numeric slots such as {0} stay for string.Format. An unknown key gives the key back.
		/// </summary>
		public static string GetString(string key)
		{
			FieldInfo field = sLType.GetField(key, BindingFlags.Public | BindingFlags.Static);
			if (field == null)
			{
				return key;
			}
			string text = field.GetValue(null) as string;
			if (text == null)
			{
				return null;
			}
			return sRegex.Replace(text, delegate(Match m) { return GetString(m.Groups[1].Value); });
		}

		/// <summary>
		/// Switches every text field to the table of the language code (the class of that name in
		/// this namespace). Fields the table leaves null, and every field for the default language
		/// or a code without a table, get the default text back.
		/// </summary>
		public static void SetLanguage(string code)
		{
			FieldInfo[] fields = sLType.GetFields(BindingFlags.Public | BindingFlags.Static);
			if (sDictDefaultLanguage == null)
			{
				sDictDefaultLanguage = new Dictionary<string, object>();
				foreach (FieldInfo f in fields)
				{
					sDictDefaultLanguage[f.Name] = f.GetValue(null);
				}
			}

			Type table = code == sDefaultLanguage ? null : sLType.Assembly.GetType(sLType.Namespace + "." + code);
			foreach (FieldInfo f in fields)
			{
				object text = null;
				if (table != null)
				{
					FieldInfo tf = table.GetField(f.Name, BindingFlags.Public | BindingFlags.Static);
					if (tf != null)
					{
						text = tf.GetValue(null);
					}
				}
				f.SetValue(null, text ?? sDictDefaultLanguage[f.Name]);
			}
			sSelectedLanguage = table != null ? code : sDefaultLanguage;
		}
	}
}
