/*
 * A dialog asks whether to replace a named file; Result gives Yes or No, and ApplyAll gives the
 * check box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Install
{
	public class Warning : Form
	{
		public Warning(string FileName)
		{
			this.InitializeComponent();
			this.MsgLabel.Text = "The file " + FileName + " already exists.\n\nDo you want to replace it?";
		}

		public DialogResult Result
		{
			get
			{
				return this.DialogResult;
			}
		}

		public bool ApplyAll
		{
			get
			{
				return this.ApplyAllBox.Checked;
			}
		}

		/// <summary>
		/// ControlBox is false, leaving the two buttons as the visible way to close.
		/// </summary>
		private void InitializeComponent()
		{
			this.MsgLabel = new Label();
			this.ApplyAllBox = new CheckBox();
			this.YesButton = new Button();
			this.NoButton = new Button();
			base.SuspendLayout();
			this.MsgLabel.Location = new Point(12, 12);
			this.MsgLabel.Name = "MsgLabel";
			this.MsgLabel.Size = new Size(300, 60);
			this.MsgLabel.TabIndex = 3;
			this.ApplyAllBox.AutoSize = true;
			this.ApplyAllBox.Location = new Point(15, 84);
			this.ApplyAllBox.Name = "ApplyAllBox";
			this.ApplyAllBox.Size = new Size(83, 17);
			this.ApplyAllBox.TabIndex = 2;
			this.ApplyAllBox.Text = "Apply to all";
			this.ApplyAllBox.UseVisualStyleBackColor = true;
			this.YesButton.DialogResult = DialogResult.Yes;
			this.YesButton.Location = new Point(156, 80);
			this.YesButton.Name = "YesButton";
			this.YesButton.Size = new Size(75, 23);
			this.YesButton.TabIndex = 0;
			this.YesButton.Text = "Yes";
			this.YesButton.UseVisualStyleBackColor = true;
			this.NoButton.DialogResult = DialogResult.No;
			this.NoButton.Location = new Point(237, 80);
			this.NoButton.Name = "NoButton";
			this.NoButton.Size = new Size(75, 23);
			this.NoButton.TabIndex = 1;
			this.NoButton.Text = "No";
			this.NoButton.UseVisualStyleBackColor = true;
			base.ClientSize = new Size(324, 115);
			base.Controls.Add(this.NoButton);
			base.Controls.Add(this.YesButton);
			base.Controls.Add(this.ApplyAllBox);
			base.Controls.Add(this.MsgLabel);
			base.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Name = "Warning";
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Warning";
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private Label MsgLabel;

		private CheckBox ApplyAllBox;

		private Button YesButton;

		private Button NoButton;
	}
}
