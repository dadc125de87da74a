// Stand-in for the Unity engine's player loop, not Unity's code: the bare frame loop at a fixed
// 1/60 s a frame, scene loading by name, messages called by name, coroutines in scaled time and
// a plain 2D contact step (gravity 9.81, mass 1, each collider a box).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new();
        /// <summary>How each scene is built, by name; the host registers them.</summary>
        public static readonly Dictionary<string, Action> Scenes = new();
        public static string Scene;
        public static bool Quitting;
        internal static string NextScene;

        private static readonly List<GameObject> _dead = new();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, double resumeAt)> _routines = new();
        private static double _time;

        public static void Load(string scene)
        {
            Objects.Clear();
            _routines.Clear();
            Scene = scene;
            NextScene = null;
            Scenes[scene]();
            Wake();
        }

        public static void Frame(KeyCode? down = null, KeyCode? up = null)
        {
            Input.Down = down;
            Input.Up = up;
            Wake();
            var deltaTime = Time.timeScale / 60f;
            _time += deltaTime;
            Step(deltaTime);
            Behaviours().ForEach(b => Send(b, "Update"));
            var due = _routines.FindAll(r => r.resumeAt <= _time);
            _routines.RemoveAll(r => r.resumeAt <= _time);
            // A coroutine resumes as long as its object is still in the list, even hidden, unlike
            // Unity, which stops coroutines when their object is deactivated.
            foreach (var (owner, routine, _) in due.Where(r => Objects.Contains(r.owner.gameObject)))
            {
                StartCoroutine(owner, routine);
            }

            Objects.RemoveAll(o => _dead.Any(o.IsIn));
            _dead.Clear();
            if (NextScene != null)
            {
                Load(NextScene);
            }
        }

        internal static void Destroy(GameObject gameObject) => _dead.Add(gameObject);

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                _routines.Add((owner, routine, _time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }

        private static List<MonoBehaviour> Behaviours() =>
            Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        private static void Wake()
        {
            var fresh = Behaviours().FindAll(b => !b.started);
            fresh.ForEach(b => Send(b, "Awake"));
            fresh.ForEach(b => { b.started = true; Send(b, "Start"); });
        }

        private static void Send(MonoBehaviour behaviour, string message, params object[] args) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, args);

        private static void SendAll(GameObject gameObject, string message, object arg) =>
            gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message, arg));

        // A body meeting a solid box from above rests on it; overlapping a trigger reports once each entry.
        private static void Step(float deltaTime)
        {
            var colliders = Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            foreach (var box in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
            {
                var body = box.GetComponent<Rigidbody2D>();
                var t = box.transform;
                var bottom = t.position.y - box.size.y / 2;
                body.velocity.y -= 9.81f * deltaTime;
                t.position += new Vector3(body.velocity.x * deltaTime, body.velocity.y * deltaTime, 0);
                foreach (var other in colliders.Where(c => c != box))
                {
                    var p = other.transform.position;
                    var overlapX = Math.Abs(t.position.x - p.x) < (box.size.x + other.size.x) / 2;
                    if (other.isTrigger)
                    {
                        if (!overlapX || Math.Abs(t.position.y - p.y) >= (box.size.y + other.size.y) / 2)
                        {
                            body.overlaps.Remove(other);
                        }
                        else if (body.overlaps.Add(other))
                        {
                            // OnTriggerEnter2D goes only to the trigger's scripts, unlike Unity,
                            // which also sends it to the body's; no OnTriggerExit2D is ever sent.
                            SendAll(other.gameObject, "OnTriggerEnter2D", box);
                        }

                        continue;
                    }

                    var top = p.y + other.size.y / 2;
                    var collision = new Collision2D { gameObject = other.gameObject };
                    if (overlapX && body.velocity.y <= 0 && bottom >= top - 0.001f && t.position.y - box.size.y / 2 <= top)
                    {
                        t.position.y = top + box.size.y / 2;
                        body.velocity.y = 0;
                        if (body.contacts.Add(other))
                        {
                            // Collision messages go only to the body's scripts, unlike Unity,
                            // which also sends them to the other object's.
                            SendAll(box.gameObject, "OnCollisionEnter2D", collision);
                        }
                    }
                    else if (body.contacts.Remove(other))
                    {
                        SendAll(box.gameObject, "OnCollisionExit2D", collision);
                    }
                }
            }
        }
    }
}
