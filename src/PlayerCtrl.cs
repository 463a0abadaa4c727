/*
 * The player: runs around its dial each frame of play and reacts to what it touches. Items are
 * taken, enemies damage it (not while jumping, invincible or behind a barrier), buttons show
 * ladders, ladders carry it up a dial, portals and open goals are reported. Boosts change its
 * speed, direction, jump and score rate for their time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PlayerCtrl : MonoBehaviour
{
	const float SPEED = 40f;			// 移動速度(度/秒)
	/// <summary>
	/// An object within 8 degrees either side of the player counts as touched; at 40 degrees a
	/// second, crossing that 16-degree window takes 0.4 s.
	/// </summary>
	const float HIT_ANGLE = 8f;			// 接触とみなす角度
	const float JUMP_TIME = 0.6f;		// ジャンプ時間
	const float CLIMB_TIME = 1f;		// はしごを登る時間
	const float INVINCIBLE_TIME = 2f;	// ダメージ後の無敵時間

	public DialCtrl _dial { get; private set; }
	public float _angle { get; private set; }
	public int _followerCount { get; private set; }	// 連れている仲間の数
	public bool _wasGoaled { get; private set; }
	public bool _isOnLadder { get; private set; }
	public bool _isHighJumping { get; private set; }
	public bool _isJumping { get { return m_JumpTime > 0f; } }

	private DialsCtrl m_Dials;
	private Func<PlayState> m_GetState;
	private UnityAction m_OnGoal;
	private UnityAction<StageItemBase> m_OnGetItem;
	private UnityAction<float> m_OnDamaged;
	private UnityAction<PortalCtrl> m_OnHitPortal;
	private UnityAction m_OnJump;

	private float m_JumpTime;
	private float m_ClimbTime;
	private float m_InvincibleTime;
	/// <summary>
	/// Boost times count down each frame; a stored value is read only while its time is above zero.
	/// </summary>
	private Dictionary<BoostType, float> m_BoostTimes = new Dictionary<BoostType, float>();
	private Dictionary<BoostType, float> m_BoostValues = new Dictionary<BoostType, float>();
	/// <summary>
	/// Objects touched in the last frame; onTouch fires only when an object first enters this set.
	/// </summary>
	private HashSet<Transform> m_Touching = new HashSet<Transform>();

	public void initialize(DialsCtrl iDials, Func<PlayState> iGetState, UnityAction iOnGoal, UnityAction<StageItemBase> iOnGetItem,
		UnityAction<float> iOnDamaged, UnityAction<PortalCtrl> iOnHitPortal, UnityAction iOnJump)
	{
		m_Dials = iDials;
		m_GetState = iGetState;
		m_OnGoal = iOnGoal;
		m_OnGetItem = iOnGetItem;
		m_OnDamaged = iOnDamaged;
		m_OnHitPortal = iOnHitPortal;
		m_OnJump = iOnJump;
	}

	/// <summary>Puts the player on a dial at an angle, touching nothing yet (start, portals, ladders).</summary>
	public void setPosition(DialCtrl iDial, float iAngle)
	{
		m_Touching.Clear();
		moveTo(iDial, iAngle);
	}

	/// <summary>Moves the player, still touching what it touched.</summary>
	private void moveTo(DialCtrl iDial, float iAngle)
	{
		_dial = iDial;
		_angle = iAngle;
		if (_dial == null) return;
		// Angle 0 points along +Z and 90 along +X, so 90 degrees puts the player at the dial
		// centre plus (RADIUS, 0, 0), level with the dial.
		transform.position = _dial.transform.position + new Vector3(Mathf.Sin(iAngle * Mathf.Deg2Rad), 0f, Mathf.Cos(iAngle * Mathf.Deg2Rad)) * DialCtrl.RADIUS;
	}

	/// <summary>Moves to the portal's pair; the pair's own touch is ignored until the player leaves it.</summary>
	public void setPortalPosition(PortalCtrl iPortal)
	{
		setPosition(iPortal._pair._dial, iPortal._pair.transform.localEulerAngles.y);
		// Without this, the player lands inside the pair's touch window and would be sent straight
		// back.
		m_Touching.Add(iPortal._pair.transform);
	}

	public void callJump()
	{
		if (m_GetState() != PlayState.Play || _isJumping || _isOnLadder) return;
		_isHighJumping = isBoosted(BoostType.HighJump);
		// A HighJump value of 3 gives 1.8 s in the air; a value of 0 or less falls back to 2,
		// giving 1.2 s.
		m_JumpTime = _isHighJumping ? JUMP_TIME * getBoostValue(BoostType.HighJump, 2f) : JUMP_TIME;
		if (m_OnJump != null) m_OnJump();
	}

	public void callInvincible()
	{
		m_InvincibleTime = INVINCIBLE_TIME;
	}

	/// <summary>Starts a boost on the player for its time; false while the same boost still runs.</summary>
	public bool tryExecUnitBoost(BoostType iBoostType, float iActivateTime, float iActivateValue)
	{
		// A running boost is not extended or replaced; the caller learns this from the false
		// result.
		if (isBoosted(iBoostType)) return false;
		m_BoostTimes[iBoostType] = iActivateTime;
		m_BoostValues[iBoostType] = iActivateValue;
		return true;
	}

	public bool isBoosted(BoostType iBoostType)
	{
		float aTime;
		return m_BoostTimes.TryGetValue(iBoostType, out aTime) && aTime > 0f;
	}

	private float getBoostValue(BoostType iBoostType, float iDefault)
	{
		return isBoosted(iBoostType) && m_BoostValues[iBoostType] > 0f ? m_BoostValues[iBoostType] : iDefault;
	}

	private void Update()
	{
		if (_dial == null || m_GetState == null || m_GetState() != PlayState.Play) return;
		float aDelta = Time.deltaTime;
		// The keys are copied first so the dictionary can be written while looping.
		foreach (BoostType aType in new List<BoostType>(m_BoostTimes.Keys)) m_BoostTimes[aType] -= aDelta;
		m_InvincibleTime -= aDelta;
		if (m_JumpTime > 0f && (m_JumpTime -= aDelta) <= 0f) _isHighJumping = false;

		// While climbing, the player neither moves nor touches anything; after CLIMB_TIME it is
		// put on the upper dial at the same angle, with its touches cleared.
		if (_isOnLadder)
		{
			if ((m_ClimbTime -= aDelta) <= 0f)
			{
				_isOnLadder = false;
				setPosition(_dial._upper, _angle);
			}
			return;
		}

		float aDirection = isBoosted(BoostType.ReverseMove) ? -1f : 1f;
		// With SpeedUp at 1.5 and a 0.02 s frame the step is 1.2 degrees; reversed from 0.5 it
		// wraps to 359.3.
		moveTo(_dial, Mathf.Repeat(_angle + aDirection * SPEED * getBoostValue(BoostType.SpeedUp, 1f) * aDelta, 360f));
		checkTouches();
	}

	private void checkTouches()
	{
		HashSet<Transform> aTouching = new HashSet<Transform>();
		foreach (Transform aObject in _dial.getObjects())
		{
			// Folds the gap into 0 to 180: an object at 355 with the player at 3 gives Repeat(532,
			// 360) = 172, minus 180 is -8, so 8, which is a touch.
			float aDiff = Mathf.Abs(Mathf.Repeat(aObject.localEulerAngles.y - _angle + 180f, 360f) - 180f);
			if (aDiff > HIT_ANGLE) continue;
			aTouching.Add(aObject);
			if (!m_Touching.Contains(aObject)) onTouch(aObject);
		}
		// An object that leaves and comes back is touched again.
		m_Touching = aTouching;
	}

	private void onTouch(Transform iObject)
	{
		StageItemBase aItem = iObject.GetComponent<StageItemBase>();
		if (aItem != null)
		{
			// An item that can't be taken ends the check; it is never tested as an enemy or
			// anything else.
			if (!aItem.tryGet()) return;
			// The score rate is fixed at the moment of pickup.
			if (aItem is ScoreItemCtrl) ((ScoreItemCtrl)aItem).setScoreRate(getBoostValue(BoostType.UpScoreRate, 1f));
			if (aItem._entity != null && aItem._entity.item_type != null && aItem._entity.item_type.ToLower() == "follower") _followerCount++;
			m_OnGetItem(aItem);
			return;
		}
		EnemyCtrl aEnemy = iObject.GetComponent<EnemyCtrl>();
		if (aEnemy != null)
		{
			if (_isJumping || m_InvincibleTime > 0f) return;
			if (isBoosted(BoostType.Barrier))
			{
				// A barrier absorbs one hit and ends; either way the player then gets
				// INVINCIBLE_TIME.
				m_BoostTimes[BoostType.Barrier] = 0f;
			}
			else
			{
				m_OnDamaged(aEnemy._entity.damage_num);
			}
			callInvincible();
			return;
		}
		PortalCtrl aPortal = iObject.GetComponent<PortalCtrl>();
		if (aPortal != null)
		{
			if (aPortal.isEnabled()) m_OnHitPortal(aPortal);
			return;
		}
		GoalCtrl aGoal = iObject.GetComponent<GoalCtrl>();
		if (aGoal != null)
		{
			// _wasGoaled makes the goal report happen once, even if the player passes an open goal
			// again.
			if (aGoal._isOpen && !_wasGoaled)
			{
				_wasGoaled = true;
				m_OnGoal();
			}
			return;
		}
		GoalGimmickTriggerCtrl aTrigger = iObject.GetComponent<GoalGimmickTriggerCtrl>();
		if (aTrigger != null)
		{
			aTrigger.turnOn();
		}
		else if (iObject.name.StartsWith("Button:"))
		{
			// "Button:A" passes "A" to the dials.
			m_Dials.pressButton(iObject.name.Substring("Button:".Length));
		}
		else if (iObject.name.StartsWith("Ladder:") && _dial._upper != null && !_isJumping)
		{
			// Climbing starts only with an upper dial above and not mid-jump.
			_isOnLadder = true;
			m_ClimbTime = CLIMB_TIME;
		}
	}
}
