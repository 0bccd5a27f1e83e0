/// <summary>
/// Potion use on a unit by trail name, and its UI refresh.
/// </summary>
public interface IUnitUsePotion
{
	void UsePotion(string trail);
	void RefreshUI();
}
