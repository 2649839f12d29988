// Stands in for the engine's input module: taps, presses and drags delivered to the object at a hierarchy path, and a text view of the active hierarchy.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        static PointerEventData s_Pointer;
        static GameObject s_Pressed;

        public static void Click(string path)
        {
            GameObject go = Target(path);
            PointerEventData e = Press(go);
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(e));
            s_Pointer = null;
        }

        public static void PointerDown(string path)
        {
            Press(Target(path));
        }

        public static void PointerUp(string path)
        {
            GameObject go = Target(path);
            PointerEventData e = Pointer(go);
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
            s_Pointer = null;
        }

        // One drag step of that many pixels from where the pointer is on that object (its place when it was not pressed), then the drag's end.
        public static void Drag(string path, Vector2 delta)
        {
            GameObject go = Target(path);
            PointerEventData e = Pointer(go);
            e.delta = delta;
            e.position = e.position + delta;
            Send<IDragHandler>(go, h => h.OnDrag(e));
            Send<IEndDragHandler>(go, h => h.OnEndDrag(e));
        }

        // Text typed into the InputField at that path, ending the edit as the engine does.
        public static void TypeText(string path, string text)
        {
            InputField input = Target(path).GetComponent<InputField>();
            if (input == null) throw new InvalidOperationException("\"" + path + "\" is no InputField");
            input.text = text;
            input.onEndEdit.Invoke(text);
        }

        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Transform root in RootTransforms()) Write(sb, root, 0);
            return sb.ToString();
        }

        // Each object a line; one of several active siblings of a name carries its number (name#n, from 1), the name a path gives it;
        // what its Image shows goes in brackets (not the blank a file left, named after the field), and where a swipe starts on screen (an object that takes a press and a drag) after @.
        static void Write(StringBuilder sb, Transform t, int depth)
        {
            sb.Append(' ', depth * 2).Append(t.name);
            List<Transform> named = Named(t.parent == null ? RootTransforms() : Children(t.parent), t.name);
            if (named.Count > 1) sb.Append('#').Append(named.IndexOf(t) + 1);
            Button button = t.GetComponent<Button>();
            if (button != null && button.enabled) sb.Append(button.IsInteractable() ? " [Button]" : " [Button, not interactable]");
            Toggle toggle = t.GetComponent<Toggle>();
            if (toggle != null && toggle.enabled) sb.Append(toggle.isOn ? " [Toggle on]" : " [Toggle off]");
            InputField input = t.GetComponent<InputField>();
            if (input != null && input.enabled) sb.Append(" [InputField \"").Append(input.text).Append("\"]");
            Slider slider = t.GetComponent<Slider>();
            if (slider != null && slider.enabled) sb.Append(" [Slider ").Append(slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)).Append(']');
            Text text = t.GetComponent<Text>();
            if (text != null && text.enabled) sb.Append(" \"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
            Image image = t.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null && image.sprite.name != nameof(image.sprite)) sb.Append(" (").Append(image.sprite.name).Append(')');
            if (t.GetComponent<IPointerDownHandler>() != null && t.GetComponent<IDragHandler>() != null)
            {
                Vector2 at = ScreenPosition(t.gameObject);
                sb.Append(" @").Append((int)Math.Round(at.x)).Append(',').Append((int)Math.Round(at.y));
            }
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++)
                if (t.GetChild(i).gameObject.activeSelf) Write(sb, t.GetChild(i), depth + 1);
        }

        static PointerEventData Press(GameObject go)
        {
            Vector2 at = ScreenPosition(go);
            PointerEventData e = s_Pointer = new PointerEventData { position = at, pressPosition = at };
            s_Pressed = go;
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
            return e;
        }

        static PointerEventData Pointer(GameObject go)
        {
            if (s_Pointer == null || s_Pressed != go)
            {
                Vector2 at = ScreenPosition(go);
                s_Pointer = new PointerEventData { position = at, pressPosition = at };
                s_Pressed = go;
            }
            return s_Pointer;
        }

        // Where the object shows on screen: through its canvas's camera, else the main camera, else (or when that camera cannot see it) its x and y.
        static Vector2 ScreenPosition(GameObject go)
        {
            Canvas canvas = go.transform.GetComponentInParent<Canvas>();
            Camera cam = canvas != null ? canvas.worldCamera : Camera.main;
            Vector3 p = go.transform.position;
            Vector3 s = cam != null ? cam.WorldToScreenPoint(p) : p;
            return float.IsFinite(s.x) && float.IsFinite(s.y) ? new Vector2(s.x, s.y) : new Vector2(p.x, p.y);
        }

        // As the engine's event system does: the nearest object from the target upwards that has an enabled handler of that kind gets it, on each such component.
        static void Send<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<T> handlers = new List<T>();
                foreach (Component c in t.GetComponents<Component>())
                {
                    Behaviour b = c as Behaviour;
                    if (c is T && (b == null || b.isActiveAndEnabled)) handlers.Add(c as T);
                }
                if (handlers.Count == 0) continue;
                foreach (T h in handlers) call(h);
                return;
            }
        }

        static GameObject Target(string path)
        {
            string[] parts = (path ?? "").Split('/');
            Transform found = Find(RootTransforms(), parts, 0);
            if (found == null)
            {
                int depth = 0;
                while (depth < parts.Length - 1 && Find(RootTransforms(), parts[..(depth + 1)], 0) != null) depth++;
                throw new InvalidOperationException(depth == 0
                    ? "No active root object named \"" + parts[0] + "\" (path \"" + path + "\")"
                    : "No active object \"" + parts[depth] + "\" under \"" + string.Join("/", parts, 0, depth) + "\" (path \"" + path + "\")");
            }
            for (Transform t = found; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.blocksRaycasts)
                    throw new InvalidOperationException("\"" + path + "\" cannot be tapped: the CanvasGroup on \"" + t.name + "\" blocks no raycasts");
            }
            Graphic[] graphics = found.GetComponents<Graphic>();
            if (graphics.Length > 0 && Array.TrueForAll(graphics, g => !g.raycastTarget))
                throw new InvalidOperationException("\"" + path + "\" cannot be tapped: its graphic is no raycast target");
            return found.gameObject;
        }

        // A segment "name#n" is the n-th active object of that name on its level.
        static Transform Find(IEnumerable<Transform> level, string[] parts, int i)
        {
            string name = parts[i];
            int hash = name.LastIndexOf('#'), n;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
            {
                List<Transform> named = Named(level, name.Substring(0, hash));
                if (n < 1 || n > named.Count) return null;
                level = new[] { named[n - 1] };
                name = named[n - 1].name;
            }
            foreach (Transform t in level)
            {
                if (t.name != name || !t.gameObject.activeInHierarchy) continue;
                if (i == parts.Length - 1) return t;
                Transform deeper = Find(Children(t), parts, i + 1);
                if (deeper != null) return deeper;
            }
            return null;
        }

        static List<Transform> Named(IEnumerable<Transform> level, string name)
        {
            List<Transform> named = new List<Transform>();
            foreach (Transform t in level)
                if (t.name == name && t.gameObject.activeInHierarchy) named.Add(t);
            return named;
        }

        // The active scene roots, in their order.
        static IEnumerable<Transform> RootTransforms()
        {
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
                if (t.parent == null) yield return t;
        }

        static IEnumerable<Transform> Children(Transform t)
        {
            for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
        }
    }
}
