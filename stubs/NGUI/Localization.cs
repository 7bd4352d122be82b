// Stand-in for the UI kit's localization: reads the Resources text "Localization", a CSV with a
// KEY column and one column per language; a missing key shows the key itself. The chosen
// language is kept in PlayerPrefs under "Language".
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Localization
{
    static string[] _languages;
    static Dictionary<string, string[]> _rows;

    static void Load()
    {
        if (_rows != null) return;
        _rows = new Dictionary<string, string[]>();
        var asset = Resources.Load<TextAsset>("Localization");
        var lines = asset == null ? new List<string[]>() : ParseCsv(asset.text);
        _languages = lines.Count > 0 ? lines[0].Skip(1).ToArray() : new string[0];
        foreach (var row in lines.Skip(1).Where(r => r.Length > 0 && r[0] != ""))
            _rows[row[0]] = row.Skip(1).ToArray();
    }

    public static string language
    {
        get
        {
            Load();
            return PlayerPrefs.GetString("Language", _languages.FirstOrDefault());
        }
        set
        {
            if (language == value) return;
            PlayerPrefs.SetString("Language", value);
            // Only UILocalize components on active objects are told here. NGUI broadcasts
            // OnLocalize to every script under its UI roots.
            foreach (var l in Engine.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<UILocalize>()).ToList())
                l.OnLocalize();
        }
    }

    public static string Get(string key)
    {
        Load();
        string[] row;
        var column = System.Array.IndexOf(_languages, language);
        if (key == null || !_rows.TryGetValue(key, out row) || column < 0 || column >= row.Length) return key;
        return row[column];
    }

    static List<string[]> ParseCsv(string text)
    {
        var rows = new List<string[]>();
        var fields = new List<string>();
        var field = new StringBuilder();
        var quoted = false;
        for (var i = 0; i < text.Length; i++)
        {
            var c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                else if (c == '"') quoted = false;
                else field.Append(c);
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { fields.Add(field.ToString()); field.Clear(); }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                fields.Add(field.ToString());
                field.Clear();
                rows.Add(fields.ToArray());
                fields.Clear();
            }
            else field.Append(c);
        }
        if (field.Length > 0 || fields.Count > 0)
        {
            fields.Add(field.ToString());
            rows.Add(fields.ToArray());
        }
        return rows;
    }
}

public class UILocalize : MonoBehaviour
{
    public string key;

    void Start() { OnLocalize(); }

    public void OnLocalize()
    {
        var label = GetComponent<UILabel>();
        // Only a label is updated here. NGUI's UILocalize also sets a sprite's name.
        if (label && !string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
    }
}
