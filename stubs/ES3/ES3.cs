// Stand-in for Easy Save 3 (ES3): keys saved in one JSON object file with System.Text.Json.
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class ES3
{
    public static void Save<T>(string key, T value, string filePath)
    {
        JsonObject root = File.Exists(filePath) ? JsonNode.Parse(File.ReadAllText(filePath))?.AsObject() ?? new JsonObject() : new JsonObject();
        // Values are stored bare, without the type wrapper Easy Save writes for each key.
        root[key] = JsonSerializer.SerializeToNode(value);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
        File.WriteAllText(filePath, root.ToJsonString());
    }

    public static T Load<T>(string key, string filePath, T defaultValue)
    {
        if (!File.Exists(filePath))
        {
            return defaultValue;
        }
        JsonNode node = JsonNode.Parse(File.ReadAllText(filePath))?[key];
        return node == null ? defaultValue : node.Deserialize<T>();
    }

    public static string LoadRawString(string filePath) => File.ReadAllText(filePath);

    public static void DeleteFile(string filePath) => File.Delete(filePath);
}
