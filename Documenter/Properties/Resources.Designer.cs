namespace Documenter.Properties
{
  /// <summary>
  /// The program's images (Properties/Resources.resx).
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  internal class Resources
  {
    private static global::System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;

    internal static global::System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new global::System.Resources.ResourceManager("Documenter.Properties.Resources", typeof(Resources).Assembly);
        }
        return resourceMan;
      }
    }

    internal static global::System.Globalization.CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    private static global::System.Drawing.Bitmap Bitmap(string Name)
    {
      return (global::System.Drawing.Bitmap)ResourceManager.GetObject(Name, resourceCulture);
    }

    internal static global::System.Drawing.Bitmap arrow_divide_right => Bitmap("arrow_divide_right");
    internal static global::System.Drawing.Bitmap arrow_down => Bitmap("arrow_down");
    internal static global::System.Drawing.Bitmap arrow_join_left => Bitmap("arrow_join_left");
    internal static global::System.Drawing.Bitmap arrow_left => Bitmap("arrow_left");
    internal static global::System.Drawing.Bitmap arrow_right => Bitmap("arrow_right");
    internal static global::System.Drawing.Bitmap arrow_up => Bitmap("arrow_up");
    internal static global::System.Drawing.Bitmap cross => Bitmap("cross");
    internal static global::System.Drawing.Bitmap disk => Bitmap("disk");
    internal static global::System.Drawing.Bitmap disk_multiple => Bitmap("disk_multiple");
    internal static global::System.Drawing.Bitmap diubicon => Bitmap("diubicon");
    internal static global::System.Drawing.Bitmap epub => Bitmap("epub");
    internal static global::System.Drawing.Bitmap folder_magnify => Bitmap("folder_magnify");
    internal static global::System.Drawing.Bitmap help => Bitmap("help");
    internal static global::System.Drawing.Bitmap html => Bitmap("html");
    internal static global::System.Drawing.Bitmap html_valid => Bitmap("html_valid");
    internal static global::System.Drawing.Bitmap magnifier => Bitmap("magnifier");
    internal static global::System.Drawing.Bitmap magnifier_zoom_in => Bitmap("magnifier_zoom_in");
    internal static global::System.Drawing.Bitmap on_off => Bitmap("on_off");
    internal static global::System.Drawing.Bitmap page => Bitmap("page");
    internal static global::System.Drawing.Bitmap page_add => Bitmap("page_add");
    internal static global::System.Drawing.Bitmap page_copy => Bitmap("page_copy");
    internal static global::System.Drawing.Bitmap page_white_acrobat => Bitmap("page_white_acrobat");
    internal static global::System.Drawing.Bitmap page_white_code => Bitmap("page_white_code");
    internal static global::System.Drawing.Bitmap paste_plain => Bitmap("paste_plain");
    internal static global::System.Drawing.Bitmap picture => Bitmap("picture");
    internal static global::System.Drawing.Bitmap printer => Bitmap("printer");
    internal static global::System.Drawing.Bitmap report_word => Bitmap("report_word");
    internal static global::System.Drawing.Bitmap table => Bitmap("table");
    internal static global::System.Drawing.Bitmap table_column_delete => Bitmap("table_column_delete");
    internal static global::System.Drawing.Bitmap table_column_insert => Bitmap("table_column_insert");
    internal static global::System.Drawing.Bitmap table_row_delete => Bitmap("table_row_delete");
    internal static global::System.Drawing.Bitmap table_row_insert => Bitmap("table_row_insert");
    internal static global::System.Drawing.Bitmap table_style_full => Bitmap("table_style_full");
    internal static global::System.Drawing.Bitmap table_style_horizontal => Bitmap("table_style_horizontal");
    internal static global::System.Drawing.Bitmap table_style_inline => Bitmap("table_style_inline");
    internal static global::System.Drawing.Bitmap table_style_outline => Bitmap("table_style_outline");
    internal static global::System.Drawing.Bitmap table_style_vertical => Bitmap("table_style_vertical");
    internal static global::System.Drawing.Bitmap text_tex => Bitmap("text_tex");
    internal static global::System.Drawing.Bitmap textfield => Bitmap("textfield");
    internal static global::System.Drawing.Bitmap wrench => Bitmap("wrench");
  }
}
