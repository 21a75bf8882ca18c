/*
 * A small button-like control holds a 16x16 image panel that, when clicked, pushes its cached
 * colors and border setting into one private SoftKeyboard instance and shows it. Color properties
 * only store values in fields, and setting KeyboardColorStyle loads a preset from the keyboard and
 * copies it back into those fields. Location, auto-locate, drag, password text box and password
 * pass straight through to the keyboard. The keyboard must exist before the style setter runs, so
 * the constructor creates it first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace Booster.Security
{
	[ToolboxBitmap(typeof(SoftKeyboardButton), "SoftKeyboardButton.bmp")]
	[DefaultProperty("KeyPasswordTextBox")]
	public class SoftKeyboardButton : UserControl
	{
		/// <summary>
		/// Created once per control and reused on every click, so its state persists between
		/// showings.
		/// </summary>
		private SoftKeyboard keyboard;
		/// <summary>
		/// The color and border fields are a local cache; changes reach the keyboard only when the
		/// panel is clicked.
		/// </summary>
		private SoftKeyboardColorStyles colorStyle;
		private Color keyboardBackColor;
		private Color keyBackColor;
		private Color keyTextColor;
		private Color keyTextDarkColor;
		private Color keyMouseOverColor;
		private Color keyMouseDownColor;
		private Color keyOtherTextColor;
		private bool keyIsShowBorder;
		private IContainer components;
		private Panel pnlImage;
		[Category("Appearance"), Browsable(true), Description("是否显示软键盘上每一个按键的边框")]
		public bool KeyIsShowBorder
		{
			get
			{
				return this.keyIsShowBorder;
			}
			set
			{
				this.keyIsShowBorder = value;
			}
		}
		[Description("软键盘的键盘底色"), Browsable(true), Category("Appearance")]
		public Color KeyColorOfBoard
		{
			get
			{
				return this.keyboardBackColor;
			}
			set
			{
				this.keyboardBackColor = value;
			}
		}
		[Description("软键盘的按键底色"), Browsable(true), Category("Appearance")]
		public Color KeyColor
		{
			get
			{
				return this.keyBackColor;
			}
			set
			{
				this.keyBackColor = value;
			}
		}
		[Browsable(true), Category("Appearance"), Description("软键盘的按键文字颜色")]
		public Color KeyColorOfText
		{
			get
			{
				return this.keyTextColor;
			}
			set
			{
				this.keyTextColor = value;
			}
		}
		[Category("Appearance"), Description("软键盘的按键上不活跃文字的颜色"), Browsable(true)]
		public Color KeyColorOfDarkText
		{
			get
			{
				return this.keyTextDarkColor;
			}
			set
			{
				this.keyTextDarkColor = value;
			}
		}
		[Category("Appearance"), Description("软键盘的鼠标移过时按键的颜色"), Browsable(true)]
		public Color KeyColorOfMouseOver
		{
			get
			{
				return this.keyMouseOverColor;
			}
			set
			{
				this.keyMouseOverColor = value;
			}
		}
		[Description("软键盘的鼠标按下时按键的颜色"), Browsable(true), Category("Appearance")]
		public Color KeyColorOfMouseDown
		{
			get
			{
				return this.keyMouseDownColor;
			}
			set
			{
				this.keyMouseDownColor = value;
			}
		}
		[Browsable(true), Category("Appearance"), Description("软键盘的其他文字的颜色")]
		public Color KeyColorOfOtherText
		{
			get
			{
				return this.keyOtherTextColor;
			}
			set
			{
				this.keyOtherTextColor = value;
			}
		}
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("Appearance"), Description("软键盘的配色方案")]
		public SoftKeyboardColorStyles KeyboardColorStyle
		{
			get
			{
				return this.colorStyle;
			}
			set
			{
				this.colorStyle = value;
				// The keyboard must apply the preset first, because the lines below read its
				// resulting colors back and overwrite any custom values set earlier on this
				// control. Custom colors should therefore be set after the style.
				this.keyboard.SetColorStyle(this.colorStyle);
				this.KeyColorOfBoard = this.keyboard.KeyboardBackColor;
				this.KeyColor = this.keyboard.KeyBackColor;
				this.KeyColorOfText = this.keyboard.KeyTextColor;
				this.KeyColorOfDarkText = this.keyboard.KeyTextDarkColor;
				this.KeyColorOfMouseOver = this.keyboard.KeyMouseOverColor;
				this.KeyColorOfMouseDown = this.keyboard.KeyMouseDownColor;
				this.KeyColorOfOtherText = this.keyboard.KeyOtherTextColor;
				this.KeyIsShowBorder = this.keyboard.KeyIsShowBorder;
			}
		}
		/// <summary>
		/// This getter and setter go straight to the keyboard, unlike the cached color properties.
		/// </summary>
		[DefaultValue(true), Category("Appearance"), Browsable(true), Description("确定软键盘能否被用户拖动")]
		public bool KeyboardMoveable
		{
			get
			{
				return this.keyboard.Moveable;
			}
			set
			{
				this.keyboard.Moveable = value;
			}
		}
		public SoftKeyboardButton()
		{
			this.keyboard = new SoftKeyboard();
			// Runs before InitializeComponent because the style setter uses the keyboard but not
			// pnlImage.
			this.KeyboardColorStyle = SoftKeyboardColorStyles.Default;
			this.InitializeComponent();
		}
		[Category("Data"), Browsable(true), Description("软件许可号，是一串字符序列，试用期可不用输入。详情登录网站：http://www.vendor.example ")]
		public string LicenseNumber
		{
			get
			{
				// Read and written through the SoftKeyboard type, so this value is shared by every
				// instance of the control.
				return SoftKeyboard.LicenseNumber;
			}
			set
			{
				SoftKeyboard.LicenseNumber = value;
			}
		}
		[Browsable(true), Category("Appearance"), Description("软键盘的坐标位置")]
		public Point KeyboardLocation
		{
			get
			{
				return this.keyboard.KeyboardLocation;
			}
			set
			{
				this.keyboard.KeyboardLocation = value;
			}
		}
		[DefaultValue(true), Browsable(true), Category("Appearance"), Description("指示软键盘是否自动定位在指定的 PasswordTextBox 的下面")]
		public bool KeyboardAutoLocate
		{
			get
			{
				return this.keyboard.KeyboardAutoLocate;
			}
			set
			{
				this.keyboard.KeyboardAutoLocate = value;
			}
		}
		[Browsable(true), Category("Data"), Description("指定密码文本框，用于显示密码输入状态，但不存储密码")]
		public TextBox KeyPasswordTextBox
		{
			get
			{
				return this.keyboard.PasswordTextBox;
			}
			set
			{
				this.keyboard.PasswordTextBox = value;
			}
		}
		[Browsable(true)]
		public Image BackgroundImage
		{
			get
			{
				return this.pnlImage.BackgroundImage;
			}
			set
			{
				this.pnlImage.BackgroundImage = value;
			}
		}
		/// <summary>
		/// Hidden from the property grid and from serialization; the Resize handler also fixes the
		/// size.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public Size Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Password
		{
			get
			{
				// Returns null rather than throwing when no keyboard is attached.
				if (this.keyboard == null)
				{
					return null;
				}
				return this.keyboard.Password;
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImageLayout BackgroundImageLayout
		{
			get
			{
				return base.BackgroundImageLayout;
			}
			set
			{
				base.BackgroundImageLayout = value;
			}
		}
		private void SoftKeyboardButton_Resize(object sender, EventArgs e)
		{
			// Any resize snaps back to 18x18, which is the 16x16 panel at (1,1) plus a one-pixel
			// margin on each side.
			this.Size = new Size(18, 18);
		}
		private void pnlImage_Click(object sender, EventArgs e)
		{
			// Colors are re-applied on every click, so edits made since the last showing take
			// effect now.
			this.keyboard.ApplyColors(this.KeyColorOfBoard, this.KeyColor, this.KeyColorOfText, this.KeyColorOfDarkText, this.KeyColorOfMouseOver, this.KeyColorOfMouseDown, this.KeyColorOfOtherText);
			this.keyboard.KeyIsShowBorder = this.KeyIsShowBorder;
			this.keyboard.Show();
		}
		private void pnlImage_MouseDown(object sender, MouseEventArgs e)
		{
			// Shifting the panel one pixel down and right while pressed gives a pushed-in look;
			// MouseUp restores (1,1).
			this.pnlImage.Location = new Point(2, 2);
		}
		private void pnlImage_MouseUp(object sender, MouseEventArgs e)
		{
			this.pnlImage.Location = new Point(1, 1);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Builds the image panel, wires its click and press handlers, and sets the base size to
		/// 18x18 before subscribing to Resize.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SoftKeyboardButton));
			this.pnlImage = new Panel();
			base.SuspendLayout();
			this.pnlImage.BackgroundImage = (Image)componentResourceManager.GetObject("pnlImage.BackgroundImage");
			this.pnlImage.BackgroundImageLayout = ImageLayout.None;
			this.pnlImage.Location = new Point(1, 1);
			this.pnlImage.Name = "pnlImage";
			this.pnlImage.Size = new Size(16, 16);
			this.pnlImage.TabIndex = 0;
			this.pnlImage.Click += new EventHandler(this.pnlImage_Click);
			this.pnlImage.MouseDown += new MouseEventHandler(this.pnlImage_MouseDown);
			this.pnlImage.MouseUp += new MouseEventHandler(this.pnlImage_MouseUp);
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.pnlImage);
			base.DoubleBuffered = true;
			base.Name = "SoftKeyboardButton";
			base.Size = new Size(18, 18);
			base.Resize += new EventHandler(this.SoftKeyboardButton_Resize);
			base.ResumeLayout(false);
		}
	}
}
