using System;
using System.Collections.Generic;
using System.IO;
using ObneTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules of the UI framework: the window registry and the message box.
    /// </summary>
    [Collection("Game")]
    public class FrameworkTests
    {
        private const string Map = "MobWorldMap";

        /// <summary>
        /// Clears the game and points the downloads at the repository's res/.
        /// </summary>
        private static void Start()
        {
            GameFixture.Clear();
            UnityNetWork.Instance.ResIPAddress = "file://" + Path.Combine(GameFixture.Root, "res") + "/";
        }

        /// <summary>
        /// Runs the download queue and frames until cond holds or 200 frames have passed.
        /// </summary>
        private static bool Pump(Func<bool> cond)
        {
            for (int i = 0; i < 200 && !cond(); i++)
            {
                DownloadManager.Instance.Update();
                Engine.RunFrame();
            }
            return cond();
        }

        private static void Frames(int n)
        {
            Pump(() => --n < 0);
        }

        [Fact]
        public void WindowLoadsOnceUnderItsNameWithItsOwnClassAndIsShownAndHidden()
        {
            Start();
            UIManager ui = UIManager.Instance;
            Assert.Null(ui.getwindowui(Map));
            Assert.False(ui.isVisible(Map));

            // "MobWorldMap" carries the class InitMobWorldMap: the window is found by its name, not its class.
            ui.OpenUi(Map);
            Assert.True(Pump(() => ui.isVisible(Map)));
            UiBase map = ui.getwindowui(Map);
            Assert.IsType<InitMobWorldMap>(map);
            Assert.Equal(Map, map.name);

            // Closing hides and keeps it; opening again shows the same window without a new load.
            ui.CloseUi(Map);
            Assert.False(ui.isVisible(Map));
            Assert.Same(map, ui.getwindowui(Map));
            ui.OpenUiIfNotVisible(Map);
            Assert.True(ui.isVisible(Map));
            Assert.Same(map, ui.getwindowui(Map));
            Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(InitMobWorldMap)));

            // A window closed while its bundle is on the way arrives hidden.
            ui.OpenUi("MobDungeonSao");
            ui.CloseUi("MobDungeonSao");
            Assert.True(Pump(() => ui.getwindowui("MobDungeonSao") != null));
            Frames(3);
            Assert.IsType<InitMobDungeonSao>(ui.getwindowui("MobDungeonSao"));
            Assert.False(ui.isVisible("MobDungeonSao"));

            // A window without a bundle never registers.
            ui.OpenUi("NoSuchWindowUI");
            Frames(5);
            Assert.Null(ui.getwindowui("NoSuchWindowUI"));
        }

        [Fact]
        public void HiddenWindowsComeBackUnlessClosedMeanwhile()
        {
            Start();
            UIManager ui = UIManager.Instance;
            MessageBoxManager.Instance.mInfo = new sMessageBoxInfo();
            ui.OpenUi(Map);
            ui.OpenUi(MessageBoxManager.MESSAGEBOX_NAME);
            Assert.True(Pump(() => ui.isVisible(Map) && ui.isVisible(MessageBoxManager.MESSAGEBOX_NAME)));

            ui.HideAllOpenedUi();
            Assert.False(ui.isVisible(Map));
            Assert.False(ui.isVisible(MessageBoxManager.MESSAGEBOX_NAME));
            ui.CloseUi(MessageBoxManager.MESSAGEBOX_NAME);
            ui.UnHideAllOpenUi();
            Assert.True(ui.isVisible(Map));
            Assert.False(ui.isVisible(MessageBoxManager.MESSAGEBOX_NAME));

            // Opening a hidden window takes it off the hidden list: a later close keeps it closed.
            ui.HideAllOpenedUi();
            ui.OpenUi(Map);
            ui.CloseUi(Map);
            ui.UnHideAllOpenUi();
            Assert.False(ui.isVisible(Map));
        }

        [Fact]
        public void MessageBoxHandsTheChoiceToTheCallbackOfTheBoxShown()
        {
            Start();
            List<string> calls = new List<string>();
            sMessageBoxInfo first = new sMessageBoxInfo();
            first.text = "first";
            first.callback = (ok, sel) => calls.Add("first " + ok);
            MessageBoxManager.Instance.MessageBox(first);
            MobMessageboxUI box = null;
            Assert.True(Pump(() => (box = UIManager.Instance.getwindowui(MessageBoxManager.MESSAGEBOX_NAME) as MobMessageboxUI) != null
                && box.visible));
            Assert.Equal("first", box.mTextLabel.text);
            // An ok-only box hides its cancel button.
            Assert.False(box.mCancelBtn.active);

            // A second box replaces the first: only the second callback hears the choice.
            sMessageBoxInfo second = new sMessageBoxInfo();
            second.text = "second";
            second.type = MessageBoxType.MB_BothWithSel;
            second.btnText = "yes";
            second.anotherBtnText = "no";
            second.callback = (ok, sel) => calls.Add("second " + ok);
            MessageBoxManager.Instance.MessageBox(second);
            Assert.Equal("second", box.mTextLabel.text);
            Assert.Equal("no", box.mCancelLabel.text);
            Assert.True(box.mCancelBtn.active);
            UICamera.Click(box.transform.FindChild("cancelBtn").gameObject);
            Assert.Equal(new[] { "second False" }, calls);
            Assert.False(box.visible);

            // The box closes before the callback runs, so a box opened by the callback stays open.
            sMessageBoxInfo third = new sMessageBoxInfo();
            third.text = "third";
            third.callback = (ok, sel) => { calls.Add("third " + ok); MessageBoxManager.Instance.MessageBox(first); };
            MessageBoxManager.Instance.MessageBox(third);
            UICamera.Click(box.transform.FindChild("okBtn").gameObject);
            Assert.Equal(new[] { "second False", "third True" }, calls);
            Assert.True(box.visible);
            Assert.Equal("first", box.mTextLabel.text);
        }
    }
}
