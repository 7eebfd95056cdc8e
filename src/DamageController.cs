/*
 * Sits beside RoleController and keeps the roles that its weapons' triggers touch: the ids
 * reported entering, once each, less those that leave. ReleaseDamageList gives each of them a hit
 * reaction.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageController : MonoBehaviour
{
	private List<int> mTargets = new List<int>();

	public void SetRoleType(int type)
	{
		RoleManager.Instance.AddRole(GetComponent<RoleController>());
		foreach (SkillMessageReceiver receiver in GetComponentsInChildren<SkillMessageReceiver>())
		{
			receiver.SetCallBack(OnTargetEnter, OnTargetExit);
		}
	}

	private void OnTargetEnter(int id)
	{
		if (!mTargets.Contains(id))
		{
			mTargets.Add(id);
		}
	}

	private void OnTargetExit(int id)
	{
		mTargets.Remove(id);
	}

	public void Clear()
	{
		mTargets.Clear();
	}

	public int GetAttackNum()
	{
		return mTargets.Count;
	}

	// List 1 is a light hit, 2 a knockback and 3 a throw into the air.
	public void ReleaseDamageList(int list)
	{
		int[] commands = { TankConst.CMD_BEATTACK, TankConst.CMD_BEATTACKBACK, TankConst.CMD_BEATTACKFLY };
		RoleController self = GetComponent<RoleController>();
		foreach (int id in mTargets)
		{
			RoleController role = RoleManager.Instance.GetRole(id);
			if (role != null && role != self)
			{
				role.SendCommand(commands[list - 1]);
			}
		}
	}

	public void SetDamageDie()
	{
		RoleManager.Instance.RemoveRole(GetComponent<RoleController>());
	}
}
