/*
 * The last instance to wake becomes the static instance that the static calls use. The animator's
 * CameraDown flag doubles as the view state, and Update moves the camera at constant speed toward
 * the chosen position.
 */
using UnityEngine;

/// <summary>
/// The menu's camera: it pans between the profiles, the worlds list (the camera animator's "CameraDown") and the name field.
/// </summary>
public class LevelMenuCamera : MonoBehaviour
{
    public Vector3 profilesViewPosition;
    public Vector3 levelsViewPosition;
    public Vector3 editNameViewPosition;
    public float panSpeed = 20f;

    private static LevelMenuCamera instance;
    private Animator cameraAnimator;
    private bool editingName;

    void Awake()
    {
        instance = this;
        cameraAnimator = GetComponent<Animator>();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static void PanToLevelsView(bool toLevels)
    {
        instance.ShowLevelsView(toLevels);
    }

    /// <summary>
    /// Only sets the flag; Update does the moving, and the name view wins over the other two while
    /// the flag is set.
    /// </summary>
    public static void PanToEditName(bool toName)
    {
        instance.editingName = toName;
    }

    public void ShowLevelsView(bool show)
    {
        cameraAnimator.SetBool("CameraDown", show);
    }

    void Update()
    {
        Vector3 target = editingName ? editNameViewPosition : cameraAnimator.GetBool("CameraDown") ? levelsViewPosition : profilesViewPosition;
        // MoveTowards never overshoots, so at panSpeed 20 a 10-unit pan takes half a second.
        transform.position = Vector3.MoveTowards(transform.position, target, panSpeed * Time.deltaTime);
    }
}
