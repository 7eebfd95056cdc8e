/*
 * Keeps the live roles of the scene: DamageController registers a role when it gets its type and
 * takes it out when it dies. Finds roles by id, the player, the enemy nearest to the player and a
 * boss in front of a role.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleManager : MonoBehaviour
{
	public static RoleManager Instance;

	// The longest lunge of a combo hit.
	private const float BOSS_FORWARD_DISTANCE = 2.4f;

	private List<RoleController> mRoles = new List<RoleController>();

	void Awake()
	{
		Instance = this;
	}

	public void AddRole(RoleController role)
	{
		mRoles.Add(role);
	}

	public void RemoveRole(RoleController role)
	{
		mRoles.Remove(role);
	}

	public RoleController GetRole(int id)
	{
		return mRoles.Find(r => r.GetId() == id);
	}

	public RoleController GetPlayer()
	{
		return mRoles.Find(r => r.GetRoleType() == TankConst.ROLE_PLAYER);
	}

	public Transform GetNeastEnemy()
	{
		RoleController player = GetPlayer();
		if (player == null)
		{
			return null;
		}
		Transform nearest = null;
		foreach (RoleController role in mRoles)
		{
			if (role.GetRoleType() != TankConst.ROLE_ENEMY && role.GetRoleType() != TankConst.ROLE_BOSS)
			{
				continue;
			}
			if (nearest == null || (role.transform.position - player.transform.position).magnitude < (nearest.position - player.transform.position).magnitude)
			{
				nearest = role.transform;
			}
		}
		return nearest;
	}

	public bool HasBossForward(Transform from)
	{
		foreach (RoleController role in mRoles)
		{
			Vector3 vec = role.transform.position - from.position;
			vec.y = 0;
			if (role.GetRoleType() == TankConst.ROLE_BOSS && vec.magnitude <= BOSS_FORWARD_DISTANCE && Vector3.Dot(vec, from.forward) > 0)
			{
				return true;
			}
		}
		return false;
	}
}
