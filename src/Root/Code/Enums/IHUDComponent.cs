/// <summary>
/// Lets a component be handed a HUD through AttachHUD and released again with DetachHUD.
/// </summary>
public interface IHUDComponent
{
	void AttachHUD(HUD hud);
	void DetachHUD();
}
