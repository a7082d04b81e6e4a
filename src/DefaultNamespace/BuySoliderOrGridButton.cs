/*
 * Relays four purchase outcomes to scene listeners. Each public method raises exactly one
 * UnityEvent assigned in the inspector, so the caller that decides the outcome picks the method,
 * and this component keeps no state or logic of its own.
 */
namespace DefaultNamespace
{
    using UnityEngine;
    using UnityEngine.Events;

    public class BuySoliderOrGridButton : MonoBehaviour
    {

        public UnityEvent coinsEnoughEvent;

        public UnityEvent coinsUnEnoughEvent;

        public UnityEvent coinsCantAdvertUnEnoughEvent;

        public UnityEvent canAdEvent;
    
        public void CoinsEnough()
        {
            coinsEnoughEvent.Invoke();
        }
        
        public void CoinsUnEnough()
        {
            coinsUnEnoughEvent.Invoke();
        }

        public void CoinsCantAdvertUnEnough()
        {
            coinsCantAdvertUnEnoughEvent.Invoke();
        }

        public void CanAdEvent()
        {
            canAdEvent.Invoke();
        }
    }
}
