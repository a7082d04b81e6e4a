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
            int int_Input = int.Parse(levelInput.text);

            SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentLevel = int_Input;

            SingletonMonoBehaviour<PlayerDataManager>.Instance.SaveData();
        }

        public void giveMoney()
        {
            int int_input = int.Parse(moneyInput.text);
            SingletonMonoBehaviour<PlayerDataManager>.Instance.AddCoin(int_input);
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
