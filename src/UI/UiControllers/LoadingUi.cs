/*
 * A loading screen that, while shown, steps through three indicator objects every 0.36 s. It shows
 * one, then two, then three, then none, and repeats.
 */
using System.Collections;
using UnityEngine;

namespace UI.UiControllers
{
    public class LoadingUi : BaseUi 
    {
        public GameObject[] gameObjects;

        /// <summary>
        /// The counter starts at 1 and only grows; only its value modulo 4 matters. It is not reset
        /// on Show, so the animation picks up where it stopped.
        /// </summary>
        private int _count = 1;
        private bool _playing = true;
        
        protected override void Hide()
        {
            _playing = false;
            // Deactivating the GameObject on the next line stops the coroutines running on it.
            // Clearing _playing also ends the loop when it next wakes.
            StopCoroutine(PlayAnimation());
            gameObject.SetActive(false);
        }

        protected override void Show()
        {
            gameObject.SetActive(true);
            StartCoroutine(PlayAnimation());
        }

        IEnumerator PlayAnimation()
        {
            // Setting the flag here lets a new Show restart the loop after an earlier Hide cleared
            // it.
            _playing = true;
            while (_playing)
            {
                ShowGameObject();
                yield return new WaitForSeconds(0.36f);
                _count++;
            }
        }

        /// <summary>
        /// gameObjects needs at least three entries. For example, count 5 gives 5 % 4 = 1, one
        /// object; count 8 gives 0, and all three stay off.
        /// </summary>
        void ShowGameObject()
        {
            gameObjects[0].SetActive(false);
            gameObjects[1].SetActive(false);
            gameObjects[2].SetActive(false);
            switch (_count%4)
            {
                case 1:
                    gameObjects[0].SetActive(true);
                    break;
                case 2:
                    gameObjects[0].SetActive(true);
                    gameObjects[1].SetActive(true);
                    break;
                case 3:
                    gameObjects[0].SetActive(true);
                    gameObjects[1].SetActive(true);
                    gameObjects[2].SetActive(true);
                    break;
                    
            }
        }

    }
}
