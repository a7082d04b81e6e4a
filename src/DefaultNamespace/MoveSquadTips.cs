/*
 * Shows a placement tip at a given position while a squad is moved. The tip has a row of star
 * objects for a count and an icon chosen by the kind of placement. Show fills both before
 * activating the object, and Hide only deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace
{
    public class MoveSquadTips : MonoBehaviour
    {
        public GameObject[] starsObj;

        public Image tipsImage;

        public Sprite[] tipsSprites;

        public enum PlaceInfo
        {
            Yes,
            No,
            Up,
            Change
        }

        public void Show(int count, PlaceInfo placeInfo, Vector3 pos)
        {
            ShowStars(count);
            ShowPlaceInfo(placeInfo);
            gameObject.transform.position = pos;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void ShowStars(int count)
        {
            // Stars are enabled by index: a count of 2 lights indexes 0 and 1, a count at or above
            // the array length lights all, and zero or less lights none.
            for (int index = 0; index < starsObj.Length; ++index)
            {
                starsObj[index].SetActive(index < count);
            }
        }

        private void ShowPlaceInfo(PlaceInfo placeInfo)
        {
            // Change needs tipsSprites[0] and Up needs tipsSprites[1], and Yes hides the icon. No
            // matches no case, so the icon stays as the previous call left it.
            switch (placeInfo)
            {
                case PlaceInfo.Change:
                    tipsImage.sprite = tipsSprites[0];
                    tipsImage.enabled = true;
                    break;
                case PlaceInfo.Up:
                    tipsImage.sprite = tipsSprites[1];
                    tipsImage.enabled = true;
                    break;
                case PlaceInfo.Yes:
                    tipsImage.enabled = false;
                    break;
            }
        }
    }
}
