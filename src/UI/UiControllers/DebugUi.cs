/*
 * A debug panel that starts hidden. It lets a tester set the current level, or add coins, by
 * typing numbers into two input fields. Both values go through the PlayerDataManager singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using RenteNor.Singleton;
using DefaultNamespace;
using Data;

namespace UI.UiControllers
{
    public class DebugUi : SingletonMonoBehaviour<DebugUi>
    {
        public InputField levelInput;
        public InputField moneyInput;

        void Start()
        {
            hide();
        }

        public void jumpLevel()
        {
            // int.Parse throws FormatException on empty or non-numeric text, so in that case
            // nothing is changed or saved.
            int level = int.Parse(levelInput.text);

            // The level is written and saved with no range check, so any parsed integer is stored
            // as is.
            SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentLevel = level;

            SingletonMonoBehaviour<PlayerDataManager>.Instance.SaveData();
        }

        public void giveMoney()
        {
            // A negative entry such as "-50" parses and is passed to AddCoin unchanged.
            int coins = int.Parse(moneyInput.text);
            SingletonMonoBehaviour<PlayerDataManager>.Instance.AddCoin(coins);
        }

        public void hide()
        {
            gameObject.SetActive(false);
        }

        public void show()
        {
            gameObject.SetActive(true);
        }
    }
}
