/*
 * Drives the Creater window through its controls in a fresh temporary working folder, then checks
 * fonts.ini, pdf.ini, the font list and the generated novel.pdf. The constructor creates the
 * folder with pdf/temppdf, makes it current and puts the test font in the fonts folder; Dispose
 * removes the window and the folder. Window creation and clicks run under answering, which closes
 * message boxes and keeps their text in messages, so no box stalls a test. writeBook supplies the
 * input book, and pdftotext and titles read the output back.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;
using iTextSharp.text.pdf;

// Each test changes the process's current directory and opens a window.
[assembly: CollectionBehavior(DisableTestParallelization=true)]

namespace PDFCreater.Tests
{
	/// <summary>
	/// What the 输出PDF文件 window does, each test run in a new working folder that holds pdf/.
	/// </summary>
	public class CreaterTests : IDisposable
	{
		// Installed by fonts-wqy-microhei; copied into the fonts folder that the window reads.
		const string FontSource="/usr/share/fonts/truetype/wqy/wqy-microhei.ttc";
		/// <summary>
		/// Matched with StartsWith, since listed names may carry more text after it.
		/// </summary>
		const string Family="WenQuanYi Micro Hei";
		
		readonly string dir;
		readonly string fonts=Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
		/// <summary>
		/// Text of every message box closed during the test, from all windows it started.
		/// </summary>
		readonly List<string> messages=new List<string>();
		Creater form;
		
		public CreaterTests()
		{
			dir=Path.Combine(Path.GetTempPath(),"pdfcreater-"+Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(dir,"pdf","temppdf"));
			// Creater reads pdf/ and writes novel.pdf relative to the current directory, so this
			// must come before any window is built.
			Environment.CurrentDirectory=dir;
			Directory.CreateDirectory(fonts);
			// The copy is shared by all tests and stays afterwards.
			if (!File.Exists(Path.Combine(fonts,"wqy-microhei.ttc")))
			{
				File.Copy(FontSource,Path.Combine(fonts,"wqy-microhei.ttc"));
			}
		}
		
		public void Dispose()
		{
			if (form!=null && !form.IsDisposed)
			{
				form.Dispose();
			}
			// Leaves dir first so the delete does not remove the current directory.
			Environment.CurrentDirectory=Path.GetTempPath();
			Directory.Delete(dir,true);
		}
		
		string file(string name)
		{
			return Path.Combine(dir,"pdf",name);
		}
		
		/// <summary>
		/// Opens the window as Program does, answering its message boxes.
		/// </summary>
		void start()
		{
			// The constructor can itself show a message box, as with a malformed fonts.ini.
			answering(()=>form=new Creater());
			form.Show();
		}
		
		T get<T>(string name) where T:Control
		{
			return (T)form.Controls.Find(name,true)[0];
		}
		
		static void raise(Control c,string method)
		{
			// Calls a protected On... handler such as OnClick or OnLeave, for events that have no
			// public trigger.
			typeof(Control).GetMethod(method,BindingFlags.NonPublic|BindingFlags.Instance).Invoke(c,new object[]{EventArgs.Empty});
		}
		
		void click(string button)
		{
			answering(()=>get<Button>(button).PerformClick());
		}
		
		/// <summary>
		/// Runs the action, closing each message box it shows and keeping its text.
		/// </summary>
		void answering(Action action)
		{
			// This timer ticks on the UI thread, which a modal box keeps pumping, so ticks arrive
			// while the box blocks the action.
			Timer timer=new Timer{Interval=50};
			timer.Tick+=(s,e)=>
			{
				// ToList copies the set first because closing a form changes OpenForms.
				foreach (Form f in Application.OpenForms.Cast<Form>().Where(f=>f.GetType().Name=="MessageBoxForm").ToList())
				{
					messages.Add((string)f.GetType().GetField("msgbox_text",BindingFlags.NonPublic|BindingFlags.Instance).GetValue(f));
					f.Close();
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				// In finally, so an action that throws leaves no timer running into the next test.
				timer.Dispose();
			}
		}
		
		/// <summary>
		/// Lays out a book in pdf/temppdf: two volumes of 2 and 1 chapters, a cover and an image
		/// wider than an A4 page in chapter 2.
		/// </summary>
		void writeBook(string volumes="第一卷 开端||||2\r\n第二卷 结局||||1\r\n")
		{
			string t=Path.Combine(dir,"pdf","temppdf");
			using (Bitmap b=new Bitmap(300,400))
			{
				b.Save(Path.Combine(t,"cover.png"),System.Drawing.Imaging.ImageFormat.Png);
			}
			// Wider than the page, so it is expected scaled to 300 by 75.
			using (Bitmap b=new Bitmap(1200,300))
			{
				b.Save(Path.Combine(t,"wide.png"),System.Drawing.Imaging.ImageFormat.Png);
			}
			// Fields split by "||||": title, author, link and description.
			File.WriteAllText(Path.Combine(t,"book.txt"),"测试小说||||张三||||http://localhost/book||||一本测试用的小说");
			// Each line is a volume name and its chapter count; 2 plus 1 matches the three
			// chapters in list.txt and the files 1.txt to 3.txt.
			File.WriteAllText(Path.Combine(t,"volume.txt"),volumes);
			File.WriteAllText(Path.Combine(t,"list.txt"),"第一章 起\r\n第二章 承\r\n第三章 合\r\n");
			File.WriteAllText(Path.Combine(t,"1.txt"),"正文一");
			// The [Img][path][Img] marker places the image inline, leaving none of its text in the
			// PDF.
			File.WriteAllText(Path.Combine(t,"2.txt"),string.Format("前文[Img][{0}][Img]后文",Path.Combine(t,"wide.png")));
			File.WriteAllText(Path.Combine(t,"3.txt"),"正文三");
		}
		
		void chooseFont()
		{
			ListBox families=get<ListBox>("lbFontFamily");
			families.SelectedIndex=families.Items.IndexOf(families.Items.Cast<string>().First(s=>s.StartsWith(Family)));
		}
		
		static string pdftotext(params string[] args)
		{
			// Needs pdftotext on the path; it reads novel.pdf in the current directory and prints
			// to standard output ("-").
			ProcessStartInfo info=new ProcessStartInfo("pdftotext",string.Join(" ",args)+" novel.pdf -"){RedirectStandardOutput=true,UseShellExecute=false};
			using (Process p=Process.Start(info))
			{
				// Reading to the end before waiting keeps a full pipe from blocking the child
				// process.
				string text=p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return text;
			}
		}
		
		/// <summary>
		/// Flattens the bookmark tree depth first, each title before its Kids, so volumes come
		/// before their chapters.
		/// </summary>
		static IEnumerable<string> titles(IEnumerable<IDictionary<string,object>> marks)
		{
			foreach (IDictionary<string,object> m in marks)
			{
				yield return (string)m["Title"];
				if (m.ContainsKey("Kids"))
				{
					foreach (string t in titles(((System.Collections.IEnumerable)m["Kids"]).Cast<IDictionary<string,object>>()))
					{
						yield return t;
					}
				}
			}
		}
		
		[Fact]
		public void startScansFontsFolderOnceThenReadsFontsIni()
		{
			// No fonts.ini exists yet, so the list must come from scanning the folder and be saved
			// as "family=file;" lines.
			start();
			string cached=File.ReadAllText(file("fonts.ini"));
			Assert.Contains(get<ListBox>("lbFontFamily").Items.Cast<string>(),s=>s.StartsWith(Family));
			Assert.Matches("(?m)^"+Family+"[^=]*=wqy-microhei.ttc;$",cached);
			form.Dispose();
			
			// A nonexistent font can only be listed if the second start reads fonts.ini instead of
			// the folder.
			File.AppendAllText(file("fonts.ini"),"Cached Font=wqy-microhei.ttc;"+Environment.NewLine);
			start();
			Assert.Contains("Cached Font",get<ListBox>("lbFontFamily").Items.Cast<string>());
			Assert.Empty(messages);
		}
		
		[Fact]
		public void malformedFontsIniIsRescannedWithoutDoubles()
		{
			// One line without "=" voids the whole file: one message, a rescan, and its valid
			// entry gone with no family listed twice.
			File.WriteAllText(file("fonts.ini"),"Cached Font=wqy-microhei.ttc;"+Environment.NewLine+"broken;"+Environment.NewLine);
			start();
			List<string> items=get<ListBox>("lbFontFamily").Items.Cast<string>().ToList();
			Assert.StartsWith("字体配置文件出错",Assert.Single(messages));
			Assert.DoesNotContain("Cached Font",items);
			Assert.Equal(items.Distinct().Count(),items.Count);
		}
		
		[Fact]
		public void reloadFontsRereadsFolderAndRewritesFontsIni()
		{
			File.WriteAllText(file("fonts.ini"),"Cached Font=wqy-microhei.ttc;"+Environment.NewLine);
			start();
			// The lbRelist label rescans the folder and overwrites fonts.ini.
			raise(get<Label>("lbRelist"),"OnClick");
			Assert.DoesNotContain("Cached Font",get<ListBox>("lbFontFamily").Items.Cast<string>());
			Assert.Contains(get<ListBox>("lbFontFamily").Items.Cast<string>(),s=>s.StartsWith(Family));
			Assert.DoesNotContain("Cached Font",File.ReadAllText(file("fonts.ini")));
		}
		
		[Fact]
		public void savedSettingsComeBackAtNextStart()
		{
			writeBook();
			start();
			chooseFont();
			get<ListBox>("lbFontSize").SelectedItem="12";
			get<ListBox>("lbFontStyle").SelectedItem="粗体";
			get<ComboBox>("cbDefault").SelectedItem="7寸";
			// Swapped sides still match 7寸 by area.
			get<NumericUpDown>("dblWidth").Value=445;
			get<NumericUpDown>("dblHeight").Value=318;
			get<TextBox>("pdTop").Text="11";
			get<TextBox>("pdLeft").Text="12";
			get<CheckBox>("cbPageHead").Checked=true;
			// Contains the "=" and ";" separators of pdf.ini, to check that the text survives the
			// round trip.
			get<TextBox>("txtPageHead").Text="a=b;c";
			click("btnEnter");
			string family=File.ReadAllLines(file("pdf.ini")).First(l=>l.StartsWith("FontFamily=")).Substring(11).TrimEnd(';');
			
			start();
			Assert.Empty(messages);
			Assert.Equal(family,get<TextBox>("txtFontFamily").Text);
			Assert.Equal("12",get<TextBox>("txtFontSize").Text);
			Assert.Equal("粗体",get<TextBox>("txtFontStyle").Text);
			Assert.Equal("7寸",get<ComboBox>("cbDefault").SelectedItem);
			Assert.Equal(445,get<NumericUpDown>("dblWidth").Value);
			Assert.Equal(318,get<NumericUpDown>("dblHeight").Value);
			Assert.Equal("11",get<TextBox>("pdTop").Text);
			Assert.Equal("12",get<TextBox>("pdLeft").Text);
			Assert.True(get<CheckBox>("cbPageHead").Checked);
			Assert.True(get<TextBox>("txtPageHead").Enabled);
			Assert.Equal("a=b;c",get<TextBox>("txtPageHead").Text);
			Assert.False(get<CheckBox>("cbPageFoot").Checked);
		}
		
		[Fact]
		public void malformedPdfIniIsRewrittenFromControls()
		{
			// Width 99999 is out of range, so the file is rewritten from the control defaults, 595
			// wide and size 14.
			File.WriteAllText(file("pdf.ini"),"[Parameters]\nHeight=500;\nWidth=99999;\n");
			start();
			string ini=File.ReadAllText(file("pdf.ini"));
			Assert.Contains("Width=595;",ini);
			Assert.Contains("FontSize=14;",ini);
		}
		
		[Fact]
		public void presetSetsPageSize()
		{
			start();
			get<ComboBox>("cbDefault").SelectedItem="6寸";
			Assert.Equal(255,get<NumericUpDown>("dblWidth").Value);
			Assert.Equal(380,get<NumericUpDown>("dblHeight").Value);
		}
		
		[Fact]
		public void fontListsFillTheirBoxesAndTypedNamesSelect()
		{
			start();
			get<ListBox>("lbFontStyle").SelectedItem="斜体";
			get<ListBox>("lbFontSize").SelectedItem="20";
			Assert.Equal("斜体",get<TextBox>("txtFontStyle").Text);
			Assert.Equal("20",get<TextBox>("txtFontSize").Text);
			
			TextBox family=get<TextBox>("txtFontFamily");
			// Lower-case typing selects the matching item and completes the box to its exact name.
			family.Text="wenquanyi micro hei";
			Assert.StartsWith(Family,(string)get<ListBox>("lbFontFamily").SelectedItem);
			Assert.StartsWith(Family,family.Text);
			raise(family,"OnLeave");
			Assert.StartsWith(Family,family.Text);
			
			family.Text="No Such Font";
			raise(family,"OnLeave");
			// An unknown family falls back to 宋体 on leaving.
			Assert.Equal("宋体",family.Text);
		}
		
		[Fact]
		public void marginWithoutWholeNumberBecomes30()
		{
			start();
			foreach (string name in new[]{"pdTop","pdBottom","pdLeft","pdRight"})
			{
				TextBox margin=get<TextBox>(name);
				margin.Text="abc";
				raise(margin,"OnLeave");
				Assert.Equal("30",margin.Text);
			}
		}
		
		[Fact]
		public void headerAndFooterArePrintedCentredTwoPointsSmaller()
		{
			writeBook();
			start();
			chooseFont();
			get<CheckBox>("cbPageHead").Checked=true;
			get<CheckBox>("cbPageFoot").Checked=true;
			Assert.True(get<TextBox>("txtPageHead").Enabled);
			Assert.True(get<TextBox>("txtPageFoot").Enabled);
			get<TextBox>("txtPageHead").Text="HeadText";
			get<TextBox>("txtPageFoot").Text="FootText";
			click("btnEnter");
			
			// -bbox prints each word with xMin, yMin, xMax, yMax; page 2 holds the header, the
			// footer and the body word 正文一.
			string page=pdftotext("-bbox","-f 2","-l 2");
			Func<string,double[]> box=w=>
			{
				Match m=Regex.Match(page,"xMin=\"([\\d.]+)\" yMin=\"([\\d.]+)\" xMax=\"([\\d.]+)\" yMax=\"([\\d.]+)\">"+w+"<");
				Assert.True(m.Success,w);
				return m.Groups.Cast<Group>().Skip(1).Select(g=>double.Parse(g.Value,System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			};
			double[] head=box("HeadText"),foot=box("FootText"),body=box("正文一");
			// The midpoint must be within 1 point of 297.5, the centre of the 595-wide page.
			Assert.InRange((head[0]+head[2])/2,595/2.0-1,595/2.0+1);
			Assert.InRange((foot[0]+foot[2])/2,595/2.0-1,595/2.0+1);
			// pdftotext y grows downward, so the header sits above the body and the footer below
			// it.
			Assert.True(head[1]<body[1] && foot[1]>body[1]);
			// 12/14 is header text at 12 against the default body size of 14.
			Assert.InRange((head[3]-head[1])/(body[3]-body[1]),12/14.0-0.01,12/14.0+0.01);
		}
		
		[Fact]
		public void generateWritesNovelPdf()
		{
			writeBook();
			start();
			chooseFont();
			get<TextBox>("pdLeft").Text="40";
			click("btnEnter");
			
			Assert.True(form.IsDisposed);
			Assert.Empty(messages);
			Assert.Contains("MarginLeft=40;",File.ReadAllText(file("pdf.ini")));
			PdfReader reader=new PdfReader(Path.Combine(dir,"novel.pdf"));
			// The default page is A4, 595 by 842.
			Assert.Equal(3,reader.NumberOfPages);
			Assert.Equal(595,reader.GetPageSize(1).Width);
			Assert.Equal(842,reader.GetPageSize(1).Height);
			// Chapter numbers restart in each volume.
			Assert.Equal(new[]{"1. 第一卷 开端","1. 第一章 起","2. 第二章 承","2. 第二卷 结局","1. 第三章 合"},
			             titles(SimpleBookmark.GetBookmark(reader)).ToArray());
			// The cover at full size, the 1200 wide image at 25 percent.
			Assert.Contains("q 300 0 0 400 ",System.Text.Encoding.ASCII.GetString(reader.GetPageContent(1)));
			Assert.Contains("q 300 0 0 75 ",System.Text.Encoding.ASCII.GetString(reader.GetPageContent(2)));
			// The title is a link.
			PdfDictionary link=(PdfDictionary)PdfReader.GetPdfObject(reader.GetPageN(1).GetAsArray(PdfName.Annots)[0]);
			// The first annotation on page 1 carries a URI action with book.txt's link.
			Assert.Equal("http://localhost/book",link.GetAsDict(PdfName.A).GetAsString(PdfName.Uri).ToString());
			string text=pdftotext();
			Assert.Matches("测试小说\\s+作者:张三\\s+一本测试用的小说",text);
			Assert.Matches("第一章 起\\s+正文一",text);
			Assert.Matches("前文后文",text);
		}
		
		[Fact]
		public void missingFontWritesNothing()
		{
			writeBook();
			// A stale file that must survive shows that nothing was written.
			File.WriteAllText(Path.Combine(dir,"novel.pdf"),"old");
			start();
			// Without chooseFont the selected family has no font file, so generation stops with
			// one message and the window stays open.
			click("btnEnter");
			Assert.Equal("字体文件不存在，请选择其他字体或者重新加载字体列表。",Assert.Single(messages));
			Assert.Equal("old",File.ReadAllText(Path.Combine(dir,"novel.pdf")));
			Assert.False(form.IsDisposed);
		}
		
		[Fact]
		public void badVolumeTxtReportsError()
		{
			// A volume line without a "||||" count.
			writeBook("第一卷 开端\r\n");
			start();
			chooseFont();
			click("btnEnter");
			Assert.Equal("生成文档出错",Assert.Single(messages));
		}
		
		[Fact]
		public void cancelClosesAndWritesNothing()
		{
			start();
			click("btnEsc");
			Assert.True(form.IsDisposed);
			Assert.False(File.Exists(file("pdf.ini")));
			Assert.False(File.Exists(Path.Combine(dir,"novel.pdf")));
		}
	}
}
