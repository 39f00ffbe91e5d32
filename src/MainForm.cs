/*
 * Runs the chat client's main MDI window, including its startup sequence. The constructor shows a
 * progress form and starts a worker thread. That thread may self-update the executable, then loads
 * the community configuration and styles, preferring a download and falling back to cached copies
 * under the user's application-data folder. Meanwhile the UI thread pumps messages until the
 * worker signals. The constructor then builds the Egal instance, which owns the IRC session and
 * settings, and fills it from the loaded configuration. Later handlers for Shown, toolbar and menu
 * clicks, style changes and lag checks all work through that Egal instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using BrideLin.Common;
using BrideLin.Common.IRC;
using BrideLin.Common.Community;
using BrideLin.Common.Components;
using BrideLin.Common.Forms;
using BrideLin.Common.Styles;

namespace BrideLin.eXircMini
{
	/// <summary>
	/// <para>Main application window.</para>
	/// </summary>
	public class MainForm : Form
	{
		#region Private Constants and Methods
		/// <summary>
		/// Each name is used both as a file inside the per-community cache folder and as a path
		/// appended to the community base URL.
		/// </summary>
		private const string CommunityFilename = "Community.xml";
		private const string VersionFilename = "Version.xml";
		private const string StylesFilename = "Styles.eXtyle";
		private const string SettingsFilename = "Settings.xml";
		#endregion

		/// <summary>
		/// Created in initializeEgal during construction; every handler after the constructor
		/// relies on it being non-null.
		/// </summary>
		private Egal _egal;

		/// <summary>
		/// Shown for the whole startup; the worker thread updates its status text while the UI
		/// thread waits, and MainFormShown closes it.
		/// </summary>
		private ProgressForm _progressForm;
		private AsyncDownloader _asyncDownloader;
		private WebClient _webClient = new WebClient();
		private string _communityShortName = "";
		/// <summary>
		/// Holds the application-data folder plus product name plus community short name; the
		/// cached community, styles and settings files all live here.
		/// </summary>
		private string _baseFolder;

		#region Designer fields
		private IContainer components = null;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripLabel uxLogoLabel;
		public eXircTreeview uxTreeView;
		private Splitter uxSplitterPanel;
		public ToolStrip uxToolStrip;
		public ToolStripLabel uxPingLabel;
		private Splitter uxSplitterPingGraphTreeView;
		private Panel uxPanelTreeViewPingGraph;
		private PingGraph uxPingGraph;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem arrangrIconsToolStripMenuItem;
		private ToolStripMenuItem tileVerticalToolStripMenuItem;
		private ToolStripMenuItem tileHorizontalToolStripMenuItem;
		private ToolStripMenuItem cascadeToolStripMenuItem;
		private ToolStripMenuItem arrangeToolStripMenuItem;
		private ToolStripMenuItem windowToolStripMenuItem;
		private ToolStripButton uxConnectToolButton;
		private ToolStripButton uxDisconnectToolButton;
		private ToolStripButton uxOptionsToolButton;
		private ToolStripSeparator toolStripSeparator1;
		private ImageList uxSmallIcons;
		private MenuStrip uxMainMenu;
		private ToolStripMenuItem aboutToolStripMenuItem;
		private ToolStripMenuItem toolStripMenuItem1;
		private ToolStripMenuItem quitToolStripMenuItem;
		private ToolStripMenuItem optionsToolStripMenuItem;
		private ToolStripMenuItem fileToolStripMenuItem;
		#endregion


		#region Delegate and Event Handlers
		/// <summary>
		/// Subscribed at the end of the constructor, so the first call comes when MainFormShown
		/// assigns CurrentStyle; it copies colours, fonts and icons from the current style onto the
		/// splitters, tree view, toolbar and ping graph.
		/// </summary>
		private void onStyleChanged(object sender)
		{
			Debug.WriteLine("Loaded style <" + StyleManager.Instance.CurrentStyle.DisplayName + ">", this.Name);
			uxSplitterPingGraphTreeView.BackColor = StyleManager.Instance.CurrentStyle.SplitterColor;
			uxSplitterPanel.BackColor = StyleManager.Instance.CurrentStyle.SplitterColor;
			uxTreeView.Font = StyleManager.Instance.CurrentStyle.TreeViewFont;
			uxTreeView.ForeColor = StyleManager.Instance.CurrentStyle.TreeViewFontColor;
			uxTreeView.BackColor = StyleManager.Instance.CurrentStyle.TreeViewBackgroundColor;
			uxTreeView.ExpandAll();
			// EndUpdate sits in finally so the tree view resumes painting even if loading an icon
			// throws.
			uxTreeView.BeginUpdate();
			try
			{
				uxSmallIcons.Images.Clear();
				// Tree icons from the style are registered with ImageProvider under their
				// dictionary keys, not added to uxSmallIcons, which is only cleared and resized
				// here.
				uxSmallIcons.ImageSize = new Size(StyleManager.Instance.CurrentStyle.TreeViewIconSize, StyleManager.Instance.CurrentStyle.TreeViewIconSize);
				foreach (KeyValuePair<string, Image> _image in StyleManager.Instance.CurrentStyle.TreeViewIcons)
					ImageProvider.Instance.AddImage(_image.Value, _image.Key);
			}
			finally
			{
				uxTreeView.EndUpdate();
			}

			Size _iconSize = new Size(StyleManager.Instance.CurrentStyle.ToolbarIconSize, StyleManager.Instance.CurrentStyle.ToolbarIconSize);
			uxToolStrip.ImageScalingSize = _iconSize;

			Image _icon;
			// TryGetValue sets _icon to null when the key is missing, so reusing the variable for
			// each lookup cannot carry over the previous button's icon; a missing key leaves that
			// button's existing image.
			StyleManager.Instance.CurrentStyle.ToolbarIcons.TryGetValue("Connect", out _icon);
			if (_icon != null)
			{
				// Only the width is compared: with ToolbarIconSize 24, a 32-pixel-wide icon
				// becomes a new 24x24 bitmap, while a 24-pixel-wide icon is used as is.
				if (StyleManager.Instance.CurrentStyle.ToolbarIconSize != _icon.Size.Width)
					_icon = new Bitmap(_icon, _iconSize);
				uxConnectToolButton.Image = _icon;
			}

			StyleManager.Instance.CurrentStyle.ToolbarIcons.TryGetValue("Disconnect", out _icon);
			if (_icon != null)
			{
				if (StyleManager.Instance.CurrentStyle.ToolbarIconSize != _icon.Size.Width)
					_icon = new Bitmap(_icon, _iconSize);
				uxDisconnectToolButton.Image = _icon;
			}

			StyleManager.Instance.CurrentStyle.ToolbarIcons.TryGetValue("Options", out _icon);
			if (_icon != null)
			{
				if (StyleManager.Instance.CurrentStyle.ToolbarIconSize != _icon.Size.Width)
					_icon = new Bitmap(_icon, _iconSize);
				uxOptionsToolButton.Image = _icon;
			}

			uxPingGraph.BackColor = StyleManager.Instance.CurrentStyle.PingGraphBackgroundColor;
		}

		/// <summary>
		/// May be raised off the UI thread, so it re-enters itself through Invoke before touching
		/// the label.
		/// </summary>
		private void onLagCheck(object sender, IrcLagCheckEventArgs e)
		{
			if (InvokeRequired)
				Invoke((MethodInvoker) delegate { onLagCheck(sender, e); });
			else
			{
				// Lag is taken as milliseconds: 1500 shows in the normal control text colour,
				// while 2000 or more, such as 2500, turns the label red.
				if (e.Lag < 2000)
					uxPingLabel.ForeColor = SystemColors.ControlText;
				else
					uxPingLabel.ForeColor = System.Drawing.Color.Red;
				uxPingLabel.Text = e.Lag.ToString() + " ms";
			}
		}
		#endregion

		#region Initialization
		/// <summary>
		/// Initializes Egal - must be called after the community configuration has been finalized
		/// </summary>
		private void initializeEgal(string settingsFilename)
		{
			_progressForm.SetStatusText("Initializing window management...");
			Debug.WriteLine("Creating EGAL instance", this.Name);
			// The session's root tree node is created here with the "Status" icon key, and Egal
			// takes the tree node, ping graph and settings path.
			_egal = new Egal(this, uxTreeView.AddRoot("Not connected", null, "Status"), uxPingGraph, settingsFilename);
			_egal.VersionString = "[ www.chatclient.example ] " + Application.ProductName + String.Format(" v{0}.{1} (Build {2}, Revision {3})", Application.ProductVersion.Split('.'));

			// Size and window state come from saved settings here; position is restored later in
			// MainFormLoad.
			Width = _egal.Settings.MainWindow.Width;
			Height = _egal.Settings.MainWindow.Height;
			this.WindowState = _egal.Settings.MainWindow.State;

			_egal.IrcSession.LagCheck += onLagCheck;
			_egal.IrcSession.PingTimeout = 30;
		}
		#endregion

		#region Constructor / Destructor
		/// <summary>
		/// update is true on the run started after a self-update; it changes the progress caption
		/// and skips the version check, so a freshly installed build does not check again straight
		/// away.
		/// </summary>
		public MainForm(bool update) : base()
		{
			InitializeComponent();
			_progressForm = new ProgressForm(update ? "Installing update..." : "Extracting community information...");

			string communityBaseUrl = CommunityExecutable.GetCommunityUrl(Application.ExecutablePath);
			// A trailing slash is needed because filenames are appended directly: a base ending in
			// "/community" becomes "/community/" before "Version.xml" is added.
			if (!communityBaseUrl.EndsWith("/"))
				communityBaseUrl = communityBaseUrl + "/";
			_communityShortName = CommunityExecutable.GetCommunityShortName(Application.ExecutablePath);
			_baseFolder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.ProductName), _communityShortName);
			// Created up front so caching the downloaded configuration and styles into this folder
			// can succeed on first run.
			if (!Directory.Exists(_baseFolder))
				Directory.CreateDirectory(_baseFolder);
			string localConfigFile = Path.Combine(_baseFolder, CommunityFilename);
			string localStylesFile = Path.Combine(_baseFolder, StylesFilename);
			string settingsFile = Path.Combine(_baseFolder, SettingsFilename);

			Text = Application.ProductName + String.Format(" v{0}.{1}", Application.ProductVersion.Split('.'));

			_asyncDownloader = new AsyncDownloader();
			_asyncDownloader.DownloadCompleted += new EventHandler<AsyncDownloader.DownloadCompletedEventArgs>(_asyncDownloader_DownloadCompleted);

			_progressForm.Show();

			// With a debugger attached, all network work is skipped: only cached styles are
			// loaded, and a fixed test server and channel are used instead of the community
			// configuration.
			if (!Debugger.IsAttached)
			{
				// Signalled by the worker's finally block and polled by the wait loop below;
				// downloads run off the UI thread so the progress form stays responsive.
				AutoResetEvent _downloadFinished = new AutoResetEvent(false);
				new Thread(
					delegate()
					{
						try
						{
							using (WebClient _webClient = new WebClient())
							{
								if (!update)
								{
									// Any failure while checking or installing an update is
									// swallowed, and startup goes on with the running version.
									try
									{
										_progressForm.SetStatusText("Checking for update...");
										byte[] _versionData = _webClient.DownloadData(communityBaseUrl + VersionFilename);
										_progressForm.SetStatusText("Reading update information...");
										XmlDocument _versionDocument = new XmlDocument();
										_versionDocument.Load(new MemoryStream(_versionData));
										XmlNode _versionNode = _versionDocument.SelectSingleNode("VersionInfo/Version");
										string[] _parts = Application.ProductVersion.Split('.');
										string _runningVersionString = String.Format("v{0}.{1}.{2}.{3}", _parts);
										string _availableVersionString = _versionNode.Attributes["text"].Value;
										// Any mismatch with the published "vA.B.C.D" text, not
										// only a higher number, triggers the download.
										if (_runningVersionString != _availableVersionString) // Not actually newer
										{
											_progressForm.SetStatusText("Downloading update...");
											// The new executable is first saved beside the current
											// one as ".bin". The running file is then moved to
											// ".bak", replacing any older backup. The ".bin" copy
											// takes its path, and the new copy is started with
											// --update while this process exits.
											_webClient.DownloadFile(communityBaseUrl + Path.GetFileName(Application.ExecutablePath), Application.ExecutablePath + ".bin");
											_progressForm.SetStatusText("Installing update...");
											if (File.Exists(Application.ExecutablePath + ".bak"))
												File.Delete(Application.ExecutablePath + ".bak");
											File.Move(Application.ExecutablePath, Application.ExecutablePath + ".bak");
											File.Move(Application.ExecutablePath + ".bin", Application.ExecutablePath);
											Process.Start(Application.ExecutablePath, "--update");
											Environment.Exit(0);
											return;
										}
									}
									catch { }
								}

								try
								{
									_progressForm.SetStatusText("Downloading community customization information...");
									// On success, the downloaded configuration is saved as the
									// local cache for the next offline start.
									byte[] _communityData = _webClient.DownloadData(communityBaseUrl + CommunityFilename);
									_progressForm.SetStatusText("Reading community customization information...");
									CommunityConfiguration.Inst.Load(new MemoryStream(_communityData));
									CommunityConfiguration.Inst.SaveToFile(localConfigFile);
								}
								catch
								{
									try
									{
										_progressForm.SetStatusText("Reading cached community customization information...");
										// Used only when the download or parse failed; if the
										// cache is missing too, the process exits with code 1.
										CommunityConfiguration.Inst.LoadFromFile(localConfigFile);
									}
									catch
									{
										_progressForm.SetStatusText("Error reading cached community customization information!");
										MessageBox.Show("Community customization information could not be downloaded and no locally cached information was found, exiting.\nIf the problem persists you should notify the community administrator of it.", Application.ProductName + " - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
										Environment.Exit(1);
										return;
									}
								}

								#region Download styles
								try
								{
									_progressForm.SetStatusText("Downloading styles...");
									// The styles file is downloaded to a ".new" file and only then
									// swapped in, so a failed download leaves the previous cached
									// styles intact for the fallback below.
									_webClient.DownloadFile(communityBaseUrl + StylesFilename, localStylesFile + ".new");
									if (File.Exists(localStylesFile))
										File.Delete(localStylesFile);
									File.Move(localStylesFile + ".new", localStylesFile);
									_progressForm.SetStatusText("Loading styles...");
									StyleManager.Instance.LoadStyles(localStylesFile);
									Debug.Print(Name + ": {0} styles loaded", StyleManager.Instance.Styles.Count.ToString());
								}
								catch
								{
									try
									{
										_progressForm.SetStatusText("Loading cached styles...");
										StyleManager.Instance.LoadStyles(localStylesFile);
									}
									catch
									{
										_progressForm.SetStatusText("Error loading styles!");
										MessageBox.Show("Styles could not be downloaded and no locally cached styles were found, exiting.\nIf the problem persists you should notify the community administrator of it.", Application.ProductName + " - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
										Environment.Exit(1);
										return;
									}
								}
								#endregion
							}
						}
						catch (Exception _ex)
						{
							// Any other exception in the worker ends the process with exit code
							// 255 after showing its type and message.
							MessageBox.Show(_ex.GetType().Name + " in initialization thread:\n" + _ex.Message, Application.ProductName + " - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							Environment.Exit(255);
						}
						finally
						{
							// Signals in every path that returns normally, so the wait loop cannot
							// spin forever after an error message.
							_downloadFinished.Set();
						}
					}).Start();
				// Each WaitOne waits 10 ms, so counting down from 20 checks the progress form's
				// close request about every 200 ms.
				int _retries = 20;

				#region Wait loop
				while (!_downloadFinished.WaitOne(10))
				{
					if (--_retries <= 0)
					{
						_retries = 20;
						if (_progressForm.UserCloseRequest)
						{
							Environment.Exit(0);
						}
					}
					// Keeps the progress form and other windows painting and responding while the
					// worker runs.
					Application.DoEvents();
				}
				#endregion

				// Must follow the wait loop: the community configuration is only complete once the
				// worker has signalled.
				initializeEgal(settingsFile);

				#region Store community information in EGAL
				_progressForm.SetStatusText("Applying community customization...");
				Text = CommunityConfiguration.Inst.CommunityName + " - " + Application.ProductName + String.Format(" v{0}.{1}", Application.ProductVersion.Split('.'));
				// The community server and auto-join channels are added before MainFormShown,
				// which may auto-connect.
				_egal.IrcSession.Servers.Add(new IrcServer(CommunityConfiguration.Inst.IrcServerAddress, CommunityConfiguration.Inst.IrcServerPort));
				_egal.IrcSession.AutoJoinChannels.AddRange(CommunityConfiguration.Inst.AutojoinChannels.ToArray());
				// Fetched asynchronously; the result arrives in
				// _asyncDownloader_DownloadCompleted, which sets the logo on Egal.
				_asyncDownloader.DownloadData("LogoImage", CommunityConfiguration.Inst.LogoImageUrl);

				// Use default community style if no startup style is in use
				if (_egal.Settings.Startup.StartupStyle == Guid.Empty && CommunityConfiguration.Inst.CommunityStyleGuid != Guid.Empty)
					_egal.Settings.Startup.StartupStyle = CommunityConfiguration.Inst.CommunityStyleGuid;
				#endregion
			}
			else
			{
				#region Download styles
				try
				{
					_progressForm.SetStatusText("Loading cached styles...");
					// In debug mode the cached styles file is the only source; without it the
					// process exits with code 1.
					StyleManager.Instance.LoadStyles(localStylesFile);
				}
				catch
				{
					_progressForm.SetStatusText("Error loading styles!");
					MessageBox.Show("Styles could not be downloaded and no locally cached styles were found, exiting.\nWhen running in debug mode a local styles file must be placed here:\n" + localStylesFile, Application.ProductName + " - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					Environment.Exit(1);
					return;
				}
				#endregion

				initializeEgal(settingsFile);

				// For debugging
				_egal.IrcSession.Servers.Add(new IrcServer("irc.chatnet.example", 6668, false));
				_egal.IrcSession.AutoJoinChannels.Add("#Test");
			}

			// Subscribed only after styles are loaded, so the first StyleChanged can read a
			// populated StyleManager.
			StyleManager.Instance.StyleChanged += new StyleManager.StyleChangedEventHandler(onStyleChanged);
		}

		/// <summary>
		/// Marshals to the UI thread, drops cancelled or failed downloads, and decodes the bytes as
		/// an image with data validation enabled; only the "LogoImage" identifier is acted on.
		/// </summary>
		private void _asyncDownloader_DownloadCompleted(object sender, AsyncDownloader.DownloadCompletedEventArgs e)
		{
			if (InvokeRequired)
				Invoke((MethodInvoker) delegate { _asyncDownloader_DownloadCompleted(sender, e); });
			else
			{
				if (e.DownloadObject.DownloadCancelled || e.DownloadObject.DownloadError != null)
					return;
				Image _img = Image.FromStream(new MemoryStream(e.DownloadObject.Data), true, true);
				if (e.DownloadObject.Identifier == "LogoImage")
					_egal.SetLogo(_img, CommunityConfiguration.Inst.LogoTargetUrl);
			}
		}

		/// <summary>
		/// Disposes the designer-created components container before the base form cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region User Interaction

		#region Buttons / UI
		private void QuitToolStripMenuItemClick(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Does nothing unless the session is fully disconnected; nick, user and real name are
		/// copied from settings just before Connect, so options changes take effect on the next
		/// connect.
		/// </summary>
		private void UxConnectToolButtonClick(object sender, EventArgs e)
		{
			if (_egal.IrcSession.ConnectionState == IrcSession.ConnectState.Disconnected)
			{
				_egal.IrcSession.DebugLogFileName = "debug.log";
				_egal.IrcSession.NickName = _egal.Settings.Irc.NickName;
				_egal.IrcSession.UserName = _egal.Settings.Irc.UserName;
				_egal.IrcSession.RealName = _egal.Settings.Irc.RealName;
				_egal.IrcSession.Connect();
				Debug.WriteLine("Connecting", this.Name);
			}
		}

		private void UxDisconnectToolButtonClick(object sender, EventArgs e)
		{
			if (_egal.IrcSession.ConnectionState != IrcSession.ConnectState.Disconnected)
			{
				// Clearing the debug log file name before quitting stops session logging for this
				// disconnect.
				_egal.IrcSession.DebugLogFileName = string.Empty;
				Debug.WriteLine("Disconnecting", this.Name);
				// Reset here because lag checks stop arriving once the session quits, which would
				// otherwise leave the last value showing.
				uxPingLabel.Text = "? ms";
				_egal.IrcSession.Quit(_egal.VersionString);
				Debug.WriteLine("Disconnected", this.Name);
			}
		}

		/// <summary>
		/// Shared by the File menu item and the toolbar button; the dialog edits _egal.Settings
		/// directly.
		/// </summary>
		private void ShowOptions(object sender, EventArgs e)
		{
			OptionsWindow _options = new OptionsWindow(_egal.Settings);
			Debug.WriteLine("Showing options dialog", this.Name);
			if (_options.ShowDialog() == DialogResult.OK)
			{
				Debug.WriteLine("Returned from options dialog (OK button)", this.Name);
				// Only the nickname is pushed to the live session on OK, and only when it differs;
				// other settings wait for the next connect.
				if (_egal.Settings.Irc.NickName != _egal.IrcSession.NickName)
					_egal.IrcSession.NickName = _egal.Settings.Irc.NickName;
			}
			else
				Debug.WriteLine("Returned from options dialog (cancel button)", this.Name);
		}

		private void MainFormFormClosed(object sender, FormClosedEventArgs e)
		{
			Debug.WriteLine("MainFormClosed: Quitting IRC session", this.Name);
			// The session quits with the version string as its message, and then Disconnect is
			// called before settings are saved.
			_egal.IrcSession.Quit(_egal.VersionString);
			Debug.WriteLine("MainFormClosed: Disconnecting IRC session", this.Name);
			_egal.IrcSession.Disconnect(true);
			Debug.WriteLine("MainFormClosed: Saving settings", this.Name);
			// Bounds are stored only in the Normal state, so closing while maximized or minimized
			// keeps the last normal size and position; the state itself is always saved.
			if (WindowState == FormWindowState.Normal)
			{
				_egal.Settings.MainWindow.Top = Top;
				_egal.Settings.MainWindow.Left = Left;
				_egal.Settings.MainWindow.Width = Width;
				_egal.Settings.MainWindow.Height = Height;
			}
			_egal.Settings.MainWindow.State = WindowState;
			_egal.Settings.Save();
			Debug.WriteLine("MainFormClosed: Finished", this.Name);
		}

		private void AboutToolStripMenuItemClick(object sender, EventArgs e)
		{
			MessageBox.Show(_egal.VersionString);
		}

		/// <summary>
		/// Fired after the window has been loaded - i.e. shown for the first time
		/// </summary>
		private void MainFormShown(object sender, EventArgs e)
		{
			_progressForm.BringToFront();
			// Without a saved startup style, a fixed built-in style id is looked up instead; if
			// neither is found, CurrentStyle stays null and only a debug line reports it.
			if (_egal.Settings.Startup.StartupStyle != System.Guid.Empty)
				StyleManager.Instance.CurrentStyle = StyleManager.Instance.FindStyleByGuid(_egal.Settings.Startup.StartupStyle);
			else
				StyleManager.Instance.CurrentStyle = StyleManager.Instance.FindStyleByGuid(new Guid("b9d644e3-4216-4060-a39f-049b91e2bbcc"));
			Debug.WriteLineIf(StyleManager.Instance.CurrentStyle == null, "Initial style not found!", this.Name);

			// The root node made in initializeEgal is selected, and its Tag is used as the status
			// chat window.
			uxTreeView.Selected = _egal.TreeNode;
			_egal.TreeNode.Selected = true;
			if (uxTreeView.Selected != null)
			{
				((ChatWindow)uxTreeView.Selected.Tag).Activate();
				((ChatWindow)uxTreeView.Selected.Tag).uxInputBox.Focus();
			}
			_progressForm.CloseForm();

			// FirstRun comes from Egal; OK turns on auto-connect with the entered nickname, while
			// cancel turns auto-connect off.
			if (_egal.FirstRun)
			{
				FirstRunForm _firstRun = new FirstRunForm(_communityShortName);
				if (_firstRun.ShowDialog() == DialogResult.OK)
				{
					_egal.Settings.Startup.AutoConnect = true;
					_egal.Settings.Irc.NickName = _firstRun.uxNicknameTextBox.Text;
				}
				else
					_egal.Settings.Startup.AutoConnect = false;
			}

			if (_egal.Settings.Startup.AutoConnect)
				UxConnectToolButtonClick(this, new EventArgs());

		}

		private void CascadeToolStripMenuItemClick(object sender, EventArgs e)
		{
			this.LayoutMdi(MdiLayout.Cascade);
		}

		private void TileHorizontalToolStripMenuItemClick(object sender, EventArgs e)
		{
			this.LayoutMdi(MdiLayout.TileHorizontal);
		}

		private void TileVerticalToolStripMenuItemClick(object sender, EventArgs e)
		{
			this.LayoutMdi(MdiLayout.TileVertical);
		}

		private void ArrangeIconsToolStripMenuItemClick(object sender, EventArgs e)
		{
			this.LayoutMdi(MdiLayout.ArrangeIcons);
		}

		/// <summary>
		/// Runs through BeginInvoke after a mouse-up, so the tree view has finished its own click
		/// handling first. It activates the form in the selected node's Tag and focuses its input
		/// box, and returns early when the Tag is not a Form. EndUpdate still runs in finally.
		/// </summary>
		private void delayedClick()
		{
			uxTreeView.BeginUpdate();
			try
			{
				Debug.WriteLine("Delayed Click", this.Name);
				if (!(uxTreeView.Selected.Tag is Form))
					return;
				// On non-Unix platforms activation goes through Egal's MDI helper; on Unix the
				// form is activated directly.
				if (Environment.OSVersion.Platform != PlatformID.Unix)
					_egal.ActivateMdiChild((Form)uxTreeView.Selected.Tag);
				else
					((Form)uxTreeView.Selected.Tag).Activate();
				// We must also put the cursor in the input box after selecting a window
				if (uxTreeView.Selected.Tag is ChatWindow)
					((ChatWindow)uxTreeView.Selected.Tag).uxInputBox.Focus();
				else if (uxTreeView.Selected.Tag is ChannelWindow)
					((ChannelWindow)uxTreeView.Selected.Tag).uxInputBox.Focus();
			}
			finally
			{
				uxTreeView.EndUpdate();
			}
		}

		/// <summary>
		/// Ignored when nothing is selected, which also keeps delayedClick from reading
		/// Selected.Tag on a null node.
		/// </summary>
		private void UxTreeViewMouseUp(object sender, MouseEventArgs e)
		{
			if (uxTreeView.Selected == null)
				return;
			BeginInvoke(new MethodInvoker(delayedClick));
		}

		[EditorBrowsable]
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// The tree's client area is converted to screen coordinates so it can be compared with
			// the cursor position; wheel input is forwarded only when the cursor is over the tree
			// and the tree lacks focus.
			Rectangle _rect = new Rectangle(uxTreeView.PointToScreen(uxTreeView.ClientRectangle.Location), uxTreeView.ClientSize);
			if (_rect.IntersectsWith(new Rectangle(Cursor.Position, Cursor.Size)))
				if (!uxTreeView.Focused)
				{
					uxTreeView.ExternalMouseWheelInput(e);
				}
			base.OnMouseWheel(e);
		}

		/// <summary>
		/// Position is applied on Load, after initializeEgal has already restored size and state in
		/// the constructor.
		/// </summary>
		private void MainFormLoad(object sender, EventArgs e)
		{
			Top = _egal.Settings.MainWindow.Top;
			Left = _egal.Settings.MainWindow.Left;
		}

		/// <summary>
		/// Clicking the ping graph re-activates the window of the currently selected tree node, the
		/// same way a tree click does.
		/// </summary>
		private void UxPingGraphMouseUp(object sender, MouseEventArgs e)
		{
			if (uxTreeView.Selected == null)
				return;
			BeginInvoke(new MethodInvoker(delayedClick));
		}
		#endregion
		#endregion

		#region Designer
		/// <summary>
		/// Designer layout: the Window menu is the MDI window list, the tree view and ping graph
		/// share a left-docked panel with a splitter between them, and Load, Shown and FormClosed
		/// are wired to the handlers above.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
			uxMainMenu = new MenuStrip();
			fileToolStripMenuItem = new ToolStripMenuItem();
			optionsToolStripMenuItem = new ToolStripMenuItem();
			quitToolStripMenuItem = new ToolStripMenuItem();
			windowToolStripMenuItem = new ToolStripMenuItem();
			arrangeToolStripMenuItem = new ToolStripMenuItem();
			cascadeToolStripMenuItem = new ToolStripMenuItem();
			tileHorizontalToolStripMenuItem = new ToolStripMenuItem();
			tileVerticalToolStripMenuItem = new ToolStripMenuItem();
			arrangrIconsToolStripMenuItem = new ToolStripMenuItem();
			toolStripSeparator2 = new ToolStripSeparator();
			toolStripMenuItem1 = new ToolStripMenuItem();
			aboutToolStripMenuItem = new ToolStripMenuItem();
			uxSmallIcons = new ImageList(components);
			uxToolStrip = new ToolStrip();
			uxConnectToolButton = new ToolStripButton();
			uxDisconnectToolButton = new ToolStripButton();
			toolStripSeparator1 = new ToolStripSeparator();
			uxOptionsToolButton = new ToolStripButton();
			uxPingLabel = new ToolStripLabel();
			toolStripSeparator3 = new ToolStripSeparator();
			uxLogoLabel = new ToolStripLabel();
			uxPingGraph = new PingGraph();
			uxPanelTreeViewPingGraph = new Panel();
			uxTreeView = new eXircTreeview();
			uxSplitterPingGraphTreeView = new Splitter();
			uxSplitterPanel = new Splitter();
			uxMainMenu.SuspendLayout();
			uxToolStrip.SuspendLayout();
			uxPanelTreeViewPingGraph.SuspendLayout();
			this.SuspendLayout();
			//
			// uxMainMenu
			//
			uxMainMenu.Items.AddRange(new ToolStripItem[] {
				fileToolStripMenuItem,
				windowToolStripMenuItem,
				toolStripMenuItem1});
			uxMainMenu.Location = new Point(0, 0);
			uxMainMenu.MdiWindowListItem = windowToolStripMenuItem;
			uxMainMenu.Name = "uxMainMenu";
			uxMainMenu.Size = new Size(940, 24);
			uxMainMenu.TabIndex = 1;
			uxMainMenu.Text = "uxMainMenu";
			//
			// fileToolStripMenuItem
			//
			fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				optionsToolStripMenuItem,
				quitToolStripMenuItem});
			fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			fileToolStripMenuItem.Size = new Size(37, 20);
			fileToolStripMenuItem.Text = "File";
			//
			// optionsToolStripMenuItem
			//
			optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
			optionsToolStripMenuItem.Size = new Size(116, 22);
			optionsToolStripMenuItem.Text = "Options";
			optionsToolStripMenuItem.Click += new EventHandler(ShowOptions);
			//
			// quitToolStripMenuItem
			//
			quitToolStripMenuItem.Name = "quitToolStripMenuItem";
			quitToolStripMenuItem.Size = new Size(116, 22);
			quitToolStripMenuItem.Text = "Quit";
			quitToolStripMenuItem.Click += new EventHandler(QuitToolStripMenuItemClick);
			//
			// windowToolStripMenuItem
			//
			windowToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				arrangeToolStripMenuItem,
				toolStripSeparator2});
			windowToolStripMenuItem.Name = "windowToolStripMenuItem";
			windowToolStripMenuItem.Size = new Size(63, 20);
			windowToolStripMenuItem.Text = "Window";
			//
			// arrangeToolStripMenuItem
			//
			arrangeToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				cascadeToolStripMenuItem,
				tileHorizontalToolStripMenuItem,
				tileVerticalToolStripMenuItem,
				arrangrIconsToolStripMenuItem});
			arrangeToolStripMenuItem.Name = "arrangeToolStripMenuItem";
			arrangeToolStripMenuItem.Size = new Size(116, 22);
			arrangeToolStripMenuItem.Text = "&Arrange";
			//
			// cascadeToolStripMenuItem
			//
			cascadeToolStripMenuItem.Name = "cascadeToolStripMenuItem";
			cascadeToolStripMenuItem.Size = new Size(151, 22);
			cascadeToolStripMenuItem.Text = "Cascade";
			cascadeToolStripMenuItem.Click += new EventHandler(CascadeToolStripMenuItemClick);
			//
			// tileHorizontalToolStripMenuItem
			//
			tileHorizontalToolStripMenuItem.Name = "tileHorizontalToolStripMenuItem";
			tileHorizontalToolStripMenuItem.Size = new Size(151, 22);
			tileHorizontalToolStripMenuItem.Text = "Tile Horizontal";
			tileHorizontalToolStripMenuItem.Click += new EventHandler(TileHorizontalToolStripMenuItemClick);
			//
			// tileVerticalToolStripMenuItem
			//
			tileVerticalToolStripMenuItem.Name = "tileVerticalToolStripMenuItem";
			tileVerticalToolStripMenuItem.Size = new Size(151, 22);
			tileVerticalToolStripMenuItem.Text = "Tile Vertical";
			tileVerticalToolStripMenuItem.Click += new EventHandler(TileVerticalToolStripMenuItemClick);
			//
			// arrangrIconsToolStripMenuItem
			//
			arrangrIconsToolStripMenuItem.Name = "arrangrIconsToolStripMenuItem";
			arrangrIconsToolStripMenuItem.Size = new Size(151, 22);
			arrangrIconsToolStripMenuItem.Text = "Arrange Icons";
			arrangrIconsToolStripMenuItem.Click += new EventHandler(ArrangeIconsToolStripMenuItemClick);
			//
			// toolStripSeparator2
			//
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new Size(113, 6);
			//
			// toolStripMenuItem1
			//
			toolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] {
				aboutToolStripMenuItem});
			toolStripMenuItem1.Name = "toolStripMenuItem1";
			toolStripMenuItem1.Size = new Size(24, 20);
			toolStripMenuItem1.Text = "?";
			//
			// aboutToolStripMenuItem
			//
			aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			aboutToolStripMenuItem.Size = new Size(107, 22);
			aboutToolStripMenuItem.Text = "About";
			aboutToolStripMenuItem.Click += new EventHandler(AboutToolStripMenuItemClick);
			//
			// uxSmallIcons
			//
			uxSmallIcons.ImageStream = (ImageListStreamer)resources.GetObject("uxSmallIcons.ImageStream");
			uxSmallIcons.TransparentColor = System.Drawing.Color.Transparent;
			uxSmallIcons.Images.SetKeyName(0, "DccReceive");
			uxSmallIcons.Images.SetKeyName(1, "DccSend");
			uxSmallIcons.Images.SetKeyName(2, "Scripts");
			uxSmallIcons.Images.SetKeyName(3, "Variables");
			uxSmallIcons.Images.SetKeyName(4, "BuddyNeutral");
			uxSmallIcons.Images.SetKeyName(5, "BuddyOn");
			uxSmallIcons.Images.SetKeyName(6, "BuddyOff");
			uxSmallIcons.Images.SetKeyName(7, "QueryBlocker");
			uxSmallIcons.Images.SetKeyName(8, "UrlGrabber");
			uxSmallIcons.Images.SetKeyName(9, "Chain");
			uxSmallIcons.Images.SetKeyName(10, "Debug");
			uxSmallIcons.Images.SetKeyName(11, "Disconnect");
			uxSmallIcons.Images.SetKeyName(12, "Connect");
			uxSmallIcons.Images.SetKeyName(13, "Options");
			uxSmallIcons.Images.SetKeyName(14, "Notices");
			uxSmallIcons.Images.SetKeyName(15, "Channel");
			uxSmallIcons.Images.SetKeyName(16, "X");
			uxSmallIcons.Images.SetKeyName(17, "Queries");
			//
			// uxToolStrip
			//
			uxToolStrip.ImageScalingSize = new Size(32, 32);
			uxToolStrip.Items.AddRange(new ToolStripItem[] {
				uxConnectToolButton,
				uxDisconnectToolButton,
				toolStripSeparator1,
				uxOptionsToolButton,
				uxPingLabel,
				toolStripSeparator3,
				uxLogoLabel});
			uxToolStrip.Location = new Point(0, 24);
			uxToolStrip.Name = "uxToolStrip";
			uxToolStrip.Size = new Size(940, 39);
			uxToolStrip.TabIndex = 13;
			uxToolStrip.Text = "uxToolBar";
			//
			// uxConnectToolButton
			//
			uxConnectToolButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			uxConnectToolButton.Image = (Image)resources.GetObject("uxConnectToolButton.Image");
			uxConnectToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			uxConnectToolButton.Name = "uxConnectToolButton";
			uxConnectToolButton.Size = new Size(36, 36);
			uxConnectToolButton.Text = "Connect";
			uxConnectToolButton.Click += new EventHandler(UxConnectToolButtonClick);
			//
			// uxDisconnectToolButton
			//
			uxDisconnectToolButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			uxDisconnectToolButton.Image = (Image)resources.GetObject("uxDisconnectToolButton.Image");
			uxDisconnectToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			uxDisconnectToolButton.Name = "uxDisconnectToolButton";
			uxDisconnectToolButton.Size = new Size(36, 36);
			uxDisconnectToolButton.Text = "Disconnect";
			uxDisconnectToolButton.Click += new EventHandler(UxDisconnectToolButtonClick);
			//
			// toolStripSeparator1
			//
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(6, 39);
			//
			// uxOptionsToolButton
			//
			uxOptionsToolButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			uxOptionsToolButton.Image = (Image)resources.GetObject("uxOptionsToolButton.Image");
			uxOptionsToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			uxOptionsToolButton.Name = "uxOptionsToolButton";
			uxOptionsToolButton.Size = new Size(36, 36);
			uxOptionsToolButton.Text = "Options";
			uxOptionsToolButton.Click += new EventHandler(ShowOptions);
			//
			// uxPingLabel
			//
			uxPingLabel.Alignment = ToolStripItemAlignment.Right;
			uxPingLabel.AutoSize = false;
			uxPingLabel.Font = new Font("Segoe UI", 9f);
			uxPingLabel.Name = "uxPingLabel";
			uxPingLabel.Size = new Size(54, 36);
			uxPingLabel.Text = "? ms";
			//
			// toolStripSeparator3
			//
			toolStripSeparator3.Alignment = ToolStripItemAlignment.Right;
			toolStripSeparator3.Name = "toolStripSeparator3";
			toolStripSeparator3.Size = new Size(6, 39);
			//
			// uxLogoLabel
			//
			uxLogoLabel.Alignment = ToolStripItemAlignment.Right;
			uxLogoLabel.AutoSize = false;
			uxLogoLabel.Image = (Image)resources.GetObject("uxLogoLabel.Image");
			uxLogoLabel.ImageAlign = ContentAlignment.BottomLeft;
			uxLogoLabel.ImageScaling = ToolStripItemImageScaling.None;
			uxLogoLabel.Name = "uxLogoLabel";
			uxLogoLabel.Size = new Size(127, 36);
			//
			// uxPingGraph
			//
			uxPingGraph.Dock = DockStyle.Bottom;
			uxPingGraph.Location = new Point(0, 360);
			uxPingGraph.Name = "uxPingGraph";
			uxPingGraph.Size = new Size(241, 99);
			uxPingGraph.TabIndex = 17;
			uxPingGraph.MouseUp += new MouseEventHandler(UxPingGraphMouseUp);
			//
			// uxPanelTreeViewPingGraph
			//
			uxPanelTreeViewPingGraph.Controls.Add(uxTreeView);
			uxPanelTreeViewPingGraph.Controls.Add(uxSplitterPingGraphTreeView);
			uxPanelTreeViewPingGraph.Controls.Add(uxPingGraph);
			uxPanelTreeViewPingGraph.Dock = DockStyle.Left;
			uxPanelTreeViewPingGraph.Location = new Point(0, 63);
			uxPanelTreeViewPingGraph.Name = "uxPanelTreeViewPingGraph";
			uxPanelTreeViewPingGraph.Size = new Size(241, 459);
			uxPanelTreeViewPingGraph.TabIndex = 18;
			//
			// uxTreeView
			//
			uxTreeView.AutoScroll = true;
			uxTreeView.BackgroundImage = null;
			uxTreeView.BackgroundImageLayout = ImageLayout.Center;
			uxTreeView.Dock = DockStyle.Fill;
			uxTreeView.DropRegionColor = System.Drawing.Color.Lime;
			uxTreeView.DynamicTreeView = true;
			uxTreeView.EllipseCenterColor = System.Drawing.Color.White;
			uxTreeView.EllipseSurroundColors = new System.Drawing.Color[] { System.Drawing.Color.Transparent };
			uxTreeView.GlowColor = System.Drawing.Color.Red;
			uxTreeView.GlowIntensity = 96;
			uxTreeView.Glowsize = 4;
			uxTreeView.GlowTextColor = System.Drawing.Color.Black;
			uxTreeView.GraceDistance = 50;
			uxTreeView.GraceTime = 400;
			uxTreeView.GrowDuration = 1;
			uxTreeView.HorizontalItemDistance = 5;
			uxTreeView.LineSelect = false;
			uxTreeView.Location = new Point(0, 0);
			uxTreeView.LockPaint = false;
			uxTreeView.MaxHeight = 16;
			uxTreeView.MinHeight = 10;
			uxTreeView.MinimumSize = new Size(24, 4);
			uxTreeView.Name = "uxTreeView";
			uxTreeView.NodeStyle = NodeStyle.Regular;
			uxTreeView.OutlineInnerColor = System.Drawing.Color.Black;
			uxTreeView.OutlineOuterColor = System.Drawing.Color.White;
			uxTreeView.OutlineSize = 2;
			uxTreeView.ScrollSpeed = 10;
			uxTreeView.Selected = null;
			uxTreeView.SelectionColor = System.Drawing.Color.Red;
			uxTreeView.Size = new Size(241, 357);
			uxTreeView.TabIndex = 21;
			uxTreeView.MouseUp += new MouseEventHandler(UxTreeViewMouseUp);
			//
			// uxSplitterPingGraphTreeView
			//
			uxSplitterPingGraphTreeView.Dock = DockStyle.Bottom;
			uxSplitterPingGraphTreeView.Location = new Point(0, 357);
			uxSplitterPingGraphTreeView.Name = "uxSplitterPingGraphTreeView";
			uxSplitterPingGraphTreeView.Size = new Size(241, 3);
			uxSplitterPingGraphTreeView.TabIndex = 18;
			uxSplitterPingGraphTreeView.TabStop = false;
			//
			// uxSplitterPanel
			//
			uxSplitterPanel.Location = new Point(241, 63);
			uxSplitterPanel.Name = "uxSplitterPanel";
			uxSplitterPanel.Size = new Size(3, 459);
			uxSplitterPanel.TabIndex = 19;
			uxSplitterPanel.TabStop = false;
			//
			// MainForm
			//
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(940, 522);
			this.Controls.Add(uxSplitterPanel);
			this.Controls.Add(uxPanelTreeViewPingGraph);
			this.Controls.Add(uxToolStrip);
			this.Controls.Add(uxMainMenu);
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.IsMdiContainer = true;
			this.MainMenuStrip = uxMainMenu;
			this.MinimumSize = new Size(400, 300);
			this.Name = "MainForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "eXirc.mini - Loading...";
			this.FormClosed += new FormClosedEventHandler(MainFormFormClosed);
			this.Load += new EventHandler(MainFormLoad);
			this.Shown += new EventHandler(MainFormShown);
			uxMainMenu.ResumeLayout(false);
			uxMainMenu.PerformLayout();
			uxToolStrip.ResumeLayout(false);
			uxToolStrip.PerformLayout();
			uxPanelTreeViewPingGraph.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
