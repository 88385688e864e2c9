using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using QuasaVan.Tools;
using Xunit;

public class PrintPreviewTests
{
	// There is no printer here, and Mono's PrintDocument.Print reads the printer's paper size whatever
	// the PrintController, so each run of the document (preview or print) is stopped in BeginPrint,
	// which Print raises first. The log shows which runs took place.
	static PrintDocument Document(Action<string> log)
	{
		PrintDocument doc = new PrintDocument();
		doc.BeginPrint += delegate(object s, PrintEventArgs e) { log("begin;"); e.Cancel = true; };
		return doc;
	}

	static MenuCmd ZoomItem(BranodexPrintPreviewDialog dlg, string name)
	{
		return (MenuCmd)typeof(BranodexPrintPreviewDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dlg);
	}

	[Fact]
	public void PreviewOnFourPagesZoomsThenPrintsAfterBeforePrint()
	{
		string log = "";
		PrintDocument doc = Document(delegate(string s) { log += s; });
		BranodexPrintPreviewDialog dlg = new BranodexPrintPreviewDialog();
		dlg.Document = doc;
		dlg.PreviewPages = PreviewPages.Four;
		dlg.BeforePrint += delegate { log += "before;"; };
		PrintPreviewControl ppc = PickerTests.Find<PrintPreviewControl>(dlg, "printPreviewControl1");
		PickerTests.RunModal(dlg, delegate
		{
			Assert.Same(doc, ppc.Document);
			Assert.Equal(2, ppc.Rows);
			Assert.Equal(2, ppc.Columns);
			Assert.True(PickerTests.Find<BranodexButton>(dlg, "btnFourPages").Pushed);
			Assert.True(ppc.AutoZoom);
			PickerTests.Find<BranodexButton>(dlg, "btnZoom").PerformClick();
			Assert.False(ppc.AutoZoom);
			Assert.Equal(0.1, ppc.Zoom);
			log = "";
			PickerTests.Find<BranodexButton>(dlg, "btnPrint").PerformClick();
		});
		Assert.Equal("before;begin;", log);
		Assert.False(dlg.Visible);
	}

	[Fact]
	public void ZoomButtonStepsThroughEveryLevelAndOneMenuItemStaysChecked()
	{
		BranodexPrintPreviewDialog dlg = new BranodexPrintPreviewDialog();
		PrintPreviewControl ppc = PickerTests.Find<PrintPreviewControl>(dlg, "printPreviewControl1");
		string[] items = { "ctxMenuZoomAuto", "ctxMenuZoom10", "ctxMenuZoom25", "ctxMenuZoom50", "ctxMenuZoom75", "ctxMenuZoom100", "ctxMenuZoom150", "ctxMenuZoom200", "ctxMenuZoom500" };
		double[] zooms = { 0.1, 0.25, 0.5, 0.75, 1.0, 1.5, 2.0, 5.0 };
		PickerTests.RunModal(dlg, delegate
		{
			BranodexButton zoom = PickerTests.Find<BranodexButton>(dlg, "btnZoom");
			for (int i = 0; i <= zooms.Length; i++)
			{
				zoom.PerformClick();
				int on = (i + 1) % items.Length;
				for (int j = 0; j < items.Length; j++)
					Assert.Equal(j == on, ZoomItem(dlg, items[j]).Checked);
				Assert.Equal(i == zooms.Length, ppc.AutoZoom);
				if (i < zooms.Length) Assert.Equal(zooms[i], ppc.Zoom);
			}
			ZoomItem(dlg, "ctxMenuZoom150").OnClick();               // chosen from the zoom menu
			Assert.Equal(1.5, ppc.Zoom);
			Assert.False(ZoomItem(dlg, "ctxMenuZoomAuto").Checked);
			zoom.PerformClick();
			Assert.Equal(2.0, ppc.Zoom);
			ZoomItem(dlg, "ctxMenuZoomAuto").OnClick();
			Assert.True(ppc.AutoZoom);
			Assert.False(ZoomItem(dlg, "ctxMenuZoom200").Checked);
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");           // a comma for the decimal point
			try { ZoomItem(dlg, "ctxMenuZoom75").OnClick(); }
			finally { CultureInfo.CurrentCulture = culture; }
			Assert.Equal(0.75, ppc.Zoom);
		});
	}

