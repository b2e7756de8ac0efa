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
        /// A touch on NAME: an active object of that name in the top window (the one shown last), else the
        /// window's child of that name (a blank one where the art is blank). A button gets NGUI's click;
        /// anything else is handed to the window as MobUIClickButton would hand it.
        /// </summary>
        public void Click(string name)
        {
            UiBase window = mScene.TopWindow();
            GameObject target = null;
            if (window != null)
            {
                foreach (Transform t in window.GetComponentsInChildren<Transform>())
                {
                    if (t.name == name && t.gameObject != window.gameObject)
                    {
                        target = t.gameObject;
                        break;
                    }
                }
                if (target == null)
                {
                    Transform child = window.transform.FindChild(name);
                    target = child != null ? child.gameObject : null;
                }
            }
            if (target == null)
            {
                Console.WriteLine("click: no " + name);
                return;
            }
            Console.WriteLine("click " + name + " in " + window.name);
            if (target.GetComponent(typeof(MobUIClickButton)) != null)
            {
                UICamera.Click(target);
            }
            else
            {
                window.gameObject.SendMessage("OnGetChildrenMessage", target, SendMessageOptions.DontRequireReceiver);
            }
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
        /// Each shown window with the text of its active labels, then the message box and notes.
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
