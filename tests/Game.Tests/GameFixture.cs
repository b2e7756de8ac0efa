using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using ObneTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests that drive the game share one engine and the game's singletons, so they run one at a time.
    /// </summary>
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection
    {
    }

    /// <summary>
    /// One game run in-process: the server stand-in on free ports, the host's first scene with a temp
    /// data folder, and the host's commands. Dispose stops both and clears the engine and the singletons.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public static readonly string Root = FindRoot();

        public GameServer.Server Server;
        public Host.Scene Scene;
        public Host.Commands Commands;
        public string DataDir;
        private StringWriter mLog = new StringWriter();
        private TextWriter mSyncLog;
        private int mLogChecked;
        private TextWriter mOldOut;
        private TextWriter mOldError;

        public GameFixture()
        {
            Clear();
            mOldOut = Console.Out;
            mOldError = Console.Error;
            mSyncLog = TextWriter.Synchronized(mLog);
            Console.SetOut(mSyncLog);
            Console.SetError(mSyncLog);
            Server = new GameServer.Server();
            Server.Start(0, 0, Path.Combine(Root, "res"));
            DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Host.Options o = new Host.Options();
            o.GamePort = Server.GamePort;
            o.HttpPort = Server.HttpPort;
            o.DataPath = DataDir;
            o.ResourcesRoot = Path.Combine(Root, "res", "Resources");
            Scene = Host.Scene.Create(o);
            Commands = new Host.Commands(Scene);
        }

        /// <summary>
        /// The phone's start for a new account: the login window's NewGameBtn, the platform's sign-in screen
        /// (ACCOUNT pw), a new role of class 2 named role, the main window.
        /// </summary>
        public void NewRole(string account, string role)
        {
            Assert.True(RunUntil(() => Window<MobLoginUI>("MobLoginUI") != null, 60), "login window\n" + Show() + Log);
            Frames(1);
            Click("NewGameBtn");
            Type(account + " pw");
            Assert.True(RunUntil(() => Window<CreateRole>("CreateRole") != null, 30), "create-role window\n" + Show() + Log);
            Click("2pojin");
            Click("input");
            Type(role);
            Click("login");
            Assert.True(RunUntil(() => Window<MobMainUi>(UIManager.MAINUI_NAME) != null, 30), "main window\n" + Show() + Log);
            Frames(0.5);
        }

        /// <summary>
        /// The app closed and started again on the same phone: the same data folder and server.
        /// </summary>
        public void Restart()
        {
            UnityNetWork.Instance.StopNetWork();
            Clear();
            Scene = Host.Scene.Create(Scene.Options);
            Commands = new Host.Commands(Scene);
        }

        public void Click(string name)
        {
            Commands.Click(name);
            Frame();
        }

        public void Type(string text)
        {
            Commands.Type(text);
            Frame();
        }

        /// <summary>
        /// Runs one frame; a test fails when the log shows an exception.
        /// </summary>
        private void Frame()
        {
            Scene.RunFrame();
            lock (mSyncLog)
            {
                string added = mLog.GetStringBuilder().ToString(mLogChecked, mLog.GetStringBuilder().Length - mLogChecked);
                mLogChecked += added.Length;
                if (added.Contains("Exception: "))
                {
                    throw new Exception("the game logged an exception:\n" + added);
                }
            }
        }

        public string Show()
        {
            return Commands.Show();
        }

        /// <summary>
        /// What the game and the server printed so far (the log).
        /// </summary>
        public string Log
        {
            get { return mLog.ToString(); }
        }

        /// <summary>
        /// Runs frames until cond holds (true) or the time is up (false).
        /// </summary>
        public bool RunUntil(Func<bool> cond, double seconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!cond())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Frame();
                Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>
        /// A tap on the dungeon board's entry, then its fight's result, the reward and the exit back to the city.
        /// </summary>
        public void FightDungeon(string entry)
        {
            Click(entry);
            Assert.True(RunUntil(() => Window<InitMobDungeonOver>("MobDungeonOver") != null, 30), Show());
            Click("btn_GoOn");
            Assert.True(RunUntil(() => Window<MobDungeonReward>("MobDungeonReward") != null, 5), Show());
            Click("okBtn");
            Assert.True(RunUntil(() => Window<MobDungeonReward>("MobDungeonReward") == null, 5), Show());
            Click("exitBtn");
            Assert.True(RunUntil(() => SceneManager.Instance.CurMapID == 1 && Window<MobMainUi>(UIManager.MAINUI_NAME) != null, 10), Show());
        }

        public void Frames(double seconds)
        {
            RunUntil(() => false, seconds);
        }

        /// <summary>
        /// The window of that name while it is shown, else null.
        /// </summary>
        public T Window<T>(string name) where T : UiBase
        {
            UiBase ui = UIManager.Instance.getwindowui(name);
            return ui != null && ui.visible ? ui as T : null;
        }

        public void Dispose()
        {
            UnityNetWork.Instance.StopNetWork();
            Server.Stop();
            Clear();
            Console.SetOut(mOldOut);
            Console.SetError(mOldError);
            try
            {
                Directory.Delete(DataDir, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Empties the scene and renews every singleton of the game (a static field of its own class's
        /// type): one made lazily is dropped, one made by its field initializer is made again.
        /// </summary>
        public static void Clear()
        {
            Engine.Reset();
            foreach (Type t in typeof(InitGame).Assembly.GetTypes())
            {
                if (t.IsGenericTypeDefinition)
                {
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.FieldType != t || f.IsLiteral || f.IsInitOnly)
                    {
                        continue;
                    }
                    if (s_eager == null)
                    {
                        RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                        if (f.GetValue(null) != null && !typeof(UnityEngine.Object).IsAssignableFrom(t))
                        {
                            s_eagerFound.Add(f);
                        }
                    }
                    f.SetValue(null, s_eagerFound.Contains(f) ? Activator.CreateInstance(t, true) : null);
                }
            }
            s_eager = s_eagerFound;
        }

        private static System.Collections.Generic.HashSet<FieldInfo> s_eager;
        private static System.Collections.Generic.HashSet<FieldInfo> s_eagerFound = new System.Collections.Generic.HashSet<FieldInfo>();

        private static string FindRoot([CallerFilePath] string path = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), "..", ".."));
        }
    }
}
