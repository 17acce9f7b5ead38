/*
 * Follows the same Skill interface as the other characters, but PlaySkill accepts slots 1 to 3
 * without acting on them, and StopSkill does nothing.
 */
using UnityEngine;

public class SkillAlienNecro : Skill
{
    private void Start()
    {
        Init();
    }

    public override void PlaySkill(int num)
    {
        switch (num)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            default:
                break;
        }
    }

    public override void StopSkill()
    {
    }
}
