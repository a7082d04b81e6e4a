/*
 * Works out on a background thread which enemy soldiers each player soldier can reach, and which
 * player soldiers each enemy can reach. The main thread calls SetSoldiers to snapshot ids,
 * positions and attack ranges. The worker thread, started by the singleton's constructor, rebuilds
 * every in-range list about once a second, and GetAttackTarget picks a random id from those lists.
 * One static ReaderWriterLock guards both dictionaries. The results reflect positions from the
 * latest SetSoldiers call, not the live transforms.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Threading;
using Battle.Soldier;
using JetBrains.Annotations;
using Random = UnityEngine.Random;

namespace Battle.Thread
{
    /// <summary>
    /// Plain snapshot of one soldier; the worker thread reads it and rewrites its inRangeOpponents
    /// list.
    /// </summary>
    public class SoldierWrap
    {
        public Vector3 position;
        public float attackRange;
        public int soldierId;
        public List<int> inRangeOpponents;
    }

    /// <summary>
    /// 今后可能会需要多次寻敌，寻敌方法放到多线程中
    /// </summary>
    public class MultiThreadSoldierContainer
    {
        private static MultiThreadSoldierContainer _instance;

        /// <summary>
        /// Created lazily on the first call, which also starts the worker thread.
        /// </summary>
        public static MultiThreadSoldierContainer GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MultiThreadSoldierContainer();
            }

            return _instance;
        }

        private MultiThreadSoldierContainer()
        {
            System.Threading.Thread thread = new System.Threading.Thread(Run);
            // Marked as background so the endless loop in Run does not keep the process alive on
            // exit.
            thread.IsBackground = true;
            thread.Start();
        }

        static ReaderWriterLock m_readerWriterLock = new ReaderWriterLock();
        private Dictionary<int, SoldierWrap> enemySoldiers = new Dictionary<int, SoldierWrap>();
        private Dictionary<int, SoldierWrap> playerSoldiers = new Dictionary<int, SoldierWrap>();

        public void SetSoldiers(List<BaseSoldier> enemies, List<BaseSoldier> players)
        {
            // Waits at most 20 ms for the writer lock; ReaderWriterLock throws
            // ApplicationException when that timeout runs out.
            m_readerWriterLock.AcquireWriterLock(20);
            enemySoldiers.Clear();
            playerSoldiers.Clear();
            enemies.ForEach(soldier =>
            {
                var pos = soldier.transform.position;
                // Keyed by SoldierId, so a repeated id keeps only the last soldier. The position
                // is copied into a System.Numerics vector so the worker reads only these plain
                // values, not the Unity transform.
                enemySoldiers[soldier.SoldierId] = new SoldierWrap()
                {
                    position = new Vector3(pos.x, pos.y, pos.z),
                    attackRange = soldier.attackRange,
                    inRangeOpponents = new List<int>(),
                    soldierId = soldier.SoldierId
                };
            });
            players.ForEach(soldier =>
            {
                var pos = soldier.transform.position;
                playerSoldiers[soldier.SoldierId] = new SoldierWrap()
                {
                    position = new Vector3(pos.x, pos.y, pos.z),
                    attackRange = soldier.attackRange,
                    inRangeOpponents = new List<int>(),
                    soldierId = soldier.SoldierId
                };
            });
            m_readerWriterLock.ReleaseWriterLock();
        }

        public int GetAttackTarget(int soldierID, bool isPlayer)
        {
            m_readerWriterLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                if (playerSoldiers == null || enemySoldiers == null)
                {
                    return -1;
                }
                SoldierWrap soldier = null;
                // When isPlayer is true but the id is not among the players, the enemy map is
                // checked next.
                if (isPlayer && playerSoldiers.ContainsKey(soldierID))
                {
                    soldier = playerSoldiers[soldierID];
                }
                else if (enemySoldiers.ContainsKey(soldierID))
                {
                    soldier = enemySoldiers[soldierID];
                }

                if (soldier != null && soldier.inRangeOpponents.Count > 0)
                {
                    // Returns a uniformly random id from the list the worker last built. It
                    // returns -1 below when the soldier is unknown or nothing was in range.
                    return soldier.inRangeOpponents[Random.Range(0, soldier.inRangeOpponents.Count)];
                }

                return -1;
            }
            finally
            {
                m_readerWriterLock.ReleaseReaderLock();
            }
        }


        public void Run()
        {
            while (true)
            {
                // Takes the writer lock because the pass clears and refills the lists that
                // GetAttackTarget reads.
                m_readerWriterLock.AcquireWriterLock(1000);
                FindNearestSoldiers();
                m_readerWriterLock.ReleaseWriterLock();
                // Sleeps outside the lock so that SetSoldiers and readers can get in between
                // passes.
                System.Threading.Thread.Sleep(1000);
            }
        }

        public void FindNearestSoldiers()
        {
            if (playerSoldiers == null || enemySoldiers == null)
            {
                return;
            }
            foreach (SoldierWrap soldier in playerSoldiers.Values)
            {
                soldier.inRangeOpponents.Clear();
            }

            foreach (SoldierWrap soldier in enemySoldiers.Values)
            {
                soldier.inRangeOpponents.Clear();
            }

            // Each pair's distance is computed once and tested against both ranges separately. For
            // example, with player range 5, enemy range 2 and distance 3, the enemy is listed for
            // the player but the player is not listed for the enemy.
            foreach (SoldierWrap player in playerSoldiers.Values)
            {
                foreach (SoldierWrap opponent in enemySoldiers.Values)
                {
                    var direction = player.position - opponent.position;
                    float dis = direction.Length();
                    if (player.attackRange >= dis)
                    {
                        player.inRangeOpponents.Add(opponent.soldierId);
                    }

                    if (opponent.attackRange >= dis)
                    {
                        opponent.inRangeOpponents.Add(player.soldierId);
                    }
                }
            }
        }
    }
}
