/*
 * Main window: the constructor loads configuration into its GlobalClass and hides the Activate
 * button if that reports activation; otherwise the button opens Form3 as a modal dialog owned by
 * this window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AutoKey
{
    public class Form1 : Form
    {
        private IContainer components;

        private Button button1;

        public GlobalClass global = new GlobalClass();

        public Form1()
        {
            InitializeComponent();
            // Must run before activated is read, so the button reflects the configuration just
            // loaded.
            this.global.loadConfig();
            if (this.global.activated)
            {
                hideActivateForm();
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            new Form3().ShowDialog(this);
        }

        public void hideActivateForm()
        {
            this.button1.Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button1 = new Button();
            base.SuspendLayout();
            this.button1.Location = new Point(12, 12);
            this.button1.Name = "button1";
            this.button1.Size = new Size(77, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Activate";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += this.button1_Click;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(284, 161);
            base.Controls.Add(this.button1);
            base.Name = "Form1";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "AutoKey";
            base.ResumeLayout(false);
        }
    }
}
