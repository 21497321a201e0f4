// The start: registers the scenes, loads PreAll, then plays the player's input from typed commands.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace BrinoTia.Host
{
    public static class Commands
    {
        public const string Help = "click|press|release <path>, enter|leave <trigger path> [<collider path>], key <KeyCode>, drive <seconds>, wait <seconds>, show, scene <name>, quit";

        /// <summary>Frames stepped after each command, so Start, scene loads and replies can run.</summary>
        const float Settle = 0.1f;

        /// <summary>
        /// Must match the gas pedal that BuildGameplayUI makes, which is the node "UIBtn_Gas"
        /// directly under the root "UI Root".
        /// </summary>
        const string GasPedal = "UI Root/UIBtn_Gas";

        /// <summary>Runs one command line; false on quit.</summary>
        public static bool Run(string theLine)
        {
            // Splits into at most two parts, so the argument keeps its inner spaces; "enter" needs
            // that for its two paths. An empty or blank line gives "" and is ignored.
            string[] words = theLine.Trim().Split(new[] { ' ' }, 2);
            string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "": return true;
                case "quit": return false;
                // show, wait, drive and empty lines return here without the extra Settle step;
                // drive and wait step the engine themselves.
                case "show": Console.Write(Show()); return true;
                // float.Parse throws a FormatException when the argument is not a number.
                case "wait": Engine.Step(float.Parse(arg)); return true;
                case "drive": Drive(float.Parse(arg)); return true;
                case "scene": Engine.LoadScene(arg); break;
                // The key name is matched case-insensitively; an unknown name makes Enum.Parse
                // throw an ArgumentException.
                case "key": Input.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                // OnClick is sent with a null argument, while press and release send OnPress with
                // true or false.
                case "click": Send(arg, "OnClick", null); break;
                case "press": Send(arg, "OnPress", true); break;
                case "release": Send(arg, "OnPress", false); break;
                case "enter": Trigger(arg, "OnTriggerEnter"); break;
                case "leave": Trigger(arg, "OnTriggerExit"); break;
                default: Console.WriteLine("unknown command; " + Help); return true;
            }
            // Only commands that left the switch with break reach this step, which lets the engine
            // react before the next line is read.
            Engine.Step(Settle);
            return true;
        }

        /// <summary>
        /// Looks an object up by path and prints a note when nothing is there, returning null so
        /// callers can skip the send.
        /// </summary>
        static GameObject Find(string thePath)
        {
            GameObject go = Engine.Find(thePath);
            if (null == go) Console.WriteLine("no object at " + thePath);
            return go;
        }

        static void Send(string thePath, string theMessage, object theArg)
        {
            GameObject go = Find(thePath);
            // DontRequireReceiver means an object with no matching method is silently skipped, not
            // reported.
            if (null != go) go.SendMessage(theMessage, theArg, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Trigger messages carry the player car's collider, or that of the named object.</summary>
        static void Trigger(string theArgs, string theMessage)
        {
            // The first word is the trigger path and the remainder, if any, is the object whose
            // collider is sent.
            string[] paths = theArgs.Split(new[] { ' ' }, 2);
            GameObject trigger = Find(paths[0]);
            GameObject other = paths.Length > 1 ? Find(paths[1]) : PlayerCar();
            Collider collider = null == other ? null : other.GetComponentInChildren<Collider>();
            // When the trigger or the collider is missing, nothing is sent. A named object with no
            // Collider on itself or its children counts as missing.
            if (null == trigger || null == collider)
            {
                Console.WriteLine("no trigger or collider");
                return;
            }
            trigger.SendMessage(theMessage, collider, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Returns null when there is no gameplay manager instance or it has no player vehicle yet,
        /// as happens in the main menu.
        /// </summary>
        static GameObject PlayerCar()
        {
            BaseGameplayManager manager = BaseGameplayManager.instance;
            return null == manager || null == manager.PlayerVehicleController ? null : manager.PlayerVehicleController.gameObject;
        }

        /// <summary>Holds the gas pedal for the given seconds, then lets go.</summary>
        static void Drive(float theSeconds)
        {
            // Press, step for theSeconds, then release, all through Send, so a missing pedal
            // prints its note twice and the time still passes.
            Send(GasPedal, "OnPress", true);
            Engine.Step(theSeconds);
            Send(GasPedal, "OnPress", false);
        }

        /// <summary>The active objects of the scene with their label texts, sprite names and alpha.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder("scene " + Engine.ActiveScene + "\n");
            // Inactive roots are skipped, and each line is indented two spaces per depth level,
            // starting at two for roots.
            foreach (GameObject root in Engine.Roots.Where(r => r.activeSelf)) Describe(root, 1, sb);
            return sb.ToString();
        }

        static void Describe(GameObject theGO, int theDepth, StringBuilder theSB)
        {
            theSB.Append(new string(' ', theDepth * 2)).Append(theGO.name);
            foreach (Component c in theGO.GetComponents<Component>())
            {
                // A label's colour is appended only when its red channel is exactly 1, as with
                // white or red text.
                if (c is UILabel label) theSB.Append(" \"").Append(label.text).Append('"').Append(label.color.r == 1 ? " " + label.color : string.Empty);
                if (c is UISprite sprite && !string.IsNullOrEmpty(sprite.spriteName)) theSB.Append(" [").Append(sprite.spriteName).Append(']');
                if (c is UI2DSprite sprite2D && null != sprite2D.sprite2D) theSB.Append(" [").Append(sprite2D.sprite2D.name).Append(']');
                // Alpha is printed only when it differs from 1, so fully opaque widgets show no
                // alpha.
                if (c is UIWidget widget && widget.alpha != 1) theSB.Append(" alpha ").Append(widget.alpha);
                // Speed is rounded to whole km/h, and engine state is printed as on or off.
                if (c is RCCCarControllerV2 rcc) theSB.Append(string.Format(" at {0} {1:0} km/h engine {2} control {3}", c.transform.position, rcc.speed, rcc.engineRunning ? "on" : "off", rcc.canControl));
            }
            theSB.Append('\n');
            foreach (Transform child in theGO.transform)
            {
                // Inactive children are skipped together with their whole subtree, so hidden
                // panels do not appear at all.
                if (child.gameObject.activeSelf) Describe(child.gameObject, theDepth + 1, theSB);
            }
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // The first argument, or "save" under the working folder, becomes the absolute save
            // folder.
            Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
            // Builders and prefabs must be registered before the first LoadScene can find PreAll.
            Scenes.RegisterAll();
            Engine.LoadScene(LevelStream.PreAll_SceneName);
            Engine.Step(0.1f);
            Console.WriteLine("save folder " + Application.persistentDataPath + "; commands: " + Commands.Help);
            string line;
            // Reading stops at end of input, where ReadLine returns null, or when Run returns
            // false on quit.
            while (null != (line = Console.ReadLine()) && Commands.Run(line))
            {
            }
        }
    }
}
