/*
 * Shows a borderless, always-on-top on-screen keyboard whose letter and symbol labels are shuffled
 * among fixed key panels, so a key's place on screen does not tell which character it types. The
 * constructor builds the designer controls, then creates 51 key panels, places them with
 * GetKeyLocation and shuffles their KeyInfo tags. Clicks go through Key_MouseClick, which sends
 * the real text to the owning SoftKeyboard and only a random character to the optional TextBox.
 * Three radio-button modes change behaviour: normal, hidden labels that reshuffle on every click,
 * and a randomly placed character window that shows the hovered key's row. Shift and Caps Lock
 * state lives in fields read by both painting and input, and a static constructor runs the licence
 * check once, before the first form exists.
 */
using System;
using Configuration.Booster.IO;

namespace Booster.Security {
    internal class SoftKeyboardForm : System.Windows.Forms.Form {
        /// <summary>
        /// Used twice in the y formula for rows 0, 2 and 3, as top margin and as gap between rows,
        /// so row 2 starts at 4 + 2*4 + 2*24 = 60.
        /// </summary>
        const int KeySpacing = 4;
        const int KeyMargin = 4;

        /// <summary>
        /// At x 298 the Caps Lock key reaches 361, just inside the 364-pixel client width set by
        /// GetClientSize.
        /// </summary>
        const int CapsLockKeyWidth = 63;
        /// <summary>
        /// Used for Shift and Backspace; Shift at x 3 ends at 45, just left of row 1's first key at
        /// x 48.
        /// </summary>
        const int WideKeyWidth = 42;

        /// <summary>
        /// The Close key is a 10x10 square; PaintKey draws its cross between pixels 1 and 8.
        /// </summary>
        const int CloseKeySize = 10;
        /// <summary>
        /// Width of the ten keys in row 1; with KeyGap they step 25 pixels apart, so the last one
        /// starts at 48 + 9*25 = 273.
        /// </summary>
        const int NarrowKeyWidth = 22;
        /// <summary>
        /// Height of every key except Close, and the width of the keys in rows 0, 2 and 3, which
        /// step 24 + 3 = 27 pixels apart.
        /// </summary>
        const int KeySize = 24;

        const int RightMargin = 10;
        /// <summary>
        /// Left edge of the first key in rows 0, 2 and 3.
        /// </summary>
        const int FirstKeyLeft = 8;
        /// <summary>
        /// Horizontal gap between neighbouring keys in every row.
        /// </summary>
        const int KeyGap = 3;
        const int SideKeyWidth = 42;
        const int KeyRowHeight = 24;

        /// <summary>
        /// This pair is handed to ModularBlockCodec in LoadLicense, which decodes the licence
        /// number into the text of the IniFile.
        /// </summary>
        const ulong CodecModulus = 778376665093UL;
        const ulong CodecExponent = 8743UL;

        /// <summary>
        /// Keys looked up in section LicenseSection of the decoded licence: the LicenseKeyEdition
        /// entry must equal ExpectedEdition and a LicenseKeyUser entry must exist for VerifyLicense
        /// to succeed. ApplyAppearance and lblPrompt_MouseEnter read the user entry with the
        /// literals "r" and "2", which equal LicenseSection and LicenseKeyUser.
        /// </summary>
        const string LicenseKeyEdition = "1";
        const string LicenseKeyUser = "2";
        const string ExpectedEdition = "skb20100724adv";
        const string LicenseSection = "r";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel pnlStatus;
        private System.Windows.Forms.Label lblPrompt;
        private System.Windows.Forms.Panel pnlMode;
        private System.Windows.Forms.Label lblOtherForm;
        private System.Windows.Forms.Label lblHide;
        private System.Windows.Forms.Label lblNormal;
        private System.Windows.Forms.RadioButton radioOtherForm;
        private System.Windows.Forms.RadioButton radioHide;
        private System.Windows.Forms.RadioButton radioNormal;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a 16-pixel status strip docked at the bottom holds the mode radio
        /// buttons, each with a clickable label, on the left, and the prompt label filling the
        /// rest. The prompt label doubles as the drag handle and as the spot that reveals key
        /// labels in hidden mode. The client size set here is replaced by BuildKeyboard.
        /// </summary>
        private void InitializeComponent() {
            this.pnlStatus = new System.Windows.Forms.Panel();
            this.lblPrompt = new System.Windows.Forms.Label();
            this.pnlMode = new System.Windows.Forms.Panel();
            this.lblOtherForm = new System.Windows.Forms.Label();
            this.lblHide = new System.Windows.Forms.Label();
            this.lblNormal = new System.Windows.Forms.Label();
            this.radioOtherForm = new System.Windows.Forms.RadioButton();
            this.radioHide = new System.Windows.Forms.RadioButton();
            this.radioNormal = new System.Windows.Forms.RadioButton();
            this.pnlStatus.SuspendLayout();
            this.pnlMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlStatus
            // 
            this.pnlStatus.Controls.Add(this.lblPrompt);
            this.pnlStatus.Controls.Add(this.pnlMode);
            this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlStatus.Location = new System.Drawing.Point(1, 81);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(349, 16);
            this.pnlStatus.TabIndex = 1;
            // 
            // lblPrompt
            // 
            this.lblPrompt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPrompt.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblPrompt.Location = new System.Drawing.Point(148, 0);
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.Size = new System.Drawing.Size(201, 16);
            this.lblPrompt.TabIndex = 1;
            this.lblPrompt.Text = "Zeta-防盗软键盘：www.zeta-soft.example";
            this.lblPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblPrompt.MouseLeave += new System.EventHandler(this.lblPrompt_MouseLeave);
            this.lblPrompt.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblPrompt_MouseMove);
            this.lblPrompt.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblPrompt_MouseDown);
            this.lblPrompt.MouseEnter += new System.EventHandler(this.lblPrompt_MouseEnter);
            // 
            // pnlMode
            // 
            this.pnlMode.Controls.Add(this.lblOtherForm);
            this.pnlMode.Controls.Add(this.lblHide);
            this.pnlMode.Controls.Add(this.lblNormal);
            this.pnlMode.Controls.Add(this.radioOtherForm);
            this.pnlMode.Controls.Add(this.radioHide);
            this.pnlMode.Controls.Add(this.radioNormal);
            this.pnlMode.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlMode.Location = new System.Drawing.Point(0, 0);
            this.pnlMode.Name = "pnlMode";
            this.pnlMode.Size = new System.Drawing.Size(148, 16);
            this.pnlMode.TabIndex = 2;
            // 
            // lblOtherForm
            // 
            this.lblOtherForm.AutoSize = true;
            this.lblOtherForm.Location = new System.Drawing.Point(117, 3);
            this.lblOtherForm.Name = "lblOtherForm";
            this.lblOtherForm.Size = new System.Drawing.Size(29, 12);
            this.lblOtherForm.TabIndex = 13;
            this.lblOtherForm.Text = "窗口";
            this.lblOtherForm.MouseLeave += new System.EventHandler(this.lblOtherForm_MouseLeave);
            this.lblOtherForm.Click += new System.EventHandler(this.lblOtherForm_Click);
            this.lblOtherForm.MouseEnter += new System.EventHandler(this.lblOtherForm_MouseEnter);
            // 
            // lblHide
            // 
            this.lblHide.AutoSize = true;
            this.lblHide.Location = new System.Drawing.Point(61, 3);
            this.lblHide.Name = "lblHide";
            this.lblHide.Size = new System.Drawing.Size(41, 12);
            this.lblHide.TabIndex = 12;
            this.lblHide.Text = "防截图";
            this.lblHide.MouseLeave += new System.EventHandler(this.lblHide_MouseLeave);
            this.lblHide.Click += new System.EventHandler(this.lblHide_Click);
            this.lblHide.MouseEnter += new System.EventHandler(this.lblHide_MouseEnter);
            // 
            // lblNormal
            // 
            this.lblNormal.AutoSize = true;
            this.lblNormal.Location = new System.Drawing.Point(17, 3);
            this.lblNormal.Name = "lblNormal";
            this.lblNormal.Size = new System.Drawing.Size(29, 12);
            this.lblNormal.TabIndex = 11;
            this.lblNormal.Text = "普通";
            this.lblNormal.MouseLeave += new System.EventHandler(this.lblNormal_MouseLeave);
            this.lblNormal.Click += new System.EventHandler(this.lblNormal_Click);
            this.lblNormal.MouseEnter += new System.EventHandler(this.lblNormal_MouseEnter);
            // 
            // radioOtherForm
            // 
            this.radioOtherForm.AutoSize = true;
            this.radioOtherForm.Location = new System.Drawing.Point(103, 1);
            this.radioOtherForm.Name = "radioOtherForm";
            this.radioOtherForm.Size = new System.Drawing.Size(14, 13);
            this.radioOtherForm.TabIndex = 10;
            this.radioOtherForm.UseVisualStyleBackColor = true;
            this.radioOtherForm.MouseLeave += new System.EventHandler(this.radioOtherForm_MouseLeave);
            this.radioOtherForm.MouseEnter += new System.EventHandler(this.radioOtherForm_MouseEnter);
            this.radioOtherForm.CheckedChanged += new System.EventHandler(this.radioOtherForm_CheckedChanged);
            // 
            // radioHide
            // 
            this.radioHide.AutoSize = true;
            this.radioHide.Location = new System.Drawing.Point(47, 1);
            this.radioHide.Name = "radioHide";
            this.radioHide.Size = new System.Drawing.Size(14, 13);
            this.radioHide.TabIndex = 9;
            this.radioHide.UseVisualStyleBackColor = true;
            this.radioHide.MouseLeave += new System.EventHandler(this.radioHide_MouseLeave);
            this.radioHide.MouseEnter += new System.EventHandler(this.radioHide_MouseEnter);
            this.radioHide.CheckedChanged += new System.EventHandler(this.radioHide_CheckedChanged);
            // 
            // radioNormal
            // 
            this.radioNormal.AutoSize = true;
            this.radioNormal.Checked = true;
            this.radioNormal.Location = new System.Drawing.Point(3, 1);
            this.radioNormal.Name = "radioNormal";
            this.radioNormal.Size = new System.Drawing.Size(14, 13);
            this.radioNormal.TabIndex = 8;
            this.radioNormal.TabStop = true;
            this.radioNormal.UseVisualStyleBackColor = true;
            this.radioNormal.MouseLeave += new System.EventHandler(this.radioNormal_MouseLeave);
            this.radioNormal.MouseEnter += new System.EventHandler(this.radioNormal_MouseEnter);
            this.radioNormal.CheckedChanged += new System.EventHandler(this.radioNormal_CheckedChanged);
            // 
            // SoftKeyboardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.ClientSize = new System.Drawing.Size(351, 98);
            this.Controls.Add(this.pnlStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SoftKeyboardForm";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Zeta-防盗软键盘 www.zeta-soft.example";
            this.TopMost = true;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SoftKeyboardForm_Paint);
            this.pnlStatus.ResumeLayout(false);
            this.pnlMode.ResumeLayout(false);
            this.pnlMode.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The box given here only ever gets random decoy characters from InputText and loses its
        /// last character on Backspace; with null, Backspace goes straight to the owner.
        /// </summary>
        public void SetTextBox(System.Windows.Forms.TextBox textBox) {
            targetTextBox = textBox;
        }

