// Stand-in for Unity's player loop: the host calls RunFrame once a frame. It sends the lifecycle
// messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) and the pointer messages by
// name, runs coroutines, and at the end of the frame destroys what was queued and loads a scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<GameObject> Objects = new();
        private static readonly List<Coroutine> Coroutines = new();
        private static readonly List<Object> DestroyQueue = new();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new();
        private static GameObject _pointerTarget;
        private static bool _wasPressed;

        internal static void Register(GameObject go) => Objects.Add(go);

        internal static IEnumerable<GameObject> Alive => Objects.Where(o => o).ToArray();

        public static void RunFrame()
        {
            // Time here is the frame count times a fixed deltaTime, so frame 30 with a deltaTime
            // of 0.02 reads 0.6 seconds; Unity measures time from the real length of each frame.
            Time.frameCount++;
            Time.time = Time.frameCount * Time.deltaTime;
            SendPointerMessages();

            var behaviours = Alive.SelectMany(o => o.Components).OfType<MonoBehaviour>().ToArray();
            foreach (var behaviour in behaviours.Where(b => !b.Started))
            {
                if (!behaviour || !behaviour.Awoken || !behaviour.isActiveAndEnabled) continue;
                behaviour.Started = true;
                Send(behaviour, "Start");
            }

            foreach (var behaviour in behaviours)
            {
                if (behaviour && behaviour.Started && behaviour.isActiveAndEnabled) Send(behaviour, "Update");
            }

            ResumeCoroutines(false);
            ResumeCoroutines(true);

            while (DestroyQueue.Count > 0)
            {
                var queued = DestroyQueue.ToArray();
                DestroyQueue.Clear();
                foreach (var obj in queued) DestroyNow(obj);
            }

            SceneManager.LoadPending();
        }

        /// <summary>
        /// Host side: destroys every object, kept ones too, and starts the clock again, as a new run of the program.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in Alive.Where(o => o.transform.parent == null)) DestroyNow(go);
            Objects.Clear();
            Coroutines.Clear();
            DestroyQueue.Clear();
            _pointerTarget = null;
            _wasPressed = Input.Pressed = false;
            Time.frameCount = 0;
            Time.time = 0;
        }

        internal static void UnloadScene()
        {
            foreach (var go in Alive.Where(o => o.transform.parent == null && !o.KeepOnLoad))
            {
                DestroyNow(go);
            }

            DestroyQueue.Clear();
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj && !DestroyQueue.Contains(obj)) DestroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var component in go.Components.ToArray()) DestroyComponent(component, active);
                go.transform.Detach();
                go.IsDestroyed = true;
                Objects.Remove(go);
            }
            else if (obj is Component component)
            {
                DestroyComponent(component, component.gameObject.activeInHierarchy);
                component.gameObject.Components.Remove(component);
            }
            else
            {
                obj.IsDestroyed = true;
            }
        }

        private static void DestroyComponent(Component component, bool active)
        {
            if (component is Behaviour behaviour && behaviour.Awoken)
            {
                if (active && behaviour.enabled) Send(behaviour, "OnDisable");
                Send(behaviour, "OnDestroy");
            }

            component.IsDestroyed = true;
        }

        internal static void Activate(GameObject go)
        {
            foreach (var component in go.Components.ToArray())
            {
                if (go.activeInHierarchy) Wake(component);
            }

            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
            }
        }

        internal static void Wake(Component component)
        {
            if (component is not Behaviour behaviour || !behaviour) return;
            if (!behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Send(behaviour, "Awake");
            }

            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) Send(behaviour, "OnEnable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var component in go.Components.ToArray())
            {
                if (component is Behaviour { Awoken: true, enabled: true } behaviour && behaviour) Send(behaviour, "OnDisable");
            }

            Coroutines.RemoveAll(c => c.Owner.gameObject == go);
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        internal static void Send(Component target, string message)
        {
            var key = (target.GetType(), message);
            if (!Messages.TryGetValue(key, out var method))
            {
                for (Type type = target.GetType(); type != null && method == null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }

                Messages[key] = method;
            }

            if (method == null) return;
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            Step(coroutine);
            if (!coroutine.Done) Coroutines.Add(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.Routine.MoveNext())
                {
                    coroutine.Done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                coroutine.Done = true;
                return;
            }

            // Any other yielded value, a nested Coroutine included, resumes on the next frame
            // here; Unity holds a coroutine that yields another Coroutine until that one ends.
            object current = coroutine.Routine.Current;
            coroutine.AtEndOfFrame = current is WaitForEndOfFrame;
            coroutine.ResumeFrame = Time.frameCount + 1;
            coroutine.ResumeTime = current is WaitForSeconds wait ? Time.time + wait.Seconds : 0f;
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (coroutine.Done || !coroutine.Owner || !coroutine.Owner.gameObject.activeInHierarchy)
                {
                    Coroutines.Remove(coroutine);
                    continue;
                }

                bool due = endOfFrame
                    ? coroutine.AtEndOfFrame
                    : !coroutine.AtEndOfFrame && Time.frameCount >= coroutine.ResumeFrame && Time.time + 0.0001f >= coroutine.ResumeTime;
                if (!due) continue;
                Step(coroutine);
                if (coroutine.Done) Coroutines.Remove(coroutine);
            }
        }

        /// <summary>
        /// Only OnMouseDown, OnMouseDrag and OnMouseUp are sent here; Unity also sends
        /// OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton.
        /// </summary>
        private static void SendPointerMessages()
        {
            bool pressed = Input.Pressed;
            if (pressed && !_wasPressed)
            {
                Camera camera = Camera.main;
                Vector3 origin = camera.ScreenToWorldPoint(Input.mousePosition);
                origin.z = camera.transform.position.z;
                // The ray runs straight along world z from the pointer's point at the camera's
                // depth, which fits only an orthographic camera facing +z; Unity casts along the
                // camera's own ray through the pointer and also hits 2D colliders.
                _pointerTarget = Physics.Raycast(new Ray(origin, Vector3.forward), out RaycastHit hit, Mathf.Infinity, ~(1 << 2))
                    ? hit.collider.gameObject
                    : null;
                SendToObject(_pointerTarget, "OnMouseDown");
            }
            else if (pressed)
            {
                SendToObject(_pointerTarget, "OnMouseDrag");
            }
            else if (_wasPressed)
            {
                SendToObject(_pointerTarget, "OnMouseUp");
                _pointerTarget = null;
            }

            _wasPressed = pressed;
        }

        private static void SendToObject(GameObject go, string message)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (var behaviour in go.Components.OfType<MonoBehaviour>().ToArray()) Send(behaviour, message);
        }
    }
}
