// Stand-in for Easy Save 2's ES2: each key is a JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

public class ES2
{
    static readonly JsonSerializerOptions s_options = new JsonSerializerOptions
    {
        IncludeFields = true,
        NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
    };

    // Letters, digits, '_', '-' and '.' are kept; any other character becomes %XXXX (its UTF-16 code).
    static string PathOf(string key)
    {
        if (key == null) throw new ArgumentNullException("key");
        StringBuilder sb = new StringBuilder();
        foreach (char c in key)
        {
            if ((c < 128 && char.IsLetterOrDigit(c)) || c == '_' || c == '-' || c == '.') sb.Append(c);
            else sb.Append('%').Append(((int)c).ToString("X4"));
        }
        return Path.Combine(UnityEngine.Application.persistentDataPath, sb.ToString() + ".json");
    }

    public static bool Exists(string key) { return File.Exists(PathOf(key)); }

    public static void Save<T>(T data, string key)
    {
        string path = PathOf(key);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        string tmp = path + ".tmp";
        File.WriteAllText(tmp, JsonSerializer.Serialize(data, s_options));
        File.Move(tmp, path, true);
    }

    public static T Load<T>(string key)
    {
        string path = PathOf(key);
        if (!File.Exists(path)) throw new FileNotFoundException("ES2: nothing is saved under the key \"" + key + "\".", path);
        return JsonSerializer.Deserialize<T>(File.ReadAllText(path), s_options);
    }

    public static List<T> LoadList<T>(string key) { return Load<List<T>>(key); }
}
