/*
 * Carousel of soldier cards. InitView resolves names and sprites for the given squad ids and
 * passes both arrays to every child SoldierCardsViewItem, inactive ones included. MoveTo tells
 * each item to tween toward a move index, either instantly or over 0.36 s, and then runs an
 * optional callback.
 */
using System;
using System.Collections;
using RenteNor.Singleton;
using UnityEngine;

namespace UI.CustomView
{
    public class SoldierCardsView: MonoBehaviour
    {
        //初始化所有卡牌
        //卡牌移动
        public enum MoveType
        {
            Quickly,
            Slide
        }

        private SoldierCardsViewItem[] _items;
        private string[] _names;
        private Sprite[] _sprites;

        public void InitView(int[] squads)
        {
            CollectNames(squads);
            CollectSprites(squads);
            _items = GetComponentsInChildren<SoldierCardsViewItem>(true);
            for (int i = 0; i < _items.Length; i++)
            {
                _items[i].InitViewContent(_names,_sprites);
            }
        }
        

        private void CollectNames(int[] squads)
        {
            _names = new string[squads.Length];
            var tm = SingletonMonoBehaviour<Config.TemplateManager>.Instance;
            for (int i = 0; i < squads.Length; i++)
            {
                _names[i] = tm.GetSquadName(squads[i]);
            }
        }
        
        private void CollectSprites(int[] squads)
        {
            _sprites = new Sprite[squads.Length];
            var sprites = SingletonMonoBehaviour<Global>.Instance.squadSprites;
            for (int i = 0; i < squads.Length; i++)
            {
                // The sprite index is id/100 - 1; for example, squad 201 uses squadSprites[1].
                _sprites[i] = sprites[squads[i] / 100 - 1];
            }
        }

        public void MoveTo(MoveType moveType,int index,Action callback = null)
        {
            switch (moveType)
            {
                case MoveType.Quickly:
                    Move(0,index,callback);
                    break;
                case MoveType.Slide:
                    Move(0.36f,index,callback);
                    break;
            }
        }

        /// <summary>
        /// Items are moved even when this object is inactive in the hierarchy, but then no
        /// coroutine can start, so the callback is not run.
        /// </summary>
        private void Move(float time,int moveIndex,Action callback)
        {
            foreach (var item in _items)
            {
                item.Move(time,moveIndex);
            }

            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // A Slide waits 0.36 + 0.8 = 1.16 s before the callback, and Quickly passes a wait of
            // 0.
            StartCoroutine(doCallback(time == 0 ? 0:time + 0.8f,callback));
        }

        IEnumerator doCallback(float time,Action callback)
        {
            yield return new WaitForSeconds(time);
            callback?.Invoke();
        }
    }
}
