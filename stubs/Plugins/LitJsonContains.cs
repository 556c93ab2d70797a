// Bridges the LitJson API the game was written for to NuGet LitJson 0.19.0, which names
// JsonData.Contains(string) ContainsKey. In the global namespace so that it is in scope in every file.
public static class JsonDataContains
{
    public static bool Contains(this LitJson.JsonData data, string key) { return data.ContainsKey(key); }
}
