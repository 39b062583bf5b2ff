// Stand-in for the engine's player loop: the host lays out a scene through SceneManager.Layout and calls
// Frame() once per 1/60 s. Order per frame: Start (new behaviours, in layout order), FixedUpdate, the host's
// world step, Update, coroutines, LateUpdate, OnGUI, then delayed destroys and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<KeyValuePair<GameObject, float>> destroyQueue = new List<KeyValuePair<GameObject, float>>();
        static List<Coroutine> coroutines = new List<Coroutine>();

        // The host's world step, run between FixedUpdate and Update.
        public static Action WorldStep;

        // Prefabs are assets: never in the scene, never updated or found.
        public static GameObject MakeAsset(GameObject go)
        {
            go.asset = true;
            foreach (GameObject part in Tree(go))
                objects.Remove(part);
            return go;
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject part in Tree(child.gameObject))
                    yield return part;
        }

        public static IEnumerable<GameObject> Objects { get { return objects.Where(go => go.activeInHierarchy); } }

        internal static void Awaken(GameObject root)
        {
            foreach (GameObject go in Tree(root))
                foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
                {
                    if (!go.activeInHierarchy)
                        break;
                    if (!behaviour.awoken)
                    {
                        behaviour.awoken = true;
                        behaviour.Call("Awake");
                    }
                    if (behaviour.enabled && go.activeInHierarchy)
                        behaviour.Call("OnEnable");
                }
        }

        internal static void LogException(string where, Exception e)
        {
            Console.Error.WriteLine("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message);
        }

        internal static Coroutine Run(Coroutine coroutine)
        {
            if (coroutine.routine != null && coroutine.routine.MoveNext())
                coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            coroutines.RemoveAll(which);
        }

        static void Each(string message)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
                    if (behaviour.started && behaviour.enabled && go.activeInHierarchy)
                        behaviour.Call(message);
        }

        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject go in objects)
                go.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            SceneManager.activeScene = buildIndex;
            SceneManager.Layout(buildIndex);
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null)
                    Awaken(go);
        }

        static void Gone(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
        }

        public static void Frame()
        {
            foreach (GameObject go in objects.ToArray())
                foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
                    if (!behaviour.started && behaviour.enabled && go.activeInHierarchy)
                    {
                        behaviour.started = true;
                        behaviour.Call("Start");
                    }
            // FixedUpdate runs exactly once per frame in this stub, whereas Unity runs it zero or
            // more times per frame depending on the fixed timestep.
            Each("FixedUpdate");
            if (WorldStep != null)
                WorldStep();
            Each("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (coroutines.Contains(coroutine))
                {
                    bool more = false;
                    try
                    {
                        more = coroutine.routine.MoveNext();
                    }
                    catch (Exception e)
                    {
                        LogException(coroutine.owner.GetType().Name + " coroutine", e);
                    }
                    if (!more)
                        coroutines.Remove(coroutine);
                }
            Each("LateUpdate");
            GUI.labels.Clear();
            Each("OnGUI");

            foreach (KeyValuePair<GameObject, float> entry in destroyQueue.ToArray())
                if (entry.Value <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    if (entry.Key.transform.parent != null)
                        entry.Key.transform.parent.children.Remove(entry.Key.transform);
                    foreach (GameObject part in Tree(entry.Key))
                        Gone(part);
                    coroutines.RemoveAll(c => c.owner.gameObject == null);
                }
            Input.EndFrame();
            Time.time += Time.deltaTime;
            if (SceneManager.pending >= 0)
            {
                int index = SceneManager.pending;
                SceneManager.pending = -1;
                LoadScene(index);
            }
        }
    }
}
