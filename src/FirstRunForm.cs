/*
 * A first-run welcome dialog: it proposes a nickname and lets the user add Start Menu or desktop
 * shortcuts to the running executable. The dialog ends with OK only through the Start button (also
 * reached by Enter as AcceptButton); any other close keeps Cancel. Callers read the public
 * nickname box afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BrideLin.Common;
using BrideLin.Resources;

namespace BrideLin.eXircMini{
public class FirstRunForm : Form{
private string _communityShortName="";

public FirstRunForm(string communityShortName){
	InitializeComponent();
	_communityShortName=communityShortName;
	// Defaulting to Cancel means closing the window any other way reports Cancel.
	DialogResult=DialogResult.Cancel;
	
	// Dots and hashes are stripped and a number from 1 to 999998 appended, e.g. "#my.net" with
	// 4821 gives "mynet4821".
	uxNicknameTextBox.Text=_communityShortName.Replace(".","").Replace("#","")+new Random().Next(1,999999).ToString();
}

void UxStartButtonClick(object sender,EventArgs e){
	// Setting DialogResult closes a modal form, so this ends the dialog.
	DialogResult=DialogResult.OK;
}

void createShortcut(string targetDirectory){
	try{
		// The Start Menu target is a product subfolder that may not exist yet.
		if(!Directory.Exists(targetDirectory)) Directory.CreateDirectory(targetDirectory);
		// Shortcut file is "<exe name without extension> - <community>.lnk", e.g. "app -
		// mynet.lnk".
		Win32.CreateShortcut(Application.ExecutablePath,Path.Combine(targetDirectory,Path.GetFileNameWithoutExtension(Application.ExecutablePath))+" - "+_communityShortName+".lnk");
		MessageBox.Show("Shortcut successfully created.",Application.ProductName + " - Information",MessageBoxButtons.OK,MessageBoxIcon.Information);
	}
	catch(Exception ex){
		// Any failure is reported to the user and swallowed, leaving the dialog open.
		MessageBox.Show("Error creating shortcut. Consider doing it manually " +
		"with right click on the executable file.\n\n(" +
		ex.GetType().Name + ": " + ex.Message+ ")",Application.ProductName + " - Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
	}
}

void UxCreateStartMenuShortcutButtonClick(object sender,EventArgs e){
	createShortcut(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs),Application.ProductName));
}

void UxCreateDesktopShortcutButtonClick(object sender,EventArgs e){
	createShortcut(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
}
	#region Windows code
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing ){
		if (disposing){
			if (components != null){
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent(){
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirstRunForm));
		this.label1 = new System.Windows.Forms.Label();
		this.uxWelcomeTextLabel = new System.Windows.Forms.Label();
		this.uxNicknameTextBox = new System.Windows.Forms.TextBox();
		this.uxStartButton = new System.Windows.Forms.Button();
		this.uxCreateStartMenuShortcutButton = new System.Windows.Forms.Button();
		this.uxCreateDesktopShortcutButton = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// label1
		// 
		this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.label1.Location = new System.Drawing.Point(12, 126);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(100, 14);
		this.label1.TabIndex = 0;
		this.label1.Text = "Nickname";
		// 
		// uxWelcomeTextLabel
		// 
		this.uxWelcomeTextLabel.BackColor = System.Drawing.SystemColors.Window;
		this.uxWelcomeTextLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.uxWelcomeTextLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.uxWelcomeTextLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.uxWelcomeTextLabel.Location = new System.Drawing.Point(12, 9);
		this.uxWelcomeTextLabel.Name = "uxWelcomeTextLabel";
		this.uxWelcomeTextLabel.Size = new System.Drawing.Size(581, 105);
		this.uxWelcomeTextLabel.TabIndex = 1;
		this.uxWelcomeTextLabel.Text = resources.GetString("uxWelcomeTextLabel.Text");
		// 
		// uxNicknameTextBox
		// 
		this.uxNicknameTextBox.Location = new System.Drawing.Point(12, 143);
		this.uxNicknameTextBox.Name = "uxNicknameTextBox";
		this.uxNicknameTextBox.Size = new System.Drawing.Size(120, 20);
		this.uxNicknameTextBox.TabIndex = 2;
		// 
		// uxStartButton
		// 
		this.uxStartButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.uxStartButton.Location = new System.Drawing.Point(491, 141);
		this.uxStartButton.Name = "uxStartButton";
		this.uxStartButton.Size = new System.Drawing.Size(102, 23);
		this.uxStartButton.TabIndex = 3;
		this.uxStartButton.Text = "&Start chatting";
		this.uxStartButton.UseVisualStyleBackColor = true;
		this.uxStartButton.Click += new System.EventHandler(this.UxStartButtonClick);
		// 
		// uxCreateStartMenuShortcutButton
		// 
		this.uxCreateStartMenuShortcutButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.uxCreateStartMenuShortcutButton.Location = new System.Drawing.Point(225, 121);
		this.uxCreateStartMenuShortcutButton.Name = "uxCreateStartMenuShortcutButton";
		this.uxCreateStartMenuShortcutButton.Size = new System.Drawing.Size(162, 23);
		this.uxCreateStartMenuShortcutButton.TabIndex = 4;
		this.uxCreateStartMenuShortcutButton.Text = "&Create start menu shortcut";
		this.uxCreateStartMenuShortcutButton.UseVisualStyleBackColor = true;
		this.uxCreateStartMenuShortcutButton.Click += new System.EventHandler(this.UxCreateStartMenuShortcutButtonClick);
		// 
		// uxCreateDesktopShortcutButton
		// 
		this.uxCreateDesktopShortcutButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.uxCreateDesktopShortcutButton.Location = new System.Drawing.Point(225, 150);
		this.uxCreateDesktopShortcutButton.Name = "uxCreateDesktopShortcutButton";
		this.uxCreateDesktopShortcutButton.Size = new System.Drawing.Size(162, 23);
		this.uxCreateDesktopShortcutButton.TabIndex = 5;
		this.uxCreateDesktopShortcutButton.Text = "&Create desktop shortcut";
		this.uxCreateDesktopShortcutButton.UseVisualStyleBackColor = true;
		this.uxCreateDesktopShortcutButton.Click += new System.EventHandler(this.UxCreateDesktopShortcutButtonClick);
		// 
		// FirstRunForm
		// 
		this.AcceptButton = this.uxStartButton;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(605, 178);
		this.Controls.Add(this.uxCreateDesktopShortcutButton);
		this.Controls.Add(this.uxCreateStartMenuShortcutButton);
		this.Controls.Add(this.uxStartButton);
		this.Controls.Add(this.uxNicknameTextBox);
		this.Controls.Add(this.uxWelcomeTextLabel);
		this.Controls.Add(this.label1);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "FirstRunForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Welcome to eXirc.mini";
		this.ResumeLayout(false);
		this.PerformLayout();
	}
	#endregion
                    
	private System.Windows.Forms.Button uxCreateDesktopShortcutButton;
	private System.Windows.Forms.Button uxCreateStartMenuShortcutButton;
	private System.Windows.Forms.Button uxStartButton;
	/// <summary>
	/// Public so the caller can read the chosen nickname after the dialog closes.
	/// </summary>
	public System.Windows.Forms.TextBox uxNicknameTextBox;
	public System.Windows.Forms.Label uxWelcomeTextLabel;
	private System.Windows.Forms.Label label1;
	
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;
}
}
