/*
 * Maps a group of check boxes to enum flag values. Each direct child CheckBox of the given control
 * stands for the enum member named by its parsed control name, and its Checked state is read from
 * or written to the bits of that member's value. Only the immediate Controls collection is
 * scanned. A check box whose name does not parse to a member is skipped, because the parse throws
 * into an empty catch.
 */
namespace lannevik.Generic.Actuator
{
    public class CheckBoxes<EnumerationType>
    {
        /// <summary>
        /// Returns true as soon as a checked box's member has the same numeric value as Value, so
        /// members that share a value count as a match. Unchecked boxes are never parsed.
        /// </summary>
        public static bool GetChecked(System.Windows.Forms.Control RootForm, EnumerationType Value)
        {
            EnumerationType e = (EnumerationType)(System.Enum.GetValues(typeof(EnumerationType)).GetValue(0));

            foreach (System.Windows.Forms.Control ctrl in RootForm.Controls)
            {
                try
                {
                    // This is an exact type match, so classes derived from CheckBox are ignored.
                    if (ctrl.GetType() == typeof(System.Windows.Forms.CheckBox))
                    {
                        if ((ctrl as System.Windows.Forms.CheckBox).Checked)
                        {
                            string name = UniControls.ParseControlName(ctrl.Name);

                            if (System.Convert.ToInt64(System.Enum.Parse(typeof(EnumerationType), name, true)) == System.Convert.ToInt64(Value))
                                return true;

                        }
                    }
                }
                catch (System.Exception ex) { }
            }
            return false;
        }

        /// <summary>
        /// ORs together the values of all checked boxes. For example, boxes for members worth 1 and
        /// 2, both checked, give 3, and no checked box gives 0.
        /// </summary>
        public static long GetAllChecked(System.Windows.Forms.Control RootForm)
        {
            long rs = 0;
            EnumerationType e = (EnumerationType)(System.Enum.GetValues(typeof(EnumerationType)).GetValue(0));
            foreach (System.Windows.Forms.Control ctrl in RootForm.Controls)
            {
                try
                {
                    if (ctrl.GetType() == typeof(System.Windows.Forms.CheckBox))
                    {
                        if ((ctrl as System.Windows.Forms.CheckBox).Checked)
                        {
                            string name = UniControls.ParseControlName(ctrl.Name);
                            e = (EnumerationType)System.Enum.Parse(typeof(EnumerationType), name, true);
                            rs |= System.Convert.ToInt64(e);
                        }
                    }
                }
                catch (System.Exception ex) { }
            }
            return rs;
        }

        public static void SetChecked(System.Windows.Forms.Control RootForm, long Value)
        {
              foreach (System.Windows.Forms.Control ctrl in RootForm.Controls)
              {
                  try
                  {
                      if (ctrl.GetType() == typeof(System.Windows.Forms.CheckBox))
                      {
                          string name = UniControls.ParseControlName(ctrl.Name);
                          // A box is checked when any bit of its member's value is set in Value.
                          // With Value 5, a member worth 4 is checked and a member worth 2 is
                          // cleared; a member worth 0 is always cleared.
                          long EnumName = System.Convert.ToInt64(System.Enum.Parse(typeof(EnumerationType), name, true));

                          (ctrl as System.Windows.Forms.CheckBox).Checked = (Value & EnumName) > 0;

                      }
                  }
                  catch (System.Exception ex) { }
            }
          }

        /// <summary>
        /// Converts the enum to its numeric value so that combined flags behave the same as in the
        /// long overload.
        /// </summary>
        public static void SetChecked(System.Windows.Forms.Control RootForm, EnumerationType Value)
        {
            CheckBoxes<EnumerationType>.SetChecked(RootForm, System.Convert.ToInt64(Value));
        }

    }
}
