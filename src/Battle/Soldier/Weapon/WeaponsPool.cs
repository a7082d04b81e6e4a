/*
 * Singleton pool for arrows, bombs, magic projectiles and three kinds of effect. Each Get or
 * Create method takes the first stored object, or instantiates a new one as a child of the pool,
 * and activates it. Each Collect method deactivates an object and stores it again. Weapons stay
 * out until a caller collects them. Effects are collected by a coroutine on the pool after their
 * duration: the caller's duration for bomb and magic effects, and 1 second for hit effects. These
 * coroutines stop if the pool object is disabled or destroyed, and the effects are then not
 * collected.
 */
using System.Collections;
using System.Collections.Generic;
using RenteNor.Singleton;
using UnityEngine;

namespace Battle.Soldier.Weapon
{
    public class WeaponsPool : SingletonMonoBehaviour<WeaponsPool>
    {
        public ArcherArrow GetArcherArrow()
        {
            ArcherArrow archerArrow = null;
            // Count is read outside the lock; the lock only covers taking the item.
            if (_archerArrowsList.Count > 0)
            {
                lock (_archerArrowsList)
                {
                    archerArrow = _archerArrowsList[0];
                    _archerArrowsList.RemoveAt(0);
                }
            }
            else
            {
                archerArrow = CreateArcherArrow();
            }

            // Objects come back inactive, so they are reactivated before use.
            archerArrow.gameObject.SetActive(true);
            return archerArrow;
        }

        private ArcherArrow CreateArcherArrow()
        {
            GameObject attack = Instantiate(Global.Instance.archerArrow);
            // The component is added at runtime, and its fields must be set by the caller on each
            // use.
            var archerArrow = attack.AddComponent<ArcherArrow>();
            attack.transform.parent = transform;
            return archerArrow;
        }

        /// <summary>
        /// No duplicate check is made: collecting the same arrow twice lists it twice, so two later
        /// GetArcherArrow calls would both return it.
        /// </summary>
        public void CollectArcherArrow(ArcherArrow archerArrow)
        {
            lock (_archerArrowsList)
            {
                archerArrow.gameObject.SetActive(false);
                _archerArrowsList.Add(archerArrow);
            }
        }

        public Bomb GetBomb()
        {
            Bomb bomb = null;
            if (_bombsList.Count > 0)
            {
                lock (_bombsList)
                {
                    bomb = _bombsList[0];
                    _bombsList.RemoveAt(0);
                }
            }
            else
            {
                bomb = CreateBomb();
            }
            bomb.gameObject.SetActive(true);
            return bomb;
        }

        private Bomb CreateBomb()
        {
            GameObject attack = Instantiate(Global.Instance.bombPrefab);
            var bomb = attack.AddComponent<Bomb>();
            attack.transform.parent = transform;
            return bomb;
        }

        public void CollectBomb(Bomb bomb)
        {
            lock (_bombsList)
            {
                bomb.gameObject.SetActive(false);
                _bombsList.Add(bomb);
            }
        }


        public Magician GetMagician()
        {
            Magician magician = null;
            if (_magiciansList.Count > 0)
            {
                lock (_magiciansList)
                {
                    magician = _magiciansList[0];
                    _magiciansList.RemoveAt(0);
                }
            }
            else
            {
                magician = CreateMagician();
            }
            magician.gameObject.SetActive(true);
            return magician;
        }
        
        private Magician CreateMagician()
        {
            GameObject attack = Instantiate(Global.Instance.magicPrefab);
            var magician = attack.AddComponent<Magician>();
            attack.transform.parent = transform;
            return magician;
        }

        public void CollectMagician(Magician magician)
        {
            lock (_magiciansList)
            {
                magician.gameObject.SetActive(false);
                _magiciansList.Add(magician);
            }
        }
        
