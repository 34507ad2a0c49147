/// <summary>
/// Values 1 to 23 run by star, then by element Dark, Fire, Light, Water, Wind. Star2 lacks Dark and
/// Light there, and these come later at 24 and 25, so value order is not star order.
/// </summary>
public enum AwakenID
{
    None = 0,
    Star1DarkAwaken = 1,
    Star1FireAwaken = 2,
    Star1LightAwaken = 3,
    Star1WaterAwaken = 4,
    Star1WindAwaken = 5,
    Star2FireAwaken = 6,
    Star2WaterAwaken = 7,
    Star2WindAwaken = 8,
    Star3DarkAwaken = 9,
    Star3FireAwaken = 10,
    Star3LightAwaken = 11,
    Star3WaterAwaken = 12,
    Star3WindAwaken = 13,
    Star4DarkAwaken = 14,
    Star4FireAwaken = 15,
    Star4LightAwaken = 16,
    Star4WaterAwaken = 17,
    Star4WindAwaken = 18,
    Star5DarkAwaken = 19,
    Star5FireAwaken = 20,
    Star5LightAwaken = 21,
    Star5WaterAwaken = 22,
    Star5WindAwaken = 23,
    Star2DarkAwaken = 24,
    Star2LightAwaken = 25,
    WarriorFireAwaken = 26,
}
