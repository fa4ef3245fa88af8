/*
 * A search box that raises SearchFired after typing pauses and also when its clear icon is
 * clicked. Each text change shows the icon if there is text and restarts a one-shot 500 ms timer.
 * When the timer elapses, the handler is marshalled to the UI thread before SearchFired is raised.
 * An Enter press in the inner TextBoxControl is raised again as EnterKeyDownEvent, with this
 * control as the sender.
 */
using System;
using System.Timers;
using System.Windows.Forms;
using WinControls.Properties;
using Timer = System.Timers.Timer;

namespace WinControls.Controls
{
  public class SearchControl : BaseControl
  {
    private Timer _timer;
    private TextBoxControl textSearch;
    private PictureBox pictureBox1;

    public event EventHandler<EventArgs> EnterKeyDownEvent;

    public SearchControl()
    {
      this.InitializeComponent();
      this.pictureBox1.Visible = false;
      this.pictureBox1.Cursor = Cursors.Hand;
      this.pictureBox1.Click += new EventHandler(this.OnIconClick);
      this.textSearch.EnterKeyDownEvent += new EventHandler<EventArgs>(this.OnKeyDownHandler);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        this._timer?.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.textSearch = new TextBoxControl();
      this.pictureBox1 = new PictureBox();
      ((System.ComponentModel.ISupportInitialize) this.pictureBox1).BeginInit();
      this.SuspendLayout();
      this.textSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.textSearch.Location = new System.Drawing.Point(0, 0);
      this.textSearch.Name = "textSearch";
      this.textSearch.ReadOnly = false;
      this.textSearch.Size = new System.Drawing.Size(190, 27);
      this.textSearch.TabIndex = 0;
      this.textSearch.WebBehavior = true;
      this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.pictureBox1.BackColor = System.Drawing.SystemColors.Window;
      this.pictureBox1.Image = Resources.close;
      this.pictureBox1.Location = new System.Drawing.Point(168, 6);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(15, 15);
      this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
      this.pictureBox1.TabIndex = 3;
      this.pictureBox1.TabStop = false;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.textSearch);
      this.Name = "UmSearchControl";
      this.Size = new System.Drawing.Size(190, 27);
      ((System.ComponentModel.ISupportInitialize) this.pictureBox1).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private void OnIconClick(object sender, EventArgs e)
    {
      this.pictureBox1.Visible = false;
      // SearchFired is raised at once here rather than waiting for the timer.
      Text = string.Empty;
      SearchFired?.Invoke(this, System.EventArgs.Empty);
    }

    public event EventHandler SearchFired;

    private void OnKeyDownHandler(object sender, EventArgs e) => this.EnterKeyDownEvent?.Invoke(this, e);

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // The timer and the text subscription are only set up at load, so text changes made before
      // load start no search.
      this._timer = new Timer(500.0)
      {
        AutoReset = false
      };
      this._timer.Elapsed += new ElapsedEventHandler(this.OnTimerElapsed);
      this.textSearch.TextChanged += new EventHandler(this.OnTextChanged);
    }

    private void OnTextChanged(object sender, EventArgs e)
    {
      this.pictureBox1.Visible = Text.Length > 0;
      // Stop and then Start restarts the countdown, so typing "abc" quickly gives a single
      // SearchFired 500 ms after the last key.
      this._timer.Stop();
      this._timer.Start();
    }

    private void OnTimerElapsed(object source, ElapsedEventArgs e)
    {
      // Elapsed runs on a thread-pool thread; BeginInvoke calls this method again on the UI
      // thread, where InvokeRequired is false and the event is raised.
      if (InvokeRequired)
      {
        BeginInvoke(new SearchControl.TimerOnElapsedDelegate(OnTimerElapsed), source, e);
      }
      else
      {
        SearchFired?.Invoke(this, System.EventArgs.Empty);
      }
    }

    public override string Text
    {
      get => textSearch.Text;
      set => textSearch.Text = value;
    }

    private delegate void TimerOnElapsedDelegate(object source, ElapsedEventArgs e);
  }
}
