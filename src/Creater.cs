/*
 * Collects page size, line spacing, font, margins and header/footer text, and on confirmation
 * writes novel.pdf from the text files under pdf\temppdf using iTextSharp. Settings persist in
 * pdf\pdf.ini, and the map from font names to font files is cached in pdf\fonts.ini so the system
 * font folder is scanned only when that cache is missing, unreadable or refreshed. On start, the
 * constructor loads fonts first and then settings. The confirm button saves the settings, resolves
 * a font file and opens the document. It then writes a cover from book.txt, and one chapter per
 * line of volume.txt, whose sections come from list.txt and numbered content files.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace PDFCreater
{
	/// <summary>
	/// 生成電子書主窗口
	/// </summary>
	public class Creater : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ComboBox cbDefault;
		private System.Windows.Forms.NumericUpDown dblHeight;
		private System.Windows.Forms.NumericUpDown dblWidth;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ListBox lbFontSize;
		private System.Windows.Forms.ListBox lbFontStyle;
		private System.Windows.Forms.ListBox lbFontFamily;
		private System.Windows.Forms.TextBox txtFontSize;
		private System.Windows.Forms.TextBox txtFontStyle;
		private System.Windows.Forms.TextBox txtFontFamily;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.TextBox pdBottom;
		private System.Windows.Forms.TextBox pdLeft;
		private System.Windows.Forms.TextBox pdRight;
		private System.Windows.Forms.TextBox pdTop;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox cbPageHead;
		private System.Windows.Forms.TextBox txtPageHead;
		private System.Windows.Forms.Button btnEnter;
		private System.Windows.Forms.Button btnEsc;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.NumericUpDown dblLineHeight;
		private System.Windows.Forms.Label lbRelist;
		
		/// <summary>
		/// 系統字體列表
		/// </summary>
		readonly SortedList fontList=new SortedList();
		private System.Windows.Forms.ProgressBar prbProgress;
		private System.Windows.Forms.CheckBox cbPageFoot;
		private System.Windows.Forms.TextBox txtPageFoot;
		public Creater()
		{
			// The controls must exist before setFont fills lbFontFamily.
			InitializeComponent();
			// 加載字體
			setFont();
			//加載配置
			try{
				// Runs after setFont because setting txtFontFamily.Text fires TextChanged, which
				// looks the name up in lbFontFamily. Any exception while reading or applying
				// pdf.ini lands in the catch. setconfig then rewrites the file from the controls
				// as they now stand, including fields this call already changed.
				getconfig();
			}
			catch{
				//初次使用的時候需要配置文件
				setconfig();
			}
		}
		/// <summary>
		/// 配置字體文件
		/// </summary>
		void setFont()
		{
			string file=string.Format(@"{0}\pdf\fonts.ini",Environment.CurrentDirectory);
			// When the cached list fails to parse, the rescan starts from a cleared fontList, so
			// entries partly added from the bad file are dropped. The list box is cleared here
			// because setFontFamilyList only appends.
			if (File.Exists(file))
			{
				try{
					setFontFamilyList(file);
				}
				catch{
					MessageBox.Show("字体配置文件出错，将尝试重新配置字体文件，需要一些等待时间。");
					lbFontFamily.Items.Clear();
					setFontFamilyList();
				}
			}
			else
			{
				setFontFamilyList();
			}
		}
		/// <summary>
		/// 加載系統字體
		/// </summary>
		void setFontFamilyList()
		{
			//获得系统字体文件夹，一般情况下为C:\\Windows\\Fonts
			string sysRoot = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
			//获得系统字体文件集合
			string[] fileCollection = Directory.GetFiles(sysRoot,"*.tt*");
			// Each file becomes a vFont whose Name and FontFile are read below. The progress bar
			// steps once per file, up to the file count.
			vFont[] vfonts=new vFont[fileCollection.Length];
			prbProgress.Visible=true;
			prbProgress.Value=0;
			prbProgress.Maximum=fileCollection.Length;
			fontList.Clear();
			//将当前字体文件添加到数组中
			for (int i = 0; i < fileCollection.Length; i++)
			{
				vfonts[i]=new vFont(fileCollection[i]);
				prbProgress.PerformStep();
			}
			// When several files report the same Name, only the first in directory order is kept.
			// The SortedList indexer returns null for a missing key, which avoids the exception
			// Add throws on duplicates.
			foreach (vFont f in vfonts)
			{
				if (fontList[f.Name]==null)
				{
					fontList.Add(f.Name,f.FontFile);
				}
			}
			// SortedList keeps its keys ordered, so the list box shows names sorted.
			for (int i = 0; i < fontList.Count; i++)
			{
				lbFontFamily.Items.Add(fontList.GetKey(i));
			}
			// Written back so the next start reads the cache instead of opening every font file.
			fontconfig(fontList);
			prbProgress.Visible=false;
		}
		/// <summary>
		/// Reads "name=file;" entries. Newlines are removed first, so the entries may be on one
		/// line or on many.
		/// </summary>
		void setFontFamilyList(string file)
		{
			if (!File.Exists(file))
			{
				return;
			}
			//获得系统字体文件夹，一般情况下为C:\\Windows\\Fonts
			string sysRoot = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
			//获得系统字体文件集合
			string[] fileCollection;
			using(StreamReader sr=new StreamReader(file))
			{
				//读取配置字体信息
				string info=sr.ReadToEnd().Replace(Environment.NewLine,"");
				//分割成单个字体
				fileCollection = info.Split(new char[]{';'},StringSplitOptions.RemoveEmptyEntries);
			}
			//加入字体名称和文件名（含路径）对
			for (int i = 0; i < fileCollection.Length; i++)
			{
				// For example, "宋体=simsun.ttc;" gives key 宋体 with the Fonts folder path prepended
				// to simsun.ttc. A repeated name or an entry without '=' throws here, which
				// setFont catches to trigger a rescan.
				fontList.Add(fileCollection[i].Split('=')[0],string.Format(@"{0}\{1}",sysRoot,fileCollection[i].Split('=')[1]));
				lbFontFamily.Items.Add(fileCollection[i].Split('=')[0]);
			}
		}
		/// <summary>
		/// 配置系统字体
		/// </summary>
		/// <param name="list"></param>
		static void fontconfig(SortedList list)
		{
			string file=string.Format(@"{0}\pdf\fonts.ini",Environment.CurrentDirectory);
			// The trailing separator makes Replace strip the folder and its backslash, so each
			// path is stored as a bare file name that setFontFamilyList(string) rejoins with the
			// folder.
			string sysRoot = string.Format("{0}{1}",Environment.GetFolderPath(Environment.SpecialFolder.Fonts),Path.DirectorySeparatorChar);
			using (StreamWriter sw=new StreamWriter(file,false))
			{
				for (int i = 0; i < list.Count; i++)
				{
					sw.WriteLine(string.Format("{0}={1};",list.GetKey(i),list[list.GetKey(i)].ToString().Replace(sysRoot,"")));
				}
			}
		}
		
		/// <summary>
		/// 配置參數
		/// </summary>
		void setconfig()
		{
			// Every value ends with ';', the separator getconfig splits on. The margins are
			// written as raw text, and the three numbers as decimals.
			string file=string.Format(@"{0}\pdf\pdf.ini",Environment.CurrentDirectory);
			using (StreamWriter sw=new StreamWriter(file,false))
			{
				sw.WriteLine("[Parameters]");
				sw.WriteLine(string.Format(@"FontFamily={0};",txtFontFamily.Text));
				sw.WriteLine(string.Format(@"FontSize={0};",txtFontSize.Text));
				sw.WriteLine(string.Format(@"FontStyle={0};",txtFontStyle.Text));
				sw.WriteLine(string.Format(@"Width={0};",dblWidth.Value));
				sw.WriteLine(string.Format(@"Height={0};",dblHeight.Value));
				sw.WriteLine(string.Format(@"LineHeight={0};",dblLineHeight.Value));
				sw.WriteLine(string.Format(@"MarginBottom={0};",pdBottom.Text));
				sw.WriteLine(string.Format(@"MarginTop={0};",pdTop.Text));
				sw.WriteLine(string.Format(@"MarginLeft={0};",pdLeft.Text));
				sw.WriteLine(string.Format(@"MarginRight={0};",pdRight.Text));
				sw.WriteLine(string.Format(@"IsHead={0};",(cbPageHead.Checked?"1":"0")));
				sw.WriteLine(string.Format(@"IsFoot={0};",(cbPageFoot.Checked?"1":"0")));
				// '=' and ';' are the ini delimiters, so they are escaped. Line breaks are not
				// escaped, and getconfig strips them, so a multi-line header comes back on one
				// line.
				sw.WriteLine(string.Format(@"PageHead={0};",txtPageHead.Text.Replace("=","%3D").Replace(";","%3B")));
				sw.WriteLine(string.Format(@"PageFoot={0};",txtPageFoot.Text.Replace("=","%3D").Replace(";","%3B")));
				
			}
		}
		/// <summary>
		/// 讀取配置
		/// </summary>
		void getconfig()
		{
			string file=string.Format(@"{0}\pdf\pdf.ini",Environment.CurrentDirectory);
			if (!File.Exists(file))
			{
				// Controls keep their designer defaults. Because this return is not an exception,
				// pdf.ini is first written when the user confirms.
				return;
			}
			SortedList list=new SortedList();
			using (StreamReader sr=new StreamReader(file))
			{
				//讀取配置信息
				string info=sr.ReadToEnd().Replace("[Parameters]","").Replace(Environment.NewLine,"");
				//分割成單個配置信息
				string[] items = info.Split(new char[]{';'},StringSplitOptions.RemoveEmptyEntries);
				foreach (string s in items)
				{
					// Only the text before the first '=' and between the first and second '=' is
					// kept. A key that appears twice makes Add throw.
					list.Add(s.Split('=')[0],s.Split('=')[1]);
				}
			}
			// A missing key yields null, which Convert.ToDecimal turns into 0. A value above a
			// control's Maximum throws and falls to the constructor's catch.
			dblHeight.Value=Convert.ToDecimal(list["Height"]);
			dblWidth.Value=Convert.ToDecimal(list["Width"]);
			dblLineHeight.Value=Convert.ToDecimal(list["LineHeight"]);
			txtFontFamily.Text=(string)list["FontFamily"];
			txtFontSize.Text=(string)list["FontSize"];
			txtFontStyle.Text=(string)list["FontStyle"];
			
			pdBottom.Text=(string)list["MarginBottom"];
			pdTop.Text=(string)list["MarginTop"];
			pdLeft.Text=(string)list["MarginLeft"];
			pdRight.Text=(string)list["MarginRight"];
			
			// Only the exact text "1" counts as checked.
			cbPageHead.Checked=((string)list["IsHead"]=="1");
			cbPageFoot.Checked=((string)list["IsFoot"]=="1");
			txtPageHead.Text=((string)list["PageHead"]).Replace("%3D","=").Replace("%3B",";");
			// Enabled is set directly, since assigning Checked its current value raises no
			// CheckedChanged.
			txtPageHead.Enabled=((string)list["IsHead"]=="1");
			txtPageFoot.Text=((string)list["PageFoot"]).Replace("%3D","=").Replace("%3B",";");
			txtPageFoot.Enabled=((string)list["IsFoot"]=="1");
			
			foreach (object o in cbDefault.Items)
			{
				int v=getDefaultValue((string)o);
				// Presets are matched by area only, so swapped sides still match. For example,
				// 842x595 matches A4 (500990). 6寸 and Sony PRS-505 share 380*255, so the earlier
				// entry, 6寸, is chosen.
				if (v==Convert.ToInt32(dblHeight.Value)*Convert.ToInt32(dblWidth.Value))
				{
					cbDefault.SelectedItem=o;
					break;
				}
			}
			//選中預設會重設寬高，恢復保存的寬高
			dblHeight.Value=Convert.ToDecimal(list["Height"]);
			dblWidth.Value=Convert.ToDecimal(list["Width"]);
		}
		
		/// <summary>
		/// Returns the preset's width times height, for comparison in getconfig. For example, 7寸
		/// gives 318*445 = 141510. A name outside the switch gives 0.
		/// </summary>
		static int getDefaultValue(string s)
		{
			int n=0;
			switch (s)
			{
				case "A4":
					n=595*842;
					break;
				case "5寸":
					n=318*223;
					break;
				case "6寸":
					n=380*255;
					break;
				case "7寸":
					n=445*318;
					break;
				case "8寸":
					n=508*312;
					break;
				case "Sony PRS-505":
					n=380*255;
					break;
				case "亚马逊KINDLE DX":
					n=660*445;
					break;
			}
			return n;
		}
		
		#region Windows 窗體設計器生成的代碼
		/// <summary>
		/// 釋放所有正在使用的資源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Creater));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.dblLineHeight = new System.Windows.Forms.NumericUpDown();
			this.cbDefault = new System.Windows.Forms.ComboBox();
			this.dblHeight = new System.Windows.Forms.NumericUpDown();
			this.dblWidth = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.lbRelist = new System.Windows.Forms.Label();
			this.lbFontSize = new System.Windows.Forms.ListBox();
			this.lbFontStyle = new System.Windows.Forms.ListBox();
			this.lbFontFamily = new System.Windows.Forms.ListBox();
			this.txtFontSize = new System.Windows.Forms.TextBox();
			this.txtFontStyle = new System.Windows.Forms.TextBox();
			this.txtFontFamily = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.pdBottom = new System.Windows.Forms.TextBox();
			this.pdLeft = new System.Windows.Forms.TextBox();
			this.pdRight = new System.Windows.Forms.TextBox();
			this.pdTop = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.cbPageFoot = new System.Windows.Forms.CheckBox();
			this.cbPageHead = new System.Windows.Forms.CheckBox();
			this.txtPageFoot = new System.Windows.Forms.TextBox();
			this.txtPageHead = new System.Windows.Forms.TextBox();
			this.btnEnter = new System.Windows.Forms.Button();
			this.btnEsc = new System.Windows.Forms.Button();
			this.prbProgress = new System.Windows.Forms.ProgressBar();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dblLineHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dblHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dblWidth)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.Controls.Add(this.dblLineHeight);
			this.groupBox1.Controls.Add(this.cbDefault);
			this.groupBox1.Controls.Add(this.dblHeight);
			this.groupBox1.Controls.Add(this.dblWidth);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label13);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(360, 86);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "尺寸";
			// 
			// dblLineHeight
			// 
			this.dblLineHeight.Location = new System.Drawing.Point(283, 23);
			this.dblLineHeight.Name = "dblLineHeight";
			this.dblLineHeight.Size = new System.Drawing.Size(53, 21);
			this.dblLineHeight.TabIndex = 4;
			this.dblLineHeight.Value = new System.Decimal(new int[] {
			20,
			0,
			0,
			0});
			// 
			// cbDefault
			// 
			this.cbDefault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDefault.FormattingEnabled = true;
			this.cbDefault.Items.AddRange(new object[] {
			"A4",
			"5寸",
			"6寸",
			"7寸",
			"8寸",
			"Sony PRS-505",
			"亚马逊KINDLE DX"});
			this.cbDefault.Location = new System.Drawing.Point(65, 22);
			this.cbDefault.Name = "cbDefault";
			this.cbDefault.Size = new System.Drawing.Size(127, 20);
			this.cbDefault.TabIndex = 1;
			this.cbDefault.SelectedIndex = 0;
			this.cbDefault.SelectedIndexChanged += new System.EventHandler(this.cbDefault_SelectedIndexChanged);
			// 
			// dblHeight
			// 
			this.dblHeight.Location = new System.Drawing.Point(233, 55);
			this.dblHeight.Maximum = new System.Decimal(new int[] {
			10000,
			0,
			0,
			0});
			this.dblHeight.Name = "dblHeight";
			this.dblHeight.Size = new System.Drawing.Size(53, 21);
			this.dblHeight.TabIndex = 3;
			this.dblHeight.Value = new System.Decimal(new int[] {
			842,
			0,
			0,
			0});
			// 
			// dblWidth
			// 
			this.dblWidth.Location = new System.Drawing.Point(65, 55);
			this.dblWidth.Maximum = new System.Decimal(new int[] {
			10000,
			0,
			0,
			0});
			this.dblWidth.Name = "dblWidth";
			this.dblWidth.Size = new System.Drawing.Size(53, 21);
			this.dblWidth.TabIndex = 2;
			this.dblWidth.Value = new System.Decimal(new int[] {
			595,
			0,
			0,
			0});
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(174, 57);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(53, 12);
			this.label2.TabIndex = 1;
			this.label2.Text = "高度(&H):";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(224, 25);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(53, 12);
			this.label13.TabIndex = 0;
			this.label13.Text = "行距(&Q):";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 25);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(53, 12);
			this.label3.TabIndex = 0;
			this.label3.Text = "预设(&D):";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(292, 57);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(29, 12);
			this.label5.TabIndex = 0;
			this.label5.Text = "像素";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(124, 57);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(29, 12);
			this.label4.TabIndex = 0;
			this.label4.Text = "像素";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 57);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(53, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "宽度(&W):";
			// 
			// groupBox2
			// 
			this.groupBox2.BackColor = System.Drawing.Color.Transparent;
			this.groupBox2.Controls.Add(this.lbRelist);
			this.groupBox2.Controls.Add(this.lbFontSize);
			this.groupBox2.Controls.Add(this.lbFontStyle);
			this.groupBox2.Controls.Add(this.lbFontFamily);
			this.groupBox2.Controls.Add(this.txtFontSize);
			this.groupBox2.Controls.Add(this.txtFontStyle);
			this.groupBox2.Controls.Add(this.txtFontFamily);
			this.groupBox2.Controls.Add(this.label8);
			this.groupBox2.Controls.Add(this.label7);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Location = new System.Drawing.Point(12, 104);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(360, 144);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "字体";
			// 
			// lbRelist
			// 
			this.lbRelist.AutoSize = true;
			this.lbRelist.BackColor = System.Drawing.Color.Transparent;
			this.lbRelist.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lbRelist.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.lbRelist.ForeColor = System.Drawing.Color.Blue;
			this.lbRelist.Location = new System.Drawing.Point(47, 15);
			this.lbRelist.Name = "lbRelist";
			this.lbRelist.Padding = new System.Windows.Forms.Padding(1);
			this.lbRelist.Size = new System.Drawing.Size(79, 14);
			this.lbRelist.TabIndex = 11;
			this.lbRelist.Text = "重新加载字体";
			this.lbRelist.Click += new System.EventHandler(this.lbRelist_Click);
			// 
			// lbFontSize
			// 
			this.lbFontSize.FormattingEnabled = true;
			this.lbFontSize.ItemHeight = 12;
			this.lbFontSize.Items.AddRange(new object[] {
			"8",
			"9",
			"10",
			"11",
			"12",
			"14",
			"16",
			"18",
			"20",
			"22",
			"24",
			"26",
			"28",
			"36",
			"48",
			"72"});
			this.lbFontSize.Location = new System.Drawing.Point(283, 59);
			this.lbFontSize.Name = "lbFontSize";
			this.lbFontSize.Size = new System.Drawing.Size(61, 76);
			this.lbFontSize.TabIndex = 10;
			this.lbFontSize.SelectedIndexChanged += new System.EventHandler(this.lbFontSize_SelectedIndexChanged);
			// 
			// lbFontStyle
			// 
			this.lbFontStyle.FormattingEnabled = true;
			this.lbFontStyle.ItemHeight = 12;
			this.lbFontStyle.Items.AddRange(new object[] {
			"常规",
			"斜体",
			"粗体",
			"粗斜体"});
			this.lbFontStyle.Location = new System.Drawing.Point(165, 59);
			this.lbFontStyle.Name = "lbFontStyle";
			this.lbFontStyle.Size = new System.Drawing.Size(112, 76);
			this.lbFontStyle.TabIndex = 8;
			this.lbFontStyle.SelectedIndexChanged += new System.EventHandler(this.lbFontStyle_SelectedIndexChanged);
			// 
			// lbFontFamily
			// 
			this.lbFontFamily.FormattingEnabled = true;
			this.lbFontFamily.ItemHeight = 12;
			this.lbFontFamily.Location = new System.Drawing.Point(6, 59);
			this.lbFontFamily.Name = "lbFontFamily";
			this.lbFontFamily.Size = new System.Drawing.Size(153, 76);
			this.lbFontFamily.TabIndex = 6;
			this.lbFontFamily.SelectedIndexChanged += new System.EventHandler(this.lbFontFamily_SelectedIndexChanged);
			// 
			// txtFontSize
			// 
			this.txtFontSize.Location = new System.Drawing.Point(283, 32);
			this.txtFontSize.Name = "txtFontSize";
			this.txtFontSize.ReadOnly = true;
			this.txtFontSize.Size = new System.Drawing.Size(61, 21);
			this.txtFontSize.TabIndex = 9;
			this.txtFontSize.Text = "14";
			// 
			// txtFontStyle
			// 
			this.txtFontStyle.Location = new System.Drawing.Point(165, 32);
			this.txtFontStyle.Name = "txtFontStyle";
			this.txtFontStyle.ReadOnly = true;
			this.txtFontStyle.Size = new System.Drawing.Size(112, 21);
			this.txtFontStyle.TabIndex = 7;
			this.txtFontStyle.Text = "常规";
			// 
			// txtFontFamily
			// 
			this.txtFontFamily.Location = new System.Drawing.Point(6, 32);
			this.txtFontFamily.Name = "txtFontFamily";
			this.txtFontFamily.Size = new System.Drawing.Size(153, 21);
			this.txtFontFamily.TabIndex = 5;
			this.txtFontFamily.Text = "宋体";
			this.txtFontFamily.TextChanged += new System.EventHandler(this.txtFontFamily_TextChanged);
			this.txtFontFamily.Leave += new System.EventHandler(this.txtFontFamily_Leave);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(281, 17);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(35, 12);
			this.label8.TabIndex = 0;
			this.label8.Text = "大小:";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(157, 17);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(35, 12);
			this.label7.TabIndex = 0;
			this.label7.Text = "字形:";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(6, 17);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(35, 12);
			this.label6.TabIndex = 0;
			this.label6.Text = "字体:";
			// 
			// groupBox3
			// 
			this.groupBox3.BackColor = System.Drawing.Color.Transparent;
			this.groupBox3.Controls.Add(this.pdBottom);
			this.groupBox3.Controls.Add(this.pdLeft);
			this.groupBox3.Controls.Add(this.pdRight);
			this.groupBox3.Controls.Add(this.pdTop);
			this.groupBox3.Controls.Add(this.label12);
			this.groupBox3.Controls.Add(this.label11);
			this.groupBox3.Controls.Add(this.label10);
			this.groupBox3.Controls.Add(this.label9);
			this.groupBox3.Location = new System.Drawing.Point(378, 12);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(358, 86);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "边距(像素)";
			// 
			// pdBottom
			// 
			this.pdBottom.Location = new System.Drawing.Point(78, 48);
			this.pdBottom.Name = "pdBottom";
			this.pdBottom.Size = new System.Drawing.Size(67, 21);
			this.pdBottom.TabIndex = 12;
			this.pdBottom.Text = "30";
			this.pdBottom.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.pdBottom.Leave += new System.EventHandler(this.pdBottom_Leave);
			// 
			// pdLeft
			// 
			this.pdLeft.Location = new System.Drawing.Point(225, 21);
			this.pdLeft.Name = "pdLeft";
			this.pdLeft.Size = new System.Drawing.Size(63, 21);
			this.pdLeft.TabIndex = 13;
			this.pdLeft.Text = "30";
			this.pdLeft.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.pdLeft.Leave += new System.EventHandler(this.pdLeft_Leave);
			// 
			// pdRight
			// 
			this.pdRight.Location = new System.Drawing.Point(225, 48);
			this.pdRight.Name = "pdRight";
			this.pdRight.Size = new System.Drawing.Size(63, 21);
			this.pdRight.TabIndex = 14;
			this.pdRight.Text = "30";
			this.pdRight.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.pdRight.Leave += new System.EventHandler(this.pdRight_Leave);
			// 
			// pdTop
			// 
			this.pdTop.Location = new System.Drawing.Point(78, 21);
			this.pdTop.Name = "pdTop";
			this.pdTop.Size = new System.Drawing.Size(67, 21);
			this.pdTop.TabIndex = 11;
			this.pdTop.Text = "30";
			this.pdTop.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.pdTop.Leave += new System.EventHandler(this.pdTop_Leave);
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(178, 24);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(41, 12);
			this.label12.TabIndex = 0;
			this.label12.Text = "左(&L):";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(178, 51);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(41, 12);
			this.label11.TabIndex = 0;
			this.label11.Text = "右(&R):";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(31, 51);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(41, 12);
			this.label10.TabIndex = 0;
			this.label10.Text = "下(B):";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(31, 24);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(41, 12);
			this.label9.TabIndex = 0;
			this.label9.Text = "上(&T):";
			// 
			// groupBox4
			// 
			this.groupBox4.BackColor = System.Drawing.Color.Transparent;
			this.groupBox4.Controls.Add(this.cbPageFoot);
			this.groupBox4.Controls.Add(this.cbPageHead);
			this.groupBox4.Controls.Add(this.txtPageFoot);
			this.groupBox4.Controls.Add(this.txtPageHead);
			this.groupBox4.Location = new System.Drawing.Point(378, 104);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(358, 144);
			this.groupBox4.TabIndex = 3;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "页眉页脚设置";
			// 
			// cbPageFoot
			// 
			this.cbPageFoot.AutoSize = true;
			this.cbPageFoot.Location = new System.Drawing.Point(6, 78);
			this.cbPageFoot.Name = "cbPageFoot";
			this.cbPageFoot.Size = new System.Drawing.Size(48, 16);
			this.cbPageFoot.TabIndex = 15;
			this.cbPageFoot.Text = "页脚";
			this.cbPageFoot.UseVisualStyleBackColor = true;
			this.cbPageFoot.CheckedChanged += new System.EventHandler(this.cbPageFoot_CheckedChanged);
			// 
			// cbPageHead
			// 
			this.cbPageHead.AutoSize = true;
			this.cbPageHead.Location = new System.Drawing.Point(6, 16);
			this.cbPageHead.Name = "cbPageHead";
			this.cbPageHead.Size = new System.Drawing.Size(48, 16);
			this.cbPageHead.TabIndex = 15;
			this.cbPageHead.Text = "页眉";
			this.cbPageHead.UseVisualStyleBackColor = true;
			this.cbPageHead.CheckedChanged += new System.EventHandler(this.cbPageHead_CheckedChanged);
			// 
			// txtPageFoot
			// 
			this.txtPageFoot.AcceptsReturn = true;
			this.txtPageFoot.AllowDrop = true;
			this.txtPageFoot.Enabled = false;
			this.txtPageFoot.Location = new System.Drawing.Point(6, 100);
			this.txtPageFoot.Multiline = true;
			this.txtPageFoot.Name = "txtPageFoot";
			this.txtPageFoot.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtPageFoot.Size = new System.Drawing.Size(346, 34);
			this.txtPageFoot.TabIndex = 16;
			// 
			// txtPageHead
			// 
			this.txtPageHead.AcceptsReturn = true;
			this.txtPageHead.AllowDrop = true;
			this.txtPageHead.Enabled = false;
			this.txtPageHead.Location = new System.Drawing.Point(6, 38);
			this.txtPageHead.Multiline = true;
			this.txtPageHead.Name = "txtPageHead";
			this.txtPageHead.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtPageHead.Size = new System.Drawing.Size(346, 34);
			this.txtPageHead.TabIndex = 16;
			// 
			// btnEnter
			// 
			this.btnEnter.Location = new System.Drawing.Point(579, 254);
			this.btnEnter.Name = "btnEnter";
			this.btnEnter.Size = new System.Drawing.Size(75, 23);
			this.btnEnter.TabIndex = 17;
			this.btnEnter.Text = "确定";
			this.btnEnter.UseVisualStyleBackColor = true;
			this.btnEnter.Click += new System.EventHandler(this.btnEnter_Click);
			// 
			// btnEsc
			// 
			this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnEsc.Location = new System.Drawing.Point(660, 254);
			this.btnEsc.Name = "btnEsc";
			this.btnEsc.Size = new System.Drawing.Size(75, 23);
			this.btnEsc.TabIndex = 18;
			this.btnEsc.Text = "取消";
			this.btnEsc.UseVisualStyleBackColor = true;
			this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
			// 
			// prbProgress
			// 
			this.prbProgress.ForeColor = System.Drawing.SystemColors.Desktop;
			this.prbProgress.Location = new System.Drawing.Point(12, 254);
			this.prbProgress.MarqueeAnimationSpeed = 200;
			this.prbProgress.Name = "prbProgress";
			this.prbProgress.Size = new System.Drawing.Size(360, 10);
			this.prbProgress.Step = 1;
			this.prbProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.prbProgress.TabIndex = 18;
			this.prbProgress.Visible = false;
			// 
			// Creater
			// 
			this.AcceptButton = this.btnEnter;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnEsc;
			this.ClientSize = new System.Drawing.Size(747, 288);
			this.Controls.Add(this.prbProgress);
			this.Controls.Add(this.btnEsc);
			this.Controls.Add(this.btnEnter);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(755, 315);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(755, 315);
			this.Name = "Creater";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "输出PDF文件";
			this.TopMost = true;
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dblLineHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dblHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dblWidth)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
		
		void btnEsc_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		
		void cbPageHead_CheckedChanged(object sender, System.EventArgs e)
		{
			txtPageHead.Enabled=cbPageHead.Checked;
		}
		
		/// <summary>
		/// Selecting a preset overwrites both size boxes. For example, 8寸 sets width 312 and height
		/// 508. The 29.7 by 21 start values remain only for an item absent from the switch.
		/// </summary>
		void cbDefault_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ComboBox defaults=(ComboBox)sender;
			if (defaults.SelectedIndex==-1)
			{
				return;
			}
			decimal width=new decimal(29.7);
			decimal height=new decimal(21);
			switch (string.Format("{0}",defaults.SelectedItem))
			{
				case "A4":
					width=new decimal(595);
					height=new decimal(842);
					break;
				case "5寸":
					width=new decimal(223);
					height=new decimal(318);
					break;
				case "6寸":
					width=new decimal(255);
					height=new decimal(380);
					break;
				case "7寸":
					width=new decimal(318);
					height=new decimal(445);
					break;
				case "8寸":
					width=new decimal(312);
					height=new decimal(508);
					break;
				case "Sony PRS-505":
					width=new decimal(255);
					height=new decimal(380);
					break;
				case "亚马逊KINDLE DX":
					width=new decimal(445);
					height=new decimal(660);
					break;
			}
			dblWidth.Value=width;
			dblHeight.Value=height;
		}
		
		void lbFontFamily_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (lbFontFamily.SelectedIndex==-1)
			{
				return;
			}
			//字體列表
			txtFontFamily.Text=string.Format("{0}",lbFontFamily.SelectedItem);
		}
		
		void lbFontStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (lbFontStyle.SelectedIndex==-1)
			{
				return;
			}
			//字形列表
			txtFontStyle.Text=string.Format("{0}",lbFontStyle.SelectedItem);
		}
		
		void lbFontSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (lbFontSize.SelectedIndex==-1)
			{
				return;
			}
			//字號列表
			txtFontSize.Text=string.Format("{0}",lbFontSize.SelectedItem);
		}
		
		/// <summary>
		/// Setting SelectedIndex fires lbFontFamily_SelectedIndexChanged, which writes the full
		/// item name back. Typing a prefix of a listed name therefore completes it. The second
		/// TextChanged finds the same index, so the loop stops. No match sets -1 and clears the
		/// selection.
		/// </summary>
		void txtFontFamily_TextChanged(object sender, System.EventArgs e)
		{
			TextBox text=(TextBox)sender;
			int index=IndexOf(text.Text,lbFontFamily.Items);
			lbFontFamily.SelectedIndex=index;
		}
		
		/// <summary>
		/// Returns the index of the first item that starts with str, or -1.
		/// </summary>
		static int IndexOf(string str,IList items)
		{
			int index=-1;
			for (int i = 0; i < items.Count; i++) 
			{
				// Both are upper-cased, and only a match at the start counts. An empty box matches
				// the first item.
				if (string.Format("{0}",items[i]).ToUpper().IndexOf(str.ToUpper())==0)
				{
					index=i;
					break;
				}
			}
			return index;
		}
		
		/// <summary>
		/// Maps the style labels to iTextSharp style flags. Bold italic is the OR of both flags. An
		/// unknown label yields 0, the same value as NORMAL.
		/// </summary>
		static int getFontStyle(string style)
		{
			int n=0;
			switch ( style)
			{
				case "常规":
					n=iTextSharp.text.Font.NORMAL;
					break;
				case "粗体":
					n=iTextSharp.text.Font.BOLD;
					break;
				case "斜体":
					n=iTextSharp.text.Font.ITALIC;
					break;
				case "粗斜体":
					n=iTextSharp.text.Font.BOLD|iTextSharp.text.Font.ITALIC;
					break;
				default:
					break;
			}
			return n;
		}
		
		/// <summary>
		/// The settings are saved before any parsing. A non-numeric font size still leaves the new
		/// pdf.ini on disk when float.Parse throws.
		/// </summary>
		void btnEnter_Click(object sender, System.EventArgs e)
		{
			//保存配置文件
			setconfig();
			//配置生成器參數
			DocumentCreater creater=new DocumentCreater{
				FontFamily=txtFontFamily.Text,
				FontSize=float.Parse(txtFontSize.Text),
				FontStyle=getFontStyle(txtFontStyle.Text),
				Width=float.Parse(string.Format("{0}",dblWidth.Value)),
				Height=float.Parse(string.Format("{0}",dblHeight.Value)),
				LineHeight=float.Parse(string.Format("{0}",dblLineHeight.Value)),
				MarginBottom=float.Parse(pdBottom.Text),
				MarginTop=float.Parse(pdTop.Text),
				MarginLeft=float.Parse(pdLeft.Text),
				MarginRight=float.Parse(pdRight.Text),
				PageHead=txtPageHead.Text,
				PageFoot=txtPageFoot.Text};
			
			// The document is created before the font check, so the abort path must close it.
			iTextSharp.text.Document doc = creater.createDocument();
			//判斷字體文件是否存在
			if (fontList[creater.FontFamily]==null || checkFont((string)fontList[creater.FontFamily]).Length==0)
			{
				doc.Close();
				MessageBox.Show("字体文件不存在，请选择其他字体或者重新加载字体列表。");
				return;
			}
			else if(checkFont((string)fontList[creater.FontFamily])!=(string)fontList[creater.FontFamily])
			{
				MessageBox.Show("字体文件不存在，将载入默认字体。","字体设置",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
			}
			// A path containing ".ttc" is a font collection. iTextSharp picks the face by the ",1"
			// index suffix, here the second face. A plain file is loaded as is. Both use
			// Identity-H encoding without embedding.
			string file=checkFont((string)fontList[creater.FontFamily]);
			//讀取字體文件，生成字體對象
			creater.font=(file.ToLower().IndexOf(".ttc")!=-1)?iTextSharp.text.pdf.BaseFont.CreateFont(string.Format("{0},1",file),iTextSharp.text.pdf.BaseFont.IDENTITY_H,iTextSharp.text.pdf.BaseFont.NOT_EMBEDDED):
			iTextSharp.text.pdf.BaseFont.CreateFont(file,iTextSharp.text.pdf.BaseFont.IDENTITY_H,iTextSharp.text.pdf.BaseFont.NOT_EMBEDDED);
			//實例化輸出ＰＤＦ流
			FileStream fs=new FileStream("novel.pdf", FileMode.Create);
			//生成輸出ｐｄｆ對象
			PdfWriter.GetInstance(doc,fs);
			//創建頁眉
			if (cbPageHead.Checked)
			{
				// Header and footer text use the body font two sizes smaller, e.g. 14 gives 12.
				// They are attached before doc.Open so they apply from the first page.
				iTextSharp.text.HeaderFooter hf=new iTextSharp.text.HeaderFooter(new iTextSharp.text.Phrase(creater.PageHead,new iTextSharp.text.Font(creater.font,Convert.ToInt32(creater.FontSize)-2,creater.FontStyle)),false);
				hf.Border=iTextSharp.text.Rectangle.NO_BORDER;
				hf.Alignment=Element.ALIGN_CENTER;
				doc.Header=hf;
			}
			//創建頁腳
			if (cbPageFoot.Checked)
			{
				iTextSharp.text.HeaderFooter hf=new iTextSharp.text.HeaderFooter(new iTextSharp.text.Phrase(creater.PageFoot,new iTextSharp.text.Font(creater.font,Convert.ToInt32(creater.FontSize)-2,creater.FontStyle)),false);
				hf.Border=iTextSharp.text.Rectangle.NO_BORDER;
				hf.Alignment=Element.ALIGN_CENTER;
				doc.Footer=hf;
			}
			//打開ＰＤＦ文檔
			doc.Open();
			
			// A cover failure only shows a notice, and the chapters are still written.
			try
			{
				//創建書籍封面章節
				setCover(creater);
			}
			catch 
			{
				MessageBox.Show("封面未创建","封面设置",MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			try
			{
				//創建篇章
				createVolume(creater);
				//創建完畢，關閉pdf進程，保存文檔
				doc.Close();
			}
			catch 
			{
				doc.Close();
				MessageBox.Show("生成文档出错");
			}
			// The dialog closes after success and after a writing error alike. Only the
			// missing-font path above keeps it open.
			Close();
		}
		/// <summary>
		/// Returns the path if it exists, else simsun.ttc in the system font folder if that exists,
		/// else an empty string. btnEnter compares the result with its input to tell these cases
		/// apart.
		/// </summary>
		static string checkFont(string file)
		{
			if (File.Exists(file))
			{
				return file;
			}
			string fallback=string.Format(@"{0}\simsun.ttc",Environment.GetFolderPath(Environment.SpecialFolder.Fonts));
			if (!File.Exists(fallback))
			{
				//宋体文件不存在，返回空
				return string.Empty;
			}
			return fallback;
		}
		/// <summary>
		/// 載入封面和圖書內容
		/// </summary>
		/// <param name="d"></param>
		static void setCover(DocumentCreater d)
		{
			//圖片
			string[] files=Directory.GetFiles(Path.Combine(Environment.CurrentDirectory,"pdf","temppdf"), "cover.*");
			// Only the first file named cover with any extension is used, placed before the book
			// text.
			if (files.Length>0 && File.Exists(files[0]))
			{
				iTextSharp.text.Image img=iTextSharp.text.Image.GetInstance(files[0]);
				img.Alignment=Element.ALIGN_BASELINE;
				d.Document.Add(img);
			}
			//內容
			string file=string.Format(@"{0}\pdf\temppdf\book.txt",Environment.CurrentDirectory);
			if (!File.Exists(file))
			{
				return;
			}
			// book.txt holds fields separated by "||||": title, author, a value used as the
			// title's link reference, and a synopsis. Fewer than four fields throw, and btnEnter
			// reports that the cover was not created.
			string[] content;
			using(StreamReader st=new StreamReader(file,System.Text.Encoding.Default))
			{
				//獲取小說內容
				string info=st.ReadToEnd();
				//使用'||||'符號將指定章節文件的標題和內容分隔開
				content=info.Split(new string[]{"||||"},StringSplitOptions.RemoveEmptyEntries);
			}
			iTextSharp.text.Paragraph pc=new iTextSharp.text.Paragraph("\n");
			pc.Alignment=Element.ALIGN_CENTER;
			//書籍標題，表單模式
			iTextSharp.text.Anchor ac=new iTextSharp.text.Anchor(content[0],new iTextSharp.text.Font(d.font,Convert.ToInt32(d.FontSize)+8,getFontStyle("粗体"))){
				Reference=content[2]
				};
			pc.Leading=d.LineHeight;
			pc.Add(ac);
			d.Document.Add(pc);
			//書籍信息
			iTextSharp.text.Paragraph pd=new iTextSharp.text.Paragraph(string.Format("作者:{0}",content[1]),
			                                                           new iTextSharp.text.Font(d.font,Convert.ToInt32(d.FontSize),getFontStyle("斜体")));
			pd.Alignment=Element.ALIGN_CENTER;
			d.Document.Add(pd);
			//書籍簡介
			iTextSharp.text.Paragraph pe=new iTextSharp.text.Paragraph(string.Format("\n\n{0}",content[3]),
			                                                           new iTextSharp.text.Font(d.font,Convert.ToInt32(d.FontSize),d.FontStyle));
			d.Document.Add(pe);
		}
		/// <summary>
		/// 創建篇章
		/// </summary>
		/// <param name="d"></param>
		void createVolume(DocumentCreater d)
		{
			//讀取篇章信息
			string file="pdf\\temppdf\\volume.txt";
			// volume.txt has one line per chapter, each "title||||count", where count is how many
			// list.txt entries belong to it.
			string[] items;
			using (StreamReader sr=new StreamReader(file,System.Text.Encoding.Default))
			{
				string info=sr.ReadToEnd();
				//分割成單個篇章
				items = info.Split(new string[]{"\r\n"},StringSplitOptions.RemoveEmptyEntries);
			}
			// cumsum is the list.txt index where the current chapter starts. For lines "A||||3"
			// and "B||||2", chapter 1 takes indexes 0-2 (files 1.txt-3.txt) and chapter 2 takes
			// indexes 3-4 (files 4.txt-5.txt).
			int cumsum=0;
			prbProgress.Visible=true;
			prbProgress.Value=0;
			prbProgress.Maximum=items.Length;
			//篇章格式
			iTextSharp.text.Font font=new iTextSharp.text.Font(d.font,Convert.ToInt32(d.FontSize)+4,getFontStyle("粗体"));
			//寫入章節對象
			for (int i = 0; i < items.Length; i++)
			{
				string[] part=items[i].Split(new string[]{"||||"},StringSplitOptions.RemoveEmptyEntries);
				// Chapter numbers are 1-based in file order. The title uses bold at FontSize+4.
				iTextSharp.text.Chapter ch=new iTextSharp.text.Chapter(new iTextSharp.text.Paragraph(part[0],font),i+1);
				createChapter(d,ch,cumsum,Convert.ToInt32(part[1]));
				d.Document.Add(ch);
				cumsum+=Convert.ToInt32(part[1]);
				prbProgress.PerformStep();
			}
		}
		/// <summary>
		/// 創建章節
		/// </summary>
		/// <param name="d">電子書對象</param>
		/// <param name="volume">當前所在的篇章</param>
		/// <param name="start">篇章開始章節序號</param>
		/// <param name="end">篇章結束章節序號</param>
		static void createChapter(DocumentCreater d,iTextSharp.text.Section volume,int start,int end)
		{
			// list.txt is read again for every chapter and indexed absolutely from start. The
			// relative path resolves against the current directory, the same place the other files
			// use.
			string file="pdf\\temppdf\\list.txt";
			string[] items;
			using (StreamReader sr=new StreamReader(file,System.Text.Encoding.Default))
			{
				//讀取章節信息
				string info=sr.ReadToEnd();
				//分割成單個章節標題
				items = info.Split(new string[]{"\r\n"},StringSplitOptions.RemoveEmptyEntries);
			}
			//章節標題格式
			iTextSharp.text.Font font=new iTextSharp.text.Font(d.font,Convert.ToInt32(d.FontSize)+2,getFontStyle("粗斜体"));
			//章節內容格式，由輸出對象輸出
			for (int i = start; i <= start+end-1; i++)
			{
				//創建子章節
				string part=items[i];
				iTextSharp.text.Section st=volume.AddSection(new iTextSharp.text.Paragraph(part,font),1);//必須添加一個int型1參數
				//創建子章節內容
				using (StreamReader sr=new StreamReader(string.Format(@"pdf\temppdf\{0}.txt",i+1),System.Text.Encoding.Default))
				{
					//讀取章節內容
					string info=sr.ReadToEnd();
					//創建子章節內容，含圖片
					iTextSharp.text.Paragraph pr;
					// Text without the [Img] marker becomes one paragraph. Otherwise it is split
					// into text chunks and images in source order.
					if (info.IndexOf("[Img]")==-1)
					{
						pr=new iTextSharp.text.Paragraph(info,new iTextSharp.text.Font(d.font,Convert.ToInt32(d.FontSize),d.FontStyle));
					}
					else
					{
						pr=new iTextSharp.text.Paragraph("",new iTextSharp.text.Font(d.font,Convert.ToInt32(d.FontSize),d.FontStyle));
						AddImageText(d,pr,info);
					}
					// Leading is set after AddImageText so it covers every chunk and image added.
					pr.Leading=d.LineHeight;
					st.Add(pr);
				}
			}
		}
		/// <summary>
		/// 載入圖片的方法
		/// </summary>
		/// <param name="d">電子書文檔對象</param>
		/// <param name="p">段落</param>
		/// <param name="s">源文本</param>
		static void AddImageText(DocumentCreater d,iTextSharp.text.ITextElementArray p,string s)
		{
			//以[Img]標誌來分割文本段落
			string[] items=s.Split(new string[]{"[Img]"},StringSplitOptions.RemoveEmptyEntries);
			// For example, "a[Img][x.gif][Img]b" splits into "a", "[x.gif]" and "b". Any piece
			// with both '[' and ']' is treated as a path with all brackets removed. An image whose
			// file is absent is dropped silently.
			foreach (string item in items)
			{
				if (item.IndexOf("[")!=-1 && item.IndexOf("]")!=-1)
				{
					//如果文件不存在，跳過該圖片
					if (!File.Exists(item.Replace("[","").Replace("]","")))
					{
						continue;
					}
					//讀取圖片
					iTextSharp.text.Image gif = iTextSharp.text.Image.GetInstance(item.Replace("[","").Replace("]",""));
					gif.Alignment=Element.ALIGN_BOTTOM;
					// An image wider than the page width setting is shrunk to 25% of its size,
					// whatever its width.
					if (gif.Width>d.Width)
					{
						gif.ScalePercent(25);
					}
					p.Add(gif);
				}
				else
				{
					//字體修改
					iTextSharp.text.Chunk cr=new iTextSharp.text.Chunk(item,new iTextSharp.text.Font(d.font,Convert.ToInt32(d.FontSize),d.FontStyle));
					p.Add(cr);
				}
			}
		}
		/// <summary>
		/// The list box is cleared here because setFontFamilyList only appends. The rescan also
		/// rewrites fonts.ini.
		/// </summary>
		void lbRelist_Click(object sender, System.EventArgs e)
		{
			//刷新系统字体列表
			lbFontFamily.Items.Clear();
			setFontFamilyList();
		}
		
		/// <summary>
		/// Only an exact list entry is kept. Anything else reverts to 宋体.
		/// </summary>
		void txtFontFamily_Leave(object sender, System.EventArgs e)
		{
			//判断字体文件是否存在，如果不存在设置为宋体
			if (!lbFontFamily.Items.Contains(txtFontFamily.Text))
			{
				txtFontFamily.Text="宋体";
			}
		}
		
		/// <summary>
		/// Only whole numbers survive. Negative values pass, but "12.5" reverts to 30. The other
		/// three margin boxes follow the same rule.
		/// </summary>
		void pdTop_Leave(object sender, System.EventArgs e)
		{
			//上边距检查
			int i;
			//如果有非数字字符，則上邊距被設置為30像素
			if (!int.TryParse(pdTop.Text, out i))
			{
				pdTop.Text="30";
			}
		}
		
		void pdLeft_Leave(object sender, System.EventArgs e)
		{
			//左邊距檢查
			int i;
			//如果有非數字字符，則左邊距被設置為30像素
			if (!int.TryParse(pdLeft.Text, out i))
			{
				pdLeft.Text="30";
			}
		}
		
		void pdBottom_Leave(object sender, System.EventArgs e)
		{
			//下邊距檢查
			int i;
			//如果有非數字字符，則下邊距被設置為30像素
			if (!int.TryParse(pdBottom.Text, out i))
			{
				pdBottom.Text="30";
			}
		}
		
		void pdRight_Leave(object sender, System.EventArgs e)
		{
			//右邊距檢查
			int i;
			//如果有非數字字符，則右邊距被設置為30像素
			if (!int.TryParse(pdRight.Text, out i))
			{
				pdRight.Text="30";
			}
		}
		
		void cbPageFoot_CheckedChanged(object sender, System.EventArgs e)
		{
			//頁腳開關
			txtPageFoot.Enabled=cbPageFoot.Checked;
		}
	}
}
