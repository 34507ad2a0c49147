namespace ProjectRpg
{
    /// <summary>
    /// A hero's skill slots, in the order of the model's Skill1 to Skill5. MAX is the slot count.
    /// </summary>
    public enum CharacterSkillIndex
    {
        Skill1 = 0,
        Skill2,
        Skill3,
        Skill4,
        Skill5,
        MAX,
    }
}