	[Fact]
	public void PageLayoutsPageNumberCancelledPrintAndClose()
	{
		string log = "";
		BranodexPrintPreviewDialog dlg = new BranodexPrintPreviewDialog();
		PrintPreviewControl ppc = PickerTests.Find<PrintPreviewControl>(dlg, "printPreviewControl1");
		NumericUpDown num = PickerTests.Find<NumericUpDown>(dlg, "numPage");
		dlg.BeforePrint += delegate(object s, PrintEventArgs e) { log += "before;"; e.Cancel = true; };
		PickerTests.RunModal(dlg, delegate
		{
			// PreviewPages left unset is One.
			Assert.Equal(1, ppc.Rows * ppc.Columns);
			Assert.True(PickerTests.Find<BranodexButton>(dlg, "btnOnePage").Pushed);
			string[] buttons = { "btnTwoPages", "btnThreePages", "btnFourPages", "btnOnePage" };
			int[,] layouts = { { 1, 2 }, { 1, 3 }, { 2, 2 }, { 1, 1 } };
			for (int i = 0; i < buttons.Length; i++)
			{
				PickerTests.Find<BranodexButton>(dlg, buttons[i]).PerformClick();
				Assert.Equal(layouts[i, 0], ppc.Rows);
				Assert.Equal(layouts[i, 1], ppc.Columns);
				foreach (string b in buttons)
					Assert.Equal(b == buttons[i], PickerTests.Find<BranodexButton>(dlg, b).Pushed);
			}
			// The page box is one-based; a start page the control won't keep is written back.
			num.Value = 3;
			Assert.Equal(2, ppc.StartPage);
			num.Value = 0;                                            // the box's minimum
			Assert.Equal(0, ppc.StartPage);
			Assert.Equal(1, num.Value);
			dlg.Document = Document(delegate(string s) { log += s; });
			ppc.Refresh();                                            // the preview finds no pages
			num.Value = 4;
			Assert.Equal(0, ppc.StartPage);
			Assert.Equal(1, num.Value);
			log = "";
			PickerTests.Find<BranodexButton>(dlg, "btnPrint").PerformClick();
			Assert.Equal("before;", log);
			Assert.False(dlg.Visible);
		});

		BranodexPrintPreviewDialog again = new BranodexPrintPreviewDialog();
		PickerTests.RunModal(again, delegate
		{
			PickerTests.Find<BranodexButton>(again, "btnClose").PerformClick();
			Assert.False(again.Visible);
		});
	}

	// Needs a printer: .ci/printer sets up a CUPS one. The preview draws each page of a three-page
	// document, the page box stops at the last start page the two-page layout can show, and Print
	// runs the document again after BeforePrint. Mono's PrintPreviewControl leaves its preview
	// controller on the document (.NET puts the old one back), so BeforePrint hands the document a
	// printer's controller, as a program on Mono must; without it Print would preview again.
	[Fact]
	public void PreviewsThreePagesThenPrintsThemOnTheCupsPrinter()
	{
		Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "No printer installed: the README's test command needs the CUPS printer that .ci/run sets up (.ci/printer).");
		string log = "";
		int page = 0;
		PrintDocument doc = new PrintDocument();
		doc.BeginPrint += delegate { page = 0; log += doc.PrintController.IsPreview ? "preview;" : "print;"; };
		doc.PrintPage += delegate(object s, PrintPageEventArgs e)
		{
			log += ++page + ";";
			e.Graphics.DrawString("Page " + page, SystemFonts.DefaultFont, Brushes.Black, e.MarginBounds.Location);
			e.HasMorePages = page < 3;
		};
		doc.EndPrint += delegate { log += "end;"; };
		BranodexPrintPreviewDialog dlg = new BranodexPrintPreviewDialog();
		dlg.Document = doc;
		dlg.PreviewPages = PreviewPages.Two;
		dlg.BeforePrint += delegate { log += "before;"; doc.PrintController = new StandardPrintController(); };
		PrintPreviewControl ppc = PickerTests.Find<PrintPreviewControl>(dlg, "printPreviewControl1");
		NumericUpDown num = PickerTests.Find<NumericUpDown>(dlg, "numPage");
		PickerTests.RunModal(dlg, delegate
		{
			log = "";
			ppc.Refresh();
			Assert.Equal("preview;1;2;3;end;", log);
			num.Value = 2;
			Assert.Equal(1, ppc.StartPage);
			num.Value = 3;
			Assert.Equal(1, ppc.StartPage);
			Assert.Equal(2, num.Value);
			log = "";
			PickerTests.Find<BranodexButton>(dlg, "btnPrint").PerformClick();
			Assert.False(dlg.Visible);
		});
		Assert.Equal("before;print;1;2;3;end;", log);
	}
}
