/*
 * A small fixed dialog takes a sixteen-digit key, sends it with the machine's network address and
 * the app version to the activation URL from app settings, and compares the reply with a hash
 * computed locally. On a match it stores the local key through GlobalClass, sets the activated
 * flag, tells the open Form1 to hide its activation entry, and closes. A mismatch reports an
 * invalid key, and any request or read error is shown without closing.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace AutoKey
{
    public class Form3 : Form
    {
        private IContainer components;

        private Label label1;

        private Button button1;

        private MaskedTextBox maskedTextBox1;

        private LinkLabel linkLabel1;

        public GlobalClass global = new GlobalClass();

        public Form3()
        {
            InitializeComponent();
            // loadConfig has to run before the button can be used, because it fills macAddress,
            // which both the request and the expected reply depend on.
            this.global.loadConfig();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                using (WebResponse response = WebRequest.Create(ConfigurationManager.AppSettings["activateUrl"] + "?key=" + maskedTextBox1.Text + "&ref=" +  this.global.macAddress + "&ver=" + Application.ProductVersion).GetResponse())
                using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
                {
                    string text = streamReader.ReadToEnd();
                    // The whole reply must equal the 32-character lowercase hex MD5 of the address
                    // plus a fixed suffix, so any trailing newline or whitespace from the server
                    // makes it fail.
                    if (text == this.global.MD5Hash(this.global.macAddress + "ACTIVATION_SALT_PLACEHOLDER"))
                    {
                        // Writing localEncryptKey as the third line of config.bin lets loadConfig
                        // set activated on the next start, since it compares that line with the
                        // same hash.
                        this.global.setfileEncryptKey(this.global.localEncryptKey); this.global.activated = true;
                        MessageBox.Show("Activated. Thank you for support us.\r\n Please restart application");
                        // Single throws when no Form1 or more than one is open, and the catch
                        // below then reports that as a connection error.
                        Application.OpenForms.OfType<Form1>().Single().hideActivateForm();
                        base.Close();
                    }
                    else
                    {
                        MessageBox.Show("Invalid activate key");
                        base.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error please try again or connect to internet" + ex.ToString());
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://www.dalretec.com");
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
            this.label1 = new Label();
            this.button1 = new Button();
            this.maskedTextBox1 = new MaskedTextBox();
            this.linkLabel1 = new LinkLabel();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 21);
            this.label1.Name = "label1";
            this.label1.Size = new Size(72, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Activate key :";
            this.button1.Location = new Point(142, 47);
            this.button1.Name = "button1";
            this.button1.Size = new Size(77, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Activate";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += this.button1_Click;
            this.maskedTextBox1.Location = new Point(90, 21);
            this.maskedTextBox1.Mask = "0000-0000-0000-0000";
            this.maskedTextBox1.Name = "maskedTextBox1";
            this.maskedTextBox1.Size = new Size(129, 20);
            this.maskedTextBox1.TabIndex = 3;
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new Point(12, 73);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(178, 13);
            this.linkLabel1.TabIndex = 10;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Get activate key from dalretec.com";
            this.linkLabel1.LinkClicked += this.linkLabel1_LinkClicked;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            base.ClientSize = new Size(238, 98);
            base.Controls.Add(this.linkLabel1);
            base.Controls.Add(this.maskedTextBox1);
            base.Controls.Add(this.button1);
            base.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            base.Name = "Form3";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Activate License";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
