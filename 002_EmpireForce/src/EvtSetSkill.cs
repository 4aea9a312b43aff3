/*
 * Sends the player's arranged skill ids. setData returns false and adds no list when none are
 * arranged, and getData returns the reply code.
 */
using System;
using System.Collections;

public class EvtSetSkill: WWWMessage
{
    private string api_name = "api.setSkill";
    public int retGem;

	
	public EvtSetSkill ()
	{
	
	}

    public bool setData()
    {
        AddData("api_name", api_name);
        ArrayList proposedSkillList = new ArrayList();
        // Copied into a new ArrayList before being added.
        foreach (string skillId in XCPlayerManager.instance.Player.mSkillAvaterData.mArrangedSkillList)
        {
            proposedSkillList.Add(skillId);
        }
        if (proposedSkillList.Count > 0)
        {
            AddData("skill_list", proposedSkillList);
            return true;
        }
        return false;
    }

    public int getData()
    {
        return Convert.ToInt32(RecvData["code"]);
			
	}

  
}