        /// <summary>
        /// Re-applies the colour fields after they change and clears Shift and Caps Lock, so every
        /// key is painted in its base state.
        /// </summary>
        public void ApplyAppearance() {
            shiftOn = false;
            capsLockOn = false;
            this.BackColor = formBackColor;

            foreach (System.Windows.Forms.Panel letterKey in letterKeys) {
                letterKey.BackColor = keyBackColor;
            }
            foreach (System.Windows.Forms.Panel symbolKey in symbolKeys) {
                symbolKey.BackColor = keyBackColor;
            }

            pnlBackspace.BackColor = keyBackColor;
            pnlClose.BackColor = keyBackColor;
            pnlCapsLock.BackColor = keyBackColor;
            pnlShift.BackColor = keyBackColor;

            // The brushes are rebuilt because PaintKey and ShowKeyInCharWindow draw with them, and
            // a SolidBrush keeps the colour it was created with.
            keyTextBrush.Dispose();
            shiftTextBrush.Dispose();
            keyTextBrush = new System.Drawing.SolidBrush(keyTextColor);
            shiftTextBrush = new System.Drawing.SolidBrush(shiftTextColor);

            lblNormal.ForeColor = accentColor;
            lblHide.ForeColor = accentColor;
            lblOtherForm.ForeColor = accentColor;
            lblPrompt.ForeColor = accentColor;

            // The size-all cursor marks the prompt as a drag handle; lblPrompt_MouseDown and
            // lblPrompt_MouseMove check the same Moveable flag.
            if (owner.Moveable) {
                lblPrompt.Cursor = System.Windows.Forms.Cursors.SizeAll;
            }

            // A verified licence replaces the prompt with the user entry from the decoded licence.
            if (licenseVerified) {
                lblPrompt.Text = "“" + licenseFile.GetString("r", "2") + "”专用软键盘";
            }

            // Refresh repaints the form and its child key panels, so new colours and the cleared
            // Shift state show at once.
            this.Refresh();
        }

        /// <summary>
        /// Runs once for the type, before the first form is built, so the trial notice or licence
        /// error appears once and the static licence fields are shared by every instance.
        /// </summary>
        static SoftKeyboardForm() {
            licenseVerified = false;
            VerifyLicense();
        }

        /// <summary>
        /// The panels stay at fixed positions; ShuffleKeys only moves their KeyInfo tags, so a
        /// panel's index maps to its place on screen, not to a character. letterKeys 0–12 form row
        /// 2 and 13–25 row 3; symbolKeys 0–10 form row 0 and 11–20 row 1.
        /// </summary>
        System.Windows.Forms.Panel[] letterKeys = new System.Windows.Forms.Panel[26];
        System.Windows.Forms.Panel[] symbolKeys = new System.Windows.Forms.Panel[21];

        /// <summary>
        /// lowerLetters and upperLetters are paired by index in CreateKeys, giving each letter key
        /// its base and shifted label.
        /// </summary>
        string[] lowerLetters = new string[]
            {"a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z"};

        string[] upperLetters = new string[]
            { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };

        /// <summary>
        /// Paired by index with shiftedSymbolChars, for example "1" with "!"; the first 11 entries
        /// make the digit row and the last 10 the punctuation row.
        /// </summary>
        string[] symbolChars = new string[]{"`", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "-", "=", "[", "]", "\\", ";", "'", ",", ".", "/"};
        string[] shiftedSymbolChars = new string[] { "~", "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "_", "+", "{", "}", "|", ":", "\"", "<", ">", "?" };

