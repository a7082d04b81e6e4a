/*
 * Exercises the game's library pieces, either alone or inside a scene built by GameTest.Start: CSV
 * tables parsed into typed rows, a generic state machine with a timed state, string encryption,
 * the soldier container's opponent search, the weapon pool and the ambient scene scripts. Tests
 * that need a scene call Start and advance game time with the host's "wait" command. The state
 * machine test instead resets the engine and steps it frame by frame itself. Some tests set
 * private fields through reflection so that a component can run without its own startup.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Battle.Soldier;
using Battle.Soldier.Weapon;
using Battle.Thread;
using RenteNor.Encrypt;
using StateMachine;
using Template.TemplateData;
using UnityEngine;
using Xunit;

namespace ArmyClash.Tests
{
    /// <summary>The library pieces: tables, state machine, encryption, opponent search, pools, ambient scripts.</summary>
    public class LibraryTests : GameTest
    {
        /// <summary>
        /// Row type for the CSV test. Each field takes the column whose number its attribute gives,
        /// so column 1 is ratio, 2 is count and 3 is name. The rows come back keyed by the id in
        /// the first column.
        /// </summary>
        public class Row : TemplateObject
        {
            [AttributeColumnNum(1)] public float ratio;
            [AttributeColumnNum(2)] public int count;
            [AttributeColumnNum(3)] public string name;
        }

        [Fact]
        public void TemplateServiceParsesCsvRowsIntoFieldsByTheirColumnNumbers()
        {
            // Saved so it can be restored once parsing is done. Under the comma-decimal culture
            // set next, the service must still read "1.5" written with a dot.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");                  // a device that writes 1,5
            // From the asserts: "25%" becomes 0.25, an empty count becomes -1, and the blank line
            // ends the table, so row 3 after it is never read.
            TemplateService.Instance.Parse<Row>(Encoding.UTF8.GetBytes(
                "id,ratio,count,name\n1,25%,,first\n2,1.5,7,second\n\n3,2,2,after the blank line\n"));
            TemplateService.Instance.Parse<Row>(Encoding.UTF8.GetBytes("id,ratio,count,name\n9,1,1,later\n"));   // parsed once
            CultureInfo.CurrentCulture = culture;
            var rows = TemplateService.Instance.GetAll<Row>();
            // Only ids 1 and 2 are present: row 3 sits after the blank line, and row 9 came from
            // the second Parse, which left the first table in place.
            Assert.Equal(new[] { 1, 2 }, rows.Keys.OrderBy(id => id));
            Assert.Equal((0.25f, -1, "first"), (rows[1].ratio, rows[1].count, rows[1].name));
            Assert.Equal((1.5f, 7, "second"), (rows[2].ratio, rows[2].count, rows[2].name));
            // Get returns the same instance that GetAll holds, and returns null rather than
            // throwing for an id missing from the table.
            Assert.Same(rows[2], TemplateService.Instance.Get<Row>(2));
            Assert.Null(TemplateService.Instance.Get<Row>(3));
        }

        /// <summary>
        /// Test state that appends "&lt;type name&gt; &lt;event&gt;" to the owner's list on each
        /// callback. The asserted log therefore shows the order in which the machine calls enter,
        /// reenter, update and leave; FixedUpdate records nothing.
        /// </summary>
        public abstract class Recorded : BaseState<List<string>>
        {
            string Name => GetType().Name;
            public override void Reenter() => StateMachine.Owner.Add(Name + " reenter");
            public override void DoBeforeLeaving() => StateMachine.Owner.Add(Name + " leave");
            public override void DoBeforeEntering() => StateMachine.Owner.Add(Name + " enter");
            public override void Update() => StateMachine.Owner.Add(Name + " update");
            public override void FixedUpdate() { }
        }

        public class Idle : Recorded { }

        public class Move : Recorded { }

        /// <summary>
        /// Timed state lasting 1 s that records only the end of its time. The log then shows when
        /// OnTimeEnd fires and how often.
        /// </summary>
        public class Timed : BaseTimeState<List<string>>
        {
            protected override float GetDuration() => 1f;
            protected override void OnTimeEnd() => StateMachine.Owner.Add("time end");
            public override void Reenter() { }
            public override void DoBeforeLeaving() { }
            public override void FixedUpdate() { }
        }

        [Fact]
        public void StateMachineSwitchesRegisteredStatesAndEndsTimedStatesOnce()
        {
            // Gives a clean game clock, since the timed state below runs on engine time that
            // Engine.Step advances.
            Engine.Reset();
            var log = new List<string>();
            var machine = new FSMStateMachine<List<string>>(log);
            machine.RegisterStateType<Idle>(1);
            machine.RegisterStateType<Move>(2);
            machine.RegisterStateType<Timed>(3);
            machine.Change(1);
            var idle = machine.CurrentState;
            // Changing to the current key builds no new state: the same instance gets Reenter,
            // which shows as "Idle reenter" in the log.
            machine.Change(1);
            Assert.Same(idle, machine.CurrentState);
            machine.Update();
            machine.Change(2);
            machine.Change(9);                                   // not registered: logged, the state stays
            Assert.IsType<Move>(machine.CurrentState);
            // No "Move leave" follows the change to key 9, so the unknown key left Move in place.
            Assert.Equal(new[] { "Idle enter", "Idle reenter", "Idle update", "Idle leave", "Move enter" }, log);

            log.Clear();
            machine.Change(3);                                   // lasts 1 s
            // 120 frames are stepped, each followed by Update. At frame 55 the 1 s state has not
            // ended yet. By the end "time end" appears exactly once, so the end does not repeat on
            // later updates.
            for (int frame = 0; frame < 120; frame++)
            {
                Engine.Step();
                machine.Update();
                if (frame == 55) Assert.Equal(new[] { "Move leave" }, log);
            }
            Assert.Equal(new[] { "Move leave", "time end" }, log);

            log.Clear();
            var fresh = new FSMStateMachine<List<string>>(log);
            fresh.RegisterStateType<Idle>(0);
            fresh.Change(0);                                     // key 0 before any state: entered
            Assert.Equal(new[] { "Idle enter" }, log);
        }

        [Fact]
        public void EncDecryptsWhatItEncryptedWithTheSamePasswordAndSalt()
        {
            // Mixing Chinese and Latin text checks that the round trip keeps non-ASCII characters
            // intact.
            const string text = "士兵 level 5";
            string secret = new Enc("password", "saltsalt").EncryptString(text);
            Assert.NotEqual(text, secret);
            Assert.Equal(text, new Enc("password", "saltsalt").DecryptString(secret));
            Assert.NotEqual(secret, new Enc("another", "saltsalt").EncryptString(text));
            Assert.NotEqual(secret, new Enc("password", "saltsalt").EncryptString(text));    // a fresh IV each time
        }

        [Fact]
        public void MultiThreadSoldierContainerFindsOpponentsInAttackRange()
        {
            Start();
            Run("wait 1");
            var soldiers = Object.FindObjectsOfType<BaseSoldier>();
            var players = soldiers.Where(s => s.Troop.IsPlayer).ToList();
            var enemies = soldiers.Where(s => !s.Troop.IsPlayer).ToList();
            var (player, enemy) = (players[0], enemies[0]);
            // The enemy is placed straight ahead of the player at 90% of the smaller attack range,
            // so each is inside the other's range.
            enemy.transform.position = player.transform.position + Vector3.forward * 0.9f * Mathf.Min(player.attackRange, enemy.attackRange);
            // far is the player farthest from the moved enemy; it is expected to find no target,
            // which the container returns as -1.
            var far = players.OrderBy(p => Vector3.Distance(p.transform.position, enemy.transform.position)).Last();
            // without its search thread, which loops for ever once started (there is no way to stop it)
            var container = (MultiThreadSoldierContainer)RuntimeHelpers.GetUninitializedObject(typeof(MultiThreadSoldierContainer));
            // GetUninitializedObject skips the constructor and the field initializers, so the two
            // dictionaries the search fills are created here by hand.
            foreach (var field in new[] { "enemySoldiers", "playerSoldiers" })
                typeof(MultiThreadSoldierContainer).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .SetValue(container, new Dictionary<int, SoldierWrap>());
            container.SetSoldiers(new List<BaseSoldier> { enemy }, new List<BaseSoldier> { player, far });
            // Runs one search pass directly on the test thread. Results are then read per soldier
            // id, with the bool telling whether that id belongs to the player side.
            container.FindNearestSoldiers();
            Assert.Equal(enemy.SoldierId, container.GetAttackTarget(player.SoldierId, true));
            Assert.Equal(player.SoldierId, container.GetAttackTarget(enemy.SoldierId, false));
            Assert.Equal(-1, container.GetAttackTarget(far.SoldierId, true));
        }

        [Fact]
        public void WeaponsPoolReusesCollectedWeaponsAndTakesEffectsBackAfterTheirTime()
        {
            Start();
            Run("wait 1");
            var pool = WeaponsPool.Instance;
            // Two bombs taken from an empty pool are distinct objects. Once both are collected
            // they are inactive, and the next GetBomb returns first, the one collected earlier.
            var first = pool.GetBomb();
            var second = pool.GetBomb();
            Assert.NotSame(first, second);
            pool.CollectBomb(first);
            pool.CollectBomb(second);
            Assert.False(first.gameObject.activeSelf);
            Assert.Same(first, pool.GetBomb());                  // the longest pooled first
            Assert.True(first.gameObject.activeSelf);
            pool.CollectBomb(first);

            // An effect given a 0.5 s time is active at once and inactive after a second of game
            // time. The next request hands back that same object.
            var effect = pool.CreateBombEffect(0.5f);
            Assert.True(effect.activeSelf);
            Run("wait 1");
            Assert.False(effect.activeSelf);
            Assert.Same(effect, pool.CreateBombEffect(0.5f));
        }

        [Fact]
        public void AmbientScriptsRunInTheScene()
        {
            Start();
            var clouds = GameObject.Find("Clouds").transform;
            var sun = GameObject.Find("Sun").transform;
            // The asserts allow two decimal places of difference for the cloud x and one for the
            // sun's y angle.
            float cloudsX = clouds.position.x, sunY = sun.eulerAngles.y;
            Run("wait 2");
            Assert.Equal(cloudsX + 0.4f, clouds.position.x, 2);                   // 0.2 a second
            Assert.Equal(sunY + 2f, sun.eulerAngles.y, 1);                         // 1° a second
            // Each fire light's intensity must lie within 1.5 to 2.5, and the set of intensities
            // must change over half a second.
            var fires = Object.FindObjectsOfType<FireLightControl>().Select(f => f.GetComponent<Light>().intensity).ToList();
            Assert.All(fires, intensity => Assert.InRange(intensity, 1.5f, 2.5f));
            Run("wait 0.5");
            Assert.NotEqual(fires, Object.FindObjectsOfType<FireLightControl>().Select(f => f.GetComponent<Light>().intensity).ToList());
            Thread.Sleep(600);                                                     // FpsDisplay counts real time
            Run("wait 0.1");
            Assert.Matches(@"UI/fps: FPS：\d+", Run("screen"));

            // A 25 s fight is expected to end in victory. By then some VisualFX has all its
            // particles playing, and the victory effect is drawn on the UI layer with sorting
            // order 1.
            Run("call MainUi Fight");
            Run("wait 25");
            Assert.Contains(Object.FindObjectsOfType<VisualFX>(), fx => fx.m_particles.All(p => p.isPlaying));   // hits
            var victory = GameObject.Find("UI/victory_effects/victory_fx_5");
            Assert.Equal(LayerMask.NameToLayer("UI"), victory.layer);
            Assert.Equal(1, victory.GetComponent<ParticleSystemRenderer>().sortingOrder);
        }
    }
}
