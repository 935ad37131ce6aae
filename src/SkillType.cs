/*
 * Skin skill bits, read from a skin's skillType mask. SkinSkillDesc shows bit 1, 2, 4 and 8 as
 * SkinSkill0..3.
 */
[System.Flags]
public enum SkillType
{
    SPEED = 1,
    EAT_FAST = 2,
    BODY_CONSUME = 4,
    MAXLENGTH = 8
}
