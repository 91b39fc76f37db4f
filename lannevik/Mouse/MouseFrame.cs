/*
 * Tracks a left-button drag over a form through a global mouse hook and shows it as a dashed red
 * rubber-band frame. A press over the active form records the start point in form client
 * coordinates, and each move updates the box. Once both width and height exceed the minimal
 * distance, a transparent panel is added on top of the form and the ticker is unpaused. Each tick
 * then invalidates the panel, so its reversible frame is redrawn. Release removes the panel and
 * raises MouseMoveDone after a drag, otherwise MouseUp. Dispose unhooks the handlers and stops the
 * ticker, and form disposal triggers it too.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using lannevik.Threads;

namespace lannevik.Mouse
{
public class TransparentPanel : Control
{
    private int offset=3;

    public TransparentPanel()
    {
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams cp=base.CreateParams;
            cp.ExStyle|=0x20;       // Turn on WS_EX_TRANSPARENT
            return cp;
        }
    }

    /// <summary>
    /// Left empty so the panel does not erase what lies beneath it and only the frame lines appear.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // Two nested frames: for Width 100 the outer spans x 0 to 97 and the inner spans 2 to 95.
        MyDrawReversibleRectangle(new Point(0,0), new Point(Width-offset,Height-offset));
        MyDrawReversibleRectangle(new Point(2,2), new Point(Width-offset-2,Height-offset-2));
    }

    /// <summary>
    /// DrawReversibleFrame works in screen coordinates and inverts pixels, so the points are
    /// converted first and normalized to a non-negative width and height.
    /// </summary>
    private void MyDrawReversibleRectangle(Point p1, Point p2)
    {
        Rectangle rc=new Rectangle();

        // Convert the points to screen coordinates.
        p1 = PointToScreen(p1);
        p2 = PointToScreen(p2);

        // Normalize the rectangle.
        if (p1.X < p2.X)
        {
            rc.X = p1.X;
            rc.Width = p2.X - p1.X;
        }
        else
        {
            rc.X = p2.X;
            rc.Width = p1.X - p2.X;
        }
        if (p1.Y < p2.Y)
        {
            rc.Y = p1.Y;
            rc.Height = p2.Y - p1.Y;
        }
        else
        {
            rc.Y = p2.Y;
            rc.Height = p1.Y - p2.Y;
        }

        // Draw the reversible frame.
        ControlPaint.DrawReversibleFrame(rc, Color.Red, FrameStyle.Dashed);
    }
}

public class MouseFrame : IDisposable
{
    private Form form;
    private int x0;
    private int y0;
    private int x1;
    private int y1;
    private int top;
    private int left;
    private int width;
    private int height;
    private bool button_down;
    private bool moving;
    private Ticker ticker;
    private TransparentPanel panel = new TransparentPanel();
    /// <summary>
    /// Both width and height must exceed this before a drag counts; the setter clamps it to at
    /// least 10.
    /// </summary>
    private int minimal_distance=20;
    private Control ctrl;

    /// <summary>
    /// Guards against running Dispose twice, since both Form_Disposed and the tick handler call it.
    /// </summary>
    private bool disposing;

    public MouseEventHandler MouseDown;
    public MouseEventHandler MouseUp;
    public MouseEventHandler MouseMoveBegin;
    public MouseEventHandler MouseMoveDone;

    /// <summary>
    /// A null Ctrl falls back to the form. The ticker is started paused and runs only while a frame
    /// is shown.
    /// </summary>
    public MouseFrame(Form Form,Control Ctrl)
    {
        form=Form;
        ctrl=Ctrl;
        if (ctrl==null)
        {
            ctrl=Form;
        }
        form.Deactivate+=Form_Deactivate;
        form.Disposed+=Form_Disposed;
        MouseHook.SetHook();
        MouseHook.MouseDown+=OnMouseDown;
        MouseHook.MouseMove+=OnMouseMove;
        MouseHook.MouseUp+=OnMouseUp;
        ticker=new Ticker(TickerEventHandler, ctrl, false, "MouseFrame");
        ticker.Paused=true;
        ticker.Interval=300;
        ticker.Start();
    }

    private void Form_Disposed(object sender, EventArgs e)
    {
        Dispose();
    }

    public void Dispose()
    {
        if (disposing)
        {
            return;
        }
        disposing=true;
        MouseHook.MouseDown-=OnMouseDown;
        MouseHook.MouseMove-=OnMouseMove;
        MouseHook.MouseUp-=OnMouseUp;
        if (ticker!=null)
        {
            ticker.Stop(500);
            ticker=null;
        }
    }

    private void Form_Deactivate(object sender, EventArgs e)
    {
        StopMoving();
    }

    /// <summary>
    /// Disposes once the form is going away, but still invalidates the panel on this tick.
    /// </summary>
    private void TickerEventHandler(object Obj,TickerEventArgs e)
    {
        if (form.IsDisposed || form.Disposing)
        {
            Dispose();
        }
        panel.Invalidate();
    }

    /// <summary>
    /// MouseHook for actions begin
    /// </summary>
    private void OnMouseDown(object Obj,MouseEventArgs e)
    {
        // A non-left button, or a press outside the active form, cancels any drag in progress.
        if (e.Button!=MouseButtons.Left || !Sys.Mouse.IsActiveWindowUnderMouse(form,e.Location))
        {
            StopMoving();
            return;
        }
        Point pt=form.PointToClient(e.Location);
        x0=pt.X;
        y0=pt.Y;
        x1=x0;
        y1=y0;
        left=0;
        top=0;
        width=0;
        height=0;
        if (moving)
        {
            StopMoving();
        }
        button_down=true;
        if (MouseDown!=null)
        {
            MouseDown.Invoke(Obj,e);
        }
    }

    private void OnMouseMove(object Obj,MouseEventArgs e)
    {
        if (!Sys.Mouse.IsActiveWindowUnderMouse(form,e.Location))
        {
            if (button_down || moving)
            {
                StopMoving();
            }
            return;
        }
        // Stops the drag if the left button is found released here, as when the up event was
        // missed.
        if ((e.Button&MouseButtons.Left)!=MouseButtons.Left)
        {
            if (button_down || moving)
            {
                StopMoving();
            }
            return;
        }
        Point pt=form.PointToClient(e.Location);
        x1=pt.X;
        y1=pt.Y;
        left=Math.Min(x1,x0);
        top=Math.Min(y1,y0);
        width=Math.Abs(x1-x0);
        height=Math.Abs(y1-y0);
        // From a start of (10,10) to (40,25), width is 30 and height is 15, so no frame appears
        // yet. Area already reflects the new box, though.
        if (width<=minimal_distance || height<=minimal_distance)
        {
            return;
        }
        if (!moving)
        {
            StartMoving(e);
        }
        Paint();
    }

    private void OnMouseUp(object Obj,MouseEventArgs e)
    {
        if (!Sys.Mouse.IsActiveWindowUnderMouse(form,e.Location))
        {
            return;
        }
        // Captured before StopMoving clears it, so exactly one of MouseUp or MouseMoveDone fires.
        bool start_moving=moving;
        StopMoving();
        if (!start_moving && MouseUp!=null)
        {
            MouseUp.Invoke(Obj,e);
        }
        if (start_moving && MouseMoveDone!=null)
        {
            MouseMoveDone.Invoke(Obj,e);
        }
    }

    private void Paint()
    {
        // Only moves and resizes the panel; the frame itself is drawn in the panel's OnPaint.
        panel.Location=new Point(left,top);
        panel.Size=new Size(width,height);
    }

    private void StartMoving(MouseEventArgs e)
    {
        moving=true;
        form.Controls.Add(panel);
        panel.BringToFront();
        ticker.Paused=false;
        if (MouseMoveBegin!=null)
        {
            MouseMoveBegin.Invoke(form,e);
        }
    }

    public void StopMoving()
    {
        try
        {
            // After Dispose the ticker is null, so this does nothing. Any exception while removing
            // the panel is swallowed.
            if (ticker==null)
            {
                return;
            }
            ticker.Paused=true;
            button_down=false;
            moving=false;
            form.Controls.Remove(panel);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Given in form client coordinates and reset to zero on each accepted mouse down.
    /// </summary>
    public Rectangle Area
    {
        get
        {
            return new Rectangle(left,top,width,height);
        }
    }

    public int MinimalDistance
    {
        get
        {
            return minimal_distance;
        }
        set
        {
            minimal_distance=value;
            if (minimal_distance<10)
            {
                minimal_distance=10;
            }
        }
    }
}
}
