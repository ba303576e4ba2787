namespace Granite_Portable_Shield
{
    partial class Add_ons
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Add_ons));
            this.installaddons = new System.Windows.Forms.Button();
            this.store = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // installaddons
            // 
            this.installaddons.BackColor = System.Drawing.Color.White;
            this.installaddons.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("installaddons.BackgroundImage")));
            this.installaddons.ForeColor = System.Drawing.Color.Black;
            this.installaddons.Location = new System.Drawing.Point(447, 318);
            this.installaddons.Name = "installaddons";
            this.installaddons.Size = new System.Drawing.Size(125, 32);
            this.installaddons.TabIndex = 0;
            this.installaddons.Text = "Install an Add-on";
            this.installaddons.UseVisualStyleBackColor = false;
            this.installaddons.Click += new System.EventHandler(this.installaddons_Click);
            // 
            // store
            // 
            this.store.BackColor = System.Drawing.Color.White;
            this.store.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("store.BackgroundImage")));
            this.store.ForeColor = System.Drawing.Color.Black;
            this.store.Location = new System.Drawing.Point(316, 318);
            this.store.Name = "store";
            this.store.Size = new System.Drawing.Size(125, 32);
            this.store.TabIndex = 1;
            this.store.Text = "Go to Store";
            this.store.UseVisualStyleBackColor = false;
            this.store.Click += new System.EventHandler(this.store_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.RestoreDirectory = true;
            this.openFileDialog1.Title = "Select Add-on";
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowWebBrowserDrop = false;
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser1.Location = new System.Drawing.Point(12, 12);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new System.Drawing.Size(560, 300);
            this.webBrowser1.TabIndex = 2;
            this.webBrowser1.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.open_new_window);
            // 
            // Add_ons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(584, 362);
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.store);
            this.Controls.Add(this.installaddons);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Add_ons";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add ons";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button installaddons;
        private System.Windows.Forms.Button store;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.WebBrowser webBrowser1;
    }
}
