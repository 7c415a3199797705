using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>Opens BuildScene on a saved world made of level data, as the game opens a world the child built.</summary>
public class World
{
    /// <summary>
    /// Each World saves into its own temporary folder.
    /// </summary>
    public readonly Host Host = new Host(Directory.CreateTempSubdirectory().FullName, true);
    public readonly LevelData Level = new LevelData();

    public PartStateData Add(string name, string category, float x, float z, float yaw = 0f)
    {
        PartStateData part = new PartStateData { partPrefabName = name, partCategory = category,
            position = new SerializableVector3(new Vector3(x, 0f, z)), rotation = new SerializableQuaternion(Quaternion.Euler(0f, yaw, 0f)) };
        Level.parts.Add(part);
        return part;
    }

    public void Track(string name, float x, float z, float yaw = 0f) { Add(name, "Tracks", x, z, yaw); }

    /// <summary>A locomotive at (x, z) heading along +z, at a point half along the track under it, with wagons behind.</summary>
    public PartStateData Train(float x, float z, int wagons, float speed = 0.4f, string wagonName = "Wagon")
    {
        PartStateData loco = Add("Locomotive", "Trains", x, z);
        loco.elapsedTime = 0.5f; loco.currentFlip = 1; loco.currentDir = 1; loco.currentHeading = 1; loco.requestedSpeed = speed;
        loco.indexesOfFollowers = new List<int>();
        // One pickup entry for the locomotive at index 0, then one per wagon, each 2.6 further
        // back. With 2 wagons the offsets are z 0, -2.6 and -5.2.
        loco.pickupPositions = new SerializableVector3[wagons + 1];
        loco.pickupRotations = new SerializableQuaternion[wagons + 1];
        for (int i = 0; i <= wagons; i++)
        {
            loco.pickupPositions[i] = new SerializableVector3(new Vector3(0f, 0f, -2.6f * i));
            loco.pickupRotations[i] = new SerializableQuaternion(Quaternion.identity);
            if (i > 0)
            {
                PartStateData wagon = new PartStateData { partPrefabName = wagonName, partCategory = "Trains",
                    position = new SerializableVector3(new Vector3(x, 0f, z - 2.6f * i)), rotation = new SerializableQuaternion(Quaternion.identity) };
                // Wagons are kept as contained objects in slot i - 1, and the locomotive lists
                // their indexes in order.
                loco.indexesOfFollowers.Add(Level.AddContainedPartStateData(new ContainedPartStateData { containedPart = wagon, containedInSlot = i - 1 }));
            }
        }
        return loco;
    }

    /// <summary>A part held in a slot of a container (cargo in a wagon, a character in a seat).</summary>
    public PartStateData Contain(PartStateData container, string name, string category, int slot)
    {
        PartStateData item = new PartStateData { partPrefabName = name, partCategory = category,
            position = container.position, rotation = new SerializableQuaternion(Quaternion.identity) };
        int index = Level.AddContainedPartStateData(new ContainedPartStateData { containedPart = item, containedInSlot = slot });
        (category == "Characters" ? container.indexesOfContainedCharacters : container.indexesOfContainedCargo).Add(index);
        return item;
    }

    /// <summary>
    /// index is the wagon's place among the followers, not its place in containedObjects.
    /// </summary>
    public PartStateData Wagon(PartStateData loco, int index) { return Level.containedObjects[loco.indexesOfFollowers[index]].containedPart; }

    /// <summary>The world opens in play mode, as a saved world does.</summary>
    public World Open()
    {
        // The world is saved as "5_LEVEL_1", and the profile's slot 1 points to it, since slot 0
        // is the tutorial.
        WonderIO.SaveObject(Level, "5_LEVEL_1");
        UserProfileManager.ActiveProfile = new UserProfile { userID = 5, levels = new List<string> { "TUTORIAL", "5_LEVEL_1" }, selectedLevelIndex = 1,
            userPartDataMods = new List<PartDataUserMod>() };
        Host.Start("BuildScene");
        return this;
    }

    /// <summary>Straight track along z from z = -6, length + 2 pieces; a building, if given, takes the fourth piece's place (z = 8).</summary>
    public static World Line(int length, string building = null)
    {
        World world = new World();
        // i runs from 0 to length + 1. Length 3 gives pieces at z -4, 0, 4, 8 and 12, or the
        // building at 8.
        for (int i = 0; i <= length + 1; i++)
        {
            if (i == 3 && building != null) world.Add(building, "Buildings", 0f, 8f); else world.Track("Straight4", 0f, -4f + 4f * i);
        }
        return world;
    }

    public void Run(params string[] lines) { Host.Run(lines); }

    public static Part[] Parts(string name) { return Object.FindObjectsOfType<Part>().Where(p => p.name == name).ToArray(); }

    public static Part One(string name) { return Parts(name).Single(); }

    /// <summary>The animator's bools that are on and triggers that are set, as `show` prints them.</summary>
    public static string Shown(Animator animator) { return Regex.Match(Renderer.Show(animator.gameObject), @"animator \[([^\]]*)\]").Groups[1].Value; }

    /// <summary>Where the ground point (x, z) is on the screen, as a command's coordinates.</summary>
    public static string At(float x, float z)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z));
        // Invariant culture and no decimals, so the numbers read the same as command arguments in
        // every locale.
        return string.Format(CultureInfo.InvariantCulture, "{0:F0} {1:F0}", p.x, p.y);
    }
}

public static class HostLines
{
    public static void Run(this Host host, params string[] lines)
    {
        // Lines run one after another, in the order given.
        foreach (string line in lines) host.Execute(line);
    }

    /// <summary>What the game and the stand-ins print (sounds, the mixer, pages opened) while the lines run.</summary>
    public static string Printed(this Host host, params string[] lines)
    {
        StringWriter printed = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(printed);
        // The console is restored in finally, even if a line throws.
        try { host.Run(lines); } finally { System.Console.SetOut(console); }
        return printed.ToString();
    }
}
