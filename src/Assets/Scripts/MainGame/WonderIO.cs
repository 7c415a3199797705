/*
 * Every file path is built the same way, from the persistent data folder, an optional subfolder
 * and the file name. Objects are saved as JSON text and read back with the same serializer
 * options. Images are saved and loaded as PNG bytes, with ".png" added to the name by the code.
 * Failures while saving or loading an object are logged as warnings and reported as false or null.
 */
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>The game's files under Application.persistentDataPath: objects as JSON of their public fields, and PNG images.</summary>
public static class WonderIO
{
    /// <summary>
    /// By default, System.Text.Json handles only properties, so IncludeFields is needed for public
    /// fields to be written and read. IgnoreReadOnlyProperties leaves properties that have only a
    /// getter out of the saved JSON.
    /// </summary>
    private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

    private static string GetPath(string fileName, string folder)
    {
        // A null folder becomes an empty segment, which Path.Combine skips, so ("save.json", null)
        // gives persistentDataPath/save.json.
        return Path.Combine(Application.persistentDataPath, folder ?? string.Empty, fileName);
    }

    public static bool FileExists(string fileName, string folder = "")
    {
        return File.Exists(GetPath(fileName, folder));
    }

    public static void DeleteFile(string fileName, string folder = "")
    {
        File.Delete(GetPath(fileName, folder));
    }

    public static bool SaveObject<T>(T obj, string fileName, string folder = "")
    {
        try
        {
            string path = GetPath(fileName, folder);
            // File.WriteAllText does not create missing folders, so the subfolder is created
            // first. Nothing happens if it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(obj, options));
            return true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("Could not save " + fileName + ": " + e.Message);
            return false;
        }
    }

    public static T LoadObject<T>(string fileName, string folder = "") where T : class
    {
        // A missing file is an expected case, so it returns null without logging a warning.
        if (!FileExists(fileName, folder))
        {
            return null;
        }
        try
        {
            return JsonSerializer.Deserialize<T>(File.ReadAllText(GetPath(fileName, folder)), options);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Could not load " + fileName + ": " + e.Message);
            return null;
        }
    }

    /// <summary>The image saved as fileName.png, or null.</summary>
    public static Texture2D LoadImage(string fileName, string folder = "")
    {
        string path = GetPath(fileName + ".png", folder);
        if (!File.Exists(path))
        {
            return null;
        }
        // The 2x2 size is only a starting size, because Texture2D.LoadImage resizes the texture to
        // match the decoded PNG.
        Texture2D texture = new Texture2D(2, 2);
        texture.name = fileName;
        // LoadImage returns false when the bytes are not a readable image, and in that case the
        // caller gets null instead of a blank texture.
        return texture.LoadImage(File.ReadAllBytes(path)) ? texture : null;
    }

    /// <summary>Writes the image as fileName.png.</summary>
    public static bool SaveImagePNG(Texture2D texture, string fileName, string folder = "")
    {
        string path = GetPath(fileName + ".png", folder);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, texture.EncodeToPNG());
        return true;
    }
}
