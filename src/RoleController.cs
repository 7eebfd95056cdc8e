/*
 * Runs one character's animation state machine: commands from SendCommand and the SetCommand
 * methods are checked against the current mState, which refuses most of them during attacks, hit
 * reactions and death, and then play a clip and set mState and mCommand. Attack presses build a
 * combo queue in mCommands, and the AttackNToStand methods move on to the next hit, each hit
 * lunging forward through iTween. Hit points from SetHp trigger death both in Update and when a
 * hit reaction ends. Update moves the character only while the current command is a move, and
 * SetRoleType must run first so that the trails and the command coroutine exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PigeonCoopToolkit.Effects.Trails;

public class RoleController : MonoBehaviour
{

	public Transform[] mWuqi;
	
	/// <summary>
	/// Queue of pending command steps; during a combo it holds the hits asked for so far, for
	/// example CMD_ATTACK1, CMD_ATTACK2, CMD_ATTACK3, and the first entry is the one playing.
	/// </summary>
	private List<int> mCommands;

	/// <summary>
	/// What the character is doing now, -1 when idle; the SetCommand methods read it to decide
	/// whether a new command may interrupt.
	/// </summary>
	private int mState = -1;

	private int mRoleType = TankConst.ROLE_ENEMY;

	private Animation mAnim;

	private AnimationClip mClip;

	/// <summary>
	/// Current command, CMD_NONE when none; Update only acts while it equals CMD_MOVE.
	/// </summary>
	private int mCommand = TankConst.CMD_NONE;

	/// <summary>
	/// Buffered player attack press: 1 means the next combo hit should start when the current one
	/// reaches its ToStand step, and -1 means nothing is buffered.
	/// </summary>
	private int mRoleAttackCommand = -1;

	private Vector3 mMoveVec = Vector3.zero;

	/// <summary>
	/// Current move speed, ramped toward mSpeedMax by SetCommandMove and reset to 0 by every stop
	/// or idle command.
	/// </summary>
	private float mSpeed;

	private float mSpeedMax = 0.5f;

	private int mId;

	private int mCurrentHp;

	/// <summary>
	/// Stays false until the first SetHp, so a default hit point value of 0 is not taken as death.
	/// </summary>
	private bool mHpInited;

	private string mAttackSound1 = string.Empty;

	private string mAttackSound2 = string.Empty;

	private string mAttackSound3 = string.Empty;

	private string mBeAttackSound = string.Empty;

	private List<GameObject> mTrail;

	private int mPressedIndex;

	private float mAttackDistance = 3;

	private VoidDelegate FarAttackCallBack;

	private VoidDelegate PlaySkillCallBack;

	private Transform mYan;

    private void Awake()
    {
        // mHasAttack4 is fixed here from whether the clip exists, and it picks three-hit or
        // four-hit combos for the lifetime of the object.
        mCommands = new List<int>();
        mAnim = this.GetComponent<Animation>();
        if (mAnim.GetClip("attack4") != null)
        {
            mHasAttack4 = true;
        }
		// Overrides the field initializer; ChangeSpeed also falls back to this value.
		mSpeedMax = 0.075f;
        mDiePlayed = false;
        mMat = this.GetComponentInChildren<SkinnedMeshRenderer>().material;
        // 0.4 is the resting highlight factor that DelayResumeHightLight restores after a flash.
        mMat.SetFloat("_Factor", 0.4f);
        mMat.SetFloat("_H", mH);
        mMat.SetFloat("_S", mS);
        mMat.SetFloat("_V", mV);
    }

	private Material mMat;

	private float mH = 0;
	private float mS = 1;
	private float mV = 1;
	private float mHightLightTime = 0.2f;

	private bool mHightLighting;


	public void ShowWuqiEffect(bool show)
	{
		if (mWuqi == null)
		{
			return;
		}
		for (int i = 0; i < mWuqi.Length; i++)
		{
			// Entries in mWuqi without an "Effect" child are skipped.
			if (mWuqi[i].FindChild("Effect")!=null)
			{
				mWuqi[i].FindChild("Effect").gameObject.SetActive(show);
			}
		}

	}


	public void SetHSV(float h,float s, float v)
	{
		mH = h;
		mS = s;
		mV = v;
		// Values are kept even before Awake has set mMat.
		if (mMat != null)
		{
			mMat.SetFloat("_H", mH);
			mMat.SetFloat("_S", mS);
			mMat.SetFloat("_V", mV);
		}
	}

	private bool mSuperSpeed;

	public void SetSuperSpeed(bool superSpeed)
	{
		// Repeated calls with the same value change nothing, so clip speeds are only reset on a
		// real switch.
		if (mSuperSpeed == superSpeed)
		{
			return;
		}
		mSuperSpeed = superSpeed;
		if (mSuperSpeed)
		{
			// Turning super speed on changes clip speed only for ROLE_NPCMON (1.2), while turning
			// it off sets 0.9 for any role type.
			if (mRoleType == TankConst.ROLE_NPCMON)
				SetClipSpeed (1.2f,mRoleType);
				
		}
		else
		{
			SetClipSpeed(0.9f,mRoleType);
		}
	}

    private bool mDiePlayed;


	public void ChangeSpeed(float speed)
	{
		if (speed > 1)
		{
			// Multiplies the current maximum, so calls add up: starting at 0.075, ChangeSpeed(2)
			// gives 0.15 and calling it again gives 0.3; any speed of 1 or less resets it to
			// 0.075.
			mSpeedMax *=  speed;
		}
		else
		{
			mSpeedMax = 0.075f;
		}
		if (mAnim.GetClip("run")!=null)
		{
			mAnim["run"].speed = speed;
		}
	}
	
	/// <summary>
	/// 设置不同角色动画播放速率
	/// </summary>
	private void SetClipSpeed(float speed,int roleType)
	{
		string[] names = new string[11]{
			"stand","run","skill","attack1","attack2","attack3","standup","die","damage1","damage2","damage3"
		};
		for (int i = 0; i < names.Length ;i++)
		{
			// Clips missing from the Animation are skipped, and no clip changes unless roleType
			// equals the current mRoleType.
			if (mAnim.GetClip(names[i])!=null && mRoleType == roleType)
			{
				mAnim[names[i]].speed =speed;
			}
		}
	}

	public void ShowHightLight()
	{
		// While a flash is running, further calls are ignored.
		if (mHightLighting)
		{
			return;
		}
		// On an inactive object no coroutine can start to end the flash, so none begins.
		if (!this.gameObject.activeSelf)
			return;
		mMat.SetFloat ("_Factor", 1);
		mHightLighting = true;
		StartCoroutine (DelayResumeHightLight ());
	}

	IEnumerator DelayResumeHightLight()
	{
		yield return new WaitForSeconds (mHightLightTime);
		mHightLighting = false;
		mMat.SetFloat ("_Factor", 0.4f);
	}
	
	public void SetAttackDistance(float _dis)
	{
		mAttackDistance = _dis;
	}

	public void SetSpeed(int speed)
	{
		// Takes a percentage-like integer, for example 50 gives a maximum of 0.5 per frame step.
		mSpeedMax = speed / 100f;
	}

	public void SetAttackCallBack(VoidDelegate _callback,VoidDelegate _playSkillCallBack)
	{
		this.FarAttackCallBack = _callback;
		this.PlaySkillCallBack = _playSkillCallBack;
	}

	public int GetState()
	{
		// Once hit points have been set and are 0 or less, death is reported whatever mState
		// holds.
		if (mHpInited && mCurrentHp <= 0)
			return TankConst.CMD_ROLE_DIE;
		return mState;
	}
	public int GetRoleType()
	{
		return mRoleType;
	}

	public void SetSound(string attackSound1,string attackSound2,string attackSound3,string beAttackSound)
	{
		this.mAttackSound1 = attackSound1;
		this.mAttackSound2 = attackSound2;
		this.mAttackSound3 = attackSound3;
		this.mBeAttackSound = beAttackSound;
	}

	public void SetRoleType(int type)
	{
		this.mRoleType = type;
		this.GetComponent<DamageController> ().SetRoleType (type);

		if (mRoleType == TankConst.ROLE_PLAYER || mRoleType == TankConst.ROLE_NPC || mRoleType == TankConst.ROLE_NPCMON)
		{
			// Needs a "tail" child under every mWuqi entry; StartTrail and StopTrail do nothing
			// while mTrail is null, which is the case for the other role types.
			mTrail = new List<GameObject>();
			for (int i = 0; i < mWuqi.Length; i++)
			{
				mTrail.Add(mWuqi[i].FindChild("tail").gameObject);
			}
			// The command coroutine runs only for player, NPC and NPCMON roles.
			StartCoroutine(IAttackCommand());
		}

		if (mRoleType == TankConst.ROLE_PLAYER || mRoleType == TankConst.ROLE_ENEMY || mRoleType == TankConst.ROLE_NPC)
		{
			SetClipSpeed(1.25f,mRoleType);
		}
		else if (mRoleType == TankConst.ROLE_NPCMON)
		{
			SetClipSpeed(0.9f,mRoleType);
		}
	}

	private IEnumerator IAttackCommand()
	{
		while (true)
		{
			// While presses remain, command 303 is sent at most once every 0.25 seconds; once the
			// count reaches 0, the pressed flag is cleared on every frame.
			if (mPressedIndex > 0)
			{
				CommandManager.GetInstance().SendCommand(303);
				mPressedIndex--;
				yield return new WaitForSeconds (0.25f);
			}
			else
			{
				CommandManager.GetInstance().SetAttackPressed(false);
			}
			yield return null;
		}
	}

	
	public int GetId()
	{
		return mId;
	}

	public void SetId(int id)
	{
		this.mId = id;
	}
	
	public void SetHp(int hp)
	{
		mCurrentHp = hp;
		
		if (!mHpInited)
		{
			mHpInited = true;
		}
	}

	private bool mNeedFaceForward;
	private Vector3 mForward;

	public void SendCommand(int cmd)
	{
		switch (cmd)
		{
		case TankConst.CMD_NONE:
			
			// CMD_NONE also drops the current command before the reset to idle.
			mCommand = TankConst.CMD_NONE;
			mCommands.Clear();
			SetCommandNone();
			break;
		case 303:
			SetCommandAttack();
			break;
		case TankConst.CMD_MOVESTOP:
			SetCommandStopMove();
			break;
		case TankConst.CMD_BEATTACK:
			SetCommandBeAttack();
			break;
		case TankConst.CMD_BEATTACKBACK:
			SetCommandBeAttackBack();
			break;
		case TankConst.CMD_BEATTACKFLY:
			SetCommandBeAttackFly();
			break;
		// CMD_STOP is accepted here but changes nothing; SetCommandStop is the call that enters
		// the stop state.
		case TankConst.CMD_STOP:
			break;
		}
	}
	
	public void SetAttackCommand()
	{
		// When idle with nothing buffered, starts the first hit and at once buffers another, so
		// the player's first ToStand step goes on to attack2.
		if (mRoleAttackCommand == -1 && this.mState == -1)
		{
			SetCommandAttack();
			mRoleAttackCommand = 1;
		}
		else if (mRoleAttackCommand == -1)
		{
			// During a running combo, a press only buffers the next hit, and the hit starts when
			// the current ToStand step consumes the flag; attack3 buffers only for an attack4.
			if (mState == TankConst.ROLE_ATTACK1 
				|| mState == TankConst.ROLE_ATTACK2
				|| (mState == TankConst.ROLE_ATTACK3 && mHasAttack4)
				)
			{
				mRoleAttackCommand = 1;
			}
		}
	}

	public void SendCommand(int cmd,int param)
	{
		switch (cmd)
		{
		case TankConst.CMD_SKILL:
			SetCommandSkill(param);
			break;
		}
	}

	public void SendCommand(int cmd,Vector3 vec)
	{
		switch (cmd)
		{
		case TankConst.CMD_MOVE:
			SetCommandMove (vec);
			break;
		}
	}


	public void SetCommandNone()
	{
		mCommands.Clear ();
        // Clears the once-only guard, so a later SetCommandDie plays the die clip again.
        mDiePlayed = false;
		mState = -1;
		mCommand = TankConst.CMD_NONE;
		
		// Falls back to the run clip for models without a stand clip; with neither clip the
		// animation is left as it is.
		if (mAnim.GetClip("stand")!=null)
		{
			mAnim.Play("stand");
			mClip = mAnim.GetClip("stand");
		}
		else if (mAnim.GetClip("run")!=null)
		{
			mAnim.Play ("run");
			mClip = mAnim.GetClip ("run");
		}
		StopTrail ();
		mSpeed = 0;
		// Drops any buffered player attack, so a combo does not carry on after the reset.
		mRoleAttackCommand = -1;
	}

    private float mNavSpeed;


	public void SetCommandStop()
	{
		mCommands.Clear ();
		// mState is CMD_STOP, which refuses attacks, moves, skills and most hit reactions until
		// SetCommandNone or a similar reset; unlike SetCommandNone, the die guard and the buffered
		// attack are kept.
		mState = TankConst.CMD_STOP;
		mCommand = TankConst.CMD_NONE;
		
		if (mAnim.GetClip("stand")!=null)
		{
			mAnim.Play("stand");
			mClip = mAnim.GetClip("stand");
		}
		StopTrail ();
		mSpeed = 0;
	}

	/// <summary>
	/// 暂停
	/// </summary>
	public void SetCommandPause()
	{
		mCommands.Clear ();
        mDiePlayed = false;
		mState = -1;
		mCommand = TankConst.CMD_NONE;
		
		if (mAnim.GetClip("stand")!=null)
		{
			mAnim.Play("stand");
		}
		else if (mAnim.GetClip("run")!=null)
		{
			mAnim.Play ("run");
		}
		StopTrail();
		mSpeed = 0;

		if (this.transform.GetComponent<NavMeshAgent>()!=null)
		{
			// Saves the agent speed so that SetCommandResume can restore it.
			mNavSpeed = this.transform.GetComponent<NavMeshAgent>().speed;
			this.transform.GetComponent<NavMeshAgent>().speed = 0;
		}
	}
	/// <summary>
	/// 恢复
	/// </summary>
	public void SetCommandResume()
	{
		mCommands.Clear ();
        mDiePlayed = false;
		mState = -1;
		mCommand = TankConst.CMD_NONE;
		
		if (mAnim.GetClip("stand")!=null)
		{
			mAnim.Play("stand");
		}
		else if (mAnim.GetClip("run")!=null)
		{
			mAnim.Play ("run");
		}
		StopTrail();
		mSpeed = 0;

		if (this.transform.GetComponent<NavMeshAgent>()!=null)
		{
			// Restores the speed saved by the last SetCommandPause; without an earlier pause,
			// mNavSpeed is still 0.
			this.transform.GetComponent<NavMeshAgent>().speed = mNavSpeed;
		}
	}

	public void SetNaveMeshDisable()
	{
		// Only enemy and boss roles stop their agent here.
		if (this.mRoleType == TankConst.ROLE_ENEMY || this.mRoleType == TankConst.ROLE_BOSS)
		{
			this.GetComponent<NavMeshAgent>().Stop ();
		}
		
	}

	/// <summary>
	/// Set by DieComplete for a boss; after that, SetCommandDie returns at once.
	/// </summary>
	private bool mBossDieComplete;


	private void SetCommandStandUp()
	{
		mCommands.Clear ();
		mState = TankConst.CMD_STANDUP;
		mCommand = TankConst.CMD_STANDUP;
		mAnim.Play ("standup");
		mClip = mAnim.GetClip ("standup");
		StopTrail ();
		mSpeed = 0;
	}

	public void SetCommandDie()
	{
		if (mBossDieComplete)
		{
			return;
		}
		bool needBreak = false;
		// A character thrown into the air is not killed here; BeAttackFlyToStandUp handles death
		// when the fly reaction ends.
		if (mState == TankConst.CMD_BEATTACKFLY)
		{
			needBreak = true;
		}
		if (needBreak)
		{
			return;
		}
		if (mRoleType == TankConst.ROLE_ENEMY)
		{
            // An enemy loses its NavMeshAgent for good once it dies.
            UnityEngine.Object.Destroy(this.GetComponent<NavMeshAgent>());
		}

		StopTrail ();
		mCommands.Clear ();
		if (mAnim.GetClip ("die") != null)
		{
            // Update calls this every frame while hit points are 0 or less, so the guard keeps the
            // die clip from restarting each frame.
            if(!mDiePlayed)
            {
    			mAnim.Play ("die");
    			mClip = mAnim.GetClip ("die");
                mDiePlayed = true;
            }
		}
		else
		{
			// Models without a die clip finish dying at once.
			DieComplete ();
		}

		mState = TankConst.CMD_ROLE_DIE;
		mCommand = TankConst.CMD_ROLE_DIE;
		mSpeed = 0;
	}

	private bool mHasAttack4;
	private void SetCommandAttack()
	{
		bool needBreak = false;
		bool lastHitPlaying = false;
		// The last hit of the combo (attack4 if the model has it, otherwise attack3) cannot be
		// interrupted by a new press.
		if (mHasAttack4)
		{
			if (mState == TankConst.ROLE_ATTACK4)
			{
				lastHitPlaying = true;
			}
		}
		else if (mState == TankConst.ROLE_ATTACK3)
		{
			lastHitPlaying = true;
		}
		if (mState == TankConst.ROLE_SKILL || mState == TankConst.CMD_STOP || mState == TankConst.CMD_BEATTACKFLY || mState == TankConst.CMD_STANDUP || mState == TankConst.CMD_ROLE_DIE ||lastHitPlaying)
		{
			needBreak = true;
		}

		if (needBreak)
		{
			return;
		}
		
		// Once the final hit is queued, further presses are ignored.
		if (!mHasAttack4)
		{
			if (mCommands.Contains(TankConst.CMD_ATTACK3))
			{
				return;
			}
		}
		else
		{
			if (mCommands.Contains(TankConst.CMD_ATTACK4))
			{
				return;
			}
		}
		
		// An enemy never queues more than the first hit on this path.
		if (mRoleType == TankConst.ROLE_ENEMY)
		{
			if (mCommands.Contains(TankConst.CMD_ATTACK1))
			{
				return;
			}
		}
		
		AutoForward ();
		
		
		// Queued movement is dropped so that the combo owns mCommands.
		if (mCommands.Contains (TankConst.CMD_MOVE))
		{
			mCommands.Remove (TankConst.CMD_MOVE);
		}
		
		// The first press plays attack1 at once; later presses only append ATTACK2, ATTACK3 and
		// ATTACK4 in order, which the ToStand methods then play one by one.
		if (!mCommands.Contains(TankConst.CMD_ATTACK1))
		{
			mCommands.Add(TankConst.CMD_ATTACK1);
			mAnim.Play ("attack1");
			mClip = mAnim.GetClip ("attack1");
			// Clearing the DamageController list lets each hit register its targets afresh.
			this.GetComponent<DamageController>().Clear();
			
			if(mAttackSound1 != string.Empty)
			{
				FightSoundManager.Instance.PlaySound(mAttackSound1);
			}
			
			StartTrail ();
			
			mCommand = TankConst.CMD_ATTACK1;
			mState = TankConst.CMD_ATTACK1;
			
			Vector3 vec = this.transform.position + 0.4f * this.transform.forward;
			// Lunges 0.4 units forward over 0.2 seconds; attack2 uses 0.8 and attack3 and attack4
			// use up to 2.4.
			iTween.MoveTo (this.gameObject, iTween.Hash ("time", 0.2, "position", vec, "oncompletetarget", this.gameObject,"easeType",iTween.EaseType.easeInSine));
		}
		else if (!mCommands.Contains(TankConst.CMD_ATTACK2))
		{
			mCommands.Add(TankConst.CMD_ATTACK2);
		}
		else if (!mCommands.Contains(TankConst.CMD_ATTACK3))
		{
			mCommands.Add(TankConst.CMD_ATTACK3);
		}
		else if (mHasAttack4)
		{
			if (!mCommands.Contains(TankConst.CMD_ATTACK4))
			{
				mCommands.Add(TankConst.CMD_ATTACK4);
			}
		}
		
	}
	
	private void StartTrail()
	{
		// Trails are only turned on when IHelp.GetEffect() returns 2 or 3, while StopTrail always
		// turns them off.
		if (IHelp.GetEffect() == 2 || IHelp.GetEffect() == 3)
		{
			if (mTrail != null)
			{
				for (int i = 0; i < mTrail.Count; i++)
				{
					mTrail[i].GetComponent<Trail>().Emit = true;
				}
			}
		}
	}
	
	private void StopTrail()
	{
		if (mTrail != null)
		{
			for (int i = 0; i < mTrail.Count; i++)
			{
				mTrail[i].GetComponent<Trail>().Emit = false;
			}
		}
	}

	private void AutoForward()
	{
		// Auto-aim happens only when the joystick is not held and DamageController reports an
		// attack count of 0.
		if (!CommandManager.GetInstance().GetJoyStickDown())
		{
			if (GetComponent<DamageController>().GetAttackNum() == 0)
			{
				Transform enemy = RoleManager.Instance.GetNeastEnemy();
				if (enemy != null)
				{
					Vector3 vec = enemy.localPosition - this.transform.localPosition;
					// Flattening to the ground plane keeps the character upright; an enemy at the
					// same horizontal spot gives a zero vector, and the facing is then left
					// unchanged.
					vec.y = 0;
					vec.Normalize();
                    if (vec != Vector3.zero)
                    {
					    this.transform.forward = vec;
                    }
				}
			}
		}
	}

	private void PlayAttack2()
	{
		AutoForward ();
		mAnim.Play ("attack2");
		mClip = mAnim.GetClip ("attack2");
		// Attack2 plays no sound here; its sound plays in Attack2DamageCheck.
		this.GetComponent<DamageController> ().Clear ();
		
		StartTrail ();
		
		mCommand = TankConst.CMD_ATTACK2;
		mState = TankConst.CMD_ATTACK2;
		
		Vector3 vec2 = this.transform.position + 0.8f * this.transform.forward;
		iTween.MoveTo (this.gameObject, iTween.Hash ("time", 0.2, "position", vec2, "oncompletetarget", this.gameObject,"easeType",iTween.EaseType.easeInSine));
	}
	
	private void PlayAttack3()
	{
		AutoForward ();
		mAnim.Play ("attack3");
		mClip = mAnim.GetClip ("attack3");
		this.GetComponent<DamageController> ().Clear ();
		if (mAttackSound3 != string.Empty)
		{
			FightSoundManager.Instance.PlaySound(mAttackSound3);
		}
		
		StartTrail ();
		
		mCommand = TankConst.CMD_ATTACK3;
		mState = TankConst.CMD_ATTACK3;
		
		// The attack3 lunge is 2.4 units, or 1.5 when an attack4 follows.
		Vector3 vec = this.transform.position + 2.4f * this.transform.forward;
		if (mHasAttack4)
		{
			vec = this.transform.position + 1.5f * this.transform.forward;
		}
		// In front of a boss the clip, trail and state still change, but the lunge is skipped.
		if(RoleManager.Instance.HasBossForward(this.transform))
		{
			return;
		}
		iTween.MoveTo (this.gameObject, iTween.Hash ("time", 0.2, "position", vec, "oncompletetarget", this.gameObject,"easeType",iTween.EaseType.easeInSine));
	}

	private void PlayAttack4()
	{
		AutoForward ();
		mAnim.Play ("attack4");
		mClip = mAnim.GetClip ("attack4");
		this.GetComponent<DamageController> ().Clear ();
		// Attack4 reuses the third attack sound.
		if (mAttackSound3 != string.Empty)
		{
			FightSoundManager.Instance.PlaySound(mAttackSound3);
		}
		StartTrail ();
		
		mCommand = TankConst.CMD_ATTACK4;
		mState = TankConst.CMD_ATTACK4;
		
		Vector3 vec = this.transform.position + 2.4f * this.transform.forward;
		if(RoleManager.Instance.HasBossForward(this.transform))
		{
			return;
		}
		iTween.MoveTo (this.gameObject, iTween.Hash ("time", 0.2, "position", vec, "oncompletetarget", this.gameObject,"easeType",iTween.EaseType.easeInSine));
	}


	public void SetCommandMove()
	{
		bool needBreak = false;
		// Refused during any action or hit state; the speed and direction are untouched, so Update
		// moves only if an earlier vector call left mSpeed above 0.
		if (mState == TankConst.CMD_ROLE_DIE||mState == TankConst.CMD_SKILL || mState == TankConst.CMD_STOP || mState == TankConst.CMD_ATTACK1 || mState == TankConst.CMD_ATTACK2 || mState == TankConst.CMD_ATTACK3 || mState == TankConst.CMD_ATTACK4 || mState == TankConst.CMD_BEATTACK || mState == TankConst.CMD_BEATTACKBACK || mState == TankConst.CMD_BEATTACKFLY || mState == TankConst.CMD_STANDUP)
		{
			needBreak = true;
		}
		
		if (needBreak)
		{
			return;
		}

		StopTrail ();
		if (!mCommands.Contains(TankConst.CMD_MOVE))
		{
			mCommands.Add(TankConst.CMD_MOVE);	
		}
		mAnim.Play ("run");
		mClip = mAnim.GetClip ("run");
		
		mState = TankConst.CMD_MOVE;
		mCommand = TankConst.CMD_MOVE;
	}

	private void SetCommandMove(Vector3 vec)
	{
		bool needBreak = false;
		if (mState == TankConst.CMD_ROLE_DIE ||mState == TankConst.CMD_SKILL || mState == TankConst.CMD_STOP || mState == TankConst.CMD_ATTACK1 || mState == TankConst.CMD_ATTACK2 || mState == TankConst.CMD_ATTACK3 || mState == TankConst.CMD_ATTACK4 || mState == TankConst.CMD_BEATTACK || mState == TankConst.CMD_BEATTACKBACK || mState == TankConst.CMD_BEATTACKFLY || mState == TankConst.CMD_STANDUP)
		{
			needBreak = true;
		}
		if (needBreak)
		{
			// During an attack the stick direction is stored, and CheckFaceForward applies it when
			// the next combo hit starts.
			if (mState == TankConst.CMD_ATTACK1 || mState == TankConst.CMD_ATTACK2 || mState == TankConst.CMD_ATTACK3 || mState == TankConst.CMD_ATTACK4 )
			{

				this.mNeedFaceForward = true;
				this.mForward = vec;
			}
			return;
		}
		
		StopTrail ();
		mMoveVec = vec;
		// Each call moves the speed toward mSpeedMax through LTool.Lerp with factor 0.005 while it
		// is below the maximum, so holding the stick ramps up.
		if(mSpeed<mSpeedMax)
		{
			mSpeed = LTool.Lerp (mSpeed, mSpeedMax, 0.005f);
		}
		
		// Only the first move call from idle queues CMD_MOVE and starts the run clip; later calls
		// just update the vector and speed, and mState keeps its value.
		if ( mCommand == TankConst.CMD_NONE)
		{
			mCommands.Add(TankConst.CMD_MOVE);
			mAnim.Play ("run");
			mClip = mAnim.GetClip ("run");
			mCommand = TankConst.CMD_MOVE;
		}
	}
	
	private void SetCommandStopMove()
	{
		bool needBreak = false;
		// Ends movement only from idle or move; other actions end through their own completion
		// calls.
		if (mState == TankConst.CMD_SKILL || mState == TankConst.CMD_STOP || mState == TankConst.CMD_ATTACK1 || mState == TankConst.CMD_ATTACK2 || mState == TankConst.CMD_ATTACK3 || mState == TankConst.CMD_ATTACK4 || mState == TankConst.CMD_BEATTACK || mState == TankConst.CMD_BEATTACKBACK || mState == TankConst.CMD_BEATTACKFLY|| mState == TankConst.CMD_ROLE_DIE|| mState == TankConst.CMD_STANDUP)
		{
			needBreak = true;
		}
		
		if (needBreak)
		{
			return;
		}
		
		StopTrail ();
		mState = -1;
		mCommands.Clear ();
		mCommand = TankConst.CMD_NONE;
		
		if (mAnim.GetClip("stand")!=null)
		{
			mAnim.Play("stand");
			mClip = mAnim.GetClip("stand");
		}
		mSpeed = 0;
	}
	

	
	private void SetCommandSkill(int skillIndex)
	{
		bool needBreak = false;
		// A skill may interrupt attacks and the light hit reaction, but not death, stop,
		// knockback, flying or standing up.
		if (mState == TankConst.CMD_ROLE_DIE|| mState == TankConst.CMD_STOP ||  mState == TankConst.CMD_BEATTACKBACK || mState == TankConst.CMD_BEATTACKFLY || mState == TankConst.CMD_STANDUP)
		{
			needBreak = true;
		}
		if (needBreak)
		{
			return;
		}
		StopTrail ();
		mCommands.Clear ();
		mCommands.Add (TankConst.CMD_SKILL);
		// skillIndex is passed on, but PlaySkill always plays the single "skill" clip.
		PlaySkill (skillIndex);
		
		
		mState = TankConst.CMD_SKILL;
		mCommand = TankConst.CMD_SKILL;
	}

	/// <summary>
	/// 强制释放技能
	/// </summary>
	public void ForcePlaySkill()
	{
		// Skips every state check, so it interrupts even death or a stop.
		mCommands.Clear ();
		mCommands.Add (TankConst.CMD_SKILL);
		PlaySkill (0);
		mState = TankConst.CMD_SKILL;
		mCommand = TankConst.CMD_SKILL;

		if (PlaySkillCallBack != null)
		{
			PlaySkillCallBack.Invoke ();
		}
	}

	private void PlaySkill(int index)
	{
		mAnim.Play ("skill");
		mClip = mAnim.GetClip ("skill");
	}
	
	private void SetCommandBeAttack()
	{
		bool needBreak = false;
		
		// Player, NPC and NPCMON roles ignore a light hit during attacks, skills and other
		// reactions; other role types always react.
		if (mRoleType == TankConst.ROLE_PLAYER || mRoleType == TankConst.ROLE_NPC || mRoleType == TankConst.ROLE_NPCMON)
		{
			if (mState == TankConst.CMD_SKILL || mState == TankConst.CMD_STOP || mState == TankConst.CMD_ATTACK1 || mState == TankConst.CMD_ATTACK2 || mState == TankConst.CMD_ATTACK3 || mState == TankConst.CMD_ATTACK4 || mState == TankConst.CMD_BEATTACK || mState == TankConst.CMD_BEATTACKBACK || mState == TankConst.CMD_BEATTACKFLY || mState == TankConst.CMD_STANDUP || mState == TankConst.CMD_ROLE_DIE)
			{
				needBreak = true;
			}
		}
		else
		{
			needBreak = false;
		}
		
		// The hit sound plays even when the reaction itself is refused.
		if (mBeAttackSound != string.Empty)
		{
			FightSoundManager.Instance.PlaySound(mBeAttackSound);
		}
		
		if (needBreak)
		{
			return;
		}
		
		StopTrail ();
		mCommands.Clear ();
		mCommands.Add (TankConst.CMD_BEATTACK);
		
		mCommand = TankConst.CMD_BEATTACK;
		
		if (mAnim.GetClip ("damage1") != null)
		{
			mAnim.Play ("damage1");
			mClip = mAnim.GetClip ("damage1");
		}
		
		
		mState = TankConst.CMD_BEATTACK;
	}

	private void SetCommandBeAttackBack()
	{
		bool needBreak = false;
		if (mRoleType == TankConst.ROLE_PLAYER || mRoleType == TankConst.ROLE_NPC || mRoleType == TankConst.ROLE_NPCMON)
		{
			// Unlike the light hit, knockback can interrupt attack1 and a light hit reaction.
			if (mState == TankConst.CMD_SKILL || mState == TankConst.CMD_STOP || mState == TankConst.CMD_ATTACK2 || mState == TankConst.CMD_ATTACK3 || mState == TankConst.CMD_ATTACK4 || mState == TankConst.CMD_BEATTACKBACK || mState == TankConst.CMD_BEATTACKFLY || mState == TankConst.CMD_STANDUP || mState == TankConst.CMD_ROLE_DIE)
			{
				needBreak = true;
			}
		}
		else
		{
			needBreak = false;
		}
		
		if (mBeAttackSound != string.Empty)
		{
			FightSoundManager.Instance.PlaySound(mBeAttackSound);
		}
		
		if (needBreak)
		{
			return;
		}
		
		StopTrail ();
		mCommands.Clear ();
		mCommands.Add (TankConst.CMD_BEATTACKBACK);
		if (mAnim.GetClip ("damage2") != null)
		{
			mAnim.Play ("damage2");
			mClip = mAnim.GetClip ("damage2");
		}
		
		mState = TankConst.CMD_BEATTACKBACK;
		mCommand = TankConst.CMD_BEATTACKBACK;
	}

	private void SetCommandBeAttackFly()
	{
		bool needBreak = false;
		// The flying reaction is refused only during a skill, a stop or death, so it interrupts
		// attacks and other hit reactions for every role type.
		if (mState == TankConst.CMD_SKILL || mState == TankConst.CMD_STOP|| mState == TankConst.CMD_ROLE_DIE)
		{
			needBreak = true;
		}
		else
		{
			needBreak = false;
		}
		
		if (mBeAttackSound != string.Empty)
		{
			FightSoundManager.Instance.PlaySound(mBeAttackSound);
		}
		
		if (needBreak)
		{
			return;
		}
		
		StopTrail ();

		mCommands.Clear ();
		mCommands.Add (TankConst.CMD_BEATTACKFLY);
		
		if (mAnim.GetClip ("damage3") != null)
		{
			mAnim.Play ("damage3");
			mClip = mAnim.GetClip ("damage3");
		}
		
		mState = TankConst.CMD_BEATTACKFLY;
		mCommand = TankConst.CMD_BEATTACKFLY;
	}

    /// <summary>
    /// 根据攻击距离判断攻击方式
    /// </summary>
    public void Attack1DamageCheck()
    {
		// With the default distance of 3, damage is released through list 1; a distance of 5 or
		// more, for example SetAttackDistance(8), calls FarAttackCallBack instead.
		if (mAttackDistance < 5)
        {
            this.GetComponent<DamageController>().ReleaseDamageList(1);
        }
        else
		{
			if (FarAttackCallBack != null)
			{
				FarAttackCallBack.Invoke ();
			}
		}
    }
	private void CheckFaceForward()
	{
		// Applies a stored direction only once, then clears the flag.
		if (mNeedFaceForward)
		{
			mNeedFaceForward = false;
			this.transform.forward = mForward;
		}
	}
	public void Attack1ToStand()
	{
		// The player goes on to attack2 only if a press is buffered; otherwise nothing changes
		// until Attack1Complete returns to idle.
		if (mRoleType == TankConst.ROLE_PLAYER )
		{
			if (mRoleAttackCommand == 1)
			{
				mRoleAttackCommand = -1;
				CheckFaceForward();
				PlayAttack2();
			}
		}
		else
		{
			// For other roles the queue drives the chain: [ATTACK1, ATTACK2] becomes [ATTACK2],
			// the new first entry is ATTACK2 and it plays; an empty queue returns to idle.
			if (mCommands.Contains(TankConst.CMD_ATTACK1))
			{
				mCommands.Remove(TankConst.CMD_ATTACK1);
			}
			
			if (mCommands.Count > 0)
			{
				mCommand = mCommands[0];
				if (mCommand == TankConst.CMD_ATTACK2)
				{
					CheckFaceForward();

					PlayAttack2();
				}
			}
			else
			{
				this.SetCommandNone();
			}
		}
	}

	public void Attack1Complete()
	{
		this.SetCommandNone();
	}

	public void SetState(int state)
	{
		this.mState = state;
	}


	public void Attack2DamageCheck()
	{
		if(mAttackSound2 != string.Empty)
		{
			FightSoundManager.Instance.PlaySound(mAttackSound2);
		}
		this.GetComponent<DamageController>().ReleaseDamageList(2);
		CameraController.Instance.Shake("shake1",0.1f,0.2f);
	}

	public void Attack2ToStand()
	{
		if (mRoleType == TankConst.ROLE_PLAYER )
		{
			if (mRoleAttackCommand == 1)
			{
				mRoleAttackCommand = -1;
				
				CheckFaceForward();
				PlayAttack3();
			}
		}
		else
		{
			if (mCommands.Contains(TankConst.CMD_ATTACK2))
			{
				mCommands.Remove(TankConst.CMD_ATTACK2);
			}
			
			if (mCommands.Count > 0)
			{
				mCommand = mCommands[0];
				if (mCommand == TankConst.CMD_ATTACK3)
				{
					CheckFaceForward();

					PlayAttack3();
				}
			}
			else
			{
				// An empty queue clears state and command without playing the stand clip.
				mState = -1;
				mCommand = TankConst.CMD_NONE;
			}
		}
	}

	
	public void Attack2Complete()
	{
		this.SetCommandNone();
	}

	public void Attack3DamageCheck()
	{
		this.GetComponent<DamageController>().ReleaseDamageList(3);
		CameraController.Instance.Shake("shake2",0.1f,1f);
	}
	
	public void Attack3ToStand()
	{
		if (mRoleType == TankConst.ROLE_PLAYER )
		{
			if (mRoleAttackCommand == 1)
			{
				mRoleAttackCommand = -1;
				CheckFaceForward();
				PlayAttack4();
			}
		}
		else
		{
			if (mCommands.Contains(TankConst.CMD_ATTACK3))
			{
				mCommands.Remove(TankConst.CMD_ATTACK3);
			}
			
			if (mCommands.Count > 0)
			{
				mCommand = mCommands[0];
				if (mCommand == TankConst.CMD_ATTACK4)
				{
					CheckFaceForward();

					PlayAttack4 ();
				}
			}
			else
			{
				mState = -1;
				mCommand = TankConst.CMD_NONE;
			}
		}
	}
	
	public void Attack3Complete()
	{
		this.SetCommandNone();
	}


	public void Attack4DamageCheck()
	{
		// Uses the same damage list as attack3, with a longer and stronger shake.
		this.GetComponent<DamageController>().ReleaseDamageList(3);
		CameraController.Instance.Shake("shake2",0.5f,3f);
	}

	
	public void Attack4ToStand()
	{
		// There is no later hit, so this only removes ATTACK4 and clears the state once the queue
		// is empty.
		if (mCommands.Contains(TankConst.CMD_ATTACK4))
		{
			mCommands.Remove(TankConst.CMD_ATTACK4);
		}
		
		if (mCommands.Count == 0)
		{
			mState = -1;
			mCommand = TankConst.CMD_NONE;
		}
	}
	
	public void Attack4Complete()
	{
		this.SetCommandNone();
	}

	public void DieComplete()
	{
		if (this.mRoleType == TankConst.ROLE_BOSS)
		{
			// A boss is marked finished so that later SetCommandDie calls do nothing.
			mBossDieComplete = true;
		}
		this.GetComponent<DamageController> ().SetDamageDie ();
	}

	public void BeAttackToStand()
	{
		// When a reaction ends, characters with hit points left go idle and others die.
		if (mCurrentHp > 0)
		{
			SetCommandNone ();
		}
		else
		{
			SetCommandDie ();
		}
	}

	public void BeAttackBackToStand()
	{
		if (mCurrentHp > 0)
		{
			SetCommandNone ();
		}
		else
		{
			SetCommandDie ();
		}
	}

	public void BeAttackFlyToStandUp()
	{
        if (mCurrentHp > 0)
        {
		    SetCommandStandUp ();
        }
        else
        {
            // If mState is still CMD_BEATTACKFLY here, SetCommandDie returns without changes, and
            // the direct SetDamageDie call below still runs.
            SetCommandDie();
			this.GetComponent<DamageController> ().SetDamageDie ();
        }
	}

	public void StandUpComplete()
	{
		SetCommandNone ();
	}


	public void SkillComplete()
	{
		this.SetCommandNone();
	}

	//角色走路音效
	public void WalkSound()
	{
		// Only the player gets footstep sounds and dust.
		if (mRoleType == TankConst.ROLE_PLAYER)
		{
			FightSoundManager.Instance.PlayStaticSound();
			WalkEffect();
		}
	}

	public void PlayBeAttackSound()
	{
		if (mBeAttackSound != string.Empty)
		{
			FightSoundManager.Instance.PlaySound(mBeAttackSound);
		}
	}

	private void WalkEffect()
	{
		string path = "force/effect/yan";
		
		
		// A pooled instance is reused and its particles restarted; otherwise the effect is loaded
		// by its asset bundle name and created, and either way it goes back to the pool after 5
		// seconds.
		if (ObjectPool.Instance.InPool (path))
		{
			GameObject go = ObjectPool.Instance.GetPool(path);

			if (go == null)
			{
				return;
			}
			go.transform.parent = this.transform.parent;
			
			go.transform.localPosition = this.transform.localPosition;
			go.transform.forward = this.transform.forward;
			ParticleSystem ps = go.GetComponent<ParticleSystem>();
			if (ps != null)
			{
				ps.Clear();
				ps.Play();
			}
			StartCoroutine(DelayDestroy(go));
		}
		else
		{
			string abName = ComTool.GetABNameByPath (path);
			
			Object res = IResManager.Instance.GetRes(path,abName);

			if (res == null)
			{
				return;
			}
			
			GameObject go = GameObjectTool.Instantiate(res);
			if (go == null)
				return;
			go.transform.parent = this.transform.parent;
			
			go.transform.localPosition = this.transform.localPosition;
			go.transform.forward = this.transform.forward;
			go.name = path;
			StartCoroutine(DelayDestroy(go));
		}



	}

	private IEnumerator DelayDestroy(GameObject go)
	{
		yield return new WaitForSeconds (5);
		ObjectPool.Instance.AddPool (go);
	}

	private Vector3 mOldPos;

	public void ShowTime()
	{
		this.GetComponent<NavMeshAgent>().enabled = false;
		mOldPos = this.transform.localPosition;
		// Lifts the character 2 units and drops it back to its old local position in 0.2 seconds;
		// the agent stays off during the drop.
		this.transform.localPosition += new Vector3 (0, 2f ,0);
		// iTween calls OnShowTimeComplete by name on this object when the drop ends, which shakes
		// the camera and turns the agent back on.
		iTween.MoveTo (this.gameObject, iTween.Hash ("time", 0.2f, "islocal", true, "position", mOldPos, "oncompletetarget", this.gameObject, "oncomplete", "OnShowTimeComplete","easeType", iTween.EaseType.linear));
	}
	
	private void OnShowTimeComplete()
	{
		CameraController.Instance.Shake ("shake1", 2, .5f);
		this.GetComponent<NavMeshAgent>().enabled = true;
	}

	protected void FixedUpdate()
	{
	}
	
	protected void Update ()
	{
		if (IHelp.GetGamePause() || IHelp.GetFightOver())
		{
			return;
		}
		// Death is checked every frame once hit points are set, before any move.
		if (mHpInited && mCurrentHp <= 0)
		{
			SetCommandDie();
		}
		if (mCommand == TankConst.CMD_NONE)
			return;
		if (mCommands.Count == 0)
		{
			return;
		}
	
		if (mCommand == TankConst.CMD_MOVE)
		{
			if (mSpeed > 0)
			{
				// Scales the step to a 60 fps baseline: at a target of 30 fps the factor is 2, so
				// a speed of 0.075 moves 0.15 units per frame along mMoveVec.
				this.transform.position += (mMoveVec * mSpeed*(60/(float)Application.targetFrameRate));
                this.transform.forward = mMoveVec;
			}
		}
		else
		{
			return;
			
		}
	}

	void OnDestroy()
	{
        FarAttackCallBack = null;
        PlaySkillCallBack = null;
	}
}
