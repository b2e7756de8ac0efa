using System;
using System.Collections.Generic;
using System.Globalization;
using ObneTra;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The typed commands that stand in for the touch screen: click NAME, type TEXT, wait SECONDS, show,
    /// quit. Run them on the frame thread, between frames.
    /// </summary>
    public class Commands
    {
        private Scene mScene;

        public Commands(Scene scene)
        {
            mScene = scene;
        }

        /// <summary>
        /// Runs one command line. Returns the seconds to keep running frames before the next command
        /// (wait), or -1 for quit.
        /// </summary>
        public float Run(string line)
        {
            line = line.Trim();
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string arg = sp < 0 ? string.Empty : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "click": Click(arg); break;
                case "type": Type(arg); break;
                case "wait": return float.Parse(arg, CultureInfo.InvariantCulture);
                case "show": Console.Write(Show()); Console.WriteLine("--"); break;
                case "quit": return -1f;
                case "": break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
            return 0f;
        }

        /// <summary>
        /// A touch on an existing active object named NAME (or the last part of a/b/c, its parents named the
        /// parts before): in the shown windows from the top down, where it gets NGUI's click, else in the scene,
        /// where it gets what TouchHandler gives an object its ray hits (OnMouseDown, OnMouseUp) while the scene
        /// takes touches. A hidden object, a turned-off button or collider takes no touch; nothing is made up.
        /// </summary>
        public void Click(string path)
        {
            string[] parts = path.Split('/');
            List<UiBase> windows = mScene.Windows();
            bool hidden = false;
            for (int i = windows.Count - 1; i >= 0; i--)
            {
                foreach (Transform t in windows[i].GetComponentsInChildren<Transform>(true))
                {
                    if (!Matches(t, parts))
                    {
                        continue;
                    }
                    if (!t.gameObject.activeInHierarchy)
                    {
                        hidden = true;
                        continue;
                    }
                    MobUIClickButton button = t.gameObject.GetComponent(typeof(MobUIClickButton)) as MobUIClickButton;
                    Collider collider = t.gameObject.GetComponent(typeof(Collider)) as Collider;
                    if ((button != null && !button.clickEnabled) || (collider != null && !collider.enabled))
                    {
                        Console.WriteLine("click: " + path + " is turned off in " + windows[i].name);
                        return;
                    }
                    Console.WriteLine("click " + path + " in " + windows[i].name);
                    UICamera.Click(t.gameObject);
                    return;
                }
            }
            if (!hidden)
            {
                foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
                {
                    Transform t = (Transform)o;
                    if (!Matches(t, parts) || InWindow(t))
                    {
                        continue;
                    }
                    if (!UIManager.Instance.m_bSceneWhirl)
                    {
                        Console.WriteLine("click: the scene takes no touch now");
                        return;
                    }
                    Console.WriteLine("click " + path + " in the scene");
                    t.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                    t.gameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                    return;
                }
            }
            Console.WriteLine("click: " + (hidden ? path + " is hidden" : "no " + path));
        }

        private static bool Matches(Transform t, string[] parts)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
            }
            return true;
        }

        private static bool InWindow(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponent(typeof(UiBase)) != null || t.gameObject.GetComponent(typeof(UICamera)) != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The open on-screen keyboard gets the text and is done.
        /// </summary>
        public void Type(string text)
        {
            TouchScreenKeyboard k = TouchScreenKeyboard.Current;
            if (k == null)
            {
                Console.WriteLine("type: no keyboard open");
                return;
            }
            k.text = text;
            k.done = true;
        }

        /// <summary>
        /// Each shown window with the text of its active labels; during a fight the fighters on the map (name,
        /// side, life from its blood bar); the numbers shown over fighters since the last show; then the message
        /// box and notes.
        /// </summary>
        public string Show()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (UiBase w in mScene.Windows())
            {
                sb.Append("window ").Append(w.name).Append(" (").Append(w.GetType().Name).Append(")\n");
                foreach (UILabel label in w.GetComponentsInChildren<UILabel>())
                {
                    if (label.enabled && label.text != string.Empty)
                    {
                        sb.Append("  ").Append(label.name).Append(": ").Append(label.text.Replace("\n", " ")).Append('\n');
                    }
                }
            }
            FightRender fight = GameClient.Instance.MyDungeon.m_FightRender;
            if (fight.FightState != FightRender.FightRenderState.Exit)
            {
                foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(ActorFighter2D)))
                {
                    ActorFighter2D fighter = (ActorFighter2D)o;
                    ActorInfo info = fighter.GetComponent<ActorInfo>();
                    sb.Append("fighter ").Append(info.displayname).Append(fighter.IsLeft() ? " (left)" : " (right)");
                    GameObject bar = GameObject.Find("BloodBar" + info.index);
                    foreach (UISlider slider in bar != null ? bar.GetComponentsInChildren<UISlider>() : new UISlider[0])
                    {
                        if (slider.name == "ProgressBar2")
                        {
                            sb.Append(": life ").Append(Mathf.RoundToInt(slider.sliderValue * 100f)).Append('%');
                        }
                    }
                    sb.Append('\n');
                }
            }
            foreach (string number in fight.mShownNumbers)
            {
                sb.Append("number: ").Append(number).Append('\n');
            }
            fight.mShownNumbers.Clear();
            MessageBoxManager mbm = MessageBoxManager.Instance;
            if (mbm.mInfo != null && UIManager.Instance.isVisible(MessageBoxManager.MESSAGEBOX_NAME))
            {
                sb.Append("message box: ").Append(mbm.mInfo.text).Append('\n');
            }
            foreach (string note in mbm.mNotes)
            {
                sb.Append("note: ").Append(note).Append('\n');
            }
            foreach (string lamp in mbm.mHorseLamps)
            {
                sb.Append("marquee: ").Append(lamp).Append('\n');
            }
            return sb.ToString();
        }
    }
}
