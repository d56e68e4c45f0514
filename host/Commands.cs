/*
 * Turns one typed line into an action on the running game through Runtime and GameHost. Wait and
 * frames advance the simulation. Pointer, tap and key commands inject input and then step frames
 * so the game reacts before the next line is read. Scene, ls, show and prefs only print: the
 * loaded scenes, the object tree, component state and stored preferences. Every argument goes
 * through Argument and Number, so a missing or malformed argument becomes an empty string or 0
 * rather than an exception. Object paths resolve through Find, which reports a miss itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;

namespace GaldaRix.Host
{
    /// <summary>
    /// The host's typed commands, one a line: wait, frames, scene, ls, show, click, tap, press, drag,
    /// release, key, prefs, quit. Output is plain lines.
    /// </summary>
    public static class Commands
    {
        /// <summary>Runs one command line; false when the host should stop.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            // Runs of spaces collapse, so extra spacing never shifts argument indexes; it also
            // means no argument can contain a space.
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are treated as comments: nothing runs and the
            // host keeps going.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            switch (words[0])
            {
                case "wait":
                    // The duration is in seconds as a float; a missing or unparsable value passes
                    // 0.
                    Runtime.Run(Number(words, 1));
                    break;
                case "frames":
                    // The count is truncated, so "frames 2.7" steps 2 frames; the loop stops early
                    // once the game asks to quit, so no frame runs after that.
                    for (var i = 0; i < (int)Number(words, 1) && !Runtime.QuitRequested; i++)
                    {
                        Runtime.Frame(Runtime.FrameSeconds);
                    }
                    break;
                case "scene":
                    for (var i = 0; i < SceneManager.sceneCount; i++)
                    {
                        output.WriteLine(SceneManager.GetSceneAt(i).name);
                    }
                    break;
                case "ls":
                    // With a path, only that subtree is listed, and a miss yields a null entry
                    // (already reported by Find), hence the check below; without one, every root
                    // from Runtime.Roots is listed.
                    foreach (var root in words.Length > 1 ? new List<GameObject> { Find(words[1], output) } : Runtime.Roots())
                    {
                        if (root != null)
                        {
                            // The printed prefix is the typed path stripped of outer slashes, so
                            // "ls /Canvas/" prints lines starting "Canvas".
                            List(root.transform, words.Length > 1 ? words[1].Trim('/') : root.name, output);
                        }
                    }
                    break;
                case "show":
                    var shown = Find(Argument(words, 1), output);
                    if (shown != null)
                    {
                        Show(shown.transform, words[1].Trim('/'), output);
                    }
                    break;
                case "click":
                    // The four pointer commands call the handlers on the named object directly,
                    // with no raycast, so the target is reached by path whatever lies on top of
                    // it; arguments are path, x, y.
                    Pointer<IPointerClickHandler>(words, output, (handler, data) => handler.OnPointerClick(data));
                    break;
                case "press":
                    Pointer<IPointerDownHandler>(words, output, (handler, data) => handler.OnPointerDown(data));
                    break;
                case "drag":
                    Pointer<IDragHandler>(words, output, (handler, data) => handler.OnDrag(data));
                    break;
                case "release":
                    Pointer<IPointerUpHandler>(words, output, (handler, data) => handler.OnPointerUp(data));
                    break;
                case "tap":
                    // Unlike click, tap goes through the mouse state the game polls: the pointer
                    // moves to x, y, then button 0 is held for one frame and released for one.
                    Input.SetMousePosition(new Vector3(Number(words, 1), Number(words, 2)));
                    Press(KeyCode.Mouse0);
                    break;
                case "key":
                    KeyCode key;
                    // Names match without regard to case, so "space" and "Space" both work; a
                    // plain number also parses, as Enum.TryParse accepts numeric strings.
                    if (Enum.TryParse(Argument(words, 1), true, out key))
                    {
                        Press(key);
                    }
                    else
                    {
                        output.WriteLine("unknown key: {0}", Argument(words, 1));
                    }
                    break;
                case "prefs":
                    output.WriteLine(Preference(Argument(words, 1)));
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: {0}", words[0]);
                    break;
            }
            // Any command can make the game quit (a click on a quit button, say), so the loop
            // continues only while no quit has been requested.
            return !Runtime.QuitRequested;
        }

        private static string Argument(string[] words, int index)
        {
            return index < words.Length ? words[index] : string.Empty;
        }

        private static float Number(string[] words, int index)
        {
            float value;
            // The invariant culture fixes the decimal point: "0.5" reads as 0.5 everywhere, while
            // "1,5" fails, since thousands separators aren't allowed, and gives 0.
            return float.TryParse(Argument(words, index), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
        }

        private static GameObject Find(string path, TextWriter output)
        {
            // Misses are reported here, so callers only need to return on null.
            var found = GameHost.Find(path);
            if (found == null)
            {
                output.WriteLine("no object at {0}", path);
            }
            return found;
        }

        /// <summary>Holds the key (or mouse button) for one frame, then releases it for one.</summary>
        private static void Press(KeyCode key)
        {
            // Down and up land on separate frames; a key set and cleared within one frame would
            // never be seen by code that polls input.
            Input.SetKey(key, true);
            Runtime.Frame(Runtime.FrameSeconds);
            Input.SetKey(key, false);
            Runtime.Frame(Runtime.FrameSeconds);
        }

        private static void Pointer<T>(string[] words, TextWriter output, Action<T, PointerEventData> raise)
        {
            var target = Find(Argument(words, 1), output);
            if (target == null)
            {
                return;
            }
            // T is a handler interface, so this collects every component implementing it, and each
            // receives its own event.
            var handlers = target.GetComponents<T>();
            // An inactive object is refused even when it has handlers; the message names
            // inactivity first, since that is checked before handlers.
            if (!target.activeInHierarchy || handlers.Length == 0)
            {
                output.WriteLine("{0} does not take that: {1}", words[1], target.activeInHierarchy ? "no handler" : "inactive");
                return;
            }
            var position = new Vector2(Number(words, 2), Number(words, 3));
            // The mouse position is moved as well, so handlers that read it agree with the event's
            // position.
            Input.SetMousePosition(position);
            foreach (var handler in handlers)
            {
                // Each handler gets a fresh event carrying the same press and current position, so
                // nothing one handler changes on its event reaches the next.
                raise(handler, new PointerEventData { position = position, pressPosition = position });
            }
            // One frame lets the game react to the event before the next command is read.
            Runtime.Frame(Runtime.FrameSeconds);
        }

        private static void List(Transform transform, string path, TextWriter output)
        {
            // An inactive object is skipped along with its whole subtree; Show, by contrast,
            // prints inactive objects too.
            if (!transform.gameObject.activeInHierarchy)
            {
                return;
            }
            // Each line reads like "Canvas/Button [RectTransform, Image, Button]".
            var components = transform.GetComponents<Component>().Select(c => c.GetType().Name);
            output.WriteLine("{0} [{1}]", path, string.Join(", ", components));
            foreach (Transform child in transform)
            {
                List(child, path + "/" + child.name, output);
            }
        }

        /// <summary>One line for the object and each descendant: what it shows, or else its world position.</summary>
        private static void Show(Transform transform, string path, TextWriter output)
        {
            // Parts always starts with the active flag, which is why a count of 1 further down
            // means no component added anything.
            var parts = new List<string> { "active=" + (transform.gameObject.activeInHierarchy ? "true" : "false") };
            foreach (var component in transform.GetComponents<Component>())
            {
                // This else-if chain gives each component at most one of text, slider, image,
                // material or toggle; the video, audio, GUI-label, disabled and interactable
                // checks below run independently.
                if (component is Text)
                {
                    // Newlines are escaped so each object stays on one output line.
                    parts.Add(string.Format("text=\"{0}\"", ((Text)component).text.Replace("\n", "\\n")));
                }
                else if (component is Slider)
                {
                    // The "0.###" pattern prints 0.5 as "0.5" and 1 as "1", with at most three
                    // decimals.
                    parts.Add(string.Format(CultureInfo.InvariantCulture, "slider={0:0.###}", ((Slider)component).value));
                }
                else if (component is Image)
                {
                    var image = (Image)component;
                    if (image.sprite != null && !string.IsNullOrEmpty(image.sprite.name))
                    {
                        parts.Add("sprite=" + image.sprite.name);
                    }
                    // A fill is listed only below 1, so full images add nothing.
                    if (image.fillAmount < 1f)
                    {
                        parts.Add(string.Format(CultureInfo.InvariantCulture, "fill={0:0.###}", image.fillAmount));
                    }
                }
                else if (component is Renderer && ((Renderer)component).sharedMaterial != null)
                {
                    var material = ((Renderer)component).sharedMaterial;
                    // Every float property of the shared material is listed by its own name, for
                    // example a hurt-flash value as it changes.
                    parts.AddRange(material.GetPropertyNames(MaterialPropertyType.Float).Select(name => string.Format(CultureInfo.InvariantCulture, "{0}={1:0.###}", name, material.GetFloat(name))));
                }
                else if (component is Toggle)
                {
                    parts.Add("toggle=" + (((Toggle)component).isOn ? "on" : "off"));
                }
                if (component is VideoPlayer)
                {
                    var video = (VideoPlayer)component;
                    parts.Add(string.Format("video={0}{1}", video.clip != null ? video.clip.name : "none", video.isPlaying ? " playing" : string.Empty));
                }
                if (component is AudioSource)
                {
                    var source = (AudioSource)component;
                    parts.Add(string.Format(CultureInfo.InvariantCulture, "audio={0}{1} volume={2:0.##}", source.clip != null ? source.clip.name : "none", source.isPlaying ? " playing" : string.Empty, source.volume));
                    if (source.oneShotClip != null)
                    {
                        parts.Add("oneshot=" + source.oneShotClip.name);
                    }
                }
                // Each label that Runtime reports for this component is added in quotes.
                parts.AddRange(Runtime.GuiLabels(component).Select(label => string.Format("gui=\"{0}\"", label)));
                // A switched-off behaviour is flagged by its type name, for example
                // "disabled=Button".
                if (component is Behaviour && !((Behaviour)component).enabled)
                {
                    parts.Add("disabled=" + component.GetType().Name);
                }
                if (component is Selectable)
                {
                    parts.Add("interactable=" + (((Selectable)component).interactable ? "true" : "false"));
                }
            }
            // Falls back to the transform when nothing else was added, giving for example
            // "position=(1.5, 0, -2) rotation=(0, 90, 0)".
            if (parts.Count == 1)
            {
                var position = transform.position;
                var rotation = transform.rotation.eulerAngles;
                parts.Add(string.Format(CultureInfo.InvariantCulture, "position=({0:0.##}, {1:0.##}, {2:0.##}) rotation=({3:0.#}, {4:0.#}, {5:0.#})", position.x, position.y, position.z, rotation.x, rotation.y, rotation.z));
            }
            output.WriteLine("{0} {1}", path, string.Join(" ", parts));
            foreach (Transform child in transform)
            {
                // Unlike List, this recurses into inactive children as well, each marked
                // active=false.
                Show(child, path + "/" + child.name, output);
            }
        }

        private static string Preference(string key)
        {
            // A missing key prints as "name (none)".
            if (!PlayerPrefs.HasKey(key))
            {
                return key + " (none)";
            }
            // A null default makes a null result mean the key holds no string, so the code moves
            // on to numbers.
            var text = PlayerPrefs.GetString(key, null);
            if (text != null)
            {
                return string.Format("{0}=\"{1}\"", key, text);
            }
            // int.MinValue marks "not an int"; anything else is read as a float and printed with
            // the invariant culture, for example "volume=0.75".
            var number = PlayerPrefs.GetInt(key, int.MinValue);
            return number != int.MinValue ? string.Format("{0}={1}", key, number) : string.Format(CultureInfo.InvariantCulture, "{0}={1}", key, PlayerPrefs.GetFloat(key));
        }
    }
}
