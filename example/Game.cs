/*
 * Runs the game without the Unity editor. The constructor seeds Random, loads PlayerPrefs, calls
 * every static method marked RuntimeInitializeOnLoadMethod, builds the project context, registers
 * the two scene builders and loads scene 0. Run feeds each input line to Execute. Execute turns
 * the line's words into frame waits, direct button clicks, or pointer presses at a figure's world
 * position, and each action is followed by Wait so its effects can play out. Show walks the active
 * hierarchy and prints windows, buttons, labels and images; in gameplay it also prints the board
 * grid and the figure in each placeholder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.BrickPuzzle.CodeBase.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Example
{
    /// <summary>
    /// Unity's part: starts the game at the menu, runs frames, turns typed commands into pointer
    /// and button input, and prints the screen as text.
    /// </summary>
    public partial class Game
    {
        public Game(int? seed, string prefsPath)
        {
            EngineLoop.Reset();
            if (seed.HasValue)
            {
                // Seeding UnityEngine.Random makes runs with the same --seed draw the same random
                // values; without it the default state is left alone.
                Random.InitState(seed.Value);
            }

            // Prefs are loaded before the init methods run and before any scene is built, so code
            // that reads PlayerPrefs during setup sees the saved values.
            PlayerPrefs.Load(prefsPath);
            // Searches every type in the assembly that holds BaseWindow and invokes each static
            // method marked RuntimeInitializeOnLoadMethod with no arguments, as Unity does at
            // startup. The order follows GetTypes and GetMethods, which reflection does not
            // guarantee.
            foreach (var method in typeof(BaseWindow).Assembly.GetTypes()
                         .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
            {
                method.Invoke(null, null);
            }

            // The project context is built first because both scene builders create their
            // containers as children of the project container.
            BuildProject();
            // Registers each builder under its build index; LoadScene(0) then runs BuildMenu, and
            // later loads of index 1 run BuildGameplay.
            SceneManager.AddScene(0, BuildMenu);
            SceneManager.AddScene(1, BuildGameplay);
            SceneManager.LoadScene(0);
            // Runs about a tenth of a second of frames so the menu has woken and laid out before
            // the first command is read.
            Wait(0.1f);
        }

        /// <summary>
        /// Reads commands until quit or the end of input; PlayerPrefs are written on the way out, as Unity does on quit.
        /// </summary>
        public void Run(TextReader input, TextWriter output)
        {
            string line;
            // Stops at the end of input or when Execute returns false, which only "quit" does.
            while ((line = input.ReadLine()) != null)
            {
                try
                {
                    if (!Execute(line, output))
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    // A command that throws is reported and reading goes on, so one bad command
                    // does not end the session.
                    output.WriteLine($"error: {e.Message}");
                }
            }

            PlayerPrefs.Save();
        }

        public bool Execute(string line, TextWriter output)
        {
            // Empty entries are dropped, so "click  Play" reads the same as "click Play". A blank
            // line yields no words, and FirstOrDefault then returns null, which the first case
            // accepts.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case null:
                    return true;
                case "quit":
                    return false;
                case "show":
                    output.Write(Show());
                    return true;
                // The number is parsed with the invariant culture, so "0.5" works whatever the
                // machine's locale. A missing or unparsable number falls through to "can't read".
                case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    Wait(seconds);
                    return true;
                case "click" when words.Length is 2 or 3:
                    // An optional third word picks among visible buttons with the same name,
                    // counting from zero; a non-number falls back to 0. "click Level 2" picks the
                    // third button named Level, because Name strips "(Clone)".
                    int index = words.Length == 3 && int.TryParse(words[2], out int n) ? n : 0;
                    // Visible lists buttons in hierarchy order, and ElementAtOrDefault returns
                    // null past the end, so a missing button or an out-of-range index gives the
                    // message below.
                    Button button = Visible<Button>().Where(b => Name(b) == words[1]).ElementAtOrDefault(index);
                    if (button == null)
                    {
                        output.WriteLine($"no button {words[1]} {index}");
                        return true;
                    }

                    // The click goes straight to the button with a blank event and no pointer
                    // position, then 0.2 s of frames let its handler and any window change run.
                    button.OnPointerClick(new PointerEventData());
                    Wait(0.2f);
                    return true;
                // This guard comes before the length-specific cases, so tap or drag with an empty
                // or inactive place is rejected here. A tap or drag whose place is valid but whose
                // word count is wrong skips it and falls through to "can't read".
                case "tap" or "drag" when FigureIn(words.ElementAtOrDefault(1)) == null:
                    output.WriteLine($"no figure in {words.ElementAtOrDefault(1)}");
                    return true;
                case "tap" when words.Length == 2:
                    Figure tapped = FigureIn(words[1]);
                    // A tap is a press and a release at the figure's pivot with exactly one frame
                    // between them, followed by 0.7 s of frames.
                    Pointer(tapped.transform.position, true);
                    EngineLoop.RunFrame();
                    Pointer(tapped.transform.position, false);
                    Wait(0.7f);
                    return true;
                case "drag" when words.Length is 3 or 4:
                    output.Write(Drag(words));
                    return true;
            }

            output.WriteLine($"can't read: {line}");
            return true;
        }

        private string Drag(string[] words)
        {
            Vector3 delta;
            // Half a second of frames runs before the figure is looked up, so any figure still
            // settling after the previous command is in place first.
            Wait(0.5f);
            Figure figure = FigureIn(words[1]);
            // The pointer goes down on the figure's pivot and later moves by a world-space delta,
            // so the figure keeps the same offset from the pointer throughout the drag.
            Vector3 grab = figure.transform.position;
            Pointer(grab, true);
            Wait(0.2f);
            if (words.Length == 3 && words[2] == "hold")
            {
                // For "hold", the delta carries the figure's pivot onto the hold placeholder's
                // position.
                delta = Hold.transform.position - figure.transform.position;
            }
            else if (words.Length == 4 && int.TryParse(words[2], out int row) && int.TryParse(words[3], out int column) &&
                     row >= 0 && column >= 0 && row < Field.GridItems.GetLength(0) && column < Field.GridItems.GetLength(1) && Field.GridItems[row, column] != null)
            {
                // Picks the top-left brick: highest y first, rounded to hundredths so tiny float
                // differences inside one row don't split it (0.999 and 1.0 both give 100), then
                // lowest x. The delta then lands that brick on the named cell.
                Transform first = figure.GetComponentsInChildren<Brick>().Select(b => b.transform)
                    .OrderByDescending(b => Mathf.Round(b.position.y * 100)).ThenBy(b => b.position.x).First();
                delta = Field.GridItems[row, column].transform.position - first.position;
            }
            else
            {
                // A bad cell still releases the pointer where it went down, so the figure is
                // dropped back without moving, and the text is returned instead of thrown.
                Pointer(grab, false);
                Wait(0.2f);
                return $"no cell: {string.Join(' ', words.Skip(2))}\n";
            }

            // Only x and y of the delta are used, so the pointer stays at the grab point's depth.
            // The pointer is held at the target for two frames before release.
            Pointer(grab + new Vector3(delta.x, delta.y), true);
            EngineLoop.RunFrame();
            EngineLoop.RunFrame();
            Pointer(grab + new Vector3(delta.x, delta.y), false);
            Wait(0.3f);
            return "";
        }

        public void Wait(float seconds)
        {
            // Advances by Time.deltaTime once per frame. The 0.001 slack stops float rounding from
            // adding a frame: with a 0.02 step, Wait(0.1f) runs five frames even if the sum lands
            // at 0.0999999. Zero or negative seconds run no frame.
            for (float t = 0; t < seconds - 0.001f; t += Time.deltaTime)
            {
                EngineLoop.RunFrame();
            }
        }

        private static void Pointer(Vector3 world, bool pressed)
        {
            // Converts through Camera.main, the orthographic camera built in the project context,
            // so world positions become the screen points the input layer reads.
            Input.SetPointer(Camera.main.WorldToScreenPoint(world), pressed);
        }

        /// <summary>
        /// slot0..slot2, hold or dot: the figure its placeholder holds, if that placeholder is on screen.
        /// </summary>
        public Figure FigureIn(string place)
        {
            // Only the gameplay scene has slots, a hold and a dot place, so every place gives null
            // elsewhere.
            if (Scene != "gameplay")
            {
                return null;
            }

            FigurePlaceholder holder = place switch
            {
                "slot0" => Slots[0],
                "slot1" => Slots[1],
                "slot2" => Slots[2],
                "hold" => Hold,
                "dot" => DotPlace,
                _ => null,
            };
            // An inactive placeholder gives null; the dot place, for example, sits under a state
            // object that starts inactive. Among the child figures, only the one IsThisFigure
            // accepts is returned.
            return holder != null && holder.gameObject.activeInHierarchy
                ? holder.GetComponentsInChildren<Figure>().FirstOrDefault(holder.IsThisFigure)
                : null;
        }

        public string Show()
        {
            var text = new StringBuilder($"scene: {Scene}\n");
            // Walks each root transform, so objects outside the scene roots, such as the project
            // context, are printed too.
            foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            {
                ShowTree(root, text);
            }

            text.AppendLine($"sound: {(Sound.SoundsEnabled ? "on" : "off")}");
            if (Scene != "gameplay")
            {
                return text.ToString();
            }

            text.AppendLine("board:");
            // The first array dimension is printed as rows and the second as columns, one
            // character per cell.
            for (int i = 0; i < Field.GridItems.GetLength(0); i++)
            {
                text.Append("  ");
                for (int j = 0; j < Field.GridItems.GetLength(1); j++)
                {
                    // A null cell prints a space, an empty cell '.', a Fill brick '0' plus its
                    // AmountForDestroy (3 prints '3', 10 or more goes past '9'), and any other
                    // brick '#'.
                    text.Append(Field.GridItems[i, j] switch
                    {
                        not FieldGridItem => ' ',
                        FieldGridItem { HasBrick: false } => '.',
                        FieldGridItem { BrickData.Type: BrickType.Fill } cell => (char)('0' + cell.Brick.AmountForDestroy),
                        _ => '#',
                    });
                }

                text.AppendLine();
            }

            foreach (var place in new[] { "slot0", "slot1", "slot2", "hold", "dot" })
            {
                Figure figure = FigureIn(place);
                if (figure == null)
                {
                    continue;
                }

                var grid = figure.Grid;
                // The figure's grid is printed row by row, joined with '/': '#' for any brick that
                // is not Empty and '.' for Empty, so a 2×2 figure missing one corner prints
                // "##/#.".
                string shape = string.Join('/', Enumerable.Range(0, grid.GetLength(0))
                    .Select(i => new string(Enumerable.Range(0, grid.GetLength(1)).Select(j => grid[i, j].Type == BrickType.Empty ? '.' : '#').ToArray())));
                // "grey" is added when any brick sprite's colour equals Color.gray exactly.
                bool grey = figure.GetComponentsInChildren<Brick>().Any(b => b.Sprite.color == Color.gray);
                text.AppendLine($"{place}: {figure.Data.Id} {figure.CurrentRotation} {shape}{(grey ? " grey" : "")}");
            }

            return text.ToString();
        }

        private static void ShowTree(Transform node, StringBuilder text)
        {
            // Inactive objects and their whole subtrees are skipped, which also keeps the hidden
            // prefab templates out of the listing.
            if (!node.gameObject.activeInHierarchy)
            {
                return;
            }

            foreach (var component in node.gameObject.GetComponents<Component>())
            {
                // Each component matches at most one case, and components that match none, such as
                // layout or skin components, print nothing.
                switch (component)
                {
                    case BaseWindow window:
                        text.AppendLine($"window {window.GetType().Name}");
                        break;
                    case Button button:
                        text.AppendLine($"button {Name(button)} ({(button.interactable ? "on" : "off")})");
                        break;
                    // Labels are printed only on RectTransform objects, so text under a plain
                    // Transform, like a brick's hit count, is left out.
                    case TMP_Text label when node is RectTransform:
                        text.AppendLine($"text {Name(label)}: {label.text}");
                        break;
                    case Image { sprite: not null } image:
                        RectTransform rect = image.rectTransform;
                        // Images stretched vertically (different y anchors) also print their x
                        // anchor span as a percentage: anchorMin.x 0 with anchorMax.x 0.5 prints "
                        // 50%". Images with matching y anchors print no width.
                        string width = rect.anchorMin.y == rect.anchorMax.y ? "" : $" {rect.anchorMax.x - rect.anchorMin.x:0%}";
                        text.AppendLine($"image {Name(image)}: {image.sprite.name}{width}");
                        break;
                }
            }

            foreach (Transform child in node)
            {
                ShowTree(child, text);
            }
        }

        /// <summary>
        /// Copies made with Instantiate carry a "(Clone)" suffix; removing it lets commands and
        /// output use the template's name.
        /// </summary>
        private static string Name(Component component) => component.name.Replace("(Clone)", "");

        /// <summary>
        /// Active components of a kind, in the order the screen shows them.
        /// </summary>
        private static T[] Visible<T>() where T : Component =>
            Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
                .SelectMany(t => t.GetComponentsInChildren<T>()).ToArray();
    }
}
