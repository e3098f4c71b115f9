using System;
using System.IO;


public class IniReader
{
	private string iniPath;

	public IniReader(string path)
	{
		iniPath = path;
	}

	// Returns the value of key under [section], or defVal when the file, the section or the
	// key is missing. Section and key names match without regard to case.
	public string ReadString(string section, string key, string defVal)
	{
		if (!File.Exists(iniPath))
			return defVal;

		bool inSection = false;
		foreach (string fileLine in File.ReadAllLines(iniPath))
		{
			string line = fileLine.Trim();
			if (line.StartsWith("[") && line.EndsWith("]"))
			{
				inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
				continue;
			}

			int equals = line.IndexOf('=');
			if (inSection && equals > 0 && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
				return line.Substring(equals + 1).Trim();
		}
		return defVal;
	}
}
