/// <summary>
/// Names what a skill can target: allies, enemies, their corpses or the caster, with None at zero.
/// </summary>
public enum SkillTargetType
{
    None = 0,
    Ally = 1,
    Enemy = 2,
    AllyCorpse = 3,
    EnemyCorpse = 4,
    Me = 5,
}
