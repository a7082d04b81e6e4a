/*
 * Shared soldier component that each soldier type extends. It owns the stats, a state machine
 * ticked from Update and FixedUpdate, rigidbody movement along MoveDirection, and damage handling.
 * Subclasses override Attack: they check CanAttack, choose a target, then call base.Attack to
 * shake the screen and stamp the cooldown. Troop comes through squad, so squad must be assigned
 * before Init, StartFight or any attack runs. On death the soldier switches to state 4, becomes
 * kinematic and reports to its troop.
 */
using Battle.Squad;
using Battle.Soldier.State;
using Battle.Troop;
using DefaultNamespace;
using DG.Tweening;
using RenteNor.Singleton;
using StateMachine;
using System;
using System.Collections;
using System.Collections.Generic;
using AnimationInstancing;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Battle.Soldier
{
    public partial class BaseSoldier : MonoBehaviour
    {

        
        /// <summary>
        /// Shared counter for ids; each Init takes the current value and advances it, and nothing
        /// here resets it.
        /// </summary>
        public static int SOLDIER_ID_GENERATOR = 0;

        #region Properties

        private static readonly int Diffuse = Shader.PropertyToID("_Diffuse");

        public Material SoldierMaterial
        {
            get
            {
                return _soldierMaterial;
            }
            // Assigns the same material to every child SkinnedMeshRenderer as sharedMaterial, so
            // ChangeColor recolours every renderer that uses this material.
            set
            {
                _soldierMaterial = value;
                SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (SkinnedMeshRenderer skinnedMeshRenderer in renderers)
                {
                    skinnedMeshRenderer.sharedMaterial = value;
                }
            }
        }

        public BattleSquad squad;

        public BaseSoldier currentTarget;


        public BattleTroop Troop
        {
            // Troop reads squad.troop, so it fails until squad is set.
            get { return squad.troop; }
        }

        public bool Dead { get => _dead; set => _dead = value; }
        public Vector3 MoveDirection { get => _moveDirection; set => _moveDirection = value; }
        public int SoldierId
        {
            get
            {
                return _soldierID;
            }
        }

        public float AttackRange  // 攻击范围，可以看到有攻击动画的最开始节点
        {
            get
            {
                return attackRange;
            }
        }

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// Random.Range with int arguments gives 2 to 5, so each soldier gets a whole-number turn
        /// sensitivity.
        /// </summary>
        protected virtual void Awake()
        {
            _rigidbody = GetComponent<Rigidbody>();
            _capsuleCollider = GetComponent<CapsuleCollider>();
            _rotateSensitivity = Random.Range(2, 6);
            _animationInstancing = GetComponentInChildren<AnimationInstancing.AnimationInstancing>();
        }

        private void Start()
        {
        }

        #endregion

        /// <summary>
        /// States are keyed by int; 4 is the dead state that OnAttacked switches to.
        /// </summary>
        public BaseSoldier()
        {
            _stateMachine = new FSMStateMachine<BaseSoldier>(this);
            _stateMachine.RegisterStateType(State.Move, typeof(SoldierMoveState));
            _stateMachine.RegisterStateType(State.Idle, typeof(SoldierIdleState));
            _stateMachine.RegisterStateType(State.Attack, typeof(SoldierAttackState));
            _stateMachine.RegisterStateType(4, typeof(SoldierDeadState));
            _stateMachine.RegisterStateType(5, typeof(TestState));
        }

        public virtual void Init()
        {
            // Ids follow the order in which Init is called.
            _soldierID = SOLDIER_ID_GENERATOR++;
            if (Troop.IsPlayer)
            {
                // Only player soldiers get a trail; it is created hidden, 0.04 above the feet.
                _trail = Instantiate(Global.Instance.soldierTrail, transform);
                _trail.transform.localPosition = Vector3.up * 0.04f;
                _trail.SetActive(false);
            }
        }
        
        public void ShowHideTrail(bool show)
        {
            // Enemy soldiers have no trail, so the call does nothing for them.
            if (_trail == null)
            {
                return;
            }

            if (show)
            {
                _trail.SetActive(true);
            }
            else
            {
                _trail.SetActive(false);
            }
        }

        public void StartFight()
        {
            if (Troop.IsPlayer)
            {
                GameObject fx = Instantiate(Global.Instance.soldierInitFx, transform);
                fx.transform.localPosition = Vector3.zero;
            }
        }

        
        /// <summary>
        /// Cooldown check. With attackRecoverTime 1 and the last attack at 3.2 s, attacking is
        /// allowed again from 4.2 s; the first attack waits until Time.time reaches
        /// attackRecoverTime.
        /// </summary>
        protected bool CanAttack()
        {
            return Time.time - _lastAttackTime >= attackRecoverTime;
        }

        /// <summary>
        /// Expects to be called only after a target is found, because the stamp at the end starts
        /// the cooldown. For ClassicSoldier it also activates every child of the object tagged
        /// AirWall, which must exist, and plays the fighting sound.
        /// </summary>
        public virtual void Attack()
        {
            SoundsAndShakeManager.Instance.Shake(); //游戏的打击震动
            //音效
            if (this is ClassicSoldier)
            {
                GameObject wall = GameObject.FindWithTag("AirWall");
                for (var i = 0; i < wall.transform.childCount;i++)
                {
                    wall.transform.GetChild(i).gameObject.SetActive(true);
                }
           
                SoundsAndShakeManager.Instance.PlaySound("fighting");
            }

            _lastAttackTime = Time.time;
        }

        public void ChangeState(int state)
        {
            _stateMachine.Change(state);
        }

        private void Update()
        {
            _stateMachine.Update();
        }
        
        private float moveSpeed = 6.5f;

        private void FixedUpdate()
        {
            
            DelayFixedUpdate();
            
        }


        float _rotateSensitivity = 1f;

        private float lastExecuteUpdateTime;

        /// <summary>
        /// The state machine runs first so it can set MoveDirection before the movement below uses
        /// it.
        /// </summary>
        private void DelayFixedUpdate()
        {
            lastExecuteUpdateTime = Time.fixedTime;
            _stateMachine.FixedUpdate();
            float fixedDeltaTime = Time.fixedDeltaTime;
            //基础运动
            _rigidbody.velocity = Vector3.zero; // 先取消所有的速度引导的直线运动，直线运动都由下面的代码中的moveVelocity实现
            if (!_dead && !_moveDirection.Equals(Vector3.zero))
            {
                // Writes back into the stored direction, so MoveDirection stays flat.
                _moveDirection.y = 0f;
                Vector3 velocity = _moveDirection;
                if (velocity.magnitude > 0f)
                {
                    //朝向计算
                    Vector3 targetDirection =
                        Vector3.Slerp(transform.forward, velocity, _rotateSensitivity * fixedDeltaTime * 100);
                    Quaternion rotation = Quaternion.LookRotation(targetDirection, Vector3.up);
                    _rigidbody.MoveRotation(rotation);
                    
                    // With a unit direction and defaults, one step is 6.5 × 1 × 0.02 × 0.5 = 0.065
                    // units, which is 3.25 units per second.
                    _rigidbody.MovePosition(_rigidbody.position + moveSpeed * moveVelocity * targetDirection * fixedDeltaTime * .5f);
                }
            }
        }

        public void ChangeColor(Color color)
        {
            // Changes the shared material, so every soldier using it changes colour;
            // SoldierMaterial must be set first.
            _soldierMaterial.SetColor("_ReplaceColor", color);
        }


        public bool IsFriend(BaseSoldier soldier)
        {
            return Troop.IsFriend(soldier);
        }

        public void OnAttacked(BaseSoldier attacker)
        {
            //将震动锁定关闭
            SoundsAndShakeManager.Instance.BattleVibrateLock = false;

            // The hit effect is created once per soldier and then replayed from its current
            // position.
            if (_onHitFx == null)
            {
                GameObject fx = Instantiate(Global.Instance.soldierOnAttackedFx, transform);
                _onHitFx = fx.GetComponent<VisualFX>();
            }

            Vector3 position = transform.position;
            // Places the effect half the collider height plus 0.8 above the pivot.
            position.y += _capsuleCollider.height / 2 + 0.8f;
            _onHitFx.transform.position = position;
            _onHitFx.Stop();
            _onHitFx.Play();

            // Damage is rounded up: attackPower 1 with Accuracy 0.3 takes 1, and 2.5 with 1.0
            // takes 3.
            hp -= (int) Math.Ceiling((attacker.attackPower * attacker.Troop.Accuracy));
            if (hp <= 0)
            {
                // Stops tweens such as knockback before the body turns kinematic and the dead
                // state takes over.
                transform.DOKill();
                SetPhysics(false);
                _stateMachine.Change(4);
                _dead = true;
                Troop.OnSoldierDead(this);
            }

            if (attacker is ArcherSoldier)
            {
                // Moves the archer by this soldier's backward vector, relative to where it is,
                // over 0.6 s.
                attacker._rigidbody.DOMove(-transform.forward, .6f).SetRelative();
            }
        }

        public void PlayAnimation(int aniIndex, Action endAction=null)
        {
            _animationInstancing.PlayAnimation(aniIndex,endAction);
        }

        #region Helpers

        public bool IsInRange(BaseSoldier enemy)
        {
            // Compares flat distance, so height difference never counts.
            return DistanceWith(enemy) <= attackRange;
        }

        public float DistanceWith(BaseSoldier other)
        {
            Vector3 otherPosition = other.transform.position;
            Vector3 ownPosition = transform.position;
            otherPosition.y = 0;
            ownPosition.y = 0;
            Vector3 distance = ownPosition - otherPosition;
            return distance.magnitude;
        }

        public void SetPhysics(bool enable)
        {
            // Disabling physics makes the body kinematic, so forces and collisions no longer move
            // it.
            _rigidbody.isKinematic = !enable;
        }

        #endregion

        #region data

        public float attackPower = 1f;
        public float attackDistance = 1f;
        public float attackRange = 1f;
        /// <summary>
        /// Seconds between attacks, read by CanAttack.
        /// </summary>
        public float attackRecoverTime = 1f;
        private Material _soldierMaterial;
        /// <summary>
        /// Multiplier on moveSpeed in the movement step.
        /// </summary>
        public float moveVelocity = 1f;
        /// <summary>
        /// Lowered by OnAttacked; death occurs at 0 or below.
        /// </summary>
        public float hp = 10f;
        private bool _dead;

        private FSMStateMachine<BaseSoldier> _stateMachine;
        private Vector3 _moveDirection;

        private int _soldierID;

        private Rigidbody _rigidbody;
        private CapsuleCollider _capsuleCollider;

        private GameObject _trail;

        private float _lastAttackTime;

        private float interval = 0.04f;

        public int rewardCoins;
        private VisualFX _onHitFx;
        private AnimationInstancing.AnimationInstancing _animationInstancing;

        #endregion



        /// <summary>
        /// Coroutine that does the same as ClassicSoldier's part of Attack after one second: shake,
        /// AirWall children on, fighting sound.
        /// </summary>
        IEnumerator WaitAttack()
        {
            yield return new WaitForSeconds(1);
            SoundsAndShakeManager.Instance.Shake();
            GameObject wall = GameObject.FindWithTag("AirWall");
            for (var i = 0; i < wall.transform.childCount; i++)
            {
                wall.transform.GetChild(i).gameObject.SetActive(true);
            }

            SoundsAndShakeManager.Instance.PlaySound("fighting");
        }
    }
}
