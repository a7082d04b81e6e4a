/*
 * A fight-screen panel that lists three daily tasks with a countdown and animates any progress
 * made since the panel was last shown. Show loads two task models from DailyTaskManager, the one
 * drawn on screen and the one from GetDailyRecTask it is compared against. It lays out the rows
 * from the first model, pushes them offscreen and runs showAll. showAll slides the rows in; where
 * progress differs, PlayProgressAnimation tweens the bars, pays rewards for finished tasks and
 * saves the newer model. Last, the two canvas groups fade in.
 */
using System.Collections;
using DG.Tweening;
using RenteNor.Singleton;
using Model;
using UI.UiControllers;
using UI.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CustomView
{
    public class FightUiDailyObjectivesView : MonoBehaviour
    {
        public Text timeText;
        public Text[] taskDescribeTexts;
        public Text[] taskRewardCoinTexts;
        public Text[] taskProgressTexts;
        public Image[] taskProgressImages;
        public GameObject[] taskCompleteObjs;

        public RectTransform[] rectTransforms;

        public CanvasGroup[] canvasGroups;
        
        public Button threeButton;

        /// <summary>
        /// The rows are drawn from this model. PlayProgressAnimation replaces it with
        /// _dailyRecTaskModel and saves it, so later comparisons start from the newest progress.
        /// </summary>
        private DailyTaskModel _dailyTaskModel;
        private DailyTaskModel _dailyRecTaskModel;
        
        /// <summary>
        /// Holds the target y for each entry of rectTransforms, captured by ResetPosition. It has
        /// five slots, so rectTransforms can have at most five entries.
        /// </summary>
        private float[] _shownY = new float[5];

        /// <summary>
        /// This is the length of each bar tween. taskCompleteAction also waits this long, so coins
        /// are paid after the bar has filled.
        /// </summary>
        private const float PROGRESS_ANIMATION_DURATION = 0.3f;

        public void Show()
        {
            // Order matters: the models must be loaded before SetAllTaskInfo reads them, and
            // ResetPosition must record the layout y values before showAll moves the rows back to
            // them.
            GetDailyTask();
            ResetPosition();
            SetAllTaskInfo();
            gameObject.SetActive(true);
            StartCoroutine(showAll());
        }

        private void SetAllTaskInfo()
        {
            threeButton.interactable = true;

            taskDescribeTexts[0].text = _dailyTaskModel.tasks[0].taskTitle;
            taskDescribeTexts[1].text = _dailyTaskModel.tasks[1].taskTitle;
            taskDescribeTexts[2].text = _dailyTaskModel.tasks[2].taskTitle;

            taskRewardCoinTexts[0].text = "" + _dailyTaskModel.tasks[0].rewards;
            taskRewardCoinTexts[1].text = "" + _dailyTaskModel.tasks[1].rewards;
            taskRewardCoinTexts[2].text = "" + _dailyTaskModel.tasks[2].rewards;

            taskProgressTexts[0].text = _dailyTaskModel.tasks[0].process + "/" + _dailyTaskModel.tasks[0].number;
            taskProgressTexts[1].text = _dailyTaskModel.tasks[1].process + "/" + _dailyTaskModel.tasks[1].number;
            taskProgressTexts[2].text = _dailyTaskModel.tasks[2].process + "/" + _dailyTaskModel.tasks[2].number;
              
            // A fill of 1 or more marks a finished task; the loop below uses it to swap the reward
            // display for the complete mark.
            taskProgressImages[0].fillAmount =
                _dailyTaskModel.tasks[0].process / _dailyTaskModel.tasks[0].number;
            taskProgressImages[1].fillAmount =
                _dailyTaskModel.tasks[1].process / _dailyTaskModel.tasks[1].number;
            taskProgressImages[2].fillAmount =
                _dailyTaskModel.tasks[2].process / _dailyTaskModel.tasks[2].number;

            for (var i = 0; i < 3; i++)
            {
                if (taskProgressImages[i].fillAmount >= 1)
                {
                    taskRewardCoinTexts[i].transform.parent.gameObject.SetActive(false);
                    taskCompleteObjs[i].SetActive(true);
                }
                else
                {
                    taskRewardCoinTexts[i].transform.parent.gameObject.SetActive(true);
                    taskCompleteObjs[i].SetActive(false);
                }
            }
        }

        private void GetDailyTask()
        {
            _dailyTaskModel = DailyTaskManager.Instance.GetDailyTask();
            _dailyRecTaskModel = DailyTaskManager.Instance.GetDailyRecTask();
        }
        
        private void Update()
        {
            UpdateTimeText();
        }

        private void UpdateTimeText()
        {
            var recTime = DailyTaskManager.Instance.GetSeconds();
            // Splits the remaining seconds into hours, minutes and seconds: 3725 becomes 01:02:05.
            // Hours are not wrapped, so 90000 shows as 25:00:00.
            timeText.text = GetTimeElement(recTime/3600) + ":" + GetTimeElement((recTime/60)%60) + ":" + GetTimeElement(recTime%60);
        }
        
        private string GetTimeElement(int value)
        {
            // Pads single digits: 7 gives 07, and 42 stays 42.
            return value < 10 ? "0" + value : "" + value;
        }

        private bool NeedPlayProgressAnimation()
        {
            for (var i = 0; i < 3; i++)
            {
                // Only the first three tasks are compared, one for each row of the UI.
                if (_dailyTaskModel.tasks[i].process != _dailyRecTaskModel.tasks[i].process)
                {
                    return true;
                }
            }

            return false;
        }

        private void PlayProgressAnimation()
        {
            var dailyProgress0 = _dailyTaskModel.tasks[0].process;
            var progressRec01 = _dailyRecTaskModel.tasks[0].process;
            var targetValue01 = progressRec01 / _dailyTaskModel.tasks[0].number;
            // A row whose progress is unchanged keeps the fill set by SetAllTaskInfo and gets no
            // tween.
            if (dailyProgress0 != progressRec01)
            {
                DOTween.To(() => taskProgressImages[0].fillAmount, a => taskProgressImages[0].fillAmount = a, targetValue01, PROGRESS_ANIMATION_DURATION).SetEase(Ease.Flash)
                    .onComplete = () =>
                {
                    // The count text changes only when the bar tween ends, so the text and the bar
                    // finish together.
                    taskProgressTexts[0].text = "" + progressRec01 + "/" + _dailyTaskModel.tasks[0].number;
                    if (targetValue01 >= 1)
                    {
                        StartCoroutine(taskCompleteAction(0));
                    }
                };
            }
            var dailyProgress1 = _dailyTaskModel.tasks[1].process;
            var progressRec02 = _dailyRecTaskModel.tasks[1].process;
            var targetValue02 = progressRec02 / _dailyTaskModel.tasks[1].number;
            if (dailyProgress1 != progressRec02)
            {
                DOTween.To(() => taskProgressImages[1].fillAmount, a => taskProgressImages[1].fillAmount = a, targetValue02, PROGRESS_ANIMATION_DURATION).SetEase(Ease.Flash)
                    .onComplete = () =>
                {
                    taskProgressTexts[1].text = "" + progressRec02 + "/" + _dailyTaskModel.tasks[1].number;
                    if (targetValue02 >= 1)
                    {
                        StartCoroutine(taskCompleteAction(1));
                    }
                };
            }
            var dailyProgress2 = _dailyTaskModel.tasks[2].process;
            var progressRec03 = _dailyRecTaskModel.tasks[2].process;
            var targetValue03 = progressRec03 / _dailyTaskModel.tasks[2].number;
            if (dailyProgress2 != progressRec03)
            {
                DOTween.To(() => taskProgressImages[2].fillAmount, a => taskProgressImages[2].fillAmount = a, targetValue03, PROGRESS_ANIMATION_DURATION).SetEase(Ease.Flash)
                    .onComplete = () =>
                {
                    taskProgressTexts[2].text = "" + progressRec03 + "/" + _dailyTaskModel.tasks[2].number;
                    if (targetValue03 >= 1)
                    {
                        StartCoroutine(taskCompleteAction(2));
                    }
                };
            }

            // This runs as soon as the tweens are started, not after they finish.
            // taskCompleteAction therefore reads the rewards from the newer model.
            _dailyTaskModel = _dailyRecTaskModel;
            DailyTaskManager.Instance.SaveDailyTask(JsonUtility.ToJson(_dailyTaskModel));
        }

        private IEnumerator taskCompleteAction(int index)
        {
            // Waiting one bar duration first means the FightUi coin count and the complete mark
            // change just after the fill animation ends.
            yield return new WaitForSeconds(PROGRESS_ANIMATION_DURATION);
            SingletonMonoBehaviour<UIManager>.Instance.GetUiScript<FightUi>().AddCoin(_dailyTaskModel.tasks[index].rewards);
            taskRewardCoinTexts[index].transform.parent.gameObject.SetActive(false);
            taskCompleteObjs[index].SetActive(true);
        }

        private IEnumerator showAll()
        {
            // Darkens the parent's Image and locks the second canvas group's button until its
            // fade-in completes at the very end.
            transform.parent.GetComponent<Image>().DOFade(0.8f, 0.3f);
            canvasGroups[1].GetComponent<Button>().enabled = false;
            for (var i = 0; i < rectTransforms.Length; i++)
            {
                rectTransforms[i].DOLocalMoveY(_shownY[i], 0.8f).SetEase(Ease.OutBack);
                rectTransforms[i].GetComponent<CanvasGroup>().DOFade(1, 0.8f);
                // The rows start 0.05 s apart, which gives a staggered 0.8 s OutBack slide back to
                // the y values saved by ResetPosition.
                yield return new WaitForSeconds(0.05f);
            }
            yield return new WaitForSeconds(0.41f);
            // When progress changed, the bars start 0.36 s later and the final fades wait another
            // 0.55 s, so the 0.3 s tweens and the reward coroutines run first.
            if (NeedPlayProgressAnimation())
            {
                yield return new WaitForSeconds(0.36f);
                PlayProgressAnimation();
                yield return new WaitForSeconds(0.55f);
            }
            
            canvasGroups[0].DOFade(1, 0.5f).SetEase(Ease.Flash).onComplete = () =>
            {
                // Killing earlier tweens and resetting the scale stops pulse loops from stacking
                // when Show runs again. A loop count of -1 makes the button swing between 1 and
                // 1.1 with no end.
                threeButton.transform.DOKill();
                threeButton.transform.localScale = Vector3.one;
                threeButton.transform.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                canvasGroups[1].DOFade(1, 0.5f).SetEase(Ease.Flash).SetDelay(0.4f).onComplete = () =>
                {
                    canvasGroups[1].GetComponent<Button>().enabled = true;
                };
            };
        }
        
        private void ResetPosition()
        {
            for (var i = 0; i < rectTransforms.Length; i++)
            {
                // The current y values are taken as the shown positions, so the rows must be at
                // their layout positions when Show is called.
                _shownY[i] = rectTransforms[i].localPosition.y;
                rectTransforms[i].gameObject.GetComponent<CanvasGroup>().alpha = 0;
            }

            for (var i = 0; i < rectTransforms.Length; i++)
            {
                var tempV3 = rectTransforms[i].localPosition;
                tempV3.y = -1000;
                rectTransforms[i].localPosition = tempV3;
            }

            canvasGroups[0].alpha = 0;
            canvasGroups[1].alpha = 0;
        }
    }
}
