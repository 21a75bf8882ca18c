/*
 * Keeps a password string that is built key by key and holds it to the same length as an optional
 * attached TextBox. AppendText and RemoveLastChar grow and shrink the stored string, and a
 * KeyPress handler on the box does the same for keys typed into the box itself.
 * SyncPasswordTextBox trims whichever side is longer. It runs when Password is read, after the
 * keyboard form is shown, and before each handled key. The color fields and the border flag are
 * set by SetColorStyle or the properties, and they reach the form only inside Show.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Booster.Security
{
    /// <summary>
    /// 虚拟密码键盘控件
    /// </summary>
    public class SoftKeyboard
    {
        /// <summary>
        /// 商业授权码的最小长度
        /// </summary>
        internal const int MinLicenseLength = 28;

        /// <summary>
        /// 虚拟密码键盘窗体
        /// </summary>
        private SoftKeyboardForm _SoftKeyboardForm;

        /// <summary>
        /// 虚拟密码键盘关联的 TextBox 密码框
        /// </summary>
        private TextBox _PasswordTextBox;

        /// <summary>
        /// 指定虚拟密码键盘的固定位置
        /// </summary>
        private Point _KeyboardLocation = new Point(0, 0);

        /// <summary>
        /// 虚拟密码键盘的密码
        /// </summary>
        private string _Password;

        #region Style Private Vars

        /// <summary>
        /// 虚拟密码键盘背景色
        /// </summary>
        private Color _KeyboardBackColor;

        /// <summary>
        /// 数字键背景色
        /// </summary>
        private Color _KeyBackColor;

        /// <summary>
        /// 数字键文字色
        /// </summary>
        private Color _KeyTextColor;

        /// <summary>
        /// 空字符文字键（——）的文字颜色
        /// </summary>
        private Color _KeyTextDarkColor;

        /// <summary>
        /// 数字键悬停背景颜色
        /// </summary>
        private Color _KeyMouseOverColor;

        /// <summary>
        /// 数字键按下背景颜色
        /// </summary>
        private Color _KeyMouseDownColor;

        /// <summary>
        /// 虚拟密码键盘外部文字颜色
        /// </summary>
        private Color _KeyOtherTextColor;

        /// <summary>
        /// 数字键是否显示边框
        /// </summary>
        private bool _KeyIsShowBorder;

        #endregion

        /// <summary>
        /// 虚拟密码键的背景显示样式
        /// </summary>
        public bool KeyIsShowBorder
        {
            // Like the color properties below, this value is copied to the form only by Show, so a
            // change made while the form is open shows up only after Show runs again.
            get { return _KeyIsShowBorder; }
            set { _KeyIsShowBorder = value; }
        }
        /// <summary>
        /// 虚拟密码键盘的背景颜色
        /// </summary>
        public Color KeyboardBackColor
        {
            get { return _KeyboardBackColor; }
            set { _KeyboardBackColor = value; }
        }
        /// <summary>
        /// 虚拟密码键的背景颜色
        /// </summary>
        public Color KeyBackColor
        {
            get { return _KeyBackColor; }
            set { _KeyBackColor = value; }
        }
        /// <summary>
        /// 虚拟密码键的文字颜色
        /// </summary>
        public Color KeyTextColor
        {
            get { return _KeyTextColor; }
            set { _KeyTextColor = value; }
        }
        /// <summary>
        /// 虚拟密码键的暗文字颜色
        /// </summary>
        public Color KeyTextDarkColor
        {
            get { return _KeyTextDarkColor; }
            set { _KeyTextDarkColor = value; }
        }
        /// <summary>
        /// 虚拟密码键的当鼠标经过时，键的背景颜色
        /// </summary>
        public Color KeyMouseOverColor
        {
            get { return _KeyMouseOverColor; }
            set { _KeyMouseOverColor = value; }
        }
        /// <summary>
        /// 虚拟密码键的当鼠标经过并按下时，键的背景颜色
        /// </summary>
        public Color KeyMouseDownColor
        {
            get { return _KeyMouseDownColor; }
            set { _KeyMouseDownColor = value; }
        }
        /// <summary>
        /// 虚拟密码键盘中的提示文字颜色
        /// </summary>
        public Color KeyOtherTextColor
        {
            get { return _KeyOtherTextColor; }
            set { _KeyOtherTextColor = value; }
        }


        /// <summary>
        /// 是否可移动
        /// </summary>
        public bool Moveable
        {
            get { return _Moveable; }
            set { _Moveable = value; }
        }
        /// <summary>
        /// 是否允许键盘自动定位到文本框的正下方
        /// </summary>
        private bool _KeyboardAutoLocate = true;
        /// <summary>
        /// 是否可移动
        /// </summary>
        private bool _Moveable = true;
        /// <summary>
        /// 构造虚拟密码键盘窗体
        /// </summary>
        public SoftKeyboard()
        {
            // Without a style the seven color fields would stay at Color's default empty value
            // until a style was chosen.
            this.SetColorStyle(SoftKeyboardColorStyles.Default);
            this._KeyboardLocation = new Point(0, 0);
        }

        static SoftKeyboard()
        {
            _LicenseNumber = null;
            licenseAccepted = false;
        }

        /// <summary>
        /// 商业授权
        /// </summary>
        public static string LicenseNumber
        {
            get { return _LicenseNumber; }
            set
            {
                // Null, empty or too short values are ignored without an error, and the earlier
                // value is kept; for example a 27-character string leaves LicenseNumber unchanged.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                if (value.Length < MinLicenseLength)
                {
                    return;
                }
                // This is the only path that stores a license number, so any stored value has at
                // least MinLicenseLength characters.
                _LicenseNumber = value;
            }
        }

        /// <summary>
        /// 授权状态
        /// </summary>
        internal static bool licenseAccepted = false;
        /// <summary>
        /// 商业授权
        /// </summary>
        private static string _LicenseNumber = null;


        /// <summary>
        /// 使用虚拟密码键盘控件关联的 TextBox 密码框，构造虚拟密码键盘窗体
        /// </summary>
        /// <param name="passwordTextBox">虚拟密码键盘控件关联的 TextBox 密码框</param>
        public SoftKeyboard(TextBox passwordTextBox)
        {
            this.SetColorStyle(SoftKeyboardColorStyles.Default);
            this._KeyboardLocation = new Point(0, 0);
            // A null box is ignored by the setter, so the keyboard then works without a TextBox
            // and SyncPasswordTextBox does nothing.
            PasswordTextBox = passwordTextBox;
        }

        /// <summary>
        /// 指定虚拟密码键盘的固定位置
        /// </summary>
        public System.Drawing.Point KeyboardLocation
        {
            // Used only when KeyboardAutoLocate is false; the point is assigned to the form's
            // Location as it is, with no conversion.
            get { return _KeyboardLocation; }
            set { _KeyboardLocation = value; }
        }

        /// <summary>
        /// 是否允许键盘自动定位到文本框的正下方
        /// </summary>
        public bool KeyboardAutoLocate
        {
            // When true and a box is attached, the form is placed just under the box; when true
            // with no box, the form keeps whatever location it already has.
            get { return _KeyboardAutoLocate; }
            set { _KeyboardAutoLocate = value; }
        }

        /// <summary>
        /// 当用户在虚拟密码键盘控件上点击了某个按键时，触发此放法响应，并更新 Password 属性。
        /// </summary>
        /// <param name="digitalCode">点中的按键编码</param>
        internal void AppendText(string digitalCode)
        {
            // After Clear the stored password is null, so it is turned into an empty string before
            // the first key is joined to it.
            if (this._Password == null)
            {
                this._Password = "";
            }

            // The whole code string is appended, and SyncPasswordTextBox compares only lengths, so
            // each character of a multi-character code counts against the box text length.
            this._Password = this._Password + digitalCode;
        }

        /// <summary>
        /// 当用户在虚拟密码键盘控件上点击了某个退格按键时，触发此放法响应，并更新 Password 属性。
        /// </summary>
        internal void RemoveLastChar()
        {
            // On null or empty this does nothing, so a backspace on an empty entry never reaches
            // Substring(0, -1).
            if (!string.IsNullOrEmpty(this._Password))
            {
                // Drops exactly one character, for example "abc" becomes "ab".
                this._Password = this._Password.Substring(0, this._Password.Length - 1);
            }
        }

        /// <summary>
        /// 清空密码
        /// </summary>
        public void Clear()
        {
            // Sets null rather than empty, so Password gives null after Clear until a key is
            // appended.
            this._Password = null;
            if (_PasswordTextBox != null)
            {
                // The box is emptied too, so the two sides stay the same length.
                _PasswordTextBox.Clear();
            }
        }
        /// <summary>
        /// 获取输入的密码
        /// </summary>
        public string Password
        {
            get
            {
                // Reading has side effects: the sync can shorten the stored password or the box
                // text before the value is returned.
                this.SyncPasswordTextBox();
                return this._Password;
            }
        }
        /// <summary>
        /// 同步 虚拟密码键盘的密码和密码框中的文字
        /// </summary>
        private void SyncPasswordTextBox()
        {
            // With no box there is nothing to compare, so the stored password is kept as it is.
            if (_PasswordTextBox == null)
            {
                return;
            }
            // An empty box wipes the stored password; Clear also clears the box again, which is
            // harmless here.
            if (string.IsNullOrEmpty(_PasswordTextBox.Text))
            {
                this.Clear();
                return;
            }
            // Text in the box with no stored password is discarded, because nothing stored matches
            // it.
            if (string.IsNullOrEmpty(this._Password))
            {
                _PasswordTextBox.Clear();
                return;
            }
            // Only lengths are compared, never contents, and the shorter side wins. For example,
            // stored "1234" with 2 characters in the box gives stored "12", and stored "12" with 4
            // characters in the box cuts the box to its first 2 characters. Equal lengths change
            // nothing.
            int txtLen = _PasswordTextBox.Text.Length;
            int pwLen = this._Password.Length;
            if (pwLen > txtLen)
            {
                this._Password = this._Password.Substring(0, txtLen);
            }
            else if (pwLen < txtLen)
            {
                _PasswordTextBox.Text = _PasswordTextBox.Text.Substring(0, pwLen);
            }
        }

        /// <summary>
        /// 卸载虚拟密码键盘窗体
        /// </summary>
        internal void DisposeKeyboardWindow()
        {
            // The finally block nulls the field even if Close or Dispose throws, so the next Show
            // builds a new form.
            try
            {
                if (_SoftKeyboardForm != null)
                {
                    this._SoftKeyboardForm.Close();
                    // Checked again after Close, because code that runs while Close runs can set
                    // the field to null.
                    if (this._SoftKeyboardForm != null)
                    {
                        this._SoftKeyboardForm.Dispose();
                    }
                }
            }
            finally
            {
                this._SoftKeyboardForm = null;
            }
        }

        /// <summary>
        /// 弹出虚拟密码键盘窗体，并绑定已存在样式颜色
        /// </summary>
        public void Show()
        {
            // Creates or reuses the form, places it, shows it and syncs first; the colors are
            // pushed afterwards onto the already visible form.
            this.LoadSoftKeyboardForm();
            this._SoftKeyboardForm.formBackColor = this._KeyboardBackColor;
            this._SoftKeyboardForm.keyBackColor = this._KeyBackColor;
            this._SoftKeyboardForm.keyTextColor = this._KeyTextColor;
            this._SoftKeyboardForm.shiftTextColor = this._KeyTextDarkColor;
            this._SoftKeyboardForm.hoverBackColor = this._KeyMouseOverColor;
            this._SoftKeyboardForm.pressedBackColor = this._KeyMouseDownColor;
            this._SoftKeyboardForm.accentColor = this._KeyOtherTextColor;
            this._SoftKeyboardForm.showKeyBorders = this._KeyIsShowBorder;
            // Called after all eight values are assigned, so it works from a complete set of
            // colors and the border flag.
            this._SoftKeyboardForm.ApplyAppearance();
        }
        /// <summary>
        /// 弹出虚拟密码键盘窗体，并指定颜色方案
        /// </summary>
        /// <param name="colorStyle">虚拟密码键盘颜色方案</param>
        public void Show(SoftKeyboardColorStyles colorStyle)
        {
            // The chosen style overwrites any colors or border flag set earlier through the
            // properties.
            this.SetColorStyle(colorStyle);
            this.Show();
        }
        /// <summary>
        /// 指定颜色方案
        /// </summary>
        /// <param name="colorStyle">虚拟密码键盘颜色方案</param>
        public void SetColorStyle(SoftKeyboardColorStyles colorStyle)
        {
            // Each case writes all seven colors and the border flag, so one style fully replaces
            // the last one. Default, and any value outside the enum such as a cast integer, falls
            // to the default scheme.
            switch (colorStyle)
            {
                case SoftKeyboardColorStyles.White:
                    this.ApplyColors(
                        System.Drawing.Color.FromArgb(255, 255, 255),
                        System.Drawing.Color.FromArgb(240, 240, 240),
                        System.Drawing.Color.FromArgb(000, 000, 000),
                        System.Drawing.Color.FromArgb(160, 160, 160),
                        System.Drawing.Color.FromArgb(255, 255, 255),
                        System.Drawing.Color.FromArgb(208, 208, 208),
                        System.Drawing.Color.FromArgb(000, 000, 000));
                    this._KeyIsShowBorder = true;
                    break;
                case SoftKeyboardColorStyles.Gold:
                    this.ApplyColors(
                        System.Drawing.Color.FromArgb(242, 186, 77),
                        System.Drawing.Color.FromArgb(242, 186, 77),
                        System.Drawing.Color.FromArgb(0, 64, 64),
                        System.Drawing.Color.FromArgb(255, 224, 128),
                        System.Drawing.Color.FromArgb(255, 224, 128),
                        System.Drawing.Color.FromArgb(210, 160, 64),
                        System.Drawing.Color.FromArgb(0, 64, 64));
                    this._KeyIsShowBorder = false;
                    break;
                case SoftKeyboardColorStyles.Red:
                    this.ApplyColors(
                        System.Drawing.Color.FromArgb(183, 90, 134),
                        System.Drawing.Color.FromArgb(167, 74, 102),
                        System.Drawing.Color.FromArgb(255, 240, 0),
                        System.Drawing.Color.FromArgb(128, 0, 0),
                        System.Drawing.Color.FromArgb(208, 101, 150),
                        System.Drawing.Color.FromArgb(154, 37, 90),
                        System.Drawing.Color.FromArgb(255, 240, 0));
                    this._KeyIsShowBorder = true;
                    break;
                case SoftKeyboardColorStyles.Green:
                    this.ApplyColors(
                        System.Drawing.Color.FromArgb(109, 143, 61),
                        System.Drawing.Color.FromArgb(151, 185, 103),
                        System.Drawing.Color.FromArgb(0, 0, 0),
                        System.Drawing.Color.FromArgb(88, 122, 40),
                        System.Drawing.Color.FromArgb(172, 236, 124),
                        System.Drawing.Color.FromArgb(129, 163, 81),
                        System.Drawing.Color.FromArgb(0, 0, 0));
                    this._KeyIsShowBorder = true;
                    break;
                case SoftKeyboardColorStyles.Blue:
                    this.ApplyColors(
                        System.Drawing.Color.FromArgb(0, 85, 234),
                        System.Drawing.Color.FromArgb(2, 106, 254),
                        System.Drawing.Color.FromArgb(205, 219, 252),
                        System.Drawing.Color.FromArgb(141, 173, 249),
                        System.Drawing.Color.FromArgb(94, 137, 247),
                        System.Drawing.Color.FromArgb(19, 93, 230),
                        System.Drawing.Color.FromArgb(205, 219, 252));
                    this._KeyIsShowBorder = true;
                    break;
                case SoftKeyboardColorStyles.Black:
                    this.ApplyColors(
                        System.Drawing.Color.FromArgb(0, 0, 0),
                        System.Drawing.Color.FromArgb(0, 0, 0),
                        System.Drawing.Color.FromArgb(192, 192, 192),
                        System.Drawing.Color.FromArgb(96, 96, 96),
                        System.Drawing.Color.FromArgb(48, 48, 48),
                        System.Drawing.Color.FromArgb(48, 48, 48),
                        System.Drawing.Color.FromArgb(128, 128, 128));
                    this._KeyIsShowBorder = false;
                    break;
                case SoftKeyboardColorStyles.Gray:
                    this.ApplyColors(
                        System.Drawing.Color.FromArgb(160, 160, 160),
                        System.Drawing.Color.FromArgb(192, 192, 192),
                        System.Drawing.Color.FromArgb(000, 000, 000),
                        System.Drawing.Color.FromArgb(128, 128, 128),
                        System.Drawing.Color.FromArgb(224, 224, 224),
                        System.Drawing.Color.FromArgb(160, 160, 160),
                        System.Drawing.Color.FromArgb(000, 000, 000));
                    this._KeyIsShowBorder = true;
                    break;
                case SoftKeyboardColorStyles.Default:
                default:
                        this.ApplyColors(
                            System.Drawing.Color.FromArgb(160, 160, 255),
                            System.Drawing.Color.FromArgb(255, 255, 255),
                            System.Drawing.Color.FromArgb(000, 000, 000),
                            System.Drawing.Color.FromArgb(128, 128, 128),
                            System.Drawing.Color.FromArgb(255, 192, 192),
                            System.Drawing.Color.FromArgb(192, 255, 192),
                            System.Drawing.Color.FromArgb(000, 000, 000));
                        this._KeyIsShowBorder = true;
                        break;
            }
        }

        /// <summary>
        /// 指定颜色方案。
        /// 底层方法。
        /// </summary>
        /// <param name="backColor">虚拟密码键盘背景色</param>
        /// <param name="normalColor">数字键背景色</param>
        /// <param name="fontColor">数字键文字色</param>
        /// <param name="fontDarkColor">空字符文字键（——）的文字颜色</param>
        /// <param name="keyMouseOverColor">数字键悬停背景颜色</param>
        /// <param name="keyMouseDownColor">数字键按下背景颜色</param>
        /// <param name="otherTextColor">虚拟密码键盘外部文字颜色</param>
        internal void ApplyColors(Color backColor, Color normalColor, Color fontColor, Color fontDarkColor, Color keyMouseOverColor, Color keyMouseDownColor, Color otherTextColor)
        {
            // The seven parameters share one type, so the compiler would not catch two swapped
            // arguments; each is stored in the field of matching position.
            this._KeyboardBackColor = backColor;
            this._KeyBackColor = normalColor;
            this._KeyTextColor = fontColor;
            this._KeyTextDarkColor = fontDarkColor;
            this._KeyMouseOverColor = keyMouseOverColor;
            this._KeyMouseDownColor = keyMouseDownColor;
            this._KeyOtherTextColor = otherTextColor;
        }

        /// <summary>
        /// 虚拟密码键盘控件关联的 TextBox 密码框
        /// </summary>
        internal TextBox PasswordTextBox
        {
            get { return _PasswordTextBox; }
            set
            {
                // A null value is ignored, and the box set earlier stays attached.
                if (value == null)
                {
                    return;
                }
                _PasswordTextBox = value;
                //监听密码框的输入
                _PasswordTextBox.KeyPress += new KeyPressEventHandler(PasswordTextBox_KeyPress);
            }
        }

        #region Private Methods

        /// <summary>
        /// 在需要的时候载入虚拟密码键盘窗体。
        /// </summary>
        private void LoadSoftKeyboardForm()
        {
            // The form is created once and reused until DisposeKeyboardWindow sets the field to
            // null; it gets this SoftKeyboard instance.
            if (_SoftKeyboardForm == null)
            {
                this._SoftKeyboardForm = new SoftKeyboardForm(this);
            }
            // Called on every show, and it is passed null when no box is attached.
            this._SoftKeyboardForm.SetTextBox(_PasswordTextBox);
            if (this.KeyboardAutoLocate)
            {
                if (_PasswordTextBox != null)
                {
                    // Left and Bottom are in the parent's client coordinates, so PointToScreen on
                    // the parent turns them into the screen point under the box's lower-left
                    // corner. For example, Left 10 and Bottom 40 in a parent whose client origin
                    // is at screen (100, 200) gives (110, 240). This line needs the box to have a
                    // parent.
                    _SoftKeyboardForm.Location = _PasswordTextBox.Parent.PointToScreen(new Point(_PasswordTextBox.Left, _PasswordTextBox.Bottom));
                }
            }
            else
            {
                this._SoftKeyboardForm.Location = this.KeyboardLocation;
            }
            this._SoftKeyboardForm.Show();
            // Runs after the form is shown, so the stored password and the box match when the
            // keyboard appears.
            this.SyncPasswordTextBox();
        }

        /// <summary>
        /// 密码框输入事件
        /// 密码框事件监听
        /// </summary>
        private void PasswordTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter is not handled, not appended and not marked as handled, so the box processes
            // it normally.
            if (e.KeyChar == '\r')
            {
                return;
            }
            // Tab is treated like Enter: it is passed through and the stored password is left
            // unchanged.
            if (e.KeyChar == '\t')
            {
                return;
            }
            // A selection means the next key replaces or deletes part of the box's text, which
            // cannot be matched to positions in the stored password. So both the box and the
            // stored password are emptied, and the key then starts a new entry. Control keys that
            // are filtered below change no text, so they leave both sides alone.
            if (_PasswordTextBox.SelectionLength > 0 && (e.KeyChar == 8 || e.KeyChar == 0x00 || e.KeyChar >= 0x20))
            {
                _PasswordTextBox.Clear();
                this.Clear();
            }
            //Back 按下后应该删除1个明文字节
            if (e.KeyChar == 8)
            {
                // Lengths are aligned first, then one character is dropped from the stored
                // password. KeyPress runs before the box acts on the key, so the box then deletes
                // its own character too. For example, "abc" in both places becomes "ab" in both.
                SyncPasswordTextBox();
                RemoveLastChar();
                return;
            }
            //其他控制字符要过滤
            if (e.KeyChar > 0x00 && e.KeyChar < 0x20)
            {
                // Handled stops the box from acting on other control characters, so the box text
                // cannot change without a matching change to the stored password.
                e.Handled = true;
                return;
            }
            this.SyncPasswordTextBox();
            // The box inserts its own character after this handler returns, so both sides grow by
            // one. For example, stored "12" with 2 characters in the box and key '3' gives "123"
            // and 3 characters.
            AppendText(e.KeyChar.ToString());
        }
        #endregion


    }
}
