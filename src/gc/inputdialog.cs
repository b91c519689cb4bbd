using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;

namespace gc { public class inputdialog: Form{
public bool ResultOK;
public int n;
Label label1;
NumericUpDown numericUpDown1;
Button buttonOK;
Button buttonCancel;
Container components;
		/// <summary>
		/// If InitializeComponent throws, the partly built form is disposed before the exception
		/// leaves the constructor.
		/// </summary>
		public inputdialog(string s)
		{
		 bool flag = false;
			try
			{
				InitializeComponent();
				ResultOK = false;
				label1.Text = s;
				flag = true;
			}
finally			{
if(!flag)
				{
					base.Dispose(true);
				}
			}
		}
		public inputdialog()
		{
		 bool flag = false;
			try
			{
				InitializeComponent();
				ResultOK = false;
				flag = true;
			}
finally			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}
		private void DisposeComponents()
		{
			Container container = components;
			if (container != null)
			{
				((IDisposable)container).Dispose();
			}
		}
void InitializeComponent()
		{
			label1 = new Label();
			numericUpDown1 = new NumericUpDown();
			buttonOK = new Button();
			buttonCancel = new Button();
			((ISupportInitialize)numericUpDown1).BeginInit();
			SuspendLayout();
			label1.AutoSize = true;
			label1.Location = new Point(13, 13);
			label1.Name = "label1";
			label1.Size = new Size(35, 12);
			label1.TabIndex = 0;
			label1.Text = "label1";
			numericUpDown1.Location = new Point(15, 39);
			numericUpDown1.Minimum = new Decimal(new int[] { 1, 0, 0, 0 });
			numericUpDown1.Name = "numericUpDown1";
			numericUpDown1.Size = new Size(79, 19);
			numericUpDown1.TabIndex = 1;
			numericUpDown1.TextAlign = HorizontalAlignment.Center;
			numericUpDown1.Value = new Decimal(new int[] { 1, 0, 0, 0 });
			buttonOK.Location = new Point(174, 11);
			buttonOK.Name = "buttonOK";
			buttonOK.Size = new Size(79, 28);
			buttonOK.TabIndex = 2;
			buttonOK.Text = "OK";
			buttonOK.UseVisualStyleBackColor = true;
			buttonOK.Click += new EventHandler(buttonOK_Click);
			buttonCancel.Location = new Point(173, 45);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new Size(79, 29);
			buttonCancel.TabIndex = 3;
			buttonCancel.Text = "Cancel";
			buttonCancel.UseVisualStyleBackColor = true;
			buttonCancel.Click += new EventHandler(buttonCancel_Click);
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(292, 81);
			Controls.Add(buttonCancel);
			Controls.Add(buttonOK);
			Controls.Add(numericUpDown1);
			Controls.Add(label1);
			Name = "inputdialog";
			Text = "inputdialog";
			((ISupportInitialize)numericUpDown1).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
		/// <summary>
		/// ResultOK and n are read after the dialog hides itself. The NumericUpDown minimum of 1
		/// keeps n at 1 or more.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			 ResultOK = true;
			Decimal value= numericUpDown1.Value;
			n = (int)value;
			DialogResult = DialogResult.OK;
		}
		/// <summary>
		/// Cancel leaves n as it was, so callers must check ResultOK before using it.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			ResultOK = false;
			DialogResult = DialogResult.Cancel;
		}
		/// <summary>
		/// The controls are released first, and the base form is disposed even if that throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (!disposing)
			{
				base.Dispose(false);
				return;
			}
			try
			{
				DisposeComponents();
			}
			finally
			{
				base.Dispose(true);
			}
		}
	}
}
