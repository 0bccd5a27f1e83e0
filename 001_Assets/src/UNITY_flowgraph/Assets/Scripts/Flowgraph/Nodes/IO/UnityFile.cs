using System.IO;
using UnityEngine;

public static class UnityFile
{
    /// <summary>
    /// The text of the file in the application's data folder, or null. With resource, a missing file
    /// is read from the shipped text asset of the same name.
    /// </summary>
    public static string ReadFile(string fileName, bool resource)
    {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        if (File.Exists(path))
            return File.ReadAllText(path);
        if (resource)
        {
            TextAsset asset = Resources.Load<TextAsset>(Path.ChangeExtension(fileName, null));
            if (asset != null)
                return asset.text;
        }
        return null;
    }

    /// <summary>
    /// Writes the text to the file in the application's data folder.
    /// </summary>
    public static void SaveFile(string fileName, string text, bool resource)
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName), text ?? string.Empty);
    }
}
