/*
 * Builds a Windows Forms window that starts and stops native replay recording and playback and
 * mirrors the native replay settings. InitializeComponent creates the controls, fills the
 * drop-downs from the devModeItems and modeItems tables, loads dev mode and per-method overrides
 * from replay.NativePlatform.instance, then resets the selections to a default mode chosen by dev
 * mode. Record and Playback ask for a file, pass its path to native code as a native string, and
 * start a timer; each tick shows elapsed frames as hh:mm:ss and restores the idle controls once
 * the native global override returns to Idle. Committed drop-down choices set flags in the static
 * methodSet array, and updateMethodsFromUI copies only the flagged per-method choices into the
 * native override array.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public partial class ReplayInterface : IDisposable
{
    /// <summary>
    /// These lists are the only tables used to convert between enum values and drop-down text, so
    /// every conversion depends on exact text equality with the strings added here.
    /// </summary>
    protected List<DevModeItem> devModeItems;
    protected List<ModeItem> modeItems;

    private Form mainForm;
    private Button recordBtn;
    private Button playbackBtn;
    private Button stopBtn;
    private Label recordTimeLabel;
    private ComboBox modeDropDown;
    private Label modeLabel;
    private Label methodLabel;
    private CheckBox inputCheckBox;
    private CheckBox networkCheckBox;
    private CheckBox authCheckBox;
    private ComboBox inputModeDropDown;
    private ComboBox networkModeDropDown;
    private ComboBox authModeDropDown;
    private Label devModeLabel;
    private Label globalModeLabel;
    private ComboBox devModeDropDown;
    private Timer timer;
    private Label statusLabel;
    private Label statusText;

    private System.ComponentModel.IContainer components;

    private static ReplayInterface self = null;

    /// <summary>
    /// These indexes address both methodSet and the native replayModeOverride array, so both must
    /// use the same slot for each method.
    /// </summary>
    private const int GlobalMethod = 0;
    private const int InputMethod = 1;
    private const int NetworkMethod = 2;
    private const int AuthMethod = 3;
    /// <summary>
    /// Sets the length of methodSet; only slots 0 to 3 have named indexes.
    /// </summary>
    private const int MethodCount = 5;

    /// <summary>
    /// Frames the frame loop runs each second.
    /// </summary>
    private const int FramesPerSecond = 60;

    /// <summary>
    /// Shared by the save and open dialogs; the XML entry comes first in the filter list.
    /// </summary>
    private const string LogFilter = "Replay logs (*.xml)|*.xml|All files (*.*)|*.*";

    /// <summary>
    /// A nonzero slot means the user committed a choice in that drop-down since the last
    /// setDefaultMethod reset. The array is static, so every ReplayInterface instance shares the
    /// same flags.
    /// </summary>
    protected static int[] methodSet = new int[MethodCount];

    /**
     *   Returns an instance of ReplayInterface.
     *   Does not create a new instance of the interface if one already exsits.
     **/
    public static ReplayInterface instance()
    {
        // Creates the interface on the first call and returns that same object on every later
        // call.
        if (self == null)
        {
            self = new ReplayInterface();
        }

        return self;
    }

    /**
     *   Constructor for ReplayInterface()
     *   Just calls InitializeComponent
     **/
    public ReplayInterface()
    {
        InitializeComponent();
    }

    /**
     *    Shows the interface window.
     *    Passes current window to native code.
     **/
    public unsafe void show()
    {
        mainForm.Show();
        // Hands the form's native window handle to replay.show once the form is visible;
        // ReplayInterface_Closed passes the same handle to replay.hide.
        replay.show((WindowHandle*)mainForm.Handle.ToPointer());
    }

    /**
     * Required by Visual Studio Designer used to create UI.
     * 
     * @WARNING:
     *   Doing anything else with this function possibly breaks the UI.
     **/
    protected virtual void Dispose(bool disposing)
    {
        // Disposing components also disposes the timer, which was created inside it.
        // Disposing the main form releases its window and child controls.
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
            mainForm.Dispose();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #region Replay Helper Methods

    /**
     *   Returns the native window of the interface.
     **/
    protected unsafe WindowHandle* getWindow()
    {
        return (WindowHandle*)mainForm.Handle.ToPointer();   
    }

    /**
     *   Marshals a managed string to unmanaged string
     **/
    protected unsafe void MarshalString(string s, std.NativeStringBuffer* os)
    {
        // The ANSI copy is unmanaged memory, which is freed with FreeHGlobal once
        // NativeStringBuffer.assign has returned.
        void* ansiStr = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(s).ToPointer();
        uint length;

        // An empty string is handled separately because the do-while loop below advances before
        // its first test and would read past the terminator.
        if (*((sbyte*)ansiStr) == '\0')
        {
            length = 0;
        }
        else
        {
            sbyte* end = (sbyte*)ansiStr;
            do
            {
                end++;
            } while (*end != '\0');

            // The length excludes the terminator: for "abc", end stops at offset 3, giving 3.
            length = (uint)(end - (sbyte*)ansiStr);
        }

        std.NativeStringBuffer.assign(os, (sbyte*)ansiStr, length);

        System.IntPtr ptr = new System.IntPtr(ansiStr);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
    }

    /// <summary>
    /// Restores the idle state set up before a session; the caller stops the timer.
    /// </summary>
    protected void playbackComplete()
    {
        recordBtn.Enabled = true;
        playbackBtn.Enabled = true;
        stopBtn.Enabled = false;
        devModeDropDown.Enabled = true;
        statusText.Text = "Idle";
    }

    /**
     *   Asks for the file to record into, then records into it.
     **/
    protected void recordDialog()
    {
        SaveFileDialog dialog = new SaveFileDialog();
        dialog.Filter = LogFilter;
        if (dialog.ShowDialog(mainForm) == DialogResult.OK)
        {
            record(dialog.FileName);
        }
    }

    /**
     *   Records the ticked methods into the file at path.
     **/
    internal unsafe void record(string path)
    {
        std.NativeStringBuffer nativePath;
        MarshalString(path, &nativePath);
        // The native path buffer must stay alive until replay.record returns, which is why
        // destroyString comes after the call; the three check boxes choose which methods are
        // recorded.
        replay.record(&nativePath, inputCheckBox.Checked, networkCheckBox.Checked, authCheckBox.Checked);
        Module1.destroyString(&nativePath, 0u);
        sessionStarted("Recording");
    }

    /**
     *   Asks for the log to play, then plays it.
     **/
    protected void playbackDialog()
    {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Filter = LogFilter;
        if (dialog.ShowDialog(mainForm) == DialogResult.OK)
        {
            play(dialog.FileName);
        }
    }

    /**
     *   Plays the log at path in the mode chosen in the Mode drop-down.
     **/
    internal unsafe void play(string path)
    {
        // The global mode chosen in the Mode drop-down is written into the native override array
        // before replay.play starts.
        replay.NativePlatform.instance.replayModeOverride[GlobalMethod] = stringToMode(modeDropDown.SelectedItem.ToString());
        std.NativeStringBuffer nativePath;
        MarshalString(path, &nativePath);
        replay.play(&nativePath);
        Module1.destroyString(&nativePath, 0u);
        sessionStarted("Playing");
    }

    /// <summary>
    /// Leaves only Stop enabled and polls the platform until the session ends.
    /// </summary>
    private void sessionStarted(string status)
    {
        // During a session only Stop stays usable and dev mode cannot change; the timer started
        // here ends the session through timer_Tick or stopBtn_Click.
        recordBtn.Enabled = false;
        playbackBtn.Enabled = false;
        stopBtn.Enabled = true;
        devModeDropDown.Enabled = false;
        statusText.Text = status;
        timer.Start();
    }

    /**
     *   Formats a count of frames as hh:mm:ss.
     **/
    internal string timeToString(int frames)
    {
        // Integer division drops partial seconds: 226860 frames give 3781 seconds, so hours are 1,
        // minutes 3781 / 60 % 60 = 3, seconds 1, shown as "01:03:01"; 59 frames show "00:00:00".
        int seconds = frames / FramesPerSecond;
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    #endregion

    /**
     * Sets up all elements of the UI
     **/
    private unsafe void InitializeComponent()
    {
        #region Windows Form Designer generated code

        this.mainForm = new System.Windows.Forms.Form();
        this.components = new System.ComponentModel.Container();
        this.recordBtn = new System.Windows.Forms.Button();
        this.playbackBtn = new System.Windows.Forms.Button();
        this.stopBtn = new System.Windows.Forms.Button();
        this.recordTimeLabel = new System.Windows.Forms.Label();
        this.modeDropDown = new System.Windows.Forms.ComboBox();
        this.globalModeLabel = new System.Windows.Forms.Label();
        this.methodLabel = new System.Windows.Forms.Label();
        this.devModeDropDown = new System.Windows.Forms.ComboBox();
        this.inputCheckBox = new System.Windows.Forms.CheckBox();
        this.networkCheckBox = new System.Windows.Forms.CheckBox();
        this.authCheckBox = new System.Windows.Forms.CheckBox();
        this.modeLabel = new System.Windows.Forms.Label();
        this.inputModeDropDown = new System.Windows.Forms.ComboBox();
        this.networkModeDropDown = new System.Windows.Forms.ComboBox();
        this.authModeDropDown = new System.Windows.Forms.ComboBox();
        this.devModeLabel = new System.Windows.Forms.Label();
        this.timer = new System.Windows.Forms.Timer(this.components);
        this.statusLabel = new System.Windows.Forms.Label();
        this.statusText = new System.Windows.Forms.Label();
        this.mainForm.SuspendLayout();
        // 
        // recordBtn
        // 
        this.recordBtn.Location = new System.Drawing.Point(23, 55);
        this.recordBtn.Name = "recordBtn";
        this.recordBtn.Size = new System.Drawing.Size(75, 23);
        this.recordBtn.TabIndex = 0;
        this.recordBtn.Text = "Record";
        this.recordBtn.UseVisualStyleBackColor = true;
        this.recordBtn.Click += new System.EventHandler(this.recordBtn_Click);
        // 
        // playbackBtn
        // 
        this.playbackBtn.Location = new System.Drawing.Point(25, 141);
        this.playbackBtn.Name = "playbackBtn";
        this.playbackBtn.Size = new System.Drawing.Size(75, 23);
        this.playbackBtn.TabIndex = 1;
        this.playbackBtn.Text = "Playback";
        this.playbackBtn.UseVisualStyleBackColor = true;
        this.playbackBtn.Click += new System.EventHandler(this.playbackBtn_Click);
        // 
        // stopBtn
        // 
        this.stopBtn.Enabled = false;
        this.stopBtn.Location = new System.Drawing.Point(25, 98);
        this.stopBtn.Name = "stopBtn";
        this.stopBtn.Size = new System.Drawing.Size(75, 23);
        this.stopBtn.TabIndex = 2;
        this.stopBtn.Text = "Stop";
        this.stopBtn.UseVisualStyleBackColor = true;
        this.stopBtn.Click += new System.EventHandler(this.stopBtn_Click);
        // 
        // recordTimeLabel
        // 
        this.recordTimeLabel.AutoSize = true;
        this.recordTimeLabel.Location = new System.Drawing.Point(124, 9);
        this.recordTimeLabel.Name = "recordTimeLabel";
        this.recordTimeLabel.Size = new System.Drawing.Size(49, 13);
        this.recordTimeLabel.TabIndex = 3;
        this.recordTimeLabel.Text = "00:00:00";
        // 
        // modeDropDown
        // 
        this.modeDropDown.FormattingEnabled = true;
        this.modeDropDown.Location = new System.Drawing.Point(230, 56);
        this.modeDropDown.Name = "modeDropDown";
        this.modeDropDown.Size = new System.Drawing.Size(121, 21);
        this.modeDropDown.TabIndex = 4;
        this.modeDropDown.SelectionChangeCommitted += new System.EventHandler(this.modeDropDown_SelectionChanged);
        // 
        // globalModeLabel
        // 
        this.globalModeLabel.AutoSize = true;
        this.globalModeLabel.Location = new System.Drawing.Point(154, 56);
        this.globalModeLabel.Name = "globalModeLabel";
        this.globalModeLabel.Size = new System.Drawing.Size(34, 13);
        this.globalModeLabel.TabIndex = 6;
        this.globalModeLabel.Text = "Mode";
        // 
        // methodLabel
        // 
        this.methodLabel.AutoSize = true;
        this.methodLabel.Location = new System.Drawing.Point(155, 80);
        this.methodLabel.Name = "methodLabel";
        this.methodLabel.Size = new System.Drawing.Size(43, 13);
        this.methodLabel.TabIndex = 7;
        this.methodLabel.Text = "Method";
        // 
        // devModeDropDown
        // 
        this.devModeDropDown.FormattingEnabled = true;
        this.devModeDropDown.Location = new System.Drawing.Point(263, 9);
        this.devModeDropDown.Name = "devModeDropDown";
        this.devModeDropDown.Size = new System.Drawing.Size(121, 21);
        this.devModeDropDown.TabIndex = 8;
        this.devModeDropDown.SelectionChangeCommitted += new System.EventHandler(this.devModeDropDown_SelectionChanged);
        // 
        // inputCheckBox
        // 
        this.inputCheckBox.AutoSize = true;
        this.inputCheckBox.Checked = true;
        this.inputCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
        this.inputCheckBox.Location = new System.Drawing.Point(158, 98);
        this.inputCheckBox.Name = "inputCheckBox";
        this.inputCheckBox.Size = new System.Drawing.Size(50, 17);
        this.inputCheckBox.TabIndex = 8;
        this.inputCheckBox.Text = "Input";
        this.inputCheckBox.UseVisualStyleBackColor = true;
        // 
        // networkCheckBox
        // 
        this.networkCheckBox.AutoSize = true;
        this.networkCheckBox.Checked = true;
        this.networkCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
        this.networkCheckBox.Location = new System.Drawing.Point(158, 123);
        this.networkCheckBox.Name = "networkCheckBox";
        this.networkCheckBox.Size = new System.Drawing.Size(66, 17);
        this.networkCheckBox.TabIndex = 9;
        this.networkCheckBox.Text = "Network";
        this.networkCheckBox.UseVisualStyleBackColor = true;
        // 
        // authCheckBox
        // 
        this.authCheckBox.AutoSize = true;
        this.authCheckBox.Checked = true;
        this.authCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
        this.authCheckBox.Location = new System.Drawing.Point(158, 147);
        this.authCheckBox.Name = "authCheckBox";
        this.authCheckBox.Size = new System.Drawing.Size(48, 17);
        this.authCheckBox.TabIndex = 10;
        this.authCheckBox.Text = "Auth";
        this.authCheckBox.UseVisualStyleBackColor = true;
        // 
        // modeLabel
        // 
        this.modeLabel.AutoSize = true;
        this.modeLabel.Location = new System.Drawing.Point(247, 80);
        this.modeLabel.Name = "modeLabel";
        this.modeLabel.Size = new System.Drawing.Size(77, 13);
        this.modeLabel.TabIndex = 11;
        this.modeLabel.Text = "Override Mode";
        // 
        // inputModeDropDown
        // 
        this.inputModeDropDown.FormattingEnabled = true;
        this.inputModeDropDown.Location = new System.Drawing.Point(229, 96);
        this.inputModeDropDown.Name = "inputModeDropDown";
        this.inputModeDropDown.Size = new System.Drawing.Size(121, 21);
        this.inputModeDropDown.TabIndex = 11;
        this.inputModeDropDown.SelectionChangeCommitted += new System.EventHandler(this.inputModeDropDown_SelectionChanged);
        // 
        // networkModeDropDown
        // 
        this.networkModeDropDown.FormattingEnabled = true;
        this.networkModeDropDown.Location = new System.Drawing.Point(230, 120);
        this.networkModeDropDown.Name = "networkModeDropDown";
        this.networkModeDropDown.Size = new System.Drawing.Size(121, 21);
        this.networkModeDropDown.TabIndex = 12;
        this.networkModeDropDown.SelectionChangeCommitted += new System.EventHandler(this.networkModeDropDown_SelectionChanged);
        // 
        // authModeDropDown
        // 
        this.authModeDropDown.FormattingEnabled = true;
        this.authModeDropDown.Location = new System.Drawing.Point(230, 144);
        this.authModeDropDown.Name = "authModeDropDown";
        this.authModeDropDown.Size = new System.Drawing.Size(121, 21);
        this.authModeDropDown.TabIndex = 13;
        this.authModeDropDown.SelectionChangeCommitted += new System.EventHandler(this.authModeDropDown_SelectionChanged);
        // 
        // devModeLabel
        // 
        this.devModeLabel.AutoSize = true;
        this.devModeLabel.Location = new System.Drawing.Point(193, 12);
        this.devModeLabel.Name = "devModeLabel";
        this.devModeLabel.Size = new System.Drawing.Size(57, 13);
        this.devModeLabel.TabIndex = 15;
        this.devModeLabel.Text = "Dev Mode";
        // 
        // timer
        // 
        this.timer.Interval = 1;
        this.timer.Tick += new System.EventHandler(this.timer_Tick);
        // 
        // statusLabel
        // 
        this.statusLabel.AutoSize = true;
        this.statusLabel.Location = new System.Drawing.Point(12, 9);
        this.statusLabel.Name = "statusLabel";
        this.statusLabel.Size = new System.Drawing.Size(40, 13);
        this.statusLabel.TabIndex = 16;
        this.statusLabel.Text = "Status:";
        // 
        // statusText
        // 
        this.statusText.AutoSize = true;
        this.statusText.Location = new System.Drawing.Point(50, 9);
        this.statusText.Name = "statusText";
        this.statusText.Size = new System.Drawing.Size(24, 13);
        this.statusText.TabIndex = 17;
        this.statusText.Text = "Idle";
        // 
        // ReplayInterface
        // 
        initDevModeComboBoxesItems();
        initFromPlayback();

        if (replay.NativePlatform.instance.devMode == ReplayDevMode.NoDBBackup)
        {
            setDefaultMethod(ReplayMode.FakeServer);
        }
        else
        {
            setDefaultMethod(ReplayMode.Full);
        }

        this.mainForm.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.mainForm.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.mainForm.ClientSize = new System.Drawing.Size(417, 185);
        this.mainForm.Controls.Add(this.statusText);
        this.mainForm.Controls.Add(this.statusLabel);
        this.mainForm.Controls.Add(this.devModeLabel);
        this.mainForm.Controls.Add(this.authModeDropDown);
        this.mainForm.Controls.Add(this.networkModeDropDown);
        this.mainForm.Controls.Add(this.inputModeDropDown);
        this.mainForm.Controls.Add(this.devModeDropDown);
        this.mainForm.Controls.Add(this.modeLabel);
        this.mainForm.Controls.Add(this.globalModeLabel);
        this.mainForm.Controls.Add(this.modeDropDown);
        this.mainForm.Controls.Add(this.authCheckBox);
        this.mainForm.Controls.Add(this.recordTimeLabel);
        this.mainForm.Controls.Add(this.networkCheckBox);
        this.mainForm.Controls.Add(this.stopBtn);
        this.mainForm.Controls.Add(this.inputCheckBox);
        this.mainForm.Controls.Add(this.playbackBtn);
        this.mainForm.Controls.Add(this.methodLabel);
        this.mainForm.Controls.Add(this.recordBtn);
        this.mainForm.Name = "ReplayInterface";
        this.mainForm.Text = "Replay";
        this.mainForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.mainForm.MaximizeBox = false;
        this.mainForm.MinimizeBox = false;
        this.mainForm.Load += new System.EventHandler(this.ReplayInterface_Load);
        this.mainForm.Closed += new System.EventHandler(this.ReplayInterface_Closed);
        this.mainForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.mainForm.Location = new System.Drawing.Point(replay.NativePlatform.instance.mainWindowWidth + 20, 0);
        this.mainForm.ResumeLayout(false);
        this.mainForm.PerformLayout();

        mainForm.Handle.ToPointer();
        #endregion
    }

    /**
     * Initializes the items in the ComboBoxes for Dev Mode, Mode, Input Mode, Network Mode, and Auth Mode
     * Adds DevMode items to the list of options for the Dev Mode ComboBox
     * Adds Mode items to the list of options for the Mode, Input Mode, Network Mode, and Auth Mode ComboBoxes
     **/
    private void initDevModeComboBoxesItems()
    {
        // The order of the Add calls below sets the order of entries in each drop-down.
        devModeItems = new List<DevModeItem>();
        devModeItems.Add(new DevModeItem(ReplayDevMode.QA, "QA"));
        devModeItems.Add(new DevModeItem(ReplayDevMode.Automated, "Automated"));
        devModeItems.Add(new DevModeItem(ReplayDevMode.Manual, "Manual"));
        devModeItems.Add(new DevModeItem(ReplayDevMode.NoDBBackup, "No DB Backup"));

        modeItems = new List<ModeItem>();
        modeItems.Add(new ModeItem(ReplayMode.Idle, "Idle"));
        modeItems.Add(new ModeItem(ReplayMode.Recording, "Recording"));
        modeItems.Add(new ModeItem(ReplayMode.Full, "Full"));
        modeItems.Add(new ModeItem(ReplayMode.FakeClient, "Fake Client"));
        modeItems.Add(new ModeItem(ReplayMode.FakeServer, "Fake Server"));
        modeItems.Add(new ModeItem(ReplayMode.FilterClient, "Filter Client"));
        modeItems.Add(new ModeItem(ReplayMode.FilterServer, "Filter Server"));

        // The Mode drop-down and the three per-method drop-downs all receive the same mode texts,
        // so any mode text is valid in each of them.
        foreach (ModeItem mode in modeItems)
        {
            modeDropDown.Items.Add(mode.getText());
            inputModeDropDown.Items.Add(mode.getText());
            networkModeDropDown.Items.Add(mode.getText());
            authModeDropDown.Items.Add(mode.getText());
        }

        foreach (DevModeItem devMode in devModeItems)
        {
            devModeDropDown.Items.Add(devMode.getText());
        }
    }

    /**
     * Sets the Dev Mode, Input Mode, Network Mode, and Auth Mode to the values stored in native code.
     **/
    private unsafe void initFromPlayback()
    {
        // Only the input, auth and network overrides are loaded here; the global Mode drop-down is
        // set later by setDefaultMethod.
        ReplayDevMode devMode = replay.NativePlatform.instance.devMode;
        devModeDropDown.SelectedItem = devModeToString(devMode);

        ReplayMode inputMode = replay.NativePlatform.instance.replayModeOverride[InputMethod];
        inputModeDropDown.SelectedItem = modeToString(inputMode);

        ReplayMode authMode = replay.NativePlatform.instance.replayModeOverride[AuthMethod];
        authModeDropDown.SelectedItem = modeToString(authMode);

        ReplayMode netMode = replay.NativePlatform.instance.replayModeOverride[NetworkMethod];
        networkModeDropDown.SelectedItem = modeToString(netMode);
    }

    /**
     * Converts a string to a ReplayDevMode
     **/
    private ReplayDevMode stringToDevMode(string s)
    {
        // Text that matches no entry falls back to NoDBBackup.
        foreach (DevModeItem devMode in devModeItems)
        {
            if (s == devMode.getText())
            {
                return devMode.getDevMode();
            }
        }

        return ReplayDevMode.NoDBBackup;
    }

    /**
     * Converts a ReplayDevMode to a string
     **/
    private string devModeToString(ReplayDevMode m)
    {
        // Returns an empty string when the value has no entry in devModeItems.
        foreach (DevModeItem devMode in devModeItems)
        {
            if (m == devMode.getDevMode())
            {
                return devMode.getText();
            }
        }

        return "";
    }

    /**
     * Converts a string to a ReplayMode
     **/
    private ReplayMode stringToMode(string s)
    {
        // Text that matches no entry falls back to Idle.
        foreach (ModeItem mode in modeItems)
        {
            if (s == mode.getText())
            {
                return mode.getMode();
            }
        }

        return ReplayMode.Idle;
    }

    /**
     * Converts a ReplayMode to a string.
     **/
    private string modeToString(ReplayMode m)
    {
        // Returns an empty string when the value has no entry in modeItems.
        foreach (ModeItem mode in modeItems)
        {
            if (m == mode.getMode())
            {
                return mode.getText();
            }
        }

        return "";
    }


    private void recordBtn_Click(object sender, EventArgs e)
    {
        recordDialog();
    }

    /// <summary>
    /// Stops native replay and restores the same idle controls as playbackComplete, then stops
    /// polling.
    /// </summary>
    private unsafe void stopBtn_Click(object sender, EventArgs e)
    {
        replay.stop();
        recordBtn.Enabled = true;
        playbackBtn.Enabled = true;
        stopBtn.Enabled = false;
        devModeDropDown.Enabled = true;
        statusText.Text = "Idle";
        timer.Stop();
    }

    private void playbackBtn_Click(object sender, EventArgs e)
    {
        playbackDialog();
    }

    public unsafe void timer_Tick(object sender, EventArgs e)
    {
        // Elapsed frames are the native clock minus the saved clock, shown through timeToString.
        int frames = (replay.NativePlatform.instance.clock - replay.NativePlatform.instance.savedClock);
        recordTimeLabel.Text = timeToString(frames);
        // Native code setting the global override back to Idle is what ends a session that the
        // user did not stop.
        if (replay.NativePlatform.instance.replayModeOverride[GlobalMethod] == ReplayMode.Idle)
        {
            playbackComplete();
            timer.Stop();
        }
    }

    private unsafe void devModeDropDown_SelectionChanged(object sender, EventArgs e)
    {
        // The new dev mode goes straight to native code, then every mode drop-down is reset by the
        // same rule InitializeComponent uses: Fake Server for No DB Backup, Full otherwise.
        ReplayDevMode devMode = stringToDevMode(devModeDropDown.SelectedItem.ToString());
        replay.NativePlatform.instance.devMode = devMode;

        if (devMode == ReplayDevMode.NoDBBackup)
        {
            setDefaultMethod(ReplayMode.FakeServer);
        }
        else
        {
            setDefaultMethod(ReplayMode.Full);
        }
    }

    private void modeDropDown_SelectionChanged(object sender, System.EventArgs e)
    {
        // setDefaultMethod clears every flag, so the global flag has to be set after it or it
        // would be lost.
        setDefaultMethod(stringToMode(modeDropDown.SelectedItem.ToString()));
        methodSet[GlobalMethod] = 1;
    }

    private void inputModeDropDown_SelectionChanged(object sender, System.EventArgs e)
    {
        // Only marks the method; the chosen mode reaches native code when updateMethodsFromUI
        // runs.
        methodSet[InputMethod] = 1;
    }

    private void authModeDropDown_SelectionChanged(object sender, System.EventArgs e)
    {
        methodSet[AuthMethod] = 1;
    }

    private void networkModeDropDown_SelectionChanged(object sender, System.EventArgs e)
    {
        methodSet[NetworkMethod] = 1;
    }

    private void ReplayInterface_Load(object sender, EventArgs e)
    {
        
    }

    private unsafe void ReplayInterface_Closed(object sender, EventArgs e)
    {
        replay.hide((WindowHandle*)mainForm.Handle.ToPointer());
    }

    /**
     * Update native code methods based on whichever methods were modified.
     * 
     * @NOTE:
     *    The methodSet array is updated whenever an individual method is chosen to be 
     *    overriden in the interface or when the global mode is changed. When the global mode is changed
     *    all individual methods are reset.
     **/
    public unsafe void updateMethodsFromUI()
    {
        // Methods that were never flagged keep their current native override; the global mode is
        // not written here but by play.
        if (methodSet[InputMethod] != 0)
        {
            replay.NativePlatform.instance.replayModeOverride[InputMethod] = stringToMode(inputModeDropDown.SelectedItem.ToString());
        }

        if (methodSet[AuthMethod] != 0)
        {
            replay.NativePlatform.instance.replayModeOverride[AuthMethod] = stringToMode(authModeDropDown.SelectedItem.ToString());
        }

        if (methodSet[NetworkMethod] != 0)
        {
            replay.NativePlatform.instance.replayModeOverride[NetworkMethod] = stringToMode(networkModeDropDown.SelectedItem.ToString());
        }
    }

    /**
     * Resets the method checks in the methodSet array.
     **/
    private void setDefaultMethod(ReplayMode defaultMode)
    {
        // Clears every slot, including the global one.
        for (int i = 0; i < MethodCount; ++i)
        {
            methodSet[i] = 0;
        }

        // Assigning SelectedItem in code does not raise SelectionChangeCommitted, so these
        // assignments leave every methodSet flag at zero.
        modeDropDown.SelectedItem = modeToString(defaultMode);
        inputModeDropDown.SelectedItem = modeToString(defaultMode);
        authModeDropDown.SelectedItem = modeToString(defaultMode);
        networkModeDropDown.SelectedItem = modeToString(defaultMode);
    }

    private unsafe void setDefaultMethod()
    {
        // Picks the default from the native dev mode, using the same rule as the dev mode
        // drop-down handler.
        if (replay.NativePlatform.instance.devMode == ReplayDevMode.NoDBBackup)
        {
            setDefaultMethod(ReplayMode.FakeServer);
        }
        else
        {
            setDefaultMethod(ReplayMode.Full);
        }
    }
}
