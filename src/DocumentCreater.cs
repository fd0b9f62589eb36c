/*
 * Carries the page, font and header/footer settings for a generated PDF and turns the page size
 * and margins into an iTextSharp Document.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace PDFCreater
{
	/// <summary>
	/// 電子書生成參數和文檔
	/// </summary>
	public class DocumentCreater
	{
		public string FontFamily{get;set;}
		public float FontSize{get;set;}
		public int FontStyle{get;set;}
		public float Width{get;set;}
		public float Height{get;set;}
		public float LineHeight{get;set;}
		public float MarginBottom{get;set;}
		public float MarginTop{get;set;}
		public float MarginLeft{get;set;}
		public float MarginRight{get;set;}
		public string PageHead{get;set;}
		public string PageFoot{get;set;}
		/// <summary>
		/// 正文字體
		/// </summary>
		public BaseFont font;
		/// <summary>
		/// 由createDocument創建的文檔
		/// </summary>
		public Document Document{get;private set;}
		
		/// <summary>
		/// 按頁面尺寸和邊距創建文檔
		/// </summary>
		public Document createDocument()
		{
			// Each call replaces the kept Document; sizes are in points (595 by 842 is A4) and
			// margins go in left, right, top, bottom order.
			Document=new Document(new Rectangle(Width,Height),MarginLeft,MarginRight,MarginTop,MarginBottom);
			return Document;
		}
	}
}
