/// <summary>
/// Wish spring kinds: high class is 1, general is 2.
/// </summary>
public enum WishSpringID
{
	None = 0,
	HighclassWish = 1,
	GeneralWish = 2,
}
