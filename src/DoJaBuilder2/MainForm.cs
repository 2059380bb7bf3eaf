/*
 * Creates, builds, packages and runs Java mobile-application projects by starting JDK and related
 * tools as child processes and showing their output in a console box. At startup InitProc loads
 * three resource files from the executable's folder into fields and settingResourceList: window
 * size with a launch counter, directory and tool names, and user settings. It also builds the
 * execute menus from the numbered settings. New and Open create the project directory tree, store
 * the project name in static fields and enable the project commands. DoBuild runs DoBuildProc on a
 * worker thread while the modal progress dialog blocks the UI thread, and the worker stops at the
 * first stage that writes to standard error or throws. Execute entries run a configured program on
 * another thread, and Dispose writes the window size and counter back.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Diagnostics;
using System.Threading;

using com.ZensaRo.PP4J;

namespace com.ZensaRo.DoJaBuilder2 {
	/// <summary>
	/// Implements IReadStreamThreadParent so a StreamReadThread can be given this form as its
	/// parent. Project and tool paths are internal static, so they describe one current project for
	/// the whole assembly.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form, IReadStreamThreadParent {
		#region UI Controls
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem fileMenuItem;
		private System.Windows.Forms.MenuItem newMenuItem;
		private System.Windows.Forms.MenuItem openMenuItem;
		private System.Windows.Forms.MenuItem exitMenuItem;
		private System.Windows.Forms.MenuItem editMenuItem;
		private System.Windows.Forms.MenuItem envMenuItem;
		private System.Windows.Forms.MenuItem clearMenuItem;
		private System.Windows.Forms.MenuItem projectMenuItem;
		private System.Windows.Forms.MenuItem buildMenuItem;
		private System.Windows.Forms.MenuItem executeMenuItem;
		private System.Windows.Forms.MenuItem attributeMenuItem;
		private System.Windows.Forms.MenuItem helpMenuItem;
		private System.Windows.Forms.MenuItem aboutMenuItem;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBarButton newToolBarButton;
		private System.Windows.Forms.ToolBarButton openToolBarButton;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton buildToolBarButton;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton executeToolBarButton;
		private System.Windows.Forms.ToolBarButton clearToolBarButton;
		private System.Windows.Forms.ToolBarButton settingToolBarButton;
		/// <summary>
		/// The console. The build and execute threads call AppendText on it directly, and it stays
		/// read-only so the user can only select and copy.
		/// </summary>
		private ConsoleTextBox textBox1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ContextMenu executeContextMenu;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem copyMenuItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem selectAllMenuItem;
		private System.Windows.Forms.MenuItem packageMenuItem;
		#endregion
		#region File Path
		/// <summary>
		/// All three names are joined to Application.StartupPath, not the working directory. The
		/// .resx one is read as XML with ResXResourceReader; the other two are binary resources
		/// read and written with ResourceReader and ResourceWriter.
		/// </summary>
		private readonly string MAIN_RESOURCE_FILE      = "DoJaBuilder2.resources";
		private readonly string PATH_RESOURCE_FILE      = "DoJaBuilder2_Path.resx";
		private readonly string SETTING_RESOURCE_FILE   = "DoJaBuilder2_Setting.resources";
		/// <summary>
		/// appsDirInfo is the parent of every project directory; projDirInfo is the current project
		/// and stays null until CreateProjectDirs runs from New or Open.
		/// </summary>
		internal static System.IO.DirectoryInfo appsDirInfo;
		internal static System.IO.DirectoryInfo projDirInfo;
		#endregion
		#region Project Name
		/// <summary>
		/// Stays empty until New or Open sets it. envMenuItem_Click tests its length to decide
		/// whether the project commands may be enabled, and it names the .jam and .jar files of
		/// every build.
		/// </summary>
		internal static string PROJECT_NAME = "";                 // プロジェクト名
		internal static string CLASS_NAME = "";                   // ビルド時に作成するメインクラス
		/// <summary>
		/// Each of these is a directory name relative to projDirInfo, filled by DoPathResourceRead;
		/// if that read fails they all stay null.
		/// </summary>
		internal static string projBinDirPath;
		internal static string projBin2DirPath;
		internal static string projSrcDirPath;
		internal static string projLibDirPath;
		internal static string projLibClassesDirPath;
		internal static string projResDirPath;
		internal static string projClassesDirPath;
		internal static string projTmpClassesDirPath;
		internal static string projPPSrcDirPath;
		#endregion
		#region Setting
		/// <summary>
		/// Keys used here are J2SDKRootPath, ClassPath, UsePreprocessor,
		/// PreprocessorUseCommentSyntax, UseJavacOption, JavacOption, UseRetroGuard,
		/// RetroGuardJarPath, PreverifyToolPath, and the numbered ExecuteName-i,
		/// ExecuteApplication-i and ExecuteArg-i. Flag values are compared with the string "True".
		/// </summary>
		private System.Collections.SortedList settingResourceList = new System.Collections.SortedList();
		/// <summary>
		/// Holds the JAM attributes of the current project; DoNew fills it with initial values,
		/// while Open and the attribute command parse it again from the project's .jam file.
		/// </summary>
		internal AttributeManager attManager = new AttributeManager();
		/// <summary>
		/// Each tool is started from J2SDKRootPath, then j2SDKToolDirName, then its own name,
		/// joined with the directory separator.
		/// </summary>
		internal static string j2SDKToolDirName;
		internal static string javaToolName;
		internal static string javacToolName;
		internal static string jarToolName;
		internal static string preverifyToolName;
		internal static string retroGuardJARName;
		#endregion
		#region Size
		/// <summary>
		/// The client size read at startup; DoMainResourceWrite saves these instead of ClientSize
		/// while the window is minimized.
		/// </summary>
		private int foreWidth;
		private int foreHeight;
		internal static readonly string APPLICATION_URL = "http://www.vendor.example/products/dojabuilder/index.html";

		#region ライセンス認証用
		/// <summary>
		/// Starts at the stored "z" value minus one and is written back as "z" on Dispose, so each
		/// launch lowers the stored value by one. Stored values 1 to 5 give 0 to 4; anything else,
		/// or an unreadable file, gives -1, which InitProc treats as exhausted.
		/// </summary>
		private int lCnt = 0;
		private static readonly int L_C = 5;
		internal static readonly bool H_L = false;
		#endregion
		#endregion
		#region その他のフィールド
		/// <summary>
		/// Set on the UI thread just before a DoExecute thread starts; that thread reads it to pick
		/// the ExecuteApplication-i and ExecuteArg-i keys.
		/// </summary>
		private int selectedExecuteItemIndex = 0;
		/// <summary>
		/// True when at least ExecuteName-0 exists; New, Open and the settings dialog use it to
		/// decide whether the execute menu and toolbar button are enabled.
		/// </summary>
		private bool isExecuteSettinged = false;
		/// <summary>
		/// One dialog instance is reused for every build; DoBuild resets its message, progress and
		/// cancel flag before each run.
		/// </summary>
		private ProcessDialog processDialog = new ProcessDialog();
		private bool isBuild = true;
		#endregion

		#region 初期化処理
		// コンストラクタ
		public MainForm() {
			// Windows フォーム デザイナ サポートに必要です。
			InitializeComponent();
			
			// 初期化処理
			InitProc();
		}

		// 後始末をする際にあらゆるリソースを開放します。
		protected override void Dispose( bool disposing ) {
			// サイズのみを各リソースファイルに保存
			DoMainResourceWrite();
			// disposing is true for an explicit Dispose call, as from the exit menu; components
			// holds designer-owned parts such as imageList1.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.fileMenuItem = new System.Windows.Forms.MenuItem();
			this.newMenuItem = new System.Windows.Forms.MenuItem();
			this.openMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.exitMenuItem = new System.Windows.Forms.MenuItem();
			this.editMenuItem = new System.Windows.Forms.MenuItem();
			this.envMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.clearMenuItem = new System.Windows.Forms.MenuItem();
			this.projectMenuItem = new System.Windows.Forms.MenuItem();
			this.buildMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.executeMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.attributeMenuItem = new System.Windows.Forms.MenuItem();
			this.helpMenuItem = new System.Windows.Forms.MenuItem();
			this.aboutMenuItem = new System.Windows.Forms.MenuItem();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.newToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.openToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.settingToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.buildToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.executeToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.executeContextMenu = new System.Windows.Forms.ContextMenu();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.clearToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.textBox1 = new ConsoleTextBox();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.copyMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.selectAllMenuItem = new System.Windows.Forms.MenuItem();
			this.packageMenuItem = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.fileMenuItem,
																					  this.editMenuItem,
																					  this.projectMenuItem,
																					  this.helpMenuItem});
			// 
			// fileMenuItem
			// 
			this.fileMenuItem.Index = 0;
			this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.newMenuItem,
																						 this.openMenuItem,
																						 this.menuItem4,
																						 this.exitMenuItem});
			this.fileMenuItem.Text = "ファイル(&F)";
			// 
			// newMenuItem
			// 
			this.newMenuItem.Index = 0;
			this.newMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.newMenuItem.Text = "新規作成(&N)";
			this.newMenuItem.Click += new System.EventHandler(this.newMenuItem_Click);
			// 
			// openMenuItem
			// 
			this.openMenuItem.Index = 1;
			this.openMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.openMenuItem.Text = "開く(&O)";
			this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "-";
			// 
			// exitMenuItem
			// 
			this.exitMenuItem.Index = 3;
			this.exitMenuItem.Text = "終了(&X)";
			this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
			// 
			// editMenuItem
			// 
			this.editMenuItem.Index = 1;
			this.editMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.envMenuItem,
																						 this.menuItem8,
																						 this.clearMenuItem});
			this.editMenuItem.Text = "編集(&E)";
			// 
			// envMenuItem
			// 
			this.envMenuItem.Index = 0;
			this.envMenuItem.Text = "環境設定(&E)";
			this.envMenuItem.Click += new System.EventHandler(this.envMenuItem_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 1;
			this.menuItem8.Text = "-";
			// 
			// clearMenuItem
			// 
			this.clearMenuItem.Index = 2;
			this.clearMenuItem.Text = "コンソールクリア(&C)";
			this.clearMenuItem.Click += new System.EventHandler(this.clearMenuItem_Click);
			// 
			// projectMenuItem
			// 
			this.projectMenuItem.Enabled = false;
			this.projectMenuItem.Index = 2;
			this.projectMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.buildMenuItem,
																							 this.packageMenuItem,
																							 this.menuItem12,
																							 this.executeMenuItem,
																							 this.menuItem14,
																							 this.attributeMenuItem});
			this.projectMenuItem.Text = "プロジェクト(&P)";
			// 
			// buildMenuItem
			// 
			this.buildMenuItem.Index = 0;
			this.buildMenuItem.Shortcut = System.Windows.Forms.Shortcut.F5;
			this.buildMenuItem.Text = "ビルド(&B)";
			this.buildMenuItem.Click += new System.EventHandler(this.buildMenuItem_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 2;
			this.menuItem12.Text = "-";
			// 
			// executeMenuItem
			// 
			this.executeMenuItem.Enabled = false;
			this.executeMenuItem.Index = 3;
			this.executeMenuItem.Text = "実行(&X)";
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 4;
			this.menuItem14.Text = "-";
			// 
			// attributeMenuItem
			// 
			this.attributeMenuItem.Index = 5;
			this.attributeMenuItem.Text = "属性設定(&A)";
			this.attributeMenuItem.Click += new System.EventHandler(this.attributeMenuItem_Click);
			// 
			// helpMenuItem
			// 
			this.helpMenuItem.Index = 3;
			this.helpMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.aboutMenuItem});
			this.helpMenuItem.Text = "ヘルプ(&H)";
			// 
			// aboutMenuItem
			// 
			this.aboutMenuItem.Index = 0;
			this.aboutMenuItem.Text = "バージョン情報(&A)";
			this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.newToolBarButton,
																						this.openToolBarButton,
																						this.toolBarButton1,
																						this.settingToolBarButton,
																						this.toolBarButton2,
																						this.buildToolBarButton,
																						this.executeToolBarButton,
																						this.toolBarButton3,
																						this.clearToolBarButton});
			this.toolBar1.ButtonSize = new System.Drawing.Size(1, 1);
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.imageList1;
			this.toolBar1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(632, 28);
			this.toolBar1.TabIndex = 0;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// newToolBarButton
			// 
			this.newToolBarButton.ImageIndex = 0;
			this.newToolBarButton.ToolTipText = "プロジェクトを作成";
			// 
			// openToolBarButton
			// 
			this.openToolBarButton.ImageIndex = 1;
			this.openToolBarButton.ToolTipText = "プロジェクトを開く";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// settingToolBarButton
			// 
			this.settingToolBarButton.Enabled = false;
			this.settingToolBarButton.ImageIndex = 2;
			this.settingToolBarButton.ToolTipText = "属性設定";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// buildToolBarButton
			// 
			this.buildToolBarButton.Enabled = false;
			this.buildToolBarButton.ImageIndex = 3;
			this.buildToolBarButton.ToolTipText = "プロジェクトのビルド";
			// 
			// executeToolBarButton
			// 
			this.executeToolBarButton.DropDownMenu = this.executeContextMenu;
			this.executeToolBarButton.Enabled = false;
			this.executeToolBarButton.ImageIndex = 4;
			this.executeToolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.executeToolBarButton.ToolTipText = "エミュレータで実行";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// clearToolBarButton
			// 
			this.clearToolBarButton.ImageIndex = 5;
			this.clearToolBarButton.ToolTipText = "コンソールのクリア";
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Teal;
			// 
			// textBox1
			// 
			this.textBox1.AcceptsTab = true;
			this.textBox1.AllowDrop = true;
			this.textBox1.BackColor = System.Drawing.SystemColors.Window;
			this.textBox1.ContextMenu = this.contextMenu1;
			this.textBox1.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.textBox1.DetectUrls = false;
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox1.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.textBox1.HideSelection = false;
			this.textBox1.Location = new System.Drawing.Point(0, 28);
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.textBox1.Size = new System.Drawing.Size(632, 205);
			this.textBox1.TabIndex = 1;
			this.textBox1.Text = "";
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.copyMenuItem,
																						  this.menuItem2,
																						  this.selectAllMenuItem});
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// copyMenuItem
			// 
			this.copyMenuItem.Index = 0;
			this.copyMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.copyMenuItem.Text = "コピー(&C)";
			this.copyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// selectAllMenuItem
			// 
			this.selectAllMenuItem.Index = 2;
			this.selectAllMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.selectAllMenuItem.Text = "すべて選択(&A)";
			this.selectAllMenuItem.Click += new System.EventHandler(this.selectAllMenuItem_Click);
			// 
			// packageMenuItem
			// 
			this.packageMenuItem.Index = 1;
			this.packageMenuItem.Shortcut = System.Windows.Forms.Shortcut.F6;
			this.packageMenuItem.Text = "パッケージング(&P)";
			this.packageMenuItem.Click += new System.EventHandler(this.packageMenuItem_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(632, 233);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.toolBar1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);

		}
		#endregion
		#region エントリポイント
		// アプリケーションのメイン エントリ ポイントです。
		[STAThread]
		static void Main() {
			// Runs the message loop on this STA thread; by the time the form shows, the
			// constructor has already read all resource files and built the execute menus.
			Application.Run(new MainForm());
		}
		#endregion

		#region 初期化処理
		// 各リソースファイルの読込み
		private void InitProc() {
			// アプリケーション名をフォームタイトルに設定する
			this.Text = Application.ProductName;

			// メインリソースファイルを読込む
			DoMainResourceRead();

			// パスリソースファイルの読込み
			DoPathResourceRead();	

			// SettingのRead
			DoSettingResourceRead();

			#region 起動回数による起動条件の判定
			// A negative counter locks New, Open, Edit, Execute and the whole toolbar and returns
			// early, so the J2SDK check and the execute menus below are skipped.
			if(!H_L && lCnt < 0) {
				ShowWarningDialog("許可されている起動回数を越えました。\n" + Application.ProductName + "のライセンスをご購入して下さい。\n\nライセンスをご購入いただいている場合にはご連絡下さい。");
				this.newMenuItem.Enabled = false;
				this.openMenuItem.Enabled = false;
				this.editMenuItem.Enabled = false;
				this.executeMenuItem.Enabled = false;
				this.toolBar1.Enabled = false;
				this.newToolBarButton.Enabled = false;
				this.openToolBarButton.Enabled = false;
				this.clearToolBarButton.Enabled = false;
				return;
			}
			#endregion

			// J2SDKRootPathがセットされているか判断する
			if(!settingResourceList.Contains("J2SDKRootPath") || ((string)settingResourceList["J2SDKRootPath"]).Length < 1) {
				// セットされていなかったら
				this.newMenuItem.Enabled   = false;
				// Without a JDK root no tool path can be formed, so only New and Open are blocked;
				// envMenuItem_Click enables them again once the settings dialog is confirmed.
				this.openMenuItem.Enabled  = false;
				this.newToolBarButton.Enabled   = false;
				this.openToolBarButton.Enabled  = false;
			}
			// 実行メニューを作成
			if(settingResourceList.Contains("ExecuteName-0")) {
				// Entries must be numbered without gaps: with ExecuteName-0, -1 and -3 present,
				// only 0 and 1 become menu items because the loop stops at the first missing key.
				for(int i = 0; settingResourceList.Contains("ExecuteName-" + i.ToString()); i++) {
					string nKey4ExecuteName = "ExecuteName-" + i.ToString();
					string prxStr =  "(&" + i + ")";
					// Accelerator suffixes run "(&0)" to "(&9)", then letters from (char)(i - 9 +
					// 64): i = 10 gives 'A', i = 12 gives 'C', i = 35 gives 'Z'. From i = 36 on
					// there is no suffix.
					if(i > 9) {
						if(i > 35) {
							prxStr = "";
						} else {
							prxStr = "(&" + (char)(i - 9 + 64) + ")";
						}
					}
					// MenuBar
					MenuItem menuItem4Execute = new MenuItem((string)settingResourceList[nKey4ExecuteName] + prxStr);
					// Index must equal i. executeMenuItems_Click reads it back to find
					// "ExecuteApplication-i" and "ExecuteArg-i".
					menuItem4Execute.Index = i;
					// Both copies use executeMenuItems_Click and carry the same Index, so either
					// one starts the same entry; only the menu-bar copy shows the accelerator
					// suffix.
					menuItem4Execute.Click += new EventHandler(executeMenuItems_Click);
					this.executeMenuItem.MenuItems.Add(menuItem4Execute);
					// 右クリックメニュー
					MenuItem menuItem4Execute2 = new MenuItem((string)settingResourceList[nKey4ExecuteName]);
					menuItem4Execute2.Index = i;
					menuItem4Execute2.Click += new EventHandler(executeMenuItems_Click);
					this.executeContextMenu.MenuItems.Add(menuItem4Execute2);
				}
				// Nothing is enabled here because no project is open yet; New and Open read this
				// flag later to enable the execute commands.
				isExecuteSettinged = true;
			} else {
				isExecuteSettinged = false;
			}
		}
		/// <summary>
		/// メインリソースを読込む
		/// </summary>
		private void DoMainResourceRead() {
			// Fills the client size, foreWidth, foreHeight and lCnt from the main resource file;
			// it has to run before the launch check in InitProc because that check reads lCnt.
			ResourceReader mainResReader = null;
			try {
				SortedList resourceList = new SortedList();

				// A missing or unreadable file throws here and lands in the catch, which sets a
				// default size and a counter of -1.
				mainResReader = new ResourceReader(Application.StartupPath + Path.DirectorySeparatorChar + MAIN_RESOURCE_FILE);
				IDictionaryEnumerator mainDictEnum = mainResReader.GetEnumerator();
				while(mainDictEnum.MoveNext()) {
					resourceList.Add(mainDictEnum.Key, mainDictEnum.Value);
				}
				// Parsing the ToString form accepts the value whether it was stored as an int, as
				// DoMainResourceWrite does, or as a string.
				int width  = int.Parse(resourceList["width"].ToString());
				int height = int.Parse(resourceList["height"].ToString());
				this.ClientSize = new Size(width, height);
				// The saved size is already scaled; scaling it again at each start (as under Mono,
				// whose font differs from the designed one) would grow the window every time.
				this.AutoScale = false;
				this.foreWidth  = width;
				this.foreHeight = height;
				if(!H_L) {
					// ライセンス情報の読込み
					lCnt = int.Parse(resourceList["z"].ToString()) - 1;
					// Only 0 to 4 survive, since L_C is 5; a stored "z" of 6 gives 5 and is turned
					// into -1, the same as a stored 0.
					if(lCnt < 0 || lCnt >= L_C) {
						lCnt = -1;
					}
				} else {
					lCnt = 0;
				}
			} catch(Exception) {
				// These set the outer window size, not ClientSize, and leave AutoScale on; the -1
				// counter means a lost main resource file also locks the commands.
				this.Width  = 500;
				this.Height = 300;
				lCnt = -1;
			} finally {
				if(mainResReader != null) {
					mainResReader.Close();
				}
			}
		}
		/// <summary>
		/// パスリソースを読込む
		/// </summary>
		private void DoPathResourceRead() {
			ResXResourceReader pathResReader = null;
			try {
				SortedList resourceList = new SortedList();

				// Reads every key into a SortedList first; a duplicate key would make Add throw
				// and abandon all path fields.
				pathResReader = new ResXResourceReader(Application.StartupPath + Path.DirectorySeparatorChar + PATH_RESOURCE_FILE);
				IDictionaryEnumerator pathDictEnum = pathResReader.GetEnumerator();
				while(pathDictEnum.MoveNext()) {
					resourceList.Add(pathDictEnum.Key, pathDictEnum.Value);
				}
				// The apps directory is ".." joined to the AppsDirName value, resolved against the
				// current working directory rather than StartupPath, and is created if it does not
				// exist.
				string appsDirName = ".." + Path.DirectorySeparatorChar + (string)resourceList["AppsDirName"];
				MainForm.appsDirInfo = new System.IO.DirectoryInfo(appsDirName);
				if(!appsDirInfo.Exists) {
					appsDirInfo.Create();
				}
				// Every value below is cast straight from the list, so a missing key leaves that
				// field null without any error.
				MainForm.projBinDirPath         = (string)resourceList["ProjectBinName"];
				MainForm.projBin2DirPath        = (string)resourceList["ProjectBin2Name"];
				MainForm.projSrcDirPath         = (string)resourceList["ProjectSrcDir"];
				MainForm.projLibDirPath         = (string)resourceList["ProjectLibDir"];
				MainForm.projLibClassesDirPath  = (string)resourceList["ProjectLibClassesDir"];
				MainForm.projResDirPath         = (string)resourceList["ProjectResDir"];
				MainForm.projClassesDirPath     = (string)resourceList["ProjectClassesDir"];
				MainForm.projTmpClassesDirPath  = (string)resourceList["ProjectTempClassesDir"];
				MainForm.projPPSrcDirPath       = (string)resourceList["ProjectPPSrcDir"];
				MainForm.j2SDKToolDirName       = (string)resourceList["J2SDKToolDirName"];
				MainForm.javaToolName           = (string)resourceList["JavaToolName"];
				MainForm.javacToolName          = (string)resourceList["JavacToolName"];
				MainForm.jarToolName            = (string)resourceList["JarToolName"];
				MainForm.preverifyToolName      = (string)resourceList["PreverifyName"];
				MainForm.retroGuardJARName      = (string)resourceList["RetroGuardJARName"];
			} catch(Exception) {
			} finally {
				if(pathResReader != null) {
					pathResReader.Close();
				}
			}
		}
		/// <summary>
		/// 設定リソースを読込む
		/// </summary>
		private void DoSettingResourceRead() {
			ResourceReader settingResReader = null;
			try {
				settingResourceList.Clear();
				// The list is cleared first so a second read does not hit duplicate keys in
				// SortedList.Add.
				settingResReader = new ResourceReader(Application.StartupPath + Path.DirectorySeparatorChar + SETTING_RESOURCE_FILE);
				IDictionaryEnumerator settingDictEnum = settingResReader.GetEnumerator();
				while(settingDictEnum.MoveNext()) {
					string valueStr = settingDictEnum.Value.ToString();
					// A value consisting only of "\r" stands for an empty setting and becomes "".
					if(valueStr.Equals("\r")) {
						// 改行のみが挿入されていたら
						valueStr = "";
					} else {
						// Undoes the doubling done by DoSettingResourceWrite: a stored "C:\\jdk"
						// is read back as "C:\jdk" on Windows.
						valueStr = valueStr.Replace(Path.DirectorySeparatorChar.ToString() + Path.DirectorySeparatorChar.ToString(), Path.DirectorySeparatorChar.ToString());
					}
					settingResourceList.Add(settingDictEnum.Key, valueStr);
				}
			} catch(Exception) {
			} finally {
				if(settingResReader != null) {
					settingResReader.Close();
				}
			}
		}
		#endregion
		#region 各種メニュー・ボタンのクリック時
		// 新規作成
		private void DoNew() {
			// ダイアログを表示
			NewProjectDialog newDialog = new NewProjectDialog();
			// ShowDialog blocks until the dialog closes; nothing changes unless the dialog reports
			// its OK button.
			newDialog.ShowDialog(this);
			if(newDialog.IsOKButtonClicked) {
				// グローバル変数に新規プロジェクト名をセットする
				MainForm.PROJECT_NAME = newDialog.ProjectName;
				MainForm.CLASS_NAME = newDialog.ClassName;

				newDialog.Dispose();

				// プロジェクトディレクトリを作成する
				CreateProjectDirs(MainForm.PROJECT_NAME);

				// Attribueの初期化
				attManager.CreateLists4InitValue();

				// JAMファイルの書込み
				string jamPath = MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBinDirPath
					+ Path.DirectorySeparatorChar + MainForm.PROJECT_NAME + ".jam";
				// The JAM file is written with initial values before the attribute dialog opens,
				// so the project has a .jam file even if that dialog is cancelled.
				this.attManager.DoJAMWrite(jamPath);
				// 属性の設定
				AttributeDialog attDialog = new AttributeDialog(this.attManager);
				attDialog.ShowDialog(this);
				if(attDialog.IsOKButtonClicked) {
					this.attManager.DoJAMWrite(jamPath);
				}
				attDialog.Dispose();
				// 作成したプロジェクトを読み込む
				// テキストボックスのクリア
				textBox1.Clear();
				// 各種メニューを可能にする
				projectMenuItem.Enabled = true;
				settingToolBarButton.Enabled = true;
				buildToolBarButton.Enabled = true;
				// 実行メニューを作成
				if(isExecuteSettinged) {
					executeMenuItem.Enabled = true;
					executeToolBarButton.Enabled = true;
				} else {
					this.executeMenuItem.Enabled = false;
					this.executeToolBarButton.Enabled = false;
				}
				// タイトルをプロジェクト名に変更する
				this.Text = MainForm.PROJECT_NAME + " - " + Application.ProductName;
				this.textBox1.Text = "\"" + MainForm.PROJECT_NAME + "\"ディレクトリを作成しました。" + Environment.NewLine + "プロジェクト \"" + MainForm.PROJECT_NAME + "\" を読込みました。" + Environment.NewLine;
			}
			newDialog.Dispose();
		}
		// 既存のプロジェクトを開く
		private void doOpen() {
			// Open選択ダイアログ
			ProjectOpenDialog openProjDialog = new ProjectOpenDialog();
			// Unlike DoNew this sets only PROJECT_NAME; CLASS_NAME keeps whatever value it had
			// before.
			openProjDialog.ShowDialog(this);
			if(openProjDialog.IsOKButtonClicked) {
				// グローバル変数にプロジェクト名をセットする
				MainForm.PROJECT_NAME = openProjDialog.SelectedProjectName;
				// プロジェクトディレクトリを作成する
				CreateProjectDirs(openProjDialog.SelectedProjectName);
				// JAMファイルの解析
				string jamPath = MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBinDirPath
					+ Path.DirectorySeparatorChar + openProjDialog.SelectedProjectName + ".jam";
				// Replaces the attribute state in attManager with the opened project's bin .jam
				// file, which later attribute edits start from.
				this.attManager.DoParse(jamPath);

				// テキストボックスのクリア
				textBox1.Clear();
				// 各種メニューを可能にする
				projectMenuItem.Enabled = true;
				settingToolBarButton.Enabled = true;
				buildToolBarButton.Enabled = true;
				// 実行メニューを作成
				if(isExecuteSettinged) {
					executeMenuItem.Enabled = true;
					executeToolBarButton.Enabled = true;
				} else {
					this.executeMenuItem.Enabled = false;
					this.executeToolBarButton.Enabled = false;
				}
				// タイトルをプロジェクト名に変更する
				this.Text = MainForm.PROJECT_NAME + " - " + Application.ProductName;
				this.textBox1.Text = "プロジェクト \"" + MainForm.PROJECT_NAME + "\" を読込みました。" + Environment.NewLine;
			}
			openProjDialog.Dispose();
		}
		// 新規作成
		private void newMenuItem_Click(object sender, System.EventArgs e) {
			DoNew();
		}
		// 既存のプロジェクトを開く
		private void openMenuItem_Click(object sender, System.EventArgs e) {
			doOpen();
		}
		// 終了
		private void exitMenuItem_Click(object sender, System.EventArgs e) {
			// Disposing the form closes it and also saves the window size and counter through
			// Dispose.
			this.Dispose();
		}
		// 環境設定
		private void envMenuItem_Click(object sender, System.EventArgs e) {
			// ダイアログを表示
			SettingDialog settingDialog = new SettingDialog();
			// The dialog starts from the current settings; on OK the returned list replaces
			// settingResourceList before anything is written.
			settingDialog.SetValues(settingResourceList);
			settingDialog.ShowDialog(this);
			if(settingDialog.IsOKButtonClicked) {
				settingResourceList = settingDialog.getSortedList();
				// Persists at once, so the new settings survive even if the program later ends
				// without passing through Dispose.
				DoSettingResourceWrite();
				// メニューの可否を判定する
				this.newMenuItem.Enabled   = true;
				this.openMenuItem.Enabled  = true;
				this.newToolBarButton.Enabled   = true;
				this.openToolBarButton.Enabled  = true;
				// Both execute menus are emptied first so the rebuild below does not stack new
				// entries on the old ones.
				this.executeMenuItem.MenuItems.Clear();
				this.executeContextMenu.MenuItems.Clear();
				if(settingResourceList.Contains("ExecuteName-0")) {
					for(int i = 0; settingResourceList.Contains("ExecuteName-" + i.ToString()); i++) {
						string nKey4ExecuteName = "ExecuteName-" + i.ToString();
						string prxStr =  "(&" + i + ")";
						if(i > 9) {
							if(i > 35) {
								prxStr = "";
							} else {
								prxStr = "(&" + (char)(i - 9 + 64) + ")";
							}
						}
						// MenuBar
						MenuItem menuItem4Execute = new MenuItem((string)settingResourceList[nKey4ExecuteName] + prxStr);
						menuItem4Execute.Index = i;
						menuItem4Execute.Click += new EventHandler(executeMenuItems_Click);
						this.executeMenuItem.MenuItems.Add(menuItem4Execute);
						// 右クリックメニュー
						MenuItem menuItem4Execute2 = new MenuItem((string)settingResourceList[nKey4ExecuteName]);
						menuItem4Execute2.Index = i;
						menuItem4Execute2.Click += new EventHandler(executeMenuItems_Click);
						this.executeContextMenu.MenuItems.Add(menuItem4Execute2);
					}
					isExecuteSettinged = true;
				} else {
					isExecuteSettinged = false;
					this.executeMenuItem.Enabled = false;
					this.executeToolBarButton.Enabled = false;
				}
				// A non-empty project name means a project is open, so its commands come back on;
				// the execute commands are enabled only when entries exist.
				if(MainForm.PROJECT_NAME.Length > 0) {
					projectMenuItem.Enabled = true;
					settingToolBarButton.Enabled = true;
					buildToolBarButton.Enabled = true;
					if(isExecuteSettinged) {
						executeMenuItem.Enabled = true;
						executeToolBarButton.Enabled = true;
					}
				}
			}
			settingDialog.Dispose();
		}
		// ツールバーのボタン
		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
			// The index counts separators too: 0 new, 1 open, 3 attributes, 5 build, 6 execute, 8
			// clear, with 2, 4 and 7 the separators. Inserting a button shifts every case after
			// it.
			int index = toolBar1.Buttons.IndexOf(e.Button);
			switch(index) {
				case 0:
					// 新規作成
					DoNew();
					break;
				case 1:
					// 既存プロジェクトを開く
					doOpen();
					break;
				case 3:
					// 属性登録
					DoAttributeSetting();
					break;
				case 5:
					// ビルド
					this.DoBuild(true);
					break;
				case 6:
					// 実行
					selectedExecuteItemIndex = 0;
					// Clicking the execute button itself always runs entry 0; the other entries
					// are reached through its drop-down, which goes through
					// executeMenuItems_Click.
					Thread subThread = new Thread(new ThreadStart(DoExecute));
					subThread.Start();
					break;
				case 8:
					// Consoleのクリア
					this.textBox1.Clear();
					break;
			}
		}
		// 属性設定
		private void DoAttributeSetting() {
			// Parses the .jam from disk again before showing the dialog, so the dialog starts from
			// what was last written, not from earlier state left in attManager.
			string jamPath = MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBinDirPath
				+ Path.DirectorySeparatorChar + MainForm.PROJECT_NAME + ".jam";
			this.attManager.DoParse(jamPath);

			// 属性の設定
			AttributeDialog attDialog = new AttributeDialog(this.attManager);
			attDialog.ShowDialog(this);
			if(attDialog.IsOKButtonClicked) {
				this.attManager.DoJAMWrite(jamPath);
			}
			attDialog.Dispose();
		}
		#endregion
		#region 各種リソースファイルの書込み処理
		/// <summary>
		/// ResourceWriter replaces the whole file, so every key the reader expects is written again
		/// on each save.
		/// </summary>
		private void DoMainResourceWrite() {
			IResourceWriter mainResWriter = null;
			try {
				mainResWriter = new ResourceWriter(Application.StartupPath + Path.DirectorySeparatorChar + MAIN_RESOURCE_FILE);
				// A minimized window reports a ClientSize that is not its normal size, so the size
				// read at startup is saved instead.
				if(this.WindowState == FormWindowState.Minimized) {
					mainResWriter.AddResource("width",  this.foreWidth);
					mainResWriter.AddResource("height", this.foreHeight);
				} else {
					mainResWriter.AddResource("width",  this.ClientSize.Width);
					mainResWriter.AddResource("height", this.ClientSize.Height);
				}
				mainResWriter.AddResource("x", 1);
				mainResWriter.AddResource("y", 2);
				// Writes the already-decremented counter, which is how each launch lowers the
				// stored value.
				mainResWriter.AddResource("z", lCnt);
			} catch(Exception) {
			} finally {
				if(mainResWriter != null) {
					mainResWriter.Close();
				}
			}
		}
		/// <summary>
		/// The inverse of the read step: each separator is doubled, so "C:\jdk" is stored as
		/// "C:\\jdk" and read back as "C:\jdk".
		/// </summary>
		private void DoSettingResourceWrite() {
			IResourceWriter settingResWriter = null;
			try {
				settingResWriter = new ResourceWriter(Application.StartupPath + Path.DirectorySeparatorChar + SETTING_RESOURCE_FILE);
				System.Collections.IDictionaryEnumerator settingEnum = this.settingResourceList.GetEnumerator();
				while(settingEnum.MoveNext()) {
					settingResWriter.AddResource(settingEnum.Key.ToString(), settingEnum.Value.ToString().Replace(Path.DirectorySeparatorChar.ToString(), Path.DirectorySeparatorChar.ToString() + Path.DirectorySeparatorChar.ToString()));
				}
				settingResWriter.Close();
			} catch(Exception) {
			} finally {
				if(settingResWriter != null) {
					settingResWriter.Close();
				}
			}
		}
		#endregion
		#region プロジェクトディレクトリの作成
		/// <summary>
		/// プロジェクトディレクトリを作成する
		/// </summary>
		/// <param name="projName">プロジェクト名</param>
		private void CreateProjectDirs(string projName) {
			// DirectoryInfo.Create does nothing for a directory that already exists, so Open also
			// uses this method to rebuild any missing subdirectory of an existing project.
			projDirInfo = new DirectoryInfo(appsDirInfo.FullName + Path.DirectorySeparatorChar + projName);
			projDirInfo.Create();
			DirectoryInfo subDir = new DirectoryInfo(projDirInfo.FullName + Path.DirectorySeparatorChar + projBinDirPath);	// bin
			subDir.Create();
			subDir = new DirectoryInfo(projDirInfo.FullName + Path.DirectorySeparatorChar + projBin2DirPath);		// bin2
			subDir.Create();
			subDir = new DirectoryInfo(projDirInfo.FullName + Path.DirectorySeparatorChar + projSrcDirPath);			// src
			subDir.Create();
			subDir = new DirectoryInfo(projDirInfo.FullName + Path.DirectorySeparatorChar + projLibDirPath);			// lib
			subDir.Create();
			subDir = new DirectoryInfo(projDirInfo.FullName + Path.DirectorySeparatorChar + projLibClassesDirPath);	// lib\classes
			subDir.Create();
			subDir = new DirectoryInfo(projDirInfo.FullName + Path.DirectorySeparatorChar + projResDirPath);			// res
			subDir.Create();
			subDir = new DirectoryInfo(projDirInfo.FullName + Path.DirectorySeparatorChar + projClassesDirPath);		// classes
			subDir.Create();
			subDir = new DirectoryInfo(projDirInfo.FullName + Path.DirectorySeparatorChar + projTmpClassesDirPath);	// tmp
			subDir.Create();
			subDir = new DirectoryInfo(projDirInfo.FullName + Path.DirectorySeparatorChar + projPPSrcDirPath);		// ppsrc
			subDir.Create();
		}
		#endregion
		#region コンパイル処理
		/// <summary>
		/// ビルド
		/// </summary>
		private void DoBuild(bool isBuild) {
			// The dialog is reset before the worker thread starts, and the worker starts before
			// ShowDialog blocks. The worker closes processDialog on every exit path, which ends
			// the modal loop here.
			this.isBuild = isBuild;
			// The new thread reads the isBuild field set above, so the field must be assigned
			// before Start.
			Thread subThread = new Thread(new ThreadStart(DoBuildProc));
			// ダイアログの生成
			processDialog.Message = "";
			processDialog.ProcessValue = 0;
			processDialog.IsCancel = false;
			subThread.Start();
			processDialog.ShowDialog(this);
		}
		private void DoBuildProc() {
			#region ビルド前の処理
			// cursorを変更
			this.Cursor = Cursors.WaitCursor;
			// テキストエリアへの出力
			this.textBox1.AppendText(Environment.NewLine);

			try {
				// プリプロセッサ実行のフラグ
				bool isUsedPP = false;
				// オブファスケート実行のフラグ
				bool useObfuscateStrategy = false;
				// コンパイルにエラーが発生したかどうかのフラグ
				bool isCompileError = false;

				// プロジェクトディレクトリ内の「classes」直下のファイルを一旦削除する
				AttributeManager correctAttManager;
				System.Text.StringBuilder cpSb = new System.Text.StringBuilder();
				String corePath = "";
				StreamReader errStreamReader = null;
				System.Text.StringBuilder pathBuilder = new System.Text.StringBuilder();
				// Every directory is built from projDirInfo, so a build started before New or Open
				// throws here and ends in the outer catch.
				System.IO.DirectoryInfo projSrcDirInfo       = new System.IO.DirectoryInfo(MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projSrcDirPath);
				System.IO.DirectoryInfo projPPSrcDirInfo     = new System.IO.DirectoryInfo(MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projPPSrcDirPath);
				System.IO.DirectoryInfo projLibDirInfo       = new System.IO.DirectoryInfo(MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projLibDirPath);
				System.IO.DirectoryInfo projClassesDirInfo   = new System.IO.DirectoryInfo(MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projClassesDirPath);
				string j2SDKRootPath = (string)settingResourceList["J2SDKRootPath"];
				StreamReader inStreamReader = null;
				Process proc4Obj = null;
				#endregion
				if(isBuild) {
					#region /classesの削除
					// classes, tmp and ppsrc are emptied before each full build so classes from
					// removed sources are not preverified and packaged again.
					DoDeleteFilesAndDirs(projClassesDirInfo.FullName);
					#endregion
					#region /tmpの削除
					DoDeleteFilesAndDirs(MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projTmpClassesDirPath);
					#endregion
					#region /ppsrcの削除
					DoDeleteFilesAndDirs(MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projPPSrcDirPath);
					#endregion
					#region プリプロセッサ処理中
					// The setting is read with ToString and no Contains check, so a missing
					// UsePreprocessor key throws and ends the build through the outer catch.
					if(settingResourceList["UsePreprocessor"].ToString().Equals("True")) {
						isUsedPP = true;
						processDialog.Message = "プリプロセッサ処理中...";

						try {
							// コメント構文を使用するか
							bool useCommentSyntax = false;
							if(settingResourceList.Contains("PreprocessorUseCommentSyntax") && settingResourceList["PreprocessorUseCommentSyntax"].ToString().Equals("True")) {
								useCommentSyntax = true;
							}
							// Starts at the source root with an empty relative path; DoPP4J
							// recurses through subdirectories and mirrors them under ppsrc.
							this.DoPP4J(projSrcDirInfo, projPPSrcDirInfo, "", useCommentSyntax);
							this.textBox1.AppendText("    プリプロセッサ処理をしたソースファイルを\"" + MainForm.projPPSrcDirPath + "\"に出力しました。" + Environment.NewLine);
						} catch(Exception ePP) {
							this.textBox1.AppendText(ePP.Message + Environment.NewLine);
							processDialog.Close();
							this.textBox1.AppendText("Error : プリプロセッサ処理中にエラーが発生しました。" + Environment.NewLine);
							ShowBuildErrorDialog();
							return;
						}
					}
					#endregion
					// A cancel pressed during preprocessing is seen here, before javac starts.
					if(processDialog.IsCancel) {
						this.textBox1.AppendText("ビルドはキャンセルされました。" + Environment.NewLine);
						this.Cursor = Cursors.Default;
						processDialog.Close();
						return;
					}
					#region コンパイル中
					processDialog.Message = "コンパイル処理中...";
					processDialog.ProcessValue = 10;
					// コンパイル
					try {
						// コマンドの生成
						proc4Obj = new Process();
						// Resolves to J2SDKRootPath, then the tool directory name, then
						// javacToolName.
						proc4Obj.StartInfo.FileName = j2SDKRootPath + Path.DirectorySeparatorChar + j2SDKToolDirName + Path.DirectorySeparatorChar + javacToolName;
						// CLASSPATH.txtがあるかどうかをチェック
						FileInfo classPathFileInfo = new FileInfo(MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBin2DirPath + Path.DirectorySeparatorChar + "CLASSPATH.txt");
						if(classPathFileInfo.Exists) {
							// The file's last line break is no part of the path.
							corePath = doRead(classPathFileInfo.FullName).Trim();
							this.textBox1.AppendText("    CLASSPATHを \"" + corePath + "\" に置き換えました。" + Environment.NewLine);
						} else {
							corePath = (string)settingResourceList["ClassPath"];
						}
						
						// Each jar and then each zip in lib is prefixed with Path.PathSeparator,
						// so the text can follow another path directly: a.jar and b.zip on Windows
						// give ";...\lib\a.jar;...\lib\b.zip".
						System.IO.FileInfo[] libFileJarFiles = projLibDirInfo.GetFiles("*.jar");
						for(int i = 0; i < libFileJarFiles.Length; i++) {
							pathBuilder.Append(System.IO.Path.PathSeparator + libFileJarFiles[i].FullName);
						}
						System.IO.FileInfo[] libFileZipFiles = projLibDirInfo.GetFiles("*.zip");
						for(int i = 0; i < libFileZipFiles.Length; i++) {
							pathBuilder.Append(System.IO.Path.PathSeparator + libFileZipFiles[i].FullName);
						}
						// Extra javac options come first, before -d, the boot class path and the
						// source list.
						if(settingResourceList["UseJavacOption"].ToString().Equals("True")) {
							// javacオプションを記述する
							cpSb.Append(settingResourceList["JavacOption"].ToString());
						}
						// The boot class path is corePath, then the lib classes directory, then
						// the lib archives. For example,
						// "core.jar;C:\p\lib\classes;C:\p\lib\a.jar" on Windows.
						cpSb.Append(" -d \"" + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projClassesDirPath + "\" -bootclasspath \"" + corePath + Path.PathSeparator + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projLibClassesDirPath + pathBuilder.ToString() + "\" ");
						// With preprocessing on, javac compiles the copies in ppsrc instead of the
						// originals in src.
						if(isUsedPP) {
							cpSb.Append(GetCompileJavaFilePaths(projPPSrcDirInfo.FullName));
						} else {
							cpSb.Append(GetCompileJavaFilePaths(projSrcDirInfo.FullName));
						}

						proc4Obj.StartInfo.Arguments = cpSb.ToString();
						proc4Obj.StartInfo.CreateNoWindow = true;
						proc4Obj.StartInfo.UseShellExecute = false;
						// Only standard error is redirected, and it is read to its end, which
						// returns once the tool closes that stream.
						proc4Obj.StartInfo.RedirectStandardError = true;
						this.textBox1.AppendText("\"" + proc4Obj.StartInfo.FileName + "\" " + proc4Obj.StartInfo.Arguments + Environment.NewLine);
						proc4Obj.Start();
						errStreamReader = proc4Obj.StandardError;
						string compileErrStr = "";
						// Any line at all on standard error counts as a failure; the flag is
						// shared by every later stage, so one message stops the build.
						while((compileErrStr = errStreamReader.ReadLine()) != null) {
							this.textBox1.AppendText(compileErrStr + Environment.NewLine);
							isCompileError = true;
						}
					} catch(Exception eCompile) {
						this.textBox1.AppendText(eCompile.Message + Environment.NewLine);
						processDialog.Close();
						this.textBox1.AppendText("Error : コンパイル処理中にエラーが発生しました。" + Environment.NewLine);
						ShowBuildErrorDialog();
						return;
					} finally {
						if(errStreamReader != null) {
							try {
								errStreamReader.Close();
							} catch(Exception) {
							}
						}
						if(proc4Obj != null) {
							try {
								proc4Obj.Close();
							} catch(Exception) {
							}
						}
					}

					// Stops after javac has run and its output has been shown, so every message
					// reaches the console before the error dialog appears.
					if(isCompileError) {
						processDialog.Close();
						this.textBox1.AppendText("Error : コンパイル処理中にエラーが発生しました。" + Environment.NewLine);
						ShowBuildErrorDialog();
						return;
					}
					processDialog.ProcessValue = 20;
					#endregion
					if(processDialog.IsCancel) {
						this.textBox1.AppendText("ビルドはキャンセルされました。" + Environment.NewLine);
						this.Cursor = Cursors.Default;
						processDialog.Close();
						return;
					}
					#region オブファスケート処理中
					if(settingResourceList["UseRetroGuard"].ToString().Equals("True")) {

						processDialog.Message = "オブファスケート処理中...";

						// オブファスケートを実行するかどうかをチェック
						useObfuscateStrategy = true;
						inStreamReader = null;
						proc4Obj = null;
						try {
							// 中間Jarファイルの生成
							// コマンドの生成
							proc4Obj = new Process();
							proc4Obj.StartInfo.FileName = j2SDKRootPath + Path.DirectorySeparatorChar + j2SDKToolDirName + Path.DirectorySeparatorChar + jarToolName;
							proc4Obj.StartInfo.Arguments = "-cf \"" + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBin2DirPath
								+ Path.DirectorySeparatorChar + "TMP_" + MainForm.PROJECT_NAME + ".jar\"  -C \"" + projClassesDirInfo.FullName
								+ "\" . -C \"" + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar
								+ MainForm.projLibClassesDirPath + "\" .";
							proc4Obj.StartInfo.CreateNoWindow = true;
							proc4Obj.StartInfo.UseShellExecute = false;
							proc4Obj.StartInfo.RedirectStandardError = true;
							proc4Obj.Start();
							inStreamReader = proc4Obj.StandardError;
							string jarErrStr = "";
							while((jarErrStr = inStreamReader.ReadLine()) != null) {
								this.textBox1.AppendText(jarErrStr + Environment.NewLine);
								isCompileError = true;
							}
							inStreamReader.Close();
							proc4Obj.Close();

							// isCompileError still carries earlier stages' result; it is false
							// here unless jar itself wrote to standard error.
							if(isCompileError) {
								processDialog.Close();
								this.textBox1.AppendText("Error : オブファスケート処理中にエラーが発生しました。" + Environment.NewLine);
								ShowBuildErrorDialog();
								return;
							}

							if(processDialog.IsCancel) {
								this.textBox1.AppendText("ビルドはキャンセルされました。" + Environment.NewLine);
								this.Cursor = Cursors.Default;
								processDialog.Close();
								return;
							}
							processDialog.ProcessValue = 30;
							// ProGuard JARを使用する（コマンドの生成）
							proc4Obj = new Process();
							proc4Obj.StartInfo.FileName = j2SDKRootPath + Path.DirectorySeparatorChar + j2SDKToolDirName + Path.DirectorySeparatorChar + javaToolName;
							// ProGuardの設定ファイルを作成
							System.IO.FileInfo proguardConfigFileInfo = new System.IO.FileInfo(MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBin2DirPath + Path.DirectorySeparatorChar + "ProGuard.config");
							// An old config is deleted first because File.OpenWrite does not
							// truncate an existing file.
							if(proguardConfigFileInfo.Exists) {
								proguardConfigFileInfo.Delete();
							}
							StreamWriter proguardWriter = null;
							try {
								// Under Mono Encoding.Default is UTF-8 with a byte order mark, which ProGuard
								// refuses, so UTF-8 is then written without it.
								proguardWriter = new StreamWriter(System.IO.File.OpenWrite(proguardConfigFileInfo.FullName), System.Text.Encoding.Default.GetPreamble().Length > 0 ? new System.Text.UTF8Encoding(false) : System.Text.Encoding.Default);
								System.Text.StringBuilder proguardSb = new System.Text.StringBuilder();
								System.Text.StringBuilder libJarSb = new System.Text.StringBuilder();
								libJarSb.Append("-libraryjars ");
								// The library list is joined with Path.PathSeparator. The trailing one is
								// trimmed below; with no lib files only corePath remains.
								libJarSb.Append(corePath + Path.PathSeparator);
								System.IO.FileInfo[] jarFiles = projLibDirInfo.GetFiles("*.jar");
								for(int i = 0; i < jarFiles.Length; i++) {
									libJarSb.Append(jarFiles[i].FullName + Path.PathSeparator);
								}
								System.IO.FileInfo[] zipFiles = projLibDirInfo.GetFiles("*.zip");
								for(int i = 0; i < zipFiles.Length; i++) {
									libJarSb.Append(zipFiles[i].FullName + Path.PathSeparator);
								}
								if(libJarSb.ToString().EndsWith(Path.PathSeparator.ToString())) {
									proguardSb.Append(libJarSb.ToString().Substring(0, libJarSb.Length - 1));
								} else {
									proguardSb.Append(libJarSb.ToString());
								}
								proguardSb.Append(Environment.NewLine);

								// Input is the temporary jar, output is bin2\TMP_<name>2.jar, and
								// the name mapping is written to bin2\ProGuard.log.
								proguardSb.Append("-injars \"" + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBin2DirPath + Path.DirectorySeparatorChar + "TMP_" + MainForm.PROJECT_NAME + ".jar\"" + Environment.NewLine);
								proguardSb.Append("-outjar \"" + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBin2DirPath + Path.DirectorySeparatorChar + "TMP_" + MainForm.PROJECT_NAME + "2.jar\"" + Environment.NewLine);
								proguardSb.Append("-printmapping \"" + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBin2DirPath + Path.DirectorySeparatorChar + "ProGuard.log\"" + Environment.NewLine);
								// The two keep lines protect every subclass of the named
								// application base class, public or not, so the entry class
								// survives shrinking under its own name.
								proguardSb.Append("-keep public class * extends com.nttdocomo.ui.IApplication" + Environment.NewLine);
								proguardSb.Append("-keep class * extends com.nttdocomo.ui.IApplication" + Environment.NewLine);
								proguardSb.Append("-dontusemixedcaseclassnames" + Environment.NewLine);
								proguardWriter.Write(proguardSb.ToString());
								proguardWriter.Flush();
							} catch(Exception) {
								processDialog.Close();
								this.textBox1.AppendText("Error : オブファスケート処理中にエラーが発生しました。" + Environment.NewLine);
								ShowBuildErrorDialog();
								return;
							} finally {
								if(proguardWriter != null) {
									proguardWriter.Close();
								}
							}

							// Runs the jar named by RetroGuardJarPath with java -jar, passing the
							// config file through the @ prefix.
							proc4Obj.StartInfo.Arguments = "-jar \"" + (string)settingResourceList["RetroGuardJarPath"] + "\" @\"" + MainForm.projDirInfo.FullName
								+ Path.DirectorySeparatorChar + MainForm.projBin2DirPath + Path.DirectorySeparatorChar + "ProGuard.config\"";
							proc4Obj.StartInfo.CreateNoWindow = true;
							proc4Obj.StartInfo.UseShellExecute = false;
							proc4Obj.StartInfo.RedirectStandardError = true;
							proc4Obj.Start();
							inStreamReader = proc4Obj.StandardError;
							string errLine = "";
							while((errLine = inStreamReader.ReadLine()) != null) {
								this.textBox1.AppendText(errLine + Environment.NewLine);
								isCompileError = true;
							}
							inStreamReader.Close();
							proc4Obj.Close();

							if(isCompileError) {
								processDialog.Close();
								this.textBox1.AppendText("Error : オブファスケート処理中にエラーが発生しました。" + Environment.NewLine);
								ShowBuildErrorDialog();
								return;
							}

							if(processDialog.IsCancel) {
								this.textBox1.AppendText("ビルドはキャンセルされました。" + Environment.NewLine);
								this.Cursor = Cursors.Default;
								processDialog.Close();
								return;
							}
							#region /classesの削除
							DoDeleteFilesAndDirs(projClassesDirInfo.FullName);
							#endregion

							// extjava.jar を実行する（コマンドの生成）
							proc4Obj = new Process();
							proc4Obj.StartInfo.FileName = j2SDKRootPath + Path.DirectorySeparatorChar + j2SDKToolDirName + Path.DirectorySeparatorChar + javaToolName;
							proc4Obj.StartInfo.Arguments = "-jar \"" + Application.StartupPath + Path.DirectorySeparatorChar + "extjava.jar\" \"" + MainForm.projDirInfo.FullName
								+ Path.DirectorySeparatorChar + MainForm.projBin2DirPath
								+ Path.DirectorySeparatorChar + "TMP_" + MainForm.PROJECT_NAME + "2.jar\" \"" + projClassesDirInfo.FullName + "\"";
							proc4Obj.StartInfo.CreateNoWindow = true;
							proc4Obj.StartInfo.UseShellExecute = false;
							proc4Obj.StartInfo.RedirectStandardError = true;
							proc4Obj.Start();
							inStreamReader = proc4Obj.StandardError;
							while((errLine = inStreamReader.ReadLine()) != null) {
								this.textBox1.AppendText(errLine + Environment.NewLine);
								isCompileError = true;
							}
							inStreamReader.Close();
							proc4Obj.Close();
							// Jarファイルの削除
							System.IO.FileInfo deleteJarFileInfo = new System.IO.FileInfo(MainForm.projDirInfo.FullName
								+ Path.DirectorySeparatorChar + MainForm.projBin2DirPath + Path.DirectorySeparatorChar + "TMP_" + MainForm.PROJECT_NAME + ".jar");
							// Both temporary jars are deleted before the error check, so they are
							// gone even when extjava.jar reported a problem.
							deleteJarFileInfo.Delete();
							deleteJarFileInfo = new System.IO.FileInfo(MainForm.projDirInfo.FullName
								+ Path.DirectorySeparatorChar + MainForm.projBin2DirPath + Path.DirectorySeparatorChar + "TMP_" + MainForm.PROJECT_NAME + "2.jar");
							deleteJarFileInfo.Delete();

							if(isCompileError) {
								processDialog.Close();
								this.textBox1.AppendText("Error : オブファスケート処理中にエラーが発生しました。" + Environment.NewLine);
								ShowBuildErrorDialog();
								return;
							}
						} catch(Exception errObj) {
							this.textBox1.AppendText(errObj.Message + Environment.NewLine);
							processDialog.Close();
							this.textBox1.AppendText("Error : オブファスケート処理中にエラーが発生しました。" + Environment.NewLine);
							ShowBuildErrorDialog();
							return;
						}
						this.textBox1.AppendText("    オブファスケート処理は正常に終了しました。" + Environment.NewLine);
					}
					#endregion
					if(processDialog.IsCancel) {
						this.textBox1.AppendText("ビルドはキャンセルされました。" + Environment.NewLine);
						this.Cursor = Cursors.Default;
						processDialog.Close();
						return;
					}
					#region Preverify処理中
					// Preverify reads the classes directory and writes to tmp, which is what
					// packaging then puts into the jar.
					processDialog.ProcessValue = 40;
					inStreamReader = null;
					proc4Obj = null;
					try {
						processDialog.Message = "Preverify処理中...";
						proc4Obj = new Process();
						proc4Obj.StartInfo.FileName = (string)settingResourceList["PreverifyToolPath"];
						// classpath \sample\lib\classes;%CLDC_CORE_JAR_PATH% -d  \sample\classes  \sample\classes

						// ProGuardを使用するかどうかで挙動が異なる
						string backCoreStr = "-classpath \"" + corePath + Path.PathSeparator + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projLibClassesDirPath + Path.PathSeparator + pathBuilder.ToString()
							+ "\" -d \"" + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projTmpClassesDirPath
							+ "\" \"" + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projClassesDirPath + "\"";
						if(!useObfuscateStrategy) {
							backCoreStr = backCoreStr + " \"" + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projLibClassesDirPath + "\"";
						}
						proc4Obj.StartInfo.Arguments = backCoreStr;
						proc4Obj.StartInfo.CreateNoWindow = true;
						proc4Obj.StartInfo.UseShellExecute = false;
						proc4Obj.StartInfo.RedirectStandardError = true;
						proc4Obj.Start();
						inStreamReader = proc4Obj.StandardError;
						string preverifyErrStr = "";
						while((preverifyErrStr = inStreamReader.ReadLine()) != null) {
							this.textBox1.AppendText(preverifyErrStr + Environment.NewLine);
							isCompileError = true;
						}
						// Unlike the other stages, the stream and process are closed only in the
						// finally block below, which also runs on this early return.
						if(isCompileError) {
							processDialog.Close();
							this.textBox1.AppendText("Error : Preverify処理中にエラーが発生しました。" + Environment.NewLine);
							ShowBuildErrorDialog();
							return;
						}
					} catch(Exception eCompile) {
						this.textBox1.AppendText(eCompile.Message + Environment.NewLine);
						processDialog.Close();
						this.textBox1.AppendText("Error : Preverify処理中にエラーが発生しました。" + Environment.NewLine);
						ShowBuildErrorDialog();
						return;
					} finally {
						if(inStreamReader != null) {
							try {
								inStreamReader.Close();
							} catch(Exception) {
							}
						}
						if(proc4Obj != null) {
							try {
								proc4Obj.Close();
							} catch(Exception) {
							}
						}
					}

					if(processDialog.IsCancel) {
						this.textBox1.AppendText("ビルドはキャンセルされました。" + Environment.NewLine);
						this.Cursor = Cursors.Default;
						processDialog.Close();
						return;
					}
					processDialog.ProcessValue = 50;
					#endregion
				}
				#region パッケージング処理中
				// Runs for both a full build and packaging alone; packaging alone uses whatever
				// the last preverify left in tmp.
				processDialog.Message = "パッケージング処理中...";
				// パッケージング
				inStreamReader = null;
				proc4Obj = null;
				try {
					proc4Obj = new Process();
					proc4Obj.StartInfo.FileName = j2SDKRootPath + Path.DirectorySeparatorChar + j2SDKToolDirName + Path.DirectorySeparatorChar + jarToolName;
					// -cfM writes bin2\<name>.jar without a manifest. It holds the preverified
					// classes from tmp and every file under the res directory, both at the jar's
					// root.
					proc4Obj.StartInfo.Arguments = "-cfM  \"" + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBin2DirPath + Path.DirectorySeparatorChar
						+ MainForm.PROJECT_NAME + ".jar\" -C \"" + MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar
						+ MainForm.projTmpClassesDirPath + "\" . -C \""
						+ MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projResDirPath + "\" .";
					proc4Obj.StartInfo.CreateNoWindow = true;
					proc4Obj.StartInfo.UseShellExecute = false;
					proc4Obj.StartInfo.RedirectStandardError = true;
					proc4Obj.Start();
					inStreamReader = proc4Obj.StandardError;
					string jarErrStr = "";
					while((jarErrStr = inStreamReader.ReadLine()) != null) {
						this.textBox1.AppendText(jarErrStr + Environment.NewLine);
						isCompileError = true;
					}
					inStreamReader.Close();
					proc4Obj.Close();

					if(isCompileError) {
						processDialog.Close();
						this.textBox1.AppendText("Error : パッケージング処理中にエラーが発生しました。" + Environment.NewLine);
						ShowBuildErrorDialog();
						return;
					}
				} catch(Exception) {
					processDialog.Close();
					this.textBox1.AppendText("Error : パッケージング処理中にエラーが発生しました。" + Environment.NewLine);
					ShowBuildErrorDialog();
					return;
				} finally {
					if(inStreamReader != null) {
						try {
							inStreamReader.Close();
						} catch(Exception) {
						}
					}
					if(proc4Obj != null) {
						try {
							proc4Obj.Close();
						} catch(Exception) {
						}
					}
				}
				if(processDialog.IsCancel) {
					this.textBox1.AppendText("ビルドはキャンセルされました。" + Environment.NewLine);
					this.Cursor = Cursors.Default;
					processDialog.Close();
					return;
				}
				processDialog.ProcessValue = 70;
				#endregion
				// Reads the source .jam in bin, puts in the new jar size and modification time,
				// and writes the result to bin2, so the bin copy keeps the user's attributes
				// unchanged.
				FileInfo jarFileInfo;
				try {
					processDialog.Message = "JAMファイル書換え処理中...";
					// サイズをJAMファイルに書き加える
					correctAttManager = new AttributeManager();
					correctAttManager.DoParse(MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBinDirPath + Path.DirectorySeparatorChar + MainForm.PROJECT_NAME + ".jam");
					jarFileInfo = new FileInfo(MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBin2DirPath + Path.DirectorySeparatorChar + MainForm.PROJECT_NAME + ".jar");
					correctAttManager.SetAppSize4Build(jarFileInfo.Length);
					correctAttManager.ReplaceLastModifiedTime();
					correctAttManager.DoJAMWrite(MainForm.projDirInfo.FullName + Path.DirectorySeparatorChar + MainForm.projBin2DirPath + Path.DirectorySeparatorChar + MainForm.PROJECT_NAME + ".jam");
				} catch(Exception) {
					processDialog.Close();
					this.textBox1.AppendText("Error : パッケージング処理中にエラーが発生しました。" + Environment.NewLine);
					ShowBuildErrorDialog();
					return;
				}

				processDialog.ProcessValue = 90;
				processDialog.ProcessValue = 100;
				// For example, 1536 bytes is shown as "1536 bytes(1.5KB)" and 2048 bytes as "2KB",
				// since the format drops trailing zero decimals.
				float fileSizeKB = (float)jarFileInfo.Length / 1024;
				this.textBox1.AppendText("ビルドしたJARファイルのサイズ : " + jarFileInfo.Length.ToString() + " bytes(" + fileSizeKB.ToString("####0.##") + "KB)" + Environment.NewLine);
				this.textBox1.AppendText("プロジェクト \"" + MainForm.PROJECT_NAME + "\" のビルドは正常に終了しました。" + Environment.NewLine);
				processDialog.Close();
				this.Cursor = Cursors.Default;
			} catch(Exception) {
				processDialog.Close();
				this.textBox1.AppendText("Error : ビルド処理中にエラーが発生しました。" + Environment.NewLine);
				ShowBuildErrorDialog();
				return;
			}
		}
		/// <summary>
		/// Collects every .java file depth first, each quoted and preceded by a space: src\A.java
		/// and src\p\B.java give ' "...\A.java" "...\p\B.java"'.
		/// </summary>
		private string GetCompileJavaFilePaths(string dirPath) {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(dirPath);
			System.IO.FileInfo[] srcFileInfos = dirInfo.GetFiles("*.java");
			for(int i = 0; i < srcFileInfos.Length; i++) {
				sb.Append(" \"" + srcFileInfos[i].FullName + "\"");
			}
			System.IO.DirectoryInfo[] childDirInfos = dirInfo.GetDirectories();
			for(int i = 0; i < childDirInfos.Length; i++) {
				sb.Append(GetCompileJavaFilePaths(childDirInfos[i].FullName));
			}
			return sb.ToString();
		}
		#endregion
		#region プリプロセッサ処理中
		/// <summary>
		/// Mirrors the source tree under ppDirInfo: with addDirPath "\p", src\p\B.java is parsed
		/// and written as ppsrc\p\B.java. Each call extends the relative path by one directory name
		/// for its recursion.
		/// </summary>
		private void DoPP4J(System.IO.DirectoryInfo baseDirInfo, System.IO.DirectoryInfo ppDirInfo, string addDirPath, bool isUseCommentSyntax) {
			try {
				PP4J.PP4J pp4j = new PP4J.PP4J();
				pp4j.IsUseCommentSyntax = isUseCommentSyntax;

				System.IO.DirectoryInfo subBaseDirInfo;
				System.IO.DirectoryInfo subPpDirInfo;
				if(addDirPath.Length > 0) {
					subBaseDirInfo = new DirectoryInfo(baseDirInfo.FullName + Path.DirectorySeparatorChar + addDirPath);
					subPpDirInfo = new DirectoryInfo(ppDirInfo.FullName + Path.DirectorySeparatorChar + addDirPath);
					subPpDirInfo.Create();
				} else {
					subBaseDirInfo = baseDirInfo;
					subPpDirInfo = ppDirInfo;
				}
				FileInfo[] srcFiles = subBaseDirInfo.GetFiles("*.java");
				for(int i = 0; i < srcFiles.Length; i++) {
					try {
						pp4j.DoParse(srcFiles[i].FullName);
					} catch(Exception pe) {
						// On a parse error the partly processed output is still written, so the
						// file can be inspected, and then the error is rethrown to DoBuildProc.
						pp4j.DoWrite(subPpDirInfo.FullName + Path.DirectorySeparatorChar + srcFiles[i].Name);
						throw pe;
					}
					pp4j.DoWrite(subPpDirInfo.FullName + Path.DirectorySeparatorChar + srcFiles[i].Name);
				}
				DirectoryInfo[] childDirs = subBaseDirInfo.GetDirectories();
				for(int i = 0; i < childDirs.Length; i++) {
					this.DoPP4J(baseDirInfo, ppDirInfo, addDirPath + Path.DirectorySeparatorChar + childDirs[i].Name, isUseCommentSyntax);
				}
			} catch(Exception e) {
				throw e;
			}
		}
		#endregion

		#region ビルドのクリーンアップ処理
		/// <summary>
		/// 引数に与えられたディレクトリ内にあるファイルを削除する
		/// </summary>
		/// <param name="dirPath"></param>
		private void DoDeleteFilesAndDirs(string dirPath) {
			// Empties the directory but keeps it; a directory that does not exist makes
			// GetDirectories throw, which ends the build.
			DirectoryInfo deleteDir = new System.IO.DirectoryInfo(dirPath);
			DirectoryInfo[] deleteDirInfos = deleteDir.GetDirectories();
			foreach(DirectoryInfo deleteDirInfo in deleteDirInfos) {
				deleteDirInfo.Delete(true);
			}
			FileInfo[] deleteFileInfos = deleteDir.GetFiles();
			foreach(FileInfo deleteFileInfo in deleteFileInfos) {
				deleteFileInfo.Delete();
			}
		}
		#endregion
		#region ダイアログの生成
		private void ShowBuildErrorDialog() {
			// The build thread shows it on the window's own thread: under Mono a dialog opened on
			// another thread stops the window's message loop.
			if(this.InvokeRequired) {
				// Invoke waits, so the build thread stays blocked until the message box is
				// dismissed.
				this.Invoke(new MethodInvoker(ShowBuildErrorDialog));
				return;
			}
			MessageBox.Show( this, "ビルド中にエラーが発生しました", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error );
			// Error exits leave the wait cursor set, so it is reset here, on the UI thread, after
			// the box closes.
			this.Cursor = Cursors.Default;
		}
		// 警告ダイアログ
		private void ShowWarningDialog(string message) {
			MessageBox.Show( this, message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning );
		}
		#endregion

		/// <summary>
		/// メニュー「コンソールクリア」
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void clearMenuItem_Click(object sender, System.EventArgs e) {
			this.textBox1.Clear();
		}

		/// <summary>
		/// メニュー「ビルド」
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buildMenuItem_Click(object sender, System.EventArgs e) {
			DoBuild(true);
		}

		/// <summary>
		/// Packages without compiling; if tmp is empty, for example in a fresh project, the jar
		/// holds only the res files.
		/// </summary>
		private void packageMenuItem_Click(object sender, System.EventArgs e) {
			DoBuild(false);
		}

		private void attributeMenuItem_Click(object sender, System.EventArgs e) {
			DoAttributeSetting();
		}

		private void aboutMenuItem_Click(object sender, System.EventArgs e) {
			// The dialog is disposed once it closes, since ShowDialog does not dispose a modal
			// form.
			AboutDialog aboutDialog = new AboutDialog();
			aboutDialog.ShowDialog(this);
			aboutDialog.Dispose();
		}

		private void executeMenuItems_Click(object sender, System.EventArgs e) {
			// Index equals the entry number given when the menus were built, so it selects the
			// ExecuteApplication-i and ExecuteArg-i keys.
			selectedExecuteItemIndex = ((MenuItem)sender).Index;
			Thread subThread = new Thread(new ThreadStart(DoExecute));
			subThread.Start();
		}

		private void DoExecute() {
			Process proc = null;
			System.IO.StreamReader executeStream = null;
			System.IO.StreamReader errorStream = null;
			try {
				proc = new Process();
				// A missing ExecuteArg-i key leaves exeArgs null, so the first Replace throws and
				// the catch reports the error on the console.
				string exeName = (string)settingResourceList["ExecuteApplication-" + selectedExecuteItemIndex.ToString()];
				proc.StartInfo.FileName = exeName;
				string exeArgs = (string)settingResourceList["ExecuteArg-" + selectedExecuteItemIndex.ToString()];
				// With project Foo, "%PROJ-BIN%\%PROJ-NAME%.jam" becomes "<apps>\Foo\<bin2
				// name>\Foo.jam"; the placeholders are case-sensitive.
				exeArgs = exeArgs.Replace("%PROJ-BIN%", projDirInfo.FullName + Path.DirectorySeparatorChar + projBin2DirPath);
				exeArgs = exeArgs.Replace("%PROJ-NAME%", PROJECT_NAME);
				exeArgs = exeArgs.Replace("%PROJ-DIR%", MainForm.projDirInfo.FullName);
				proc.StartInfo.Arguments = exeArgs;
				this.textBox1.AppendText(Environment.NewLine + "\"" + exeName + "\" " + exeArgs + Environment.NewLine);
				proc.StartInfo.CreateNoWindow = true;
				proc.StartInfo.UseShellExecute = false;
				proc.StartInfo.RedirectStandardError = true;
				proc.StartInfo.RedirectStandardOutput = true;
				proc.Start();
				executeStream = proc.StandardOutput;
				errorStream = proc.StandardError;
				// Standard error is read on its own thread while this thread reads standard
				// output, so neither pipe fills and stalls the child process.
				StreamReadThread rt = new StreamReadThread();
				rt.ReadStreamThreadParent = this;
				rt.Reader = errorStream;
				Thread errorReadThread = new Thread(new ThreadStart(rt.DoStreamRead));
				errorReadThread.Start();
				string readStr;
				while((readStr = executeStream.ReadLine()) != null) {
					this.textBox1.AppendText(readStr + Environment.NewLine);
				}
				// stderr is read to its end before the streams are closed, or its last lines are lost.
				errorReadThread.Join();
				proc.Close();
			} catch(Exception ex) {
				this.textBox1.AppendText(ex.Message + Environment.NewLine + "Error : 実行中にエラーが発生しました。" + Environment.NewLine);
			} finally {
				if(executeStream != null) {
					try {
						executeStream.Close();
					} catch(Exception) {
					}
				}
				if(errorStream != null) {
					try {
						errorStream.Close();
					} catch(Exception) {
					}
				}
				try {
					proc.Close();
				} catch(Exception) {
				}
			}
		}
		private void copyMenuItem_Click(object sender, System.EventArgs e) {
			this.textBox1.Copy();
		}
		private void selectAllMenuItem_Click(object sender, System.EventArgs e) {
			this.textBox1.SelectAll();
		}
		private void contextMenu1_Popup(object sender, System.EventArgs e) {
			// Copy is offered only when there is selected text in the console.
			if(this.textBox1.SelectedText.Length > 0) {
				this.copyMenuItem.Enabled = true;
			} else {
				this.copyMenuItem.Enabled = false;
			}
		}

		/// <summary>
		/// 指定したパス上のテキストファイルを読み込む
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private string doRead(string path) {
			// Reads the whole file with the system default encoding; errors are rethrown, and the
			// reader is closed in the finally.
			StreamReader reader = null;
			string readStr = null;
			try {
				reader = new StreamReader(System.IO.File.OpenRead(path), System.Text.Encoding.Default);
				readStr = reader.ReadToEnd();

				return readStr;
			} catch(Exception) {
				throw;
			} finally {
				if(reader != null) {
					reader.Close();
				}
			}
		}
		/// <summary>
		/// Appends the text exactly as given with no line break added; callers supply their own
		/// line endings.
		/// </summary>
		public void Append4ReadString(string text) {
			this.textBox1.AppendText(text);
		}
		/// <summary>
		/// The build thread sets the cursor as well, so it is set on the window's own thread.
		/// </summary>
		public new Cursor Cursor {
			get { return base.Cursor; }
			set {
				if(this.InvokeRequired) {
					// BeginInvoke returns at once; during a build the change is applied when the
					// UI thread next handles messages, inside the progress dialog's modal loop.
					this.BeginInvoke(new MethodInvoker(delegate { base.Cursor = value; }));
				} else {
					base.Cursor = value;
				}
			}
		}
	}
}
