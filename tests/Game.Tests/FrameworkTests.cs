using System;
using System.Collections.Generic;
using System.IO;
using ObneTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules of the UI framework and its helpers (issue 4): the window registry, the message box,
    /// the countdown text, the attribute converter and the link parser.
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
            box.gameObject.SendMessage("OnGetChildrenMessage", box.transform.FindChild("cancelBtn").gameObject);
            Assert.Equal(new[] { "second False" }, calls);
            Assert.False(box.visible);

            // The box closes before the callback runs, so a box opened by the callback stays open.
            sMessageBoxInfo third = new sMessageBoxInfo();
            third.text = "third";
            third.callback = (ok, sel) => { calls.Add("third " + ok); MessageBoxManager.Instance.MessageBox(first); };
            MessageBoxManager.Instance.MessageBox(third);
            box.gameObject.SendMessage("OnGetChildrenMessage", box.transform.FindChild("okBtn").gameObject);
            Assert.Equal(new[] { "second False", "third True" }, calls);
            Assert.True(box.visible);
            Assert.Equal("first", box.mTextLabel.text);

            // Other children of the box are no choice.
            box.gameObject.SendMessage("OnGetChildrenMessage", box.transform.FindChild("mTextLabel").gameObject);
            Assert.Equal(2, calls.Count);
            Assert.True(box.visible);
        }

        [Fact]
        public void CountDownTimeIsHoursMinutesSecondsAndRedOnRequest()
        {
            UIManager ui = new UIManager();
            Assert.Equal("01:02:05", ui.GetCountDownTime(3725));
            Assert.Equal("00:00:59", ui.GetCountDownTime(59));
            Assert.Equal("100:00:00", ui.GetCountDownTime(360000));
            Assert.Equal("00:00:00", ui.GetCountDownTime(-5));
            Assert.Equal("[ff0000]00:10:00[-]", ui.GetCountDownTime(600, true));
        }

        [Fact]
        public void AttributeKeysNamesAndValuesConvert()
        {
            Assert.Equal((int)MagicAttribute.MA_AddDodge, MagicAttributeConverter.convert("MA_AddDodge"));
            Assert.Equal((int)MagicAttribute.MA_Wise, MagicAttributeConverter.convert(" MA_Wise "));
            Assert.Equal((int)MagicAttribute.MA_Unknown, MagicAttributeConverter.convert(""));
            Assert.Equal((int)MagicAttribute.MA_Unknown, MagicAttributeConverter.convert("MA_Nothing"));

            // Add attributes show the base name; Per attributes go life, morale, then attacks and defences.
            Assert.Equal("闪避", MagicAttributeConverter.convertex((int)MagicAttribute.MA_Dodge));
            Assert.Equal("闪避", MagicAttributeConverter.convertex((int)MagicAttribute.MA_AddDodge));
            Assert.Equal("必杀", MagicAttributeConverter.convertex((int)MagicAttribute.MA_AddKillRate));
            Assert.Equal("生命值", MagicAttributeConverter.convertex((int)MagicAttribute.MA_AddMaxLifePer));
            Assert.Equal("初始气势", MagicAttributeConverter.convertex((int)MagicAttribute.MA_AddInitMoralePer));
            Assert.Equal("普通攻击", MagicAttributeConverter.convertex((int)MagicAttribute.MA_AddAttackPsyPer));
            Assert.Equal("法术防御", MagicAttributeConverter.convertex((int)MagicAttribute.MA_AddDefenseMagPer));
            Assert.Equal(string.Empty, MagicAttributeConverter.convertex((int)MagicAttribute.MA_Unknown));
            Assert.Equal(string.Empty, MagicAttributeConverter.convertex((int)MagicAttribute.MA_Count));

            // Rates (from MA_Critical on) and Per attributes are hundredths of a percent.
            Assert.Equal("1250", MagicAttributeConverter.getAttrNum((int)MagicAttribute.MA_DefenseMag, 1250));
            Assert.Equal("1250", MagicAttributeConverter.getAttrNum((int)MagicAttribute.MA_AddDefenseMag, 1250));
            Assert.Equal("12%", MagicAttributeConverter.getAttrNum((int)MagicAttribute.MA_Critical, 1250));
            Assert.Equal("12%", MagicAttributeConverter.getAttrNum((int)MagicAttribute.MA_AddKillRate, 1250));
            Assert.Equal("5%", MagicAttributeConverter.getAttrNum((int)MagicAttribute.MA_AddMaxLifePer, 500));
        }

        [Fact]
        public void LinkTextGivesTypeValueAndShownText()
        {
            LinkTextParser parser = new LinkTextParser();
            string type = "old";
            string value = "old";
            Assert.Equal("去找张三", parser.Parse("{Npc:1001}去找张三{-}", ref type, ref value));
            Assert.Equal("Npc", type);
            Assert.Equal("1001", value);

            // Text before the link is dropped; without a closing mark the rest is shown.
            Assert.Equal("副本", parser.Parse("前往{Dungeon:3}副本", ref type, ref value));
            Assert.Equal("Dungeon", type);
            Assert.Equal("3", value);

            // A link without a value gives an empty value.
            Assert.Equal("商店", parser.Parse("{OpenShop}商店{-}", ref type, ref value));
            Assert.Equal("OpenShop", type);
            Assert.Equal(string.Empty, value);

            // Plain text (or an unclosed brace) is shown whole and leaves type and value alone.
            Assert.Equal("没有链接", parser.Parse("没有链接", ref type, ref value));
            Assert.Equal("坏{Npc:1", parser.Parse("坏{Npc:1", ref type, ref value));
            Assert.Equal("OpenShop", type);
            Assert.Equal(string.Empty, value);
        }
    }
}
