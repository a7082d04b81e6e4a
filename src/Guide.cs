/*
 * 描述：     新手引导管理器
 */

using DG.Tweening;
using Tools.UI;
using UI;
using UI.UiControllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RenteNor.Singleton;
using RenteNor.Config;
using Camera;
using Config;



    /// <summary>
    /// Tutorial overlay that advances one step per pointer press on it. count selects the step:
    /// steps 0 to 3 place the hand, the shader hole and the tip text, and step 4 hides the panel.
    /// Steps 1 and 2 anchor the hand and the hole on the two cached buttons.
    /// </summary>
    public class Guide : SingletonMonoBehaviour<Guide>, IPointerDownHandler {

    private RectTransform hand;
    private Material hole;
    private Text tips;

    private Text tapContinue;

    private int count = 0;

    private Button[] eventClickBtn = new Button[2];

    // Use this for initialization
    private void Start()
    {
        // Depends on hierarchy order: child 0 is the panel whose Image material draws the hole,
        // and its children 0 to 4 are the hand, the tip text, the tap prompt and the two buttons.
        hand = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        hole = transform.GetChild(0).GetComponent<Image>().material;
        tips = transform.GetChild(0).GetChild(1).GetComponent<Text>();
        tapContinue = transform.GetChild(0).GetChild(2).GetComponent<Text>();
        eventClickBtn[0] = transform.GetChild(0).GetChild(3).GetComponent<Button>();
        eventClickBtn[1] = transform.GetChild(0).GetChild(4).GetComponent<Button>();

    }

    public void StartGuide()
    {
        // When the config turns the guide off, the panel stays hidden and count stays at 0.
        if(!ConfigManager<ArmyClashConfig>.Instance.GetConfig().needGuide)
        {
            return;
        }
        this.transform.GetChild(0).gameObject.SetActive(true);
        // count is not reset here, so a later call resumes at the current step.
        GuideStape();
    }

    private void GuideStape()
    {
        // The pad and phone layouts differ only in the tap prompt and tip text heights and in the
        // step 3 coordinates.
        if (CameraController.Instance.IsPad())
        {
            tapContinue.transform.localPosition = new Vector2(0f, -160f);
            switch (count)
            {
                case 0:
                    Show(Vector4.one, new Vector4(169f, 325f, 0f, 0f), new Vector2(-166.8f, 220f),
                        212f, false,
                        "让指针停在中\n心加强军队"
                        );
                    break;
                case 1:
                    // The hand sits 80 right of and 100 below the attack button, while the hole
                    // centres on the button itself; its localPosition becomes a Vector4 with w =
                    // 0.
                    Show(new Vector4(eventClickBtn[0].transform.localPosition.x + 80f,eventClickBtn[0].transform.localPosition.y  - 100f,eventClickBtn[0].transform.localPosition.z),
                        eventClickBtn[0].transform.localPosition, new Vector2(0f, -675.1f),
                        193f, true, "点击按钮进攻");
                    break;
                case 2:
                    Show(new Vector4(eventClickBtn[1].transform.localPosition.x + 80f, eventClickBtn[1].transform.localPosition.y- 100f,eventClickBtn[1].transform.localPosition.z),
                        eventClickBtn[1].transform.localPosition, new Vector2(0f, -490f),
                        163f, true, "点击这里购买士兵");
                    break;
                case 3:
                    // Step 3 also moves the hand toward otherPos to show the drag.
                    Show(new Vector4(110, 0, 0f, 0), new Vector4(36.7f, 54.2f, 0, 0), new Vector2(0f, 317f),
                        200, true, "拖拽同等级的\n士兵来升级", true, new Vector3(110f, -70));
                    break;

                case 4:
                    // A count above 4 matches no case, so further presses change nothing.
                    this.transform.GetChild(0).gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            tapContinue.transform.localPosition = new Vector2(0f, -327f);
            switch (count)
            {
                case 0:
                    Show(Vector4.one, new Vector4(169f, 325f, 0f, 0f), new Vector2(-166.8f, 220f),
                        212f, false,
                        "让指针停在中\n心加强军队"
                        );
                    break;
                case 1:
                    Show(new Vector4(eventClickBtn[0].transform.localPosition.x + 80f,eventClickBtn[0].transform.localPosition.y  - 100f,eventClickBtn[0].transform.localPosition.z),
                        eventClickBtn[0].transform.localPosition, new Vector2(0f, -884.1f),
                        193f, true, "点击按钮进攻");
                    break;
                case 2:
                    Show(new Vector4(eventClickBtn[1].transform.localPosition.x + 80f, eventClickBtn[1].transform.localPosition.y- 100f,eventClickBtn[1].transform.localPosition.z),
                        eventClickBtn[1].transform.localPosition, new Vector2(0f, -626f),
                        163f, true, "点击这里购买士兵");
                    break;
                case 3:
                    Show(new Vector4(110, -134, 0f, 0), new Vector4(36.7f, -73.2f, 0, 0), new Vector2(0f, 212f),
                        200, true, "拖拽同等级的\n士兵来升级", true, new Vector3(68f, -239));
                    break;

                case 4:
                    this.transform.GetChild(0).gameObject.SetActive(false);
                    break;
            }
        }
         
    }

    /// <summary>
    /// 手的位置、打开区域的位置、提示文本的类型、是否需要显示手、提示文本框的内容
    /// </summary>
    private void Show(Vector4 handPos, Vector4 holePos, Vector3 textpos, float size, bool showHand, string tipText, bool haveAni = false, Vector3 otherPos = default(Vector3))
    {
        // Kills the previous step's tweens and resets the scale, so loops from earlier steps
        // neither stack nor leave the hand shrunk.
        hand.DOKill();
        hand.localScale = Vector3.one;
        hand.localPosition = handPos;
        tips.transform.localPosition = textpos;
        tips.text = tipText;
        hand.gameObject.SetActive(showHand);
        // Every step writes these same two material properties, overwriting the previous hole.
        hole.SetVector("_Center", holePos);
        hole.SetFloat("_Radius", size);
        // Pulses between full size and 0.9 every 0.6 s, without end.
        hand.DOScale(0.9f, 0.6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        if (haveAni)
        {
            // Restart loops replay the move from handPos to otherPos every second.
            hand.DOLocalMove(otherPos, 1f).SetLoops(-1, LoopType.Restart).OnComplete(() => { hand.localPosition = handPos; });
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Each press on the overlay advances one step.
        count++;
        GuideStape();
    }
}
