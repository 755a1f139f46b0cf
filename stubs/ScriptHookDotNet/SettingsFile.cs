// Stand-in of the script host's settings reader, not the real one: a small working INI reader.
// "[CATEGORY]" starts a category, "name=value" sets a value in it and ';' starts a comment line.
// A missing file, category or name, or a value that doesn't read, gives the default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace GTA
{
	public class SettingsFile
	{
		private readonly string path;
		private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private SettingsFile(string path)
		{
			this.path = path;
		}

		public static SettingsFile Open(string path)
		{
			return new SettingsFile(path);
		}

		public void Load()
		{
			values.Clear();

			if (!File.Exists(path))
			{
				return;
			}

			var category = "";

			foreach (var rawLine in File.ReadAllLines(path))
			{
				var line = rawLine.Trim();
				int equals = line.IndexOf('=');

				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					category = line.Substring(1, line.Length - 2).Trim();
				}
				else if (equals > 0 && !line.StartsWith(";"))
				{
					values[category + "\n" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
				}
			}
		}

		private string GetValue(string name, string category)
		{
			string value;
			return values.TryGetValue(category + "\n" + name, out value) ? value : null;
		}

		public bool GetValueBool(string name, string category, bool defaultValue)
		{
			bool value;
			return bool.TryParse(GetValue(name, category), out value) ? value : defaultValue;
		}

		public int GetValueInteger(string name, string category, int defaultValue)
		{
			int value;
			return int.TryParse(GetValue(name, category), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public float GetValueFloat(string name, string category, float defaultValue)
		{
			float value;
			return float.TryParse(GetValue(name, category), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public Keys GetValueKey(string name, string category, Keys defaultValue)
		{
			Keys value;
			return Enum.TryParse(GetValue(name, category), true, out value) ? value : defaultValue;
		}
	}
}
