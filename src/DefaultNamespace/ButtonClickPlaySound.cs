/*
 * Plays the configured clip through the SoundsAndShakeManager singleton on pointer down rather
 * than on click. It skips only when an attached Button is not interactable, so objects without a
 * Button always play.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DefaultNamespace
{
    public class ButtonClickPlaySound : MonoBehaviour, IPointerDownHandler
    {
        public string soundName = "button";

        public float volume = 0.36f;

        public bool loop = false;

        private Button _button;
        
        private void Start()
        {
            _button = GetComponent<Button>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if(_button != null && !_button.interactable)
                return;
            SoundsAndShakeManager.Instance.PlaySound(soundName, volume, loop);
        }
    }
}
