/*
 * Every test works on the one window returned by instance() and on replay's static hooks, so state
 * left by one test reaches the next. The constructor shows the window again and sends deliveries
 * into this test's list. Dispose stops any session and runs one timer tick before deleting the
 * file. Tests call replay.tick once per frame, post method and text pairs, and then check the
 * window's labels, the log at the temporary path, the native mode overrides and what the receiver
 * got.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// Drives the Replay window as a tester does, with a path where a dialog would ask.
/// </summary>
public class ReplayTests : IDisposable
{
    private readonly ReplayInterface window = ReplayInterface.instance();
    private readonly Form form;
    private readonly List<string> delivered = new List<string>();
    /// <summary>
    /// GetTempFileName creates the empty file at once; each test then records over it or writes it
    /// directly, and Dispose deletes it.
    /// </summary>
    private readonly string path = Path.GetTempFileName();

    public ReplayTests()
    {
        window.show();
        form = Application.OpenForms["ReplayInterface"];
        // Each delivery is stored as "method text", so the expected strings such as "1 k" or "2 b"
        // start with the method number.
        replay.receiver = (method, text) => delivered.Add(method + " " + text);
    }

    public void Dispose()
    {
        replay.stop();
        window.timer_Tick(null, null);
        File.Delete(path);
    }

    private Control control(string name)
    {
        return form.Controls[name];
    }

    /// <summary>
    /// Picks an item of a drop-down the way a user's choice does, raising SelectionChangeCommitted.
    /// </summary>
    private void choose(string dropDown, string item)
    {
        ComboBox box = (ComboBox)control(dropDown);
        box.SelectedItem = item;
        // WinForms raises SelectionChangeCommitted only for a user's change, not when SelectedItem
        // is set in code, so the protected OnSelectionChangeCommitted is invoked through
        // reflection to run the window's handler.
        typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
    }

    private static void ticks(int count)
    {
        for (int i = 0; i < count; i++)
        {
            replay.tick();
        }
    }

    /// <summary>
    /// Records Input "a" at frame 2 and Network "b" at frame 5 of a 6-frame session.
    /// </summary>
    private void recordSession()
    {
        window.record(path);
        ticks(2);
        replay.post(replay.InputMethod, "a");
        ticks(3);
        replay.post(replay.NetworkMethod, "b");
        ticks(1);
        ((Button)control("stopBtn")).PerformClick();
    }

    [Fact]
    public void recordLogsTickedMethodsWithFramesAndCountsTime()
    {
        ((CheckBox)control("authCheckBox")).Checked = false;
        window.record(path);
        Assert.Equal("Recording", control("statusText").Text);
        // 61 ticks put the Input post at frame 61, and at sixty frames a second the timer tick is
        // expected to show one elapsed second.
        ticks(61);
        replay.post(replay.InputMethod, "k");
        // With the auth box unchecked, the Auth post still reaches the receiver as "3 not ticked"
        // but must not appear in the log.
        replay.post(replay.AuthMethod, "not ticked");
        window.timer_Tick(null, null);
        Assert.Equal("00:00:01", control("recordTimeLabel").Text);
        ((CheckBox)control("authCheckBox")).Checked = true;
        replay.stop();

        string log = File.ReadAllText(path);
        Assert.Contains("<event frame=\"61\" method=\"1\">k</event>", log);
        Assert.DoesNotContain("not ticked", log);
        Assert.Equal(new[] { "1 k", "3 not ticked" }, delivered);
    }

    [Fact]
    public void stopWritesTheLogAndReturnsEveryControlToIdle()
    {
        choose("devModeDropDown", "Manual");
        recordSession();

        Assert.Contains("devMode=\"Manual\" frames=\"6\"", File.ReadAllText(path));
        Assert.Equal("Idle", control("statusText").Text);
        Assert.True(control("recordBtn").Enabled && control("playbackBtn").Enabled && control("devModeDropDown").Enabled);
        Assert.False(control("stopBtn").Enabled);
        Assert.Equal(ReplayMode.Idle, replay.NativePlatform.instance.replayModeOverride[0]);
    }

    [Fact]
    public void playbackReplaysEventsAtTheirFramesInTheChosenModes()
    {
        recordSession();
        delivered.Clear();
        // An override that is already Idle before play is expected to stay Idle, while the Input
        // override takes Filter Client and index 0 takes the overall Fake Server mode.
        replay.NativePlatform.instance.replayModeOverride[replay.NetworkMethod] = ReplayMode.Idle;
        choose("modeDropDown", "Fake Server");
        choose("inputModeDropDown", "Filter Client");

        window.play(path);
        Assert.Equal("Playing", control("statusText").Text);
        Assert.False(control("devModeDropDown").Enabled);
        ReplayMode[] modes = replay.NativePlatform.instance.replayModeOverride;
        Assert.Equal(ReplayMode.FakeServer, modes[0]);
        Assert.Equal(ReplayMode.FilterClient, modes[replay.InputMethod]);
        Assert.Equal(ReplayMode.Idle, modes[replay.NetworkMethod]);

        ticks(2);
        Assert.Equal(new[] { "1 a" }, delivered);
        ticks(3);
        Assert.Equal(new[] { "1 a", "2 b" }, delivered);
        ticks(1);
        window.timer_Tick(null, null);
        Assert.Equal("Playing", control("statusText").Text);
        // Six ticks reach the recorded frame count, yet the status stays Playing; only after a
        // seventh tick does the timer tick show Idle and enable the developer-mode drop-down
        // again.
        ticks(1);
        window.timer_Tick(null, null);
        Assert.Equal("Idle", control("statusText").Text);
        Assert.True(control("devModeDropDown").Enabled);
    }

    [Fact]
    public void devModeSetsTheNativeModeAndTheDefaults()
    {
        choose("devModeDropDown", "No DB Backup");
        Assert.Equal(ReplayDevMode.NoDBBackup, replay.NativePlatform.instance.devMode);
        Assert.Equal("Fake Server", ((ComboBox)control("authModeDropDown")).SelectedItem);

        choose("devModeDropDown", "QA");
        Assert.Equal(ReplayDevMode.QA, replay.NativePlatform.instance.devMode);
        Assert.Equal("Full", ((ComboBox)control("modeDropDown")).SelectedItem);
        Assert.Equal("Full", ((ComboBox)control("networkModeDropDown")).SelectedItem);
    }

    [Fact]
    public void modeResetsOverridesTheUserChoseBefore()
    {
        replay.NativePlatform.instance.replayModeOverride[replay.AuthMethod] = ReplayMode.Idle;
        File.WriteAllText(path, "<replay devMode=\"QA\" frames=\"1\" />");
        // Picking a mode after an auth choice is expected to overwrite that choice in the auth
        // drop-down, yet the Auth override preset to Idle stays Idle through play.
        choose("authModeDropDown", "Filter Server");
        choose("modeDropDown", "Fake Client");
        Assert.Equal("Fake Client", ((ComboBox)control("authModeDropDown")).SelectedItem);

        window.play(path);
        Assert.Equal(ReplayMode.Idle, replay.NativePlatform.instance.replayModeOverride[replay.AuthMethod]);
        Assert.Equal(ReplayMode.FakeClient, replay.NativePlatform.instance.replayModeOverride[0]);
    }

    [Fact]
    public void aFileThatIsNotALogStartsNothing()
    {
        File.WriteAllText(path, "not a replay log");
        window.play(path);
        ticks(1);
        window.timer_Tick(null, null);
        Assert.Equal("Idle", control("statusText").Text);
        Assert.Empty(delivered);
    }

    [Fact]
    public void closingTheWindowWhileRecordingSavesTheRecording()
    {
        // This window is separate from the shared one and is the last entry in OpenForms, so only
        // this window is closed while it is recording.
        ReplayInterface second = new ReplayInterface();
        second.show();
        second.record(path);
        replay.post(replay.InputMethod, "c");
        Application.OpenForms[Application.OpenForms.Count - 1].Close();
        Assert.Contains(">c</event>", File.ReadAllText(path));
        Assert.Equal(ReplayMode.Idle, replay.NativePlatform.instance.replayModeOverride[0]);
    }

    [Fact]
    public void timeToStringCountsSixtyFramesASecond()
    {
        Assert.Equal("00:00:00", window.timeToString(59));
        // 3661 seconds at 60 frames each is one hour, one minute and one second; 59 frames is
        // under a second and shows as zero.
        Assert.Equal("01:01:01", window.timeToString(3661 * 60));
    }
}
