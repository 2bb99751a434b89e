// Stand-in for the interop of Internet Explorer's WebBrowser ActiveX control (AxSHDocVw),
// which exists only on Windows. It renders no page: it paints the URL it was given. Ctrl+N raises
// NewWindow2 as the IE control does, and the browser handed back in ppDisp opens the same URL.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AxSHDocVw
{
    public class DWebBrowserEvents2_NewWindow2Event
    {
        public object ppDisp;
        public bool cancel;

        public DWebBrowserEvents2_NewWindow2Event(object ppDisp, bool cancel)
        {
            this.ppDisp = ppDisp;
            this.cancel = cancel;
        }
    }

    public delegate void DWebBrowserEvents2_NewWindow2EventHandler(object sender, DWebBrowserEvents2_NewWindow2Event e);

    public class AxWebBrowser : Control
    {
        string url = "";

        public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;

        public string LocationURL
        {
            get { return url; }
        }

        public object Application
        {
            get { return this; }
        }

        public void Navigate(string URL)
        {
            url = URL;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.White);
            TextRenderer.DrawText(e.Graphics, url, Font, new Point(4, 4), Color.Black);
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.N && e.Control && NewWindow2 != null)
            {
                DWebBrowserEvents2_NewWindow2Event ev = new DWebBrowserEvents2_NewWindow2Event(null, false);
                NewWindow2(this, ev);
                AxWebBrowser browser = ev.ppDisp as AxWebBrowser;
                if (!ev.cancel && browser != null)
                {
                    browser.Navigate(url);
                }
            }
            base.OnKeyDown(e);
        }
    }
}
