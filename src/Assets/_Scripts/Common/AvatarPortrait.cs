using UnityEngine;
using UnityEngine.UI;

public class AvatarPortrait : MonoBehaviour
{
    public bool isEditButton = false;
    public Text userNameText;
    public Image headImage;
    public Image bodyImage;
    public Image moustacheImage;
    public Image frecklesImage;
    public Image glassesImage;
    public GameObject medal;

    /// <summary>
    /// SetParent with false keeps the prefab's local layout instead of its world position.
    /// </summary>
    public static AvatarPortrait Create(Transform parent)
    {
        GameObject result = (GameObject)Instantiate(Resources.Load("GUI/AvatarPortrait"));
        result.transform.SetParent(parent, false);
        return result.GetComponent<AvatarPortrait>();
    }

    public void LoadPortrait(UserProfile userProfile)
    {
        SetUserNameTag(userProfile.userName);
        // Parts are loaded by the names stored on the profile, not by index.
        SetHeadSprite(AvatarAssetsDatabase.GetAvatarPortraitHead(userProfile.headSpriteName));
        BodySpriteCollection body = AvatarAssetsDatabase.GetAvatarBodySpriteCollection(userProfile.bodySpriteCollectionName);
        SetPortraitBodySprite(body);
        FaceSpriteCollection face = AvatarAssetsDatabase.GetAvatarFaceSpriteCollection(userProfile.faceSpriteCollectionName);
        SetFaceSprites(face);

        // A completed tutorial always shows the medal. The award (profile mark, animation, sound)
        // runs only on the edit button and only while not yet awarded. With no completed tutorial
        // but an awarded medal, the medal's active state is left untouched.
        if (userProfile.HascompletedTutorial)
        {
            medal.SetActive(true);
            //the medal will have an animation playing by default
            //so if the user already has it this is not needed
            if (isEditButton && !userProfile.HasBeenAwardedMedal)
            {
                AwardMedal(userProfile);
            }
        }
        else // if the user has just been created he has not completed the tutorial yet
        if (!userProfile.HasBeenAwardedMedal)
        {
            //disabled until the user has completed the tutorial
            medal.SetActive(false);
        }
    }

    private void AwardMedal(UserProfile profile)
    {
        profile.OnAwardedMedal();
        Animator animator = medal.GetComponent<Animator>();
        animator.SetBool("GetMedalEffect", true);
        IxrinixAudioManager.Instance.PlaySFX(Resources.Load<AudioClip>("Sound/SFX/GUI/reward"));
    }

    public void SetUserNameTag(string name)
    {
        userNameText.text = name;
    }

    public void SetHeadSprite(Sprite headSprite)
    {
        SetSprite(headImage, headSprite);
    }

    public void SetPortraitBodySprite(BodySpriteCollection bodySprites)
    {
        // this component displays a portrait of the body. It should call the body with the correct name:
        // "_portrait" is the suffix of the resource name and the resource is inside the portraits folder,
        // whereas the avatars of the ingame characters are not in the portraits folder but have no suffix.
        SetSprite(bodyImage, bodySprites.avatarPortraitBody);
    }

    public void SetFaceSprites(FaceSpriteCollection faceSprites)
    {
        SetSprite(frecklesImage, faceSprites.freckles);
        SetSprite(glassesImage, faceSprites.glasses);
        SetSprite(moustacheImage, faceSprites.moustache);
    }

    /// <summary>
    /// A null sprite disables the image, since an enabled Image without a sprite draws a plain
    /// rectangle.
    /// </summary>
    private void SetSprite(Image image, Sprite sprite)
    {
        if (sprite != null)
        {
            image.enabled = true;
            image.sprite = sprite;
        }
        else
        {
            image.sprite = null;
            image.enabled = false;
        }

        // Release the loaded assets that are no longer referenced.
        Resources.UnloadUnusedAssets();
    }
}
