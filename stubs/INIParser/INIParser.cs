// Stand-in for the INIParser script: reads and writes an INI file through the NuGet package
// ini-parser-netstandard.
using System.IO;
using System.Text;
using IniParser;
using IniParser.Model;

public class INIParser
{
    private static readonly Encoding utf8 = new UTF8Encoding(false);
    private string path;
    private IniData data;
    private bool changed;

    public void Open(string iniPath)
    {
        path = iniPath;
        data = File.Exists(path) ? new FileIniDataParser().ReadFile(path, utf8) : new IniData();
        changed = false;
    }

    public string ReadValue(string sectionName, string key, string defaultValue) =>
        data.Sections.ContainsSection(sectionName) && data[sectionName].ContainsKey(key) ? data[sectionName][key] : defaultValue;

    /// <summary>A bool is stored as "1" or "0".</summary>
    public bool ReadValue(string sectionName, string key, bool defaultValue) =>
        ReadValue(sectionName, key, defaultValue ? "1" : "0") == "1";

    public void WriteValue(string sectionName, string key, string value)
    {
        if (!data.Sections.ContainsSection(sectionName))
        {
            data.Sections.AddSection(sectionName);
        }
        data[sectionName][key] = value;
        changed = true;
    }

    /// <summary>Writes the file when a value was written.</summary>
    public void Close()
    {
        if (changed)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            new FileIniDataParser().WriteFile(path, data, utf8);
        }
        data = null;
    }
}
