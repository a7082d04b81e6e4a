/*
 * Fills one soldier's stat panel when Init runs. It finds child widgets by index and by name, then
 * writes the icon, name and four bonus percentages from Global for soldierType. Any bonus that is
 * not zero is shown in green. soldierType must be set before Init, and the children must follow
 * the layout that Init expects.
 */
using RenteNor.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class AttributeShowItem : MonoBehaviour
{
    public enum SoliderType
    {
        SQUAD_CLASSIC = 100,
        SQUAD_ARCHER = 200,
        SQUAD_AXE = 300,
        SQUAD_HAMMER = 400,
        SQUAD_SHIELD = 500,
        SQUAD_MAGICAL = 600,
        SQUAD_BOMB = 700
    }


    public SoliderType soliderType;
    
    private Transform _information;
    private Image _soliderIcon;
    private Text _soliderName;
    private Text _attackText;
    private Text _hpText;
    private Text _attackSpeedText;
    private Text _moveSpeedText;

    public void Init()
    {
        _soliderIcon = transform.GetChild(0).GetComponent<Image>();
        _soliderName = _soliderIcon.transform.GetChild(0).GetComponent<Text>();
        _information = transform.GetChild(1);
        _attackSpeedText = _information.Find("AttackSpeedText").GetComponent<Text>();
        _hpText = _information.Find("HpText").GetComponent<Text>();
        _moveSpeedText = _information.Find("MoveSpeedText").GetComponent<Text>();
        _attackText = _information.Find("AttackText").GetComponent<Text>();
        // Enum values step by 100, so value / 100 - 1 gives a zero-based index; SQUAD_ARCHER = 200
        // maps to index 1, and SQUAD_BOMB = 700 maps to 6.
        _soliderIcon.sprite = SingletonMonoBehaviour<Global>.Instance.squadSprites[(int)(soliderType) / 100 - 1];
        _soliderName.text = SingletonMonoBehaviour<Global>.Instance.GetSquadName((int)(soliderType));

        // The buff is a fraction shown as a percent: a showAttackSpeed of 0.15 becomes 15, so the
        // text reads "攻击速度+15%".
        _attackSpeedText.text = "攻击速度+" + SingletonMonoBehaviour<Global>.Instance.solidersBuff[(int)(soliderType) / 100 - 1].showAttackSpeed * 100 + "%";
        // Zero is detected by comparing the whole string, so changing the label text means
        // changing this literal as well.
        if (_attackSpeedText.text != "攻击速度+0%")
        {
            // Same green as the other three stats: red 71/255, green 1.0, blue 33/255.
            _attackSpeedText.color = new Color(71.0f / 255.0f, 1.0f, 33.0f / 255.0f);
        }

        _hpText.text = "血量+" + SingletonMonoBehaviour<Global>.Instance.solidersBuff[(int)(soliderType) / 100 - 1].showHp * 100 + "%";
        if (_hpText.text != "血量+0%")
        {
            _hpText.color = new Color(71.0f/255.0f, 1.0f, 33.0f/255.0f);
        }
        
        _moveSpeedText.text = "移动速度+" + SingletonMonoBehaviour<Global>.Instance.solidersBuff[(int)(soliderType) / 100 - 1].showMoveSpeed *100+ "%";
        if (_moveSpeedText.text != "移动速度+0%")
        {
            _moveSpeedText.color = new Color(71.0f / 255.0f, 1.0f, 33.0f / 255.0f);
        }

        _attackText.text = "攻击+" + SingletonMonoBehaviour<Global>.Instance.solidersBuff[(int) (soliderType) / 100 - 1].showAttack * 100 + "%";
        if (_attackText.text != "攻击+0%")
        {
            _attackText.color = new Color(71.0f / 255.0f, 1.0f, 33.0f / 255.0f);
        }
       
    }
}
