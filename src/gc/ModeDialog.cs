/*
 * A modal form that edits which waves of a CGraph are visible and which wave serves as the x axis.
 * The constructor limits the spinner to 0 through ntraces and starts it at the current XAxisNo. OK
 * rewrites every wave's visible flag from the text, writes the spinner value back to XAxisNo and
 * sets ResultOK. Cancel leaves the graph untouched. The default box clears the text and sets the
 * spinner to 0.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace gc
{
    public class ModeDialog : Form
    {
        /// <summary>
        /// True only after OK is clicked. The caller reads it once ShowDialog returns.
        /// </summary>
        public bool ResultOK;
        /// <summary>
        /// The graph is changed in place, so OK's changes are already applied when the caller
        /// checks ResultOK.
        /// </summary>
        CGraph pg;

        private Button buttonOK;
        private Button buttonCancel;
        private CheckBox checkBoxDefault;
        private NumericUpDown numericUpDownX;
        private TextBox textBox1;
        private Label label1;
        private Label label2;
        private System.ComponentModel.Container components = null;

        public ModeDialog(CGraph pG)
        {
            bool ok = false;
            try
            {
                pg = pG;
                ResultOK = false;
                InitializeComponent();

                // The maximum is set before the value, so an axis index up to ntraces is accepted.
                // An XAxisNo beyond that makes the Value setter throw, and the finally block then
                // disposes the form.
                numericUpDownX.Maximum= (decimal)pg.ntraces;
                decimal d = (decimal)pg.XAxisNo;
                numericUpDownX.Value = d;
                ok = true;
            }
            finally
            {
                if (!ok) base.Dispose(true);
            }
        }

        private void InitializeComponent()
        {
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxDefault = new System.Windows.Forms.CheckBox();
            this.numericUpDownX = new System.Windows.Forms.NumericUpDown();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(121, 58);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(205, 58);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // checkBoxDefault
            // 
            this.checkBoxDefault.AutoSize = true;
            this.checkBoxDefault.Location = new System.Drawing.Point(12, 55);
            this.checkBoxDefault.Name = "checkBoxDefault";
            this.checkBoxDefault.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.checkBoxDefault.Size = new System.Drawing.Size(59, 16);
            this.checkBoxDefault.TabIndex = 2;
            this.checkBoxDefault.Text = "default";
            this.checkBoxDefault.UseVisualStyleBackColor = true;
            this.checkBoxDefault.CheckedChanged += new System.EventHandler(this.checkBoxDefault_CheckedChanged);
            // 
            // numericUpDownX
            // 
            this.numericUpDownX.Location = new System.Drawing.Point(55, 7);
            this.numericUpDownX.Name = "numericUpDownX";
            this.numericUpDownX.Size = new System.Drawing.Size(60, 19);
            this.numericUpDownX.TabIndex = 3;
            this.numericUpDownX.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(55, 30);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(223, 19);
            this.textBox1.TabIndex = 4;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "X-axis";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 12);
            this.label2.TabIndex = 6;
            this.label2.Text = "Y-data";
            // 
            // ModeDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 85);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.numericUpDownX);
            this.Controls.Add(this.checkBoxDefault);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Name = "ModeDialog";
            this.Text = "ModeDialog";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
        }

        private void checkBoxDefault_CheckedChanged(object sender, EventArgs e)
        {
            int nDefault = 0;
            // Clearing the box changes nothing. Checking it empties the list, so OK would hide
            // every wave.
            if (this.checkBoxDefault.Checked)
            {
                this.textBox1.Text = "";
                decimal d = (decimal)nDefault;
                this.numericUpDownX.Value = d;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            int nwmin, nwmax;
            int i;
            String[] ss;

            char[] c = new char[1]; c[0] = ',';
            char[] c2 = new char[1]; c2[0] = '-';

            int n = pg.nwaves;

            // The text takes comma-separated items, each a single index or a "low-high" range. For
            // example, "1,3-5" shows waves 1, 3, 4 and 5. An item that is not a number or a range of
            // two numbers, such as "x", "-1" or "3-", is dropped.
            ss = this.textBox1.Text.Split(c);


            // All flags are cleared first, so only the waves listed stay visible, and empty text
            // hides them all.
            for (i = 0; i < n; i++)
            {
                pg.W[i].visible = false;
            }

            for (int j = 0; j < ss.Length; j++)
            {
                string s = ss[j].Trim();
                if (s.Length > 0)
                {
                    string[] waves = s.Split(c2);
                    int nw = waves.Length;
                    if (nw == 1)
                    {
                        if (int.TryParse(waves[0].Trim(), out nwmin) && nwmin >= 0 && nwmin < n)
                        {
                            pg.W[nwmin].visible = true;
                        }
                    }
                    else if (nw == 2 && int.TryParse(waves[0].Trim(), out nwmin)
                        && int.TryParse(waves[1].Trim(), out nwmax))
                    {
                        // A range is cut at the last wave and skips negative indices. A reversed
                        // range such as "5-3" shows nothing.
                        for (i = nwmin; i <= nwmax && i < n; i++)
                        {
                            if (i >= 0) pg.W[i].visible = true;
                        }
                    }
                }
            }

            decimal d = this.numericUpDownX.Value;
            // The x-axis index is stored even when the text held no valid item.
            pg.XAxisNo = decimal.ToInt32(d);

            ResultOK = true;

            // Setting DialogResult hides the dialog without disposing it, which ends ShowDialog
            // while the caller can still read ResultOK. Hide alone leaves the owner disabled under
            // Mono.
            this.DialogResult = DialogResult.OK;

        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Closes the dialog with ResultOK false and the graph unchanged.
            ResultOK = false;
            this.DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null) components.Dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

    }
}
