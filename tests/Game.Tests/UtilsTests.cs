/*
 * Unit tests for the utility library: signal dispatch and its validation logging, array resizing
 * helpers, instance pooling with a cap, seeded random sequences and translation with fallback. The
 * constructor creates an engine, routes the logger into a `LogCapture` and clears the static
 * `BaseSignal` debug hooks. Assertions then count only the log entries the test itself causes.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.utils;
using UnityEngine;
using UnityEngine.StandIn;

namespace Game.Tests
{
    public class UtilsTests
    {
        private readonly LogCapture log = new LogCapture();

        public UtilsTests()
        {
            // Only the engine's construction is needed here; no reference to it is kept.
            new Engine(TempDir.Create());
            Logger.Install(log);
            BaseSignal.DebugPreAdd = null;
            BaseSignal.DebugPreDispatch = null;
        }

        [Fact]
        public void SignalDispatchesToEachCallbackUntilRemoved()
        {
            var signal = new Signal<int>();
            var seen = new List<int>();
            // One delegate instance is used throughout, so `AddUnique` and `-=` refer to the same
            // callback that `Add` registered.
            System.Action<int> record = seen.Add;
            signal.Add(record);
            // `AddUnique` doesn't register the callback again, so dispatching 1 records it once;
            // after removal, 2 is not recorded, leaving [1].
            signal.AddUnique(record);
            signal.Dispatch(1);
            signal -= record;
            signal.Dispatch(2);

            Assert.Equal(new[] { 1 }, seen);
        }

        [Fact]
        public void SignalValidationReportsDoubleAddsAndDestroyedTargets()
        {
            // Both validations are switched on for this test only.
            Signal.EnableMultiAddValidationLogging();
            Signal.EnableLeakValidationLogging();
            var owner = new GameObject("owner").AddComponent<Listener>();
            var signal = new Signal();
            signal.Add(owner.OnSignal);
            // The second `Add` of the same method logs a single SIGNAL entry saying it was added
            // multiple times.
            signal.Add(owner.OnSignal);
            Assert.Single(log.Entries);
            Assert.Equal(SharedErrorCodes.SIGNAL, log.Entries[0].errorCode);
            Assert.Contains("added multiple times", log.Entries[0].message.ToString());

            // Destroying the listener's object makes the next dispatch report a destroyed target;
            // that dispatch adds two entries, taking the count from 1 to 3.
            Object.DestroyImmediate(owner.gameObject);
            signal.Dispatch();
            Assert.Equal(3, log.Entries.Count);
            Assert.Contains("Maybe the object got destroyed", log.Entries[1].message.ToString());
        }

        /// <summary>
        /// A component with an empty handler, used only as a destroyable signal target.
        /// </summary>
        private class Listener : MonoBehaviour
        {
            public void OnSignal()
            {
            }
        }

        [Fact]
        public void ArrayUtilsResizesInPlaceAndWarnsOnNull()
        {
            var items = new[] { "a", "a", "b" };
            // Trace: adding a null item leaves [a, a, b] unchanged, adding "c" gives [a, a, b, c],
            // and removing "a" and "b" takes out one of each, leaving [a, c].
            ArrayUtils.AddToArray(ref items, (string)null);
            ArrayUtils.AddToArray(ref items, new List<string> { "c" });
            ArrayUtils.RemoveFromArray(ref items, new List<string> { "a", "b" });
            Assert.Equal(new[] { "a", "c" }, items);

            ArrayUtils.RemoveIndexFromArray(ref items, 0);
            Assert.Equal(new[] { "c" }, items);
            // `InsertInArray` returns its result, which is cast to `string[]`; "x" goes in at
            // index 0, before "c".
            Assert.Equal(new[] { "x", "c" }, (string[])ArrayUtils.InsertInArray(items, "x", 0));

            string[] missing = null;
            // A null array stays null and produces the only log entry in this test, so the null
            // item above was not logged.
            ArrayUtils.AddToArray(ref missing, "d");
            Assert.Null(missing);
            Assert.Equal("AddToArray called with null array", log.Entries.Single().message.ToString());
        }

        [Fact]
        public void InstancePoolsHandBackReturnedInstancesUpToTheCap()
        {
            // With a cap of one, the second instance returned is not kept, although both get their
            // sleep call.
            var pools = new InstancePools { MaxInstances = 1 };
            var first = new Pooled();
            var second = new Pooled();
            pools.Return(first);
            pools.Return(second);

            // The kept instance comes back with a wake call after its sleep; the next request
            // builds a new instance instead of handing out the second one.
            Assert.Same(first, pools.GetOrCreate<Pooled>());
            Assert.Equal(new[] { "sleep", "awake" }, first.Calls);
            Assert.Equal(new[] { "sleep" }, second.Calls);
            Assert.NotSame(second, pools.GetOrCreate<Pooled>());
        }

        /// <summary>
        /// Records pool callbacks in order, so tests can check the sequence of sleep and wake
        /// calls.
        /// </summary>
        private class Pooled : IInstancePoolable
        {
            public readonly List<string> Calls = new List<string>();

            public void OnPoolAwake()
            {
                Calls.Add("awake");
            }

            public void OnPoolSleep()
            {
                Calls.Add("sleep");
            }
        }

        [Fact]
        public void SARandomRepeatsItsSequenceFromASeedOrState()
        {
            var a = new SARandom(1234);
            var b = new SARandom(1234);
            // Equal seeds give equal sequences, and `Range(3, 9)` stays within 3 to 8, so its
            // upper bound is exclusive.
            var fromA = Enumerable.Range(0, 50).Select(i => a.Range(3, 9)).ToArray();
            Assert.Equal(fromA, Enumerable.Range(0, 50).Select(i => b.Range(3, 9)).ToArray());
            Assert.All(fromA, v => Assert.InRange(v, 3, 8));
            // Seeds 0 and 1 produce the same first float.
            Assert.Equal(new SARandom(0).GetFloat(), new SARandom(1).GetFloat());

            // A generator built from another's `State` continues with the same next value.
            var resumed = new SARandom(a.State);
            Assert.Equal(a.GetFloat(), resumed.GetFloat());

            // Assigning a one-element state logs `RAND_ERROR` instead of throwing.
            a.State = new[] { 1 };
            Assert.Equal(SharedErrorCodes.RAND_ERROR, log.Entries.Single().errorCode);
        }

        [Fact]
        public void SALangTranslatesOrFillsTheFallback()
        {
            var replacements = new Dictionary<string, string> { { "n", "3" } };
            // With no translator, `HasTran` is false and `Tran` fills "[n]" in the fallback with
            // "3".
            SALang.Translator = null;
            Assert.False(SALang.HasTran("items"));
            Assert.Equal("3 items", SALang.Tran("items", replacements, "[n] items"));

            SALang.Translator = new Words();
            Assert.True(SALang.HasTran("items"));
            Assert.Equal("3 Sachen", SALang.Tran("items", replacements, "[n] items"));
            // The translator is static, so it is reset here and does not carry over into other
            // tests.
            SALang.Translator = null;
        }

        /// <summary>
        /// Knows only the id "items" and fills its placeholder through `SALang.ReplaceString`; any
        /// other id gets the fallback back.
        /// </summary>
        private class Words : ITranslator
        {
            public bool HasTran(string id)
            {
                return id == "items";
            }

            public string Tran(string id, Dictionary<string, string> replacements, string fallback)
            {
                return HasTran(id) ? SALang.ReplaceString("[n] Sachen", replacements) : fallback;
            }
        }
    }
}
