// The start's input and screen: reads the commands of the design (click, key, type, slide, wait, show,
// quit), feeds them to the engine stand-in as a player's input and prints what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Launcher
{
    public static class Driver
    {
        /// <summary>Starts the engine on a scene and runs its first frames.</summary>
        public static void Start(string scene)
        {
            // The engine's player keeps its own files in the user's config folder, so that folder exists.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify));
            EngineLoop.Reset();
            Scenes.RegisterAll();
            SceneManager.LoadScene(scene);
            Frames(2);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !EngineLoop.QuitRequested; i++) EngineLoop.Step();
        }

        /// <summary>Runs the commands one a line until quit or the end of the input.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while (!EngineLoop.QuitRequested && (line = input.ReadLine()) != null)
                if (!Execute(line)) break;
        }

        /// <summary>Runs one command; false on quit.</summary>
        public static bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1);
            try { Run(verb, rest); }
            catch (Exception e)
            {
                // The engine logs what a handler throws and goes on with the next frame.
                EngineLoop.Exceptions.Add(e);
                Debug.LogException(e);
            }
            return verb != "quit" && !EngineLoop.QuitRequested;
        }

        static void Run(string verb, string rest)
        {
            switch (verb)
            {
                case "click": Click(rest); break;
                case "key": Key(rest); break;
                case "type": Type(rest); break;
                case "slide": Slide(rest); break;
                case "wait": Frames((int)Math.Ceiling(float.Parse(rest, CultureInfo.InvariantCulture) / EngineLoop.FrameStep)); break;
                case "show": Show(); break;
                case "quit": break;
                default: Console.WriteLine("unknown command: " + verb); break;
            }
        }

        static void Click(string args)
        {
            var parts = args.Split(' ');
            int button = 0;
            string name = args;
            if (parts.Length > 1 && int.TryParse(parts[parts.Length - 1], out button)) name = args.Substring(0, args.LastIndexOf(' '));
            var target = GameObject.Find(name);
            if (target == null) { Console.WriteLine("no active object named " + name); return; }
            Physics.pointerTarget = target;
            var cam = Camera.main;
            if (cam != null) Input.SetMousePosition(cam.WorldToScreenPoint(target.transform.position));
            var uiButton = target.GetComponent<Button>();
            var handlers = target.GetComponents<IPointerClickHandler>();
            if (EventSystem.current != null) EventSystem.current.pointerOverObject = target;
            // As the engine's input module: a click selects what it lands on, or nothing, so a field typed in before loses the focus.
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(target.GetComponent<Selectable>() != null ? target : null);
            if (uiButton != null && uiButton.isActiveAndEnabled)
            {
                if (uiButton.interactable) uiButton.onClick.Invoke();
            }
            else if (handlers.Length > 0)
            {
                var data = new PointerEventData(EventSystem.current) { button = (PointerEventData.InputButton)button };
                foreach (var h in handlers) h.OnPointerClick(data);
            }
            else
            {
                Input.Press(KeyCode.Mouse0 + button);
                Frames(1);
                Input.Release(KeyCode.Mouse0 + button);
            }
            Frames(2);
        }

        static void Key(string name)
        {
            KeyCode key;
            if (!Enum.TryParse(name, true, out key)) { Console.WriteLine("unknown key: " + name); return; }
            Input.Press(key);
            Frames(1);
            Input.Release(key);
            Frames(1);
        }

        /// <summary>Drags the active slider NAME to VALUE: its onValueChanged gets the value, clamped to the slider's range.</summary>
        static void Slide(string args)
        {
            int space = args.LastIndexOf(' ');
            var target = space < 0 ? null : GameObject.Find(args.Substring(0, space));
            var slider = target == null ? null : target.GetComponent<Slider>();
            if (slider == null || !slider.isActiveAndEnabled) { Console.WriteLine("no active slider named " + args); return; }
            if (slider.interactable) slider.value = float.Parse(args.Substring(space + 1), CultureInfo.InvariantCulture);
            Frames(2);
        }

        /// <summary>Types into the selected input field a key at a time, each character arriving
        /// twice as the engine's Linux player delivered it (the game's InputChange undoes the echo).</summary>
        static void Type(string text)
        {
            var field = SelectedField();
            if (field == null) { Console.WriteLine("no input field to type into"); return; }
            field.Select();
            foreach (char c in text)
            {
                field.TypeCharacter(c);
                field.TypeCharacter(c);
                Frames(1);
            }
        }

        static InputField SelectedField()
        {
            var es = EventSystem.current;
            var selected = es == null ? null : es.currentSelectedGameObject;
            var field = selected == null ? null : selected.GetComponent<InputField>();
            if (field != null && field.isActiveAndEnabled) return field;
            var fields = UnityEngine.Object.FindObjectsOfType<InputField>();
            return fields.FirstOrDefault(f => f.isFocused) ?? fields.FirstOrDefault();
        }

        /// <summary>The screen: the scene's name, each active Text and TextMesh and the active buttons.</summary>
        public static void Show()
        {
            Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
                if (t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text))
                    Console.WriteLine("text " + t.gameObject.name + ": " + t.text.Replace("\n", "\\n"));
            foreach (var t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
                if (t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text))
                    Console.WriteLine("text " + t.gameObject.name + ": " + t.text.Replace("\n", "\\n"));
            var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.isActiveAndEnabled).Select(b => b.gameObject.name);
            Console.WriteLine("buttons: " + string.Join(", ", buttons));
        }
    }
}
