/*
 * Holds a reflected method and the object it acts on, and runs it when a hotkey fires. A menu item
 * binding either opens its submenu or invokes the method on the item. A control binding passes a
 * fresh EventArgs. Any other binding runs on Target with a null sender and the hotkey arguments.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace lannevik.Keyboard
{
  internal class HotkeyMethodHolder
  {
    private object Target;

    public ToolStripMenuItem MenuItem;
    public Control Ctrl;

    public MethodInfo MethodInfo;

    public HotkeyMethodHolder()
    {
    }

    public HotkeyMethodHolder(MethodInfo MI, object Target)
    {
      MethodInfo = MI;
      this.Target = Target;
    }

    public HotkeyMethodHolder(MethodInfo MI, Control Ctrl)
    {
      MethodInfo = MI;
      this.Ctrl = Ctrl;
    }

    public HotkeyMethodHolder(MethodInfo MI, ToolStripMenuItem MenuItem)
    {
      MethodInfo = MI;
      this.MenuItem = MenuItem;
    }

    public void Invoke(HotkeyHandlerEventArgs e)
    {
      if (MenuItem != null)
      {
        if (MenuItem.HasDropDownItems)
        {
          // The parent strip is made visible before ShowDropDown, and the first submenu entry then
          // gets the selection.
          if (!MenuItem.GetCurrentParent().Visible) MenuItem.GetCurrentParent().Visible = true;
          MenuItem.ShowDropDown();
          MenuItem.DropDownItems[0].Select();
        }
        else
        {
          MethodInfo.Invoke(MenuItem, new object[] { });
        }

        return;
      }

      if (Ctrl != null)
      {
        MethodInfo.Invoke(Ctrl, new object[] { new EventArgs() });
      }
      else
      {
        try
        {
          // Any exception from the target method is swallowed here, unlike the menu and control
          // paths.
          MethodInfo.Invoke(Target, new object[] { null, e });
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// True when a menu item or control is attached, rather than a plain target object.
    /// </summary>
    public bool HasFixedBinding => MenuItem != null || Ctrl != null;
  }
}
