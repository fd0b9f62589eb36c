using System.Drawing.Text;

namespace PDFCreater
{
	/// <summary>
	/// 字體文件及其字體名稱
	/// </summary>
	public class vFont
	{
		/// <summary>
		/// 系統給出的字體名稱
		/// </summary>
		public string Name{get;private set;}
		/// <summary>
		/// 字體文件（含路徑）
		/// </summary>
		public string FontFile{get;private set;}
		
		public vFont(string file)
		{
			FontFile=file;
			using (PrivateFontCollection pfc=new PrivateFontCollection())
			{
				pfc.AddFontFile(file);
				Name=pfc.Families[0].Name;
			}
		}
	}
}