        /// <summary>
        /// Returns an active effect that the pool takes back by itself after duration seconds; if a
        /// caller also collects it, it is stored twice.
        /// </summary>
        public GameObject CreateBombEffect(float duration)
        {
            GameObject bombEffect = null;
            if (_bombEffectsList.Count > 0)
            {
                lock (_bombEffectsList)
                {
                    bombEffect = _bombEffectsList[0];
                    _bombEffectsList.RemoveAt(0);
                }
            }
            else
            {
                bombEffect = CreateBombEffectObj();
            }

            bombEffect.SetActive(true);
            StartCoroutine(waitToCollect(duration, () =>
            {
                CollectBombEffect(bombEffect);
            }));
            return bombEffect;
        }
        
        private GameObject CreateBombEffectObj()
        {
            GameObject bombEffect = Instantiate(Global.Instance.bombEffect);
            bombEffect.transform.parent = transform;
            return bombEffect;
            
        }

        public void CollectBombEffect(GameObject effect)
        {
            lock (_bombEffectsList)
            {
                effect.SetActive(false);
                _bombEffectsList.Add(effect);
            }
        }

        public GameObject CreateMagicianEffect(float duration)
        {
            GameObject magicianEffect = null;
            if (_magicianEffectsList.Count > 0)
            {
                lock (_magicianEffectsList)
                {
                    magicianEffect = _magicianEffectsList[0];
                    _magicianEffectsList.RemoveAt(0);
                }
            }
            else
            {
                magicianEffect = CreateMagicianEffectObj();
            }

            magicianEffect.SetActive(true);
            StartCoroutine(waitToCollect(duration, () =>
            {
                CollectMagicianEffect(magicianEffect);
            }));
            return magicianEffect;
        }

        private GameObject CreateMagicianEffectObj()
        {
            GameObject magicianEffect = Instantiate(Global.Instance.magicianEffect);
            magicianEffect.transform.parent = transform;
            return magicianEffect;
        }

        private void CollectMagicianEffect(GameObject effect)
        {
            lock (_magicianEffectsList)
            {
                effect.SetActive(false);
                _magicianEffectsList.Add(effect);
            }
        }
        
        /// <summary>
        /// Hit effects are always collected after a fixed 1 second.
        /// </summary>
        public GameObject CreatOnAttackEffect()
        {
            GameObject onAttackEffect = null;
            if (_onAttackEffectsList.Count > 0)
            {
                lock (_onAttackEffectsList)
                {
                    onAttackEffect = _onAttackEffectsList[0];
                    _onAttackEffectsList.RemoveAt(0);
                }
            }
            else
            {
                onAttackEffect = CreateOnAttackEffectObj();
            }

            onAttackEffect.SetActive(true);
            StartCoroutine(waitToCollect(1, () =>
            {
                CollectOnAttackEffect(onAttackEffect);
            }));
            return onAttackEffect;
        }

        private GameObject CreateOnAttackEffectObj()
        {
            GameObject onAttackEffect = Instantiate(Global.Instance.soldierOnAttackedFx);
            onAttackEffect.transform.parent = transform;
            return onAttackEffect;
        }

        private void CollectOnAttackEffect(GameObject effect)
        {
            lock (_onAttackEffectsList)
            {
                effect.SetActive(false);
                _onAttackEffectsList.Add(effect);
            }
        }
        
        private readonly List<ArcherArrow> _archerArrowsList = new List<ArcherArrow>();
        private readonly List<Bomb> _bombsList = new List<Bomb>();
        private readonly List<Magician> _magiciansList = new List<Magician>();
        private readonly List<GameObject> _bombEffectsList = new List<GameObject>();
        private readonly List<GameObject> _magicianEffectsList = new List<GameObject>();
        private readonly List<GameObject> _onAttackEffectsList = new List<GameObject>();


        /// <summary>
        /// Runs the action once after the delay, counted in scaled game time.
        /// </summary>
        IEnumerator waitToCollect(float duration, System.Action action)
        {
            yield return new WaitForSeconds(duration);
            action();
        }
    }
}