        private System.Windows.Forms.Panel pnlShift;
        private System.Windows.Forms.Panel pnlCapsLock;
        private System.Windows.Forms.Panel pnlBackspace;
        private System.Windows.Forms.Panel pnlClose;
        private System.Drawing.Brush keyTextBrush;
        private System.Drawing.Brush shiftTextBrush;
        /// <summary>
        /// Colours read by SetKeyState, PaintKey and ApplyAppearance; InitializeColors sets their
        /// defaults.
        /// </summary>
        internal System.Drawing.Color formBackColor;
        internal System.Drawing.Color keyTextColor;
        internal System.Drawing.Color accentColor;
        internal System.Drawing.Color keyBackColor;
        internal System.Drawing.Color hoverBackColor;
        internal System.Drawing.Color pressedBackColor;
        internal System.Drawing.Color shiftTextColor;
        bool normalMode = true;

        /// <summary>
        /// When true, PaintKey gives otherwise flat keys a raised edge.
        /// </summary>
        internal bool showKeyBorders;

        string promptText = "普通软键盘模式";

        System.Drawing.Font keyFont;
        System.Drawing.Font largeKeyFont;

        /// <summary>
        /// Receives only decoy characters; the characters actually typed go to owner.
        /// </summary>
        internal System.Windows.Forms.TextBox targetTextBox;

        /// <summary>
        /// shiftOn and capsLockOn decide which of a key's two labels is active when painting,
        /// typing and filling the character window.
        /// </summary>
        bool shiftOn;
        bool capsLockOn;
        bool hideMode;
        bool windowMode;
        /// <summary>
        /// Set in hidden and window modes so letter and symbol keys paint without labels; Shift,
        /// Caps Lock, Backspace and Close keep theirs.
        /// </summary>
        bool hideKeyText = false;

        /// <summary>
        /// Receives typed text, Backspace and close requests from Key_MouseClick and
        /// SoftKeyboardForm_Deactivate.
        /// </summary>
        SoftKeyboard owner;

        private static IniFile licenseFile;
        private static bool licenseVerified;
        private static ModularBlockCodec licenseCodec;

        /// <summary>
        /// Cursor point inside lblPrompt at left-button down, used by lblPrompt_MouseMove as the
        /// drag anchor.
        /// </summary>
        private System.Drawing.Point dragStart;

        private int row0Index;
        private int row1Index;
        private int row2Index;
        private int row3Index;
        private int letterIndex;
        private int symbolIndex;

        private System.Drawing.Size keySizeNormal;
        private System.Drawing.Size narrowKeySize;

        /// <summary>
        /// InitializeComponent must run first: BuildKeyboard adds the keys to the form and sizes it
        /// from pnlStatus.Height.
        /// </summary>
        public SoftKeyboardForm(SoftKeyboard keyboard) {
            InitializeComponent();
            owner = keyboard;
            BuildKeyboard();
        }

        /// <summary>
        /// Decodes SoftKeyboard.LicenseNumber into licenseFile. Its outcome is read through
        /// licenseFile: null means no licence was entered, and an empty or wrong file means a bad
        /// one.
        /// </summary>
        static void LoadLicense() {
            if (SoftKeyboard.licenseAccepted) {
                return;
            }
            licenseCodec = new ModularBlockCodec(
                     CodecModulus, CodecExponent
                     );

            // Set before any check, so later calls return at once whatever the result.
            SoftKeyboard.licenseAccepted = true;

            // With no licence number licenseFile stays null, which VerifyLicense treats as trial
            // use.
            if (string.IsNullOrEmpty(SoftKeyboard.LicenseNumber)) {
                return;
            }
            // Created before the length and decode checks, so a too-short or undecodable number
            // leaves an empty IniFile; VerifyLicense then shows the licence error rather than the
            // trial notice.
            licenseFile = new IniFile();

            if (SoftKeyboard.LicenseNumber.Length < 28) {
                return;
            }
            string license = licenseCodec.Decode(SoftKeyboard.LicenseNumber);
            if (license == null) {
                return;
            }
            // Splitting on both CR and LF turns each CRLF into an empty entry between lines; these
            // empty strings reach LoadLines along with the real lines.
            licenseFile.LoadLines(license.Split(new char[] { '\r', '\n' }));
        }

        /// <summary>
        /// Sets licenseVerified only when the decoded licence has the expected edition and a user
        /// entry; a trial or a bad licence just shows a message box, and the keyboard is built
        /// anyway.
        /// </summary>
        static void VerifyLicense() {
            LoadLicense();

            if (licenseFile == null) {
                // 未输入许可号，则按照试用者待遇
                ShowTrialNotice();
            } else {
                // 专版许可号
                if (licenseFile.GetString(LicenseSection, LicenseKeyEdition) != ExpectedEdition
                        || licenseFile.FindEntry(LicenseSection, LicenseKeyUser) == null) {
                    // licenseVerified stays false, so the prompt keeps its default text.
                    ShowLicenseError();
                    return;
                } else {
                    licenseVerified = true;
                }
            }
        }

