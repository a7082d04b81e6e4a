/*
 * Runs the aiming step before a fight. Update swings the arrow back and forth between minAngle and
 * maxAngle. StartShoot freezes the arrow, scores how close it stopped to midAngle, plays the shot,
 * shows a rating tip and starts the battle. Init must run once so that Reset can restore the
 * arrow's start position; Reset reopens aiming for the next level.
 */
using Battle.Controller;
using DG.Tweening;
using RenteNor.Singleton;
using UI;
using UI.UiControllers;
using UI.Utils;
using UnityEngine;

namespace Judge
{
    public class JudgeController: SingletonMonoBehaviour<JudgeController>
    {
        //中心点瞄准区的角度区间
        public float minAngle = -143.1f;
        public float midAngle = -90.0f;
        public float maxAngle = -36.0f;

        private readonly float _baseScale = 4.0f;
        /// <summary>
        /// Swing speed in degrees per second: starting from midAngle, the arrow reaches maxAngle in
        /// 0.54 s.
        /// </summary>
        private float Speed = 100.0f;

        //箭矢
        public GameObject arrow;
        public GameObject arrowHead;
        //中心点瞄准区
        public GameObject JudgeBar;
        //拖尾
        public GameObject JudgeTrail;
        public Transform fxTransform;
        //箭的初始位置
        private Vector3 _arrowOriginPosition;

        private int _moveDirection = 1;
        private bool _canShoot;
        private bool _initialized;
        private bool _running = true;
        private float _currentAngle;

        private void Start()
        {
        }

        public void Init()
        {
            if (_initialized)
            {
                return;
            }
            
            _initialized = true;

            _arrowOriginPosition = arrow.transform.localPosition;

            ResetAngle();
        }

        public void ResetAngle()
        {    
            _currentAngle = midAngle;
            _canShoot = true;
        }

        /// <summary>
        /// Moves the angle by Speed times frame time and turns back at each bound, clamping so it
        /// never passes minAngle or maxAngle.
        /// </summary>
        private void Update()
        {
            if (!_running)
            {
                return;
            }
            float rot = _currentAngle;
            rot += _moveDirection * Speed * Time.deltaTime;
            if (_moveDirection == 1 && rot >= maxAngle)
            {
                _moveDirection = -1;
                rot = maxAngle;
            }
            if (_moveDirection == -1 && rot <= minAngle)
            {
                _moveDirection = 1;
                rot = minAngle;
            }
            _currentAngle = rot;
            arrow.transform.localRotation = Quaternion.Euler(90.0f, rot, 0);
        }

        System.Collections.IEnumerator Shoot()
        {
            JudgeTrail.SetActive(true);
            // Distance from center relative to the center-to-minAngle span: 0 at midAngle and 1 at
            // minAngle.
            float accuracy = Mathf.Abs(midAngle - _currentAngle);
            accuracy /= Mathf.Abs(midAngle - minAngle);
            // The score is 1.3 at center and 0 at minAngle. maxAngle lies 54 degrees from center
            // against a 53.1-degree span, so it scores about -0.02.
            accuracy = (1 - accuracy) * 1.3f;

            _canShoot = false;
            // Stops Update so the angle stays where the shot was taken.
            _running = false;
            arrow.transform.DOScale(0.95f * _baseScale, 0.5f);
            yield return new WaitForSeconds(0.7f);
            //弓箭复原
            arrow.transform.DOScale(1.0f * _baseScale, 0.3f);
            //蓄力
            yield return new WaitForSeconds(0.1f);
            //飞
            float moveTime = 0.5f;
            Vector3 start = arrow.transform.position;
            Vector3 dir = (arrowHead.transform.position - start).normalized;
            // Flies 40 units along the line from the arrow to its head.
            Vector3 target = start + dir * 40;
            arrow.transform.DOMove(target, moveTime);
            yield return new WaitForSeconds(0.06f);
            ShowTips(accuracy);
            yield return new WaitForSeconds(moveTime);
            arrow.GetComponent<Arrow>().FadeOut();
            JudgeBar.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
            // After the flight, hides the showing UI and fades in FightUi. The fight then starts
            // with 1.3 when needPerfectFight is set and otherwise with the score, while the tip
            // above still shows the real score.
            SingletonMonoBehaviour<UIManager>.Instance.GetShowingUi().Hide(BaseUi.HideType.FadeOut, 0.1f, 0.12f, () =>
            {
                SingletonMonoBehaviour<UIManager>.Instance.ShowUi("FightUi", BaseUi.ShowType.FadeIn, 1, 0.08f, null,
                    0.1f);
            });
            //具体战斗逻辑
            SingletonMonoBehaviour<BattleController>.Instance.StartFight(SingletonMonoBehaviour<Global>.Instance.needPerfectFight ? 1.3f: accuracy);
        }

        /// <summary>
        /// A score of 1.2 or more, which means within about 4.1 degrees of center, gets the top
        /// rating and adds daily task progress. A score above 0.5, within about 32.7 degrees, gets
        /// the middle rating, and anything else gets the lowest.
        /// </summary>
        private void ShowTips(float value)
        {
            Debug.Log(value);
            if (value >= 1.2f)
            {
                SingletonMonoBehaviour<GlobalUiTipsManager>.Instance.ShowJudgeTips("完美出击", 0);
                SingletonMonoBehaviour<DailyTaskManager>.Instance.UpdateProgress(DailyTaskManager.TaskType.Perfect, 1);
            }
            else if (value < 1.2f && value > 0.5f)
            {
                SingletonMonoBehaviour<GlobalUiTipsManager>.Instance.ShowJudgeTips("很好", 1);
            }
            else
            {
                SingletonMonoBehaviour<GlobalUiTipsManager>.Instance.ShowJudgeTips("哎呀", 2);
            }
        }

        public void Reset()
        {
            JudgeTrail.SetActive(false);
            arrow.GetComponent<Arrow>().FadeIn();
            JudgeBar.GetComponent<SpriteRenderer>().DOFade(1, 0);
            // Init is the only place the start position is captured, so before Init the arrow
            // keeps its current position.
            if (_initialized)
            {
                arrow.transform.localPosition = _arrowOriginPosition;
            }
            _canShoot = true;
            _running = true;
            ResetAngle();
        }

        public void StartShoot()
        {
            // Each call starts its own Shoot coroutine.
            StartCoroutine(Shoot());
        }

        public void ShowOrHide(bool show)
        {
            this.gameObject.SetActive(show);
        }

    }
}
