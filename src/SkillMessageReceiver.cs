/*
 * Reports, through two IntDelegate callbacks, when objects tagged "role" or "npc" enter or leave
 * this trigger, passing an id taken from the object's name.
 */
using UnityEngine;

public class SkillMessageReceiver : MonoBehaviour
{
	public IntDelegate mTriggerEnter;

	private IntDelegate mTriggerExit;

	public void SetCallBack(IntDelegate enterCallBack,IntDelegate exitCallBack)
	{
		this.mTriggerEnter = enterCallBack;
		this.mTriggerExit = exitCallBack;
	}

	void Start ()
	{
		
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "role" || other.gameObject.tag == "npc")
		{
			if (mTriggerEnter != null)
			{
				mTriggerEnter(GetId(other.gameObject.name));
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "role" || other.gameObject.tag == "npc")
		{
			if (mTriggerExit != null)
			{
				mTriggerExit(GetId(other.gameObject.name));
			}
		}
	}

	private int GetId(string name)
	{
		if (name.Contains("_"))
		{
			// Returns the number after the first underscore, so "a_12_b" gives 12; int.Parse
			// throws on non-numeric text.
			return int.Parse(name.Split('_')[1]);
		}
		return -1;
	}
    void OnDestroy()
    {
        mTriggerEnter = null;
        mTriggerExit = null;
    }
}