        /// <summary>
        /// Modal box shown from the static constructor, so it blocks until dismissed, before the
        /// first form is built.
        /// </summary>
        static void ShowTrialNotice() {

            System.Windows.Forms.MessageBox.Show(
                "您正开启“Zeta-防盗软键盘（增强版）”的试用体念。\r\n更多信息请访问网站：http://www.zeta-soft.example", @"“Zeta-防盗软键盘”试用体念",
                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        static void ShowLicenseError() {
            System.Windows.Forms.MessageBox.Show(
                "“Zeta-防盗软键盘（增强版）”提示您：\r\n您输入的许可号有问题，请仔细核对软键盘控件的“LicenseNumber”属性内容。\r\n如果您正在试用本软件，可不必输入许可号。\r\n更多信息请访问网站：http://www.zeta-soft.example", @"许可号错误",
                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Order matters: CreateKeys makes the panels and tags, InitializeColors sets keyBackColor
        /// before AddKey copies it, and ShuffleKeys runs only after every panel has its place.
        /// </summary>
        private void BuildKeyboard() {
            CreateKeys();
            InitializeColors();
            this.SuspendLayout();

            // Row -1 selects the special keys, with the column choosing which one (1 Shift, 2 Caps
            // Lock, 3 Backspace, 4 Close).
            AddKey(this.pnlShift, GetKeyLocation(-1, 1), new System.Drawing.Size(WideKeyWidth, KeySize));
            AddKey(this.pnlCapsLock, GetKeyLocation(-1, 2), new System.Drawing.Size(CapsLockKeyWidth, KeySize));
            AddKey(this.pnlBackspace, GetKeyLocation(-1, 3), new System.Drawing.Size(WideKeyWidth, KeySize));
            AddKey(this.pnlClose, GetKeyLocation(-1, 4), new System.Drawing.Size(CloseKeySize, CloseKeySize));

            keySizeNormal = new System.Drawing.Size(KeySize, KeySize);
            narrowKeySize = new System.Drawing.Size(NarrowKeyWidth, KeySize);

            // The loop counters are fields; row 0 places symbolKeys 0–10, for example index 10 at
            // x 8 + 10*27 = 278.
            for (row0Index = 0; row0Index < 11; row0Index++) {
                AddKey(this.symbolKeys[row0Index], GetKeyLocation(0, row0Index), keySizeNormal);
            }

            // Column is the index minus 11, so symbolKeys[11] lands at column 0, x 48.
            for (row1Index = 11; row1Index < 21; row1Index++) {
                AddKey(this.symbolKeys[row1Index], GetKeyLocation(1, row1Index - 11), narrowKeySize);
            }

            // a - m
            for (row2Index = 0; row2Index < 13; row2Index++) {
                AddKey(this.letterKeys[row2Index], GetKeyLocation(2, row2Index), keySizeNormal);
            }

            // n - z
            for (row3Index = 13; row3Index < 26; row3Index++) {
                AddKey(this.letterKeys[row3Index], GetKeyLocation(3, row3Index - 13), keySizeNormal);
            }

            ShuffleKeys();

            // These override the designer values; ClientSize from GetClientSize replaces the
            // designer's 351x98.
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = GetClientSize();
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.BackColor = formBackColor;
            this.Name = "SoftKeyboardForm";
            this.ShowInTaskbar = false;
            this.Text = @"Zeta-防盗软键盘 zeta-soft.example";
            this.TopMost = true;
            // Losing focus closes the keyboard, unless ShowCharWindow is the cause.
            this.Deactivate += new System.EventHandler(this.SoftKeyboardForm_Deactivate);
            this.ResumeLayout(false);


        }

        /// <summary>
        /// Every key shares the same handlers, which find the key through the sender panel's Tag,
        /// so a shuffled tag changes behaviour without rewiring events.
        /// </summary>
        private void AddKey(System.Windows.Forms.Panel keyPanel,
            System.Drawing.Point location,
            System.Drawing.Size size
            ) {
            keyPanel.BackColor = keyBackColor;

            keyPanel.Location = location;
            keyPanel.Size = size;
            keyPanel.TabIndex = 0;

            keyPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.Key_Paint);
            keyPanel.MouseEnter += new System.EventHandler(this.Key_MouseEnter);
            keyPanel.MouseLeave += new System.EventHandler(this.Key_MouseLeave);
            keyPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Key_MouseDown);
            keyPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Key_MouseUp);
            keyPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Key_MouseClick);
            keyPanel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Key_MouseDoubleClick);
            keyPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Key_MouseMove);

            this.Controls.Add(keyPanel);
        }

        /// <summary>
        /// The four special keys get identical base and shifted labels; the handlers recognise them
        /// by comparing Text, so these strings must match the comparisons in PaintKey and
        /// Key_MouseClick.
        /// </summary>
        void CreateKeys() {
            this.pnlShift = new System.Windows.Forms.Panel();
            this.pnlShift.Tag = new KeyInfo("Shift", "Shift", false);

            this.pnlCapsLock = new System.Windows.Forms.Panel();
            this.pnlCapsLock.Tag = new KeyInfo("Caps Lock", "Caps Lock", false);

            this.pnlBackspace = new System.Windows.Forms.Panel();
            this.pnlBackspace.Tag = new KeyInfo("←", "←", false);

            this.pnlClose = new System.Windows.Forms.Panel();
            this.pnlClose.Tag = new KeyInfo("Close", "Close", false);

            // a - z
            for (letterIndex = 0; letterIndex < 26; letterIndex++) {
                letterKeys[letterIndex] = new System.Windows.Forms.Panel();
                letterKeys[letterIndex].Tag = new KeyInfo(lowerLetters[letterIndex],
                     upperLetters[letterIndex], false);
            }

            // 上排数字及符号
            for (symbolIndex = 0; symbolIndex < 21; symbolIndex++) {
                symbolKeys[symbolIndex] = new System.Windows.Forms.Panel();
                symbolKeys[symbolIndex].Tag = new KeyInfo(symbolChars[symbolIndex],
                     shiftedSymbolChars[symbolIndex], true);
            }
        }

        /// <summary>
        /// Default colours and fonts; ApplyAppearance can change the colours later and rebuild the
        /// brushes.
        /// </summary>
        void InitializeColors() {
            keyBackColor = System.Drawing.Color.White;
            hoverBackColor = System.Drawing.Color.FromArgb(255, 192, 192);
            pressedBackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            keyTextColor = System.Drawing.Color.Black;
            shiftTextColor = System.Drawing.Color.FromArgb(128, 128, 128);
            formBackColor = System.Drawing.Color.FromArgb(160, 160, 255);

            keyFont = new System.Drawing.Font("Arial", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            // Used only for the Backspace arrow.
            largeKeyFont = new System.Drawing.Font("Arial", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);

            keyTextBrush = new System.Drawing.SolidBrush(keyTextColor);
            shiftTextBrush = new System.Drawing.SolidBrush(shiftTextColor);
        }

        /// <summary>
        /// Swaps each position with a random one in the same range: the digit row within 0–10, the
        /// punctuation row within 11–20, and letters across all 26. A symbol never moves to the
        /// other symbol row, while a letter can move between rows 2 and 3. Next(11) yields 0–10 and
        /// Next(11, 21) yields 11–20.
        /// </summary>
        void ShuffleKeys() {
            shuffleRandom = new Random();

            for (shuffleIndex1 = 0; shuffleIndex1 < 11; shuffleIndex1++) {
                SwapKeys(symbolKeys[shuffleIndex1],
                     symbolKeys[shuffleRandom.Next(11)]);
            }

            for (shuffleIndex2 = 11; shuffleIndex2 < 21; shuffleIndex2++) {
                SwapKeys(symbolKeys[shuffleIndex2],
                     symbolKeys[shuffleRandom.Next(11, 21)]);
            }

            for (shuffleIndex3 = 0; shuffleIndex3 < 26; shuffleIndex3++) {
                SwapKeys(letterKeys[shuffleIndex3],
                     letterKeys[shuffleRandom.Next(26)]);
            }
        }

        /// <summary>
        /// Only the tags move, so each panel keeps its place, size and handlers but now types and
        /// shows another character.
        /// </summary>
        void SwapKeys(System.Windows.Forms.Panel first, System.Windows.Forms.Panel second) {
            // 交换两个按钮
            swapTag = first.Tag;
            first.Tag = second.Tag;
            second.Tag = swapTag;

            ((KeyInfo)first.Tag).IsPressed = false;
            ((KeyInfo)first.Tag).IsHovered = false;
            ((KeyInfo)second.Tag).IsPressed = false;
            ((KeyInfo)second.Tag).IsHovered = false;
        }

        private System.Random shuffleRandom;
        private int shuffleIndex1;
        private int shuffleIndex2;
        private int shuffleIndex3;
        private object swapTag;

        private int keyX;
        private int keyY;

        /// <summary>
        /// Returns the top-left corner for a key. Rows 0, 2 and 3 share one formula, row 1 is
        /// indented and uses narrow keys, and row -1 holds fixed spots for the special keys. Any
        /// other row or special column gives (0, 0).
        /// </summary>
        System.Drawing.Point GetKeyLocation(int row, int column) {
            keyX = 0;
            keyY = 0;

            switch (row) {
                case 0:
                case 2:
                case 3:
                    // Example: row 3, column 12 gives x = 8 + 36 + 288 = 332 and y = 4 + 12 + 72 =
                    // 88.
                    keyX = FirstKeyLeft + column * KeyGap + column * KeySize;
                    keyY = KeySpacing + row * KeySpacing + row * KeySize;
                    break;
                case 1:
                    // Example: column 9 gives x = 48 + 27 + 198 = 273, ending at 295, left of Caps
                    // Lock at 298.
                    keyX = 48 + column * KeyGap + NarrowKeyWidth * column;
                    keyY = 32;
                    break;
                // Shift sits left of row 1, Caps Lock right of it, Backspace after the digit row,
                // which ends at 302, and Close in the top-right corner.
                case -1:
                    switch (column) {
                        case 1:
                            keyX = 3;
                            keyY = 32;
                            break;
                        case 2:
                            keyX = 298;
                            keyY = 32;
                            break;
                        case 3:
                            keyX = 305;
                            keyY = 4;
                            break;
                        case 4:
                            keyX = 350;
                            keyY = 4;
                            break;
                    }
                    break;
            }

            return new System.Drawing.Point(keyX, keyY);
        }

        /// <summary>
        /// Key rows end at y 112; with the 16-pixel status strip docked below, the height is 116 +
        /// 16 = 132.
        /// </summary>
        System.Drawing.Size GetClientSize() {
            return new System.Drawing.Size(364, 116 + pnlStatus.Height);
        }

        private System.Drawing.Graphics borderGraphics;

        /// <summary>
        /// Draws a one-pixel 3D edge with its own Graphics: raised puts the light lines top and
        /// left and the dark ones bottom and right, and sunken swaps them.
        /// </summary>
        private void DrawBorder(System.Windows.Forms.Control control, bool raised) {
            borderGraphics = control.CreateGraphics();

            if (raised) {
                borderGraphics.DrawLine(System.Drawing.SystemPens.ControlLight, 0, 0, 0, control.Height - 1);
                borderGraphics.DrawLine(System.Drawing.SystemPens.ControlLight, 0, 0, control.Width - 1, 0);

                borderGraphics.DrawLine(System.Drawing.SystemPens.ControlDark, 1, control.Height - 1, control.Width - 1, control.Height - 1);
                borderGraphics.DrawLine(System.Drawing.SystemPens.ControlDark, control.Width - 1, 1, control.Width - 1, control.Height - 1);
                borderGraphics.Dispose();
                return;
            }

            borderGraphics.DrawLine(System.Drawing.SystemPens.ControlDark, 0, 0, 0, control.Height - 1);
            borderGraphics.DrawLine(System.Drawing.SystemPens.ControlDark, 0, 0, control.Width - 1, 0);

            borderGraphics.DrawLine(System.Drawing.SystemPens.ControlLight, 1, control.Height - 1, control.Width - 1, control.Height - 1);
            borderGraphics.DrawLine(System.Drawing.SystemPens.ControlLight, control.Width - 1, 1, control.Width - 1, control.Height - 1);
            borderGraphics.Dispose();
        }

        private KeyInfo paintKeyInfo;
        private System.Drawing.Graphics keyGraphics;
        private System.Drawing.Font paintFont;
        private bool borderDrawn;
        private System.Drawing.SizeF specialKeySize;
        private System.Drawing.SizeF letterSize;
        private System.Drawing.SizeF shiftedLetterSize;
        private System.Drawing.SizeF symbolSize;
        private System.Drawing.SizeF shiftedSymbolSize;

        /// <summary>
        /// Paints a key through a Graphics from CreateGraphics, not the one in the paint arguments,
        /// and picks labels from shiftOn and capsLockOn. Hover draws a raised edge and hover with
        /// press a sunken one; a Shift or Caps Lock that is switched on gets the pressed colour and
        /// a sunken edge while not hovered. borderDrawn stops the optional showKeyBorders edge from
        /// drawing over these.
        /// </summary>
        void PaintKey(System.Windows.Forms.Panel keyPanel) {
            paintKeyInfo = (KeyInfo)keyPanel.Tag;

            // The previous paint's Graphics is released here, since the paint returns in many places.
            if (keyGraphics != null) {
                keyGraphics.Dispose();
            }
            keyGraphics = keyPanel.CreateGraphics();

            // The Backspace arrow uses the larger font; every other label uses keyFont.
            if (paintKeyInfo.Text == "←") {
                paintFont = largeKeyFont;
            } else {
                paintFont = keyFont;
            }

            borderDrawn = false;
            if (paintKeyInfo.IsHovered && !paintKeyInfo.IsPressed) {
                DrawBorder(keyPanel, true);
                borderDrawn = true;
            } else if (paintKeyInfo.IsHovered && paintKeyInfo.IsPressed) {
                DrawBorder(keyPanel, false);
                borderDrawn = true;
            }

            // Non-symbol keys are the 26 letters plus the four special keys.
            if (!paintKeyInfo.IsSymbolKey) {
                // Shift, Caps Lock
                if (paintKeyInfo.Text == "Shift" && !paintKeyInfo.IsHovered) {
                    if (shiftOn) {
                        keyPanel.BackColor = pressedBackColor;
                        DrawBorder(keyPanel, false);
                        borderDrawn = true;
                    } else {
                        keyPanel.BackColor = keyBackColor;
                    }
                }

                if (paintKeyInfo.Text == "Caps Lock" && !paintKeyInfo.IsHovered) {
                    if (capsLockOn) {
                        keyPanel.BackColor = pressedBackColor;
                        DrawBorder(keyPanel, false);
                        borderDrawn = true;
                    } else {
                        keyPanel.BackColor = keyBackColor;
                    }
                }

                // Special keys return here, before the hideKeyText check, so they keep their
                // labels in hidden and window modes.
                if (paintKeyInfo.Text == "Shift" ||
                    paintKeyInfo.Text == "Caps Lock" ||
                    paintKeyInfo.Text == "←")
                {
                    specialKeySize = keyGraphics.MeasureString(paintKeyInfo.Text, paintFont);
                    keyGraphics.DrawString(paintKeyInfo.Text, paintFont,
                        keyTextBrush, new System.Drawing.PointF((keyPanel.Width - specialKeySize.Width) / 2.0F, (keyPanel.Height - specialKeySize.Height) / 2.0F));

                    if (!borderDrawn && showKeyBorders) {
                        DrawBorder(keyPanel, true);
                    }
                    return;
                }

                // Close is drawn as an accent-coloured cross on the form's colour and never gets a
                // key edge.
                if (paintKeyInfo.Text == "Close") {
                    keyPanel.BackColor = formBackColor;
                    keyGraphics.DrawLine(new System.Drawing.Pen(accentColor), 1, 1, 8, 8);
                    keyGraphics.DrawLine(new System.Drawing.Pen(accentColor), 1, 8, 8, 1);
                    return;
                }

                // With labels hidden, letter keys show only the colour and any edge drawn above.
                if (hideKeyText)
                    return;

                if (!borderDrawn && showKeyBorders) {
                    DrawBorder(keyPanel, true);
                }

                // Lowercase shows when Shift and Caps Lock agree; for example both on gives "a",
                // and only one on gives "A".
                if ((shiftOn && capsLockOn) ||
                    (!shiftOn && !capsLockOn)) {
                    letterSize = keyGraphics.MeasureString(paintKeyInfo.Text, paintFont);
                    keyGraphics.DrawString(paintKeyInfo.Text, paintFont,
                        keyTextBrush, new System.Drawing.PointF((keyPanel.Width - letterSize.Width) / 2.0F, (keyPanel.Height - letterSize.Height) / 2.0F));
                    return;
                }

                shiftedLetterSize = keyGraphics.MeasureString(paintKeyInfo.ShiftText, paintFont);
                keyGraphics.DrawString(paintKeyInfo.ShiftText, paintFont,
                    keyTextBrush, new System.Drawing.PointF((keyPanel.Width - shiftedLetterSize.Width) / 2.0F, (keyPanel.Height - shiftedLetterSize.Height) / 2.0F));
                return;
            }

            // Others
            if (hideKeyText)
                return;

            if (!borderDrawn && showKeyBorders) {
                DrawBorder(keyPanel, true);
            }

            // Symbol keys show both labels, base bottom-left and shifted top-right; the active one
            // uses keyTextBrush and the other the grey shiftTextBrush, and Shift swaps the two.
            symbolSize = keyGraphics.MeasureString(paintKeyInfo.Text, keyFont);
            shiftedSymbolSize = keyGraphics.MeasureString(paintKeyInfo.ShiftText, keyFont);
            if (!shiftOn) {
                keyGraphics.DrawString(paintKeyInfo.Text,
                    keyFont,
                    keyTextBrush, new System.Drawing.PointF(3, keyPanel.Height - symbolSize.Height - 3));
                keyGraphics.DrawString(paintKeyInfo.ShiftText,
                    keyFont,
                    shiftTextBrush, new System.Drawing.PointF(keyPanel.Width - shiftedSymbolSize.Width - 3, 3));
                return;
            }

            keyGraphics.DrawString(paintKeyInfo.Text,
                keyFont,
                shiftTextBrush, new System.Drawing.PointF(3, keyPanel.Height - symbolSize.Height - 3));
            keyGraphics.DrawString(paintKeyInfo.ShiftText,
                keyFont,
                keyTextBrush, new System.Drawing.PointF(keyPanel.Width - shiftedSymbolSize.Width - 3, 3));
        }

        /// <summary>
        /// Forwards to PaintKey, which ignores e.Graphics and draws on its own Graphics.
        /// </summary>
        void Key_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            PaintKey((System.Windows.Forms.Panel)sender);
        }

        private System.Windows.Forms.Panel movedPanel;
        private System.Drawing.Graphics charWindowGraphics;
        private System.Drawing.Color newKeyBackColor;

        /// <summary>
        /// Stores the hover and press flags in the key's tag, then picks the colour: pressed when
        /// both are set, hover colour when only hovered, else the plain key colour.
        /// </summary>
        void SetKeyState(System.Windows.Forms.Panel keyPanel,
            bool hovered,
            bool pressed) {
            ((KeyInfo)keyPanel.Tag).IsHovered = hovered;
            ((KeyInfo)keyPanel.Tag).IsPressed = pressed;

            if (hovered && pressed) {
                newKeyBackColor = pressedBackColor;
            } else if (hovered && !pressed) {
                newKeyBackColor = hoverBackColor;
            } else {
                newKeyBackColor = keyBackColor;
            }

            // Assigning an unchanged BackColor would not repaint, so Refresh is called to show the
            // new flags through PaintKey.
            if (keyPanel.BackColor == newKeyBackColor) {
                keyPanel.Refresh();
            } else {
                keyPanel.BackColor = newKeyBackColor;
            }
        }

        /// <summary>
        /// In window mode, hovering shows the key's character and its row in the character window.
        /// </summary>
        void Key_MouseEnter(object sender, System.EventArgs e) {
            SetKeyState((System.Windows.Forms.Panel)sender, true, false);

            if (windowMode) {
                ShowKeyInCharWindow((System.Windows.Forms.Panel)sender);
            }
        }


        /// <summary>
        /// While the left button is held the panel keeps getting moves with coordinates outside its
        /// bounds; dragging out clears the pressed look and dragging back in restores it.
        /// </summary>
        void Key_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
            movedPanel = (System.Windows.Forms.Panel)sender;
            if (e.X < 0 || e.Y < 0 ||
                e.X >= movedPanel.Width || e.Y >= movedPanel.Height
                ) {
                if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                    SetKeyState(movedPanel, false, false);
                }
            } else {
                if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                    SetKeyState(movedPanel, true, true);
                }
            }
        }

        /// <summary>
        /// In window mode leaving a key blanks the character window instead of leaving the last
        /// character shown.
        /// </summary>
        void Key_MouseLeave(object sender, System.EventArgs e) {
            SetKeyState((System.Windows.Forms.Panel)sender, false, false);

            if (windowMode) {
                ClearCharWindow();
            }
        }

        void Key_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                SetKeyState((System.Windows.Forms.Panel)sender, true, true);
            }
        }

        /// <summary>
        /// Release of any button returns the key to the hover look, since the cursor is still over
        /// it.
        /// </summary>
        void Key_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
            SetKeyState((System.Windows.Forms.Panel)sender, true, false);
        }

        private System.Windows.Forms.Panel clickedPanel;
        private KeyInfo clickedKeyInfo;

        /// <summary>
        /// Handles one left-button press. clickedKeyInfo is read before any mode shuffle, so the
        /// key typed is the one under the cursor, not the one shuffled onto that panel. Hidden mode
        /// reshuffles on every click, including Shift, Caps Lock and Backspace.
        /// </summary>
        void Key_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;

            clickedPanel = (System.Windows.Forms.Panel)sender;
            clickedKeyInfo = (KeyInfo)clickedPanel.Tag;

            if (hideMode) {
                ShuffleKeys();
            } else {
                // Window mode reshuffles and reopens the character window at a new random place on
                // each click except Backspace, then shows the label now on the clicked panel.
                if (windowMode && clickedKeyInfo.Text != "←") {
                    ShuffleKeys();
                    ShowCharWindow();
                    ShowKeyInCharWindow(clickedPanel);
                }
            }

            // Toggling Shift or Caps Lock repaints the whole form so every key shows its newly
            // active label.
            if (clickedKeyInfo.Text == "Shift") {
                shiftOn = !shiftOn;
                Refresh();
                return;
            }

            if (clickedKeyInfo.Text == "Caps Lock") {
                capsLockOn = !capsLockOn;
                Refresh();
                return;
            }

            // With a non-empty text box both it and the owner drop their last character; with no
            // box only the owner does. A box that exists but is empty matches neither branch, so
            // nothing is removed.
            if (clickedKeyInfo.Text == "←") {
                if (targetTextBox != null && ! string.IsNullOrEmpty(targetTextBox.Text)) {
                    targetTextBox.Text = targetTextBox.Text.Substring(0, targetTextBox.Text.Length - 1);
                    owner.RemoveLastChar();
                    return;
                } else if (targetTextBox == null) {
                    owner.RemoveLastChar();
                    return;
                }
            } else {
                if (clickedKeyInfo.Text == "Close") {
                    owner.DisposeKeyboardWindow();
                    return;
                }

                // Symbol keys follow Shift only; letters follow Shift and Caps Lock combined, so
                // Caps Lock alone types "A".
                if (clickedKeyInfo.IsSymbolKey) {
                    if (shiftOn) {
                        InputText(clickedKeyInfo.ShiftText);
                        return;
                    }

                    InputText(clickedKeyInfo.Text);
                    return;
                }

                if ((shiftOn && capsLockOn) || 
                    (!shiftOn && !capsLockOn)) {
                    InputText(clickedKeyInfo.Text);
                    return;
                } 

                InputText(clickedKeyInfo.ShiftText);
            }
        }

        /// <summary>
        /// The second click of a quick pair raises a double click, so it is forwarded to keep
        /// typing both characters.
        /// </summary>
        void Key_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                Key_MouseClick(sender, e);
            }
        }

        void SoftKeyboardForm_Deactivate(object sender, System.EventArgs e) {
            // Showing the character window can take focus from this form; the flag keeps that from
            // closing the keyboard.
            if (showingCharWindow) {
                return;
            }
            CloseCharWindow();
            owner.DisposeKeyboardWindow();
        }

        private string decoyChar;

        /// <summary>
        /// The text box only ever gets a random character, so what it shows is just a count of
        /// typed characters; the real text goes to the owner.
        /// </summary>
        void InputText(string text) {
            // Next(33, 126) returns character codes 33 to 125.
            decoyChar = ((char)new Random().Next(33, 126)).ToString();
            if (targetTextBox != null) {
                targetTextBox.AppendText(decoyChar);
            }
            owner.AppendText(text);
        }

        /// <summary>
        /// Runs for both checking and unchecking; only the checked case acts, and the other modes
        /// clear their own flags in their handlers when unchecked.
        /// </summary>
        void radioNormal_CheckedChanged(object sender, System.EventArgs e) {
            normalMode = radioNormal.Checked;
            if (normalMode) {
                hideKeyText = false;
                this.Refresh();
                // promptText is kept so the mouse-leave handlers can restore it after hover hints.
                promptText = "普通软键盘模式";
                lblPrompt.Text = promptText;
            }
        }

        void lblNormal_Click(object sender, System.EventArgs e) {
            radioNormal.Checked = true;
        }

        /// <summary>
        /// Hover hints appear only when the mode is not already on.
        /// </summary>
        void lblNormal_MouseEnter(object sender, System.EventArgs e) {
            if (!normalMode) {
                lblPrompt.Text = "单击开启“普通软键盘模式”";
            }
        }

        void radioNormal_MouseEnter(object sender, System.EventArgs e) {
            if (!normalMode) {
                lblPrompt.Text = "单击开启“普通软键盘模式”";
            }
        }

        void radioNormal_MouseLeave(object sender, System.EventArgs e) {
            lblPrompt.Text = promptText;
        }

        void lblNormal_MouseLeave(object sender, System.EventArgs e) {
            lblPrompt.Text = promptText;
        }

        /// <summary>
        /// Hidden mode blanks letter and symbol labels and reshuffles at once; hovering lblPrompt
        /// shows them again for a moment.
        /// </summary>
        void radioHide_CheckedChanged(object sender, System.EventArgs e) {
            hideMode = radioHide.Checked;
            if (hideMode) {
                hideKeyText = true;
                ShuffleKeys();
                this.Refresh();
                promptText = "请将鼠标移到（这里）查看键位";
                lblPrompt.Text = promptText;
            }
        }

        void lblHide_Click(object sender, System.EventArgs e) {
            radioHide.Checked = true;
        }

        void radioHide_MouseEnter(object sender, System.EventArgs e) {
            if (!hideMode) {
                lblPrompt.Text = "单击隐藏文字 - 防木马局部截图";
            }
        }

        void lblHide_MouseEnter(object sender, System.EventArgs e) {
            if (!hideMode) {
                lblPrompt.Text = "单击隐藏文字 - 防木马局部截图";
            }
        }

        void radioHide_MouseLeave(object sender, System.EventArgs e) {
            lblPrompt.Text = promptText;
        }

        void lblHide_MouseLeave(object sender, System.EventArgs e) {
            lblPrompt.Text = promptText;
        }

        /// <summary>
        /// Checking opens the character window and hides the key labels; unchecking closes the
        /// window, and the newly checked mode's handler restores the labels.
        /// </summary>
        void radioOtherForm_CheckedChanged(object sender, System.EventArgs e) {
            windowMode = radioOtherForm.Checked;
            if (windowMode) {
                hideKeyText = true;
                this.Refresh();
                promptText = "字符窗口 - 防木马连续局部截图";
                lblPrompt.Text = promptText;
                ShowCharWindow();
                return;
            }
            CloseCharWindow();
        }

        void lblOtherForm_Click(object sender, System.EventArgs e) {
            radioOtherForm.Checked = true;
        }

        void radioOtherForm_MouseEnter(object sender, System.EventArgs e) {
            if (!windowMode) {
                lblPrompt.Text = "单击开启“字符窗口模式”";
            }
        }

        void lblOtherForm_MouseEnter(object sender, System.EventArgs e) {
            if (!windowMode) {
                lblPrompt.Text = "单击开启“字符窗口模式”";
            }
        }

        void radioOtherForm_MouseLeave(object sender, System.EventArgs e) {
            lblPrompt.Text = promptText;
        }

        void lblOtherForm_MouseLeave(object sender, System.EventArgs e) {
            lblPrompt.Text = promptText;
        }

        /// <summary>
        /// In hidden mode, hovering the prompt reveals the current labels so the user can memorise
        /// positions before clicking.
        /// </summary>
        void lblPrompt_MouseEnter(object sender, System.EventArgs e) {
            if (hideMode) {
                hideKeyText = false;
                this.Refresh();
                lblPrompt.Text = "看好键位后，移动鼠标去单击它";
                return;
            }

            if (licenseVerified) {
                lblPrompt.Text = "“" + licenseFile.GetString("r", "2") + "”专用软键盘";
                return;
            }

            lblPrompt.Text = "Zeta-防盗软键盘：www.zeta-soft.example";
        }

        /// <summary>
        /// Hides the labels again in hidden mode and puts back the mode's prompt text.
        /// </summary>
        void lblPrompt_MouseLeave(object sender, System.EventArgs e) {
            if (hideMode) {
                hideKeyText = true;
                this.Refresh();
            }
            lblPrompt.Text = promptText;
        }

        void lblPrompt_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (owner.Moveable && e.Button == System.Windows.Forms.MouseButtons.Left) {
                dragStart = e.Location;
            }
        }

        void lblPrompt_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (owner.Moveable && e.Button == System.Windows.Forms.MouseButtons.Left) {
                // Moves the form by the cursor's offset from dragStart; for example a press at
                // (10, 5) then a move to (15, 5) shifts the form 5 pixels right. The label moves
                // with the form, so the cursor is back at (10, 5) relative to it.
                Location = new System.Drawing.Point(Location.X + e.Location.X - dragStart.X, Location.Y + e.Location.Y - dragStart.Y);
            }
        }

        /// <summary>
        /// Draws the form's own raised edge, since it has no window border.
        /// </summary>
        void SoftKeyboardForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            DrawBorder(this, true);
        }

        SplashForm charWindow;
        bool showingCharWindow = false;

        /// <summary>
        /// The finally block clears the reference even if Close or Dispose throws, so
        /// ShowCharWindow always starts fresh.
        /// </summary>
        void CloseCharWindow() {
            if (charWindow != null) {
                try {
                    charWindow.Close();
                    if (charWindow != null)
                        charWindow.Dispose();
                } finally {
                    charWindow = null;
                }
            }
        }

        private System.Drawing.Rectangle workingArea;
        private System.Random positionRandom;

        /// <summary>
        /// Recreates the character window at a random spot on the side of the screen with more free
        /// space beside the keyboard, then returns focus to the keyboard.
        /// </summary>
        void ShowCharWindow() {
            CloseCharWindow();

            charWindow = new SplashForm();

            workingArea = System.Windows.Forms.Screen.FromControl(this).WorkingArea;

            positionRandom = new System.Random();

            // Example: working area 0–1920, keyboard at 1200–1564, window width 300: the left gap
            // 1200 is larger, so (1200 - 300) / 2 = 450 and x is random in 0–449. Next(0) returns
            // 0, so a negative gap clamps to the edge.
            if (this.Left - workingArea.Left >= workingArea.Right - this.Right) {
                charWindowLeft = Math.Max((this.Left - charWindow.Width - workingArea.Left) / 2, 0);
                charWindowLeft = positionRandom.Next(charWindowLeft) + workingArea.Left;
            } else {
                charWindowLeft = Math.Max((workingArea.Right - this.Right - charWindow.Width) / 2, 0);
                charWindowLeft = workingArea.Right - positionRandom.Next(charWindowLeft) - charWindow.Width;
            }

            // The top is random across the working area's height minus the window height.
            charWindowTop = Math.Max((workingArea.Bottom - workingArea.Top - charWindow.Height), 0);
            charWindowTop = positionRandom.Next(charWindowTop) + workingArea.Top;

            charWindow.Location = new System.Drawing.Point(charWindowLeft, charWindowTop);

            // Bracketing Show with the flag keeps SoftKeyboardForm_Deactivate from closing the
            // keyboard when the new window takes focus.
            showingCharWindow = true;
            charWindow.Show();
            showingCharWindow = false;

            // Focus goes back to the keyboard so later clicks and a later deactivation are handled
            // here.
            Activate();

            DrawBorder(charWindow, true);
        }

        int charWindowLeft;
        int charWindowTop;

        private System.Drawing.Graphics clearGraphics;

        /// <summary>
        /// Blanks the character window to this form's colour and redraws its edge; does nothing
        /// when no window is open.
        /// </summary>
        void ClearCharWindow() {
            if (charWindow != null) {
                clearGraphics = charWindow.CreateGraphics();
                clearGraphics.Clear(BackColor);
                clearGraphics.Dispose();
                DrawBorder(charWindow, true);
            }
        }

        private string[] rowTexts;
        private int rowInitIndex;
        private int digitRowIndex;
        private int upperRowIndex;
        private int letterRow1Index;
        private int letterRow2Index;
        private KeyInfo shownKeyInfo;
        private string currentChar;
        private int foundRow;
        private int charPosition;
        private int rowSearchIndex;
        private string charsBefore;
        private string charsAfter;
        private System.Drawing.Font charWindowFont;
        private System.Drawing.SizeF currentCharSize;
        private System.Drawing.SizeF charsBeforeSize;
        private float charTop;

        /// <summary>
        /// Draws the label a key would type in large type in the character window, flanked in grey
        /// by the rest of its row in current screen order. Rows are rebuilt from the tags on every
        /// call because shuffling changes them; keys whose label is in no row, such as Shift, draw
        /// nothing.
        /// </summary>
        void ShowKeyInCharWindow(System.Windows.Forms.Panel keyPanel) {
            if (charWindow == null)
                return;

            rowTexts = new string[4];

            for (rowInitIndex = 0; rowInitIndex < 4; rowInitIndex++) {
                rowTexts[rowInitIndex] = "";
            }

            // Panels are read in index order, which is screen order, so each string matches the
            // row as it appears after shuffling.
            for (digitRowIndex = 0; digitRowIndex < 11; digitRowIndex++) {
                if (shiftOn) {
                    rowTexts[0] += ((KeyInfo)symbolKeys[digitRowIndex].Tag).ShiftText;
                } else {
                    rowTexts[0] += ((KeyInfo)symbolKeys[digitRowIndex].Tag).Text;
                }
            }

            for (upperRowIndex = 11; upperRowIndex < 21; upperRowIndex++) {
                if (shiftOn) {
                    rowTexts[1] += ((KeyInfo)symbolKeys[upperRowIndex].Tag).ShiftText;
                } else {
                    rowTexts[1] += ((KeyInfo)symbolKeys[upperRowIndex].Tag).Text;
                }
            }

            for (letterRow1Index = 0; letterRow1Index < 13; letterRow1Index++) {
                if (
                    (shiftOn && capsLockOn) ||
                    (!shiftOn && !capsLockOn)) {
                    rowTexts[2] += ((KeyInfo)letterKeys[letterRow1Index].Tag).Text;
                } else {
                    rowTexts[2] += ((KeyInfo)letterKeys[letterRow1Index].Tag).ShiftText;
                }
            }

            for (letterRow2Index = 13; letterRow2Index < 26; letterRow2Index++) {
                if (
                    (shiftOn && capsLockOn) ||
                    (!shiftOn && !capsLockOn)) {
                    rowTexts[3] += ((KeyInfo)letterKeys[letterRow2Index].Tag).Text;
                } else {
                    rowTexts[3] += ((KeyInfo)letterKeys[letterRow2Index].Tag).ShiftText;
                }
            }

            shownKeyInfo =
                ((KeyInfo)keyPanel.Tag);

            // Chooses the character by the same Shift and Caps Lock rule as Key_MouseClick, so the
            // window shows what a click would type.
            if (shownKeyInfo.IsSymbolKey) {
                if (shiftOn) {
                    currentChar = shownKeyInfo.ShiftText;
                } else {
                    currentChar = shownKeyInfo.Text;
                }
            } else {
                if ((shiftOn && capsLockOn) ||
                    (!shiftOn && !capsLockOn)) {
                    currentChar = shownKeyInfo.Text;
                } else {
                    currentChar = shownKeyInfo.ShiftText;
                }
            }

            foundRow = -1;
            charPosition = 0;
            // Searches the rows in order and stops at the first that contains the character;
            // charPosition is its index in that row.
            for (rowSearchIndex = 0; rowSearchIndex < 4; rowSearchIndex++) {
                if ((charPosition = rowTexts[rowSearchIndex].IndexOf(currentChar)) >= 0) {
                    foundRow = rowSearchIndex;
                    break;
                }
            }

            if (foundRow < 0) {
                return;
            }

            // charsAfter skips exactly one character, matching the single-character labels in the
            // rows.
            charsBefore = rowTexts[foundRow].Substring(0, charPosition);
            charsAfter = rowTexts[foundRow].Substring(charPosition + 1);

            charWindowGraphics = charWindow.CreateGraphics();
            charWindowGraphics.Clear(BackColor);

            charWindowFont = new System.Drawing.Font("Arial", 36.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);

            currentCharSize = charWindowGraphics.MeasureString(currentChar, charWindowFont, 100, System.Drawing.StringFormat.GenericTypographic);
            charsBeforeSize = charWindowGraphics.MeasureString(charsBefore, charWindowFont, 1000, System.Drawing.StringFormat.GenericTypographic);

            charTop =
                (charWindow.ClientRectangle.Height - currentCharSize.Height) / 2.0F;

            // The current character is centred; the preceding text ends at its left edge and the
            // following text starts at its right edge. Example: client width 400 and character
            // width 30 put it at x 185, the rest at x 215, and the preceding text at 185 minus its
            // own width.
            charWindowGraphics.DrawString(charsBefore, charWindowFont, shiftTextBrush,
                new System.Drawing.PointF((charWindow.ClientRectangle.Width - currentCharSize.Width) / 2.0F - charsBeforeSize.Width, charTop));

            charWindowGraphics.DrawString(currentChar, charWindowFont, keyTextBrush,
                new System.Drawing.PointF((charWindow.ClientRectangle.Width - currentCharSize.Width) / 2.0F, charTop));

            charWindowGraphics.DrawString(charsAfter, charWindowFont, shiftTextBrush,
                new System.Drawing.PointF((charWindow.ClientRectangle.Width + currentCharSize.Width) / 2.0F, charTop));
            charWindowFont.Dispose();
            charWindowGraphics.Dispose();

            DrawBorder(charWindow, true);
        }

        /// <summary>
        /// Per-key state stored in a panel's Tag and moved between panels by SwapKeys. Text is the
        /// base label and ShiftText the shifted one; IsSymbolKey is true only for the 21 digit and
        /// punctuation keys, which follow Shift alone.
        /// </summary>
        private class KeyInfo {
            public bool IsHovered;
            public bool IsPressed;
            public string Text;
            public string ShiftText;
            public bool IsSymbolKey;

            public KeyInfo(string text, string shiftText, bool isSymbolKey) {
                Text = text;
                ShiftText = shiftText;
                IsSymbolKey = isSymbolKey;
            }
        }
    }
}
