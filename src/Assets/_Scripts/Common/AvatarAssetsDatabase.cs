/*
 * Serves avatar asset names stored in a ScriptableObject loaded from Resources, and loads sprites
 * and sprite collections by those names from fixed Resources folders. The instance is loaded
 * lazily on first static access, which also builds combined head and face lists that interleave
 * boy and girl entries. Heads and faces are addressed by their index in those combined lists,
 * while bodies use one index range whose upper part selects a dark or light variant. A head counts
 * as dark-skinned when its name contains DarkSkin.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarAssetsDatabase : ScriptableObject
{
    #region Factory
    /// <summary>
    /// Names of asset resources without their folder; heads and faces feed the private combined
    /// lists below, while body lists are used directly.
    /// </summary>
    public List<string> boyHeads;
    public List<string> girlHeads;
    public List<string> boyFaces;
    public List<string> girlFaces;
    public List<string> bodies;
    public List<string> darkBodies;
    public List<string> lightBodies;
    /// <summary>
    /// Built once by CreateHeadsList and CreateFacesList when the instance is first loaded; every
    /// index-based head and face lookup refers to these.
    /// </summary>
    private List<string> heads;
    private List<string> faces;

    private static AvatarAssetsDatabase instance = null;
    /// <summary>
    /// Loads the asset from Resources on first access and builds the combined lists right away, so
    /// static members can rely on heads and faces; later accesses reuse the cached instance.
    /// </summary>
    private static AvatarAssetsDatabase Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load("AvatarAssets") as AvatarAssetsDatabase;
                instance.CreateHeadsList();
                instance.CreateFacesList();
            }
            return instance;
        }
    }

    /// <summary>
    /// Interleaves boy and girl heads by position. Example: boys B0,B1,B2 and girls G0,G1 give
    /// B0,G0,B1,G1,B2; girl entries past the last boy position are not added. Faces are combined
    /// the same way below.
    /// </summary>
    private void CreateHeadsList()
    {
        heads = new List<string>();
        for (int i = 0; i < boyHeads.Count; i++)
        {
            heads.Add(boyHeads[i]);

            if (i < girlHeads.Count)
            {
                heads.Add(girlHeads[i]);
            }
        }
    }
    private void CreateFacesList()
    {
        faces = new List<string>();

        for (int i = 0; i < boyFaces.Count; i++)
        {
            faces.Add(boyFaces[i]);
            if (i < girlFaces.Count)
            {
                faces.Add(girlFaces[i]);
            }
        }
    }
    #endregion

    #region PortraitHeads
    /// <summary>
    /// Out-of-range indices report false.
    /// </summary>
    public static bool HeadHasDarkSkin(int index)
    {
        if (index >= 0 && index < Instance.heads.Count)
        {
            return Instance.heads[index].Contains("DarkSkin");
        }
        return false;
    }

    public static Sprite GetAvatarPortraitHead(int index)
    {
        if (index >= 0 && index < Instance.heads.Count)
        {
            return Resources.Load<Sprite>("GUI/Character2D/Heads/" + Instance.heads[index]);
        }
        return null;
    }

    public static Sprite GetAvatarPortraitHead(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            return Resources.Load<Sprite>("GUI/Character2D/Heads/" + name);
        }
        return null;
    }

    public static string GetAvatarPortraitHeadName(int index)
    {
        return GetNameOfAsset(index, Instance.heads);
    }

    public static int GetNextHeadAssetIndex(int direction, int currentIndex)
    {
        return GetNextAssetIndex(direction, currentIndex, Instance.heads);
    }

    /// <summary>
    /// With withDarkSkin true only names containing DarkSkin remain, otherwise only names without
    /// it; the pick comes from the girl list alone, not the combined heads.
    /// </summary>
    public static string GetRandomGirlHeadAssetName(bool withDarkSkin)
    {
        return GetRandomAssetName(GetFilteredHeads(Instance.girlHeads, !withDarkSkin, withDarkSkin));
    }

    public static string GetRandomBoyHeadAssetName(bool withDarkSkin)
    {
        return GetRandomAssetName(GetFilteredHeads(Instance.boyHeads, !withDarkSkin, withDarkSkin));
    }

    public static int GetIndexOfHeadAsset(string name)
    {
        return GetIndexOfAsset(name, Instance.heads);
    }

    /// <summary>
    /// Keeps a DarkSkin name unless sortOutDarkSkin is set and any other name unless
    /// sortOutLightSkin is set; setting both yields an empty list.
    /// </summary>
    private static List<string> GetFilteredHeads(List<string> list, bool sortOutDarkSkin, bool sortOutLightSkin)
    {
        List<string> filteredHeads = new List<string>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Contains("DarkSkin"))
            {
                if (!sortOutDarkSkin)
                {
                    filteredHeads.Add(list[i]);
                }
            }
            else if (!sortOutLightSkin)
            {
                filteredHeads.Add(list[i]);
            }
        }
        return filteredHeads;
    }
    #endregion

    #region BodySpriteCollections
    /// <summary>
    /// Body indices cover the shared bodies first and then darkBodies.Count further slots whose
    /// variant is chosen by darkSkin. Example: with 3 bodies and 2 dark bodies, index 4 becomes
    /// offset 1 and loads darkBodies[1] or lightBodies[1]; index 5 or more, or below 0, returns
    /// null.
    /// </summary>
    public static BodySpriteCollection GetAvatarBodySpriteCollection(int index, bool darkSkin)
    {
        if (index >= 0 && index < Instance.bodies.Count)
        {
            return Resources.Load<BodySpriteCollection>("GUI/Character2D/BodySpriteCollections/" + Instance.bodies[index]);
        }
        else if (index > 0 && index < Instance.bodies.Count + Instance.darkBodies.Count)
        {
            index -= Instance.bodies.Count;
            if (darkSkin)
            {
                return Resources.Load<BodySpriteCollection>("GUI/Character2D/BodySpriteCollections/" + Instance.darkBodies[index]);
            }
            else
            {
                return Resources.Load<BodySpriteCollection>("GUI/Character2D/BodySpriteCollections/" + Instance.lightBodies[index]);
            }
        }
        return null;
    }

    public static BodySpriteCollection GetAvatarBodySpriteCollection(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            return Resources.Load<BodySpriteCollection>("GUI/Character2D/BodySpriteCollections/" + name);
        }
        return null;
    }

    /// <summary>
    /// Same index layout as GetAvatarBodySpriteCollection; a negative index takes the first branch
    /// and yields an empty string through GetNameOfAsset.
    /// </summary>
    public static string GetAvatarBodySpriteCollectionName(int index, bool darkSkin)
    {
        if (index < Instance.bodies.Count)
        {
            return GetNameOfAsset(index, Instance.bodies);
        }
        else
        {
            index -= Instance.bodies.Count;
            if (darkSkin)
            {
                return GetNameOfAsset(index, Instance.darkBodies);
            }
            else
            {
                return GetNameOfAsset(index, Instance.lightBodies);
            }
        }
    }

    /// <summary>
    /// Wraps across the whole body range. Example: with 3 bodies and 2 dark bodies, stepping
    /// forward from 4 gives 0 and stepping back from 0 gives 4.
    /// </summary>
    public static int GetNextBodyAssetIndex(int direction, int currentIndex)
    {
        int result = currentIndex + direction;
        if (result >= Instance.bodies.Count + Instance.darkBodies.Count)
        {
            result = 0;
        }
        else if (result < 0)
        {
            result = Instance.bodies.Count + Instance.darkBodies.Count - 1;
        }
        return result;
    }

    public static int GetRandomBodyAssetIndex()
    {
        int count = Instance.bodies.Count + Instance.darkBodies.Count;
        return Random.Range(0, count);
    }

    /// <summary>
    /// Inverts the index layout: a shared body returns its own position, a light or dark name
    /// returns bodies.Count plus its offset, with light bodies searched first. Example: with 3
    /// bodies, lightBodies[1] gives 4; an unknown name gives -1.
    /// </summary>
    public static int GetIndexOfBodyAsset(string name)
    {
        int result = GetIndexOfAsset(name, Instance.bodies);
        if (result < 0)
        {
            result = GetIndexOfAsset(name, Instance.lightBodies);
            if (result < 0)
            {
                result = GetIndexOfAsset(name, Instance.darkBodies);
            }

            if (result >= 0)
            {
                return Instance.bodies.Count + result;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return result;
        }
    }
    #endregion

    #region FaceSpriteCollections
    public static FaceSpriteCollection GetAvatarFaceSpriteCollection(int index)
    {
        if (index >= 0 && index < Instance.faces.Count)
        {
            return Resources.Load<FaceSpriteCollection>("GUI/Character2D/FaceSpriteCollections/" + Instance.faces[index]);
        }
        return null;
    }

    public static FaceSpriteCollection GetAvatarFaceSpriteCollection(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            return Resources.Load<FaceSpriteCollection>("GUI/Character2D/FaceSpriteCollections/" + name);
        }
        return null;
    }

    public static string GetAvatarFaceSpriteCollectionName(int index)
    {
        return GetNameOfAsset(index, Instance.faces);
    }

    public static int GetNextFaceAssetIndex(int direction, int currentIndex)
    {
        return GetNextAssetIndex(direction, currentIndex, Instance.faces);
    }

    public static int GetRandomFaceAssetIndex()
    {
        return GetRandomAssetIndex(Instance.faces);
    }

    /// <summary>
    /// Picks from girlFaces directly rather than from the combined faces list.
    /// </summary>
    public static string GetRandomGirlFaceAssetName()
    {
        return GetRandomAssetName(Instance.girlFaces);
    }

    public static int GetIndexOfFaceAsset(string name)
    {
        return GetIndexOfAsset(name, Instance.faces);
    }
    #endregion

    #region HelperFunctions
    /// <summary>
    /// Wraps to the last index below 0 and to 0 exactly at Count, so only steps landing one past
    /// either end are wrapped.
    /// </summary>
    private static int GetNextAssetIndex(int dir, int current, List<string> assetList)
    {
        int result = current + dir;
        if (result < 0)
        {
            result = assetList.Count - 1;
        }
        else if (result == assetList.Count)
        {
            result = 0;
        }
        return result;
    }

    private static int GetRandomAssetIndex(List<string> assetList)
    {
        return Random.Range(0, assetList.Count);
    }

    private static string GetRandomAssetName(List<string> assetList)
    {
        int rand = Random.Range(0, assetList.Count);
        return assetList[rand];
    }

    /// <summary>
    /// Exact, case-sensitive match returning the first position, or -1 when absent.
    /// </summary>
    private static int GetIndexOfAsset(string name, List<string> assetList)
    {
        for (int i = 0; i < assetList.Count; i++)
        {
            if (assetList[i] == name)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Out-of-range indices give an empty string instead of throwing.
    /// </summary>
    private static string GetNameOfAsset(int index, List<string> assetList)
    {
        if (index >= 0 && index < assetList.Count)
        {
            return assetList[index];
        }
        return string.Empty;
    }
    #endregion
}
