/// <summary>
/// Android back button handler interface. 
/// Any MonoBehaviour that implements this interface will receive focus when the back button is pressed on an Android device. <see cref="RequestCustomFocus"/>
/// The object that has requested focus will receive this call with the method: HandleAndroidBackButton
/// </summary>
public interface IAndroidBackButtonHandler
{
  /// <summary>
  /// Handles the android back button. If there is an IAndroidBackButtonHandler which is the GlobalBackButtonHandler then this will receive the button press.
  /// </summary>
  void HandleAndroidBackButton();
}
