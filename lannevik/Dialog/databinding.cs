using System.Collections.Generic;
using System.ComponentModel;

namespace lannevik.Dialog
{
    // Standardklasse zur vollständigen Erstellung einer Liste mit Auswahlinhalt
    /// <summary>
    /// Strandard - Element Klasse für die Anzeige in ListBox, CheckBox und ChekListBox 
    /// </summary>
    /// <remarks></remarks>
    public class ListBoxItem
    {
        /// <summary>
        /// Der Text, welcher in der Box angezeigt wird.
        /// </summary>
        public string ItemName;
        /// <summary>
        /// Das Tag, in welchem Wert hinterlegt ist, welcher unabhängig vom Anzeigetext ist. also ein ID o.ä.
        /// </summary>
        public object Tag;

        /// <summary>         
        /// Methode liefert den Text, wel;cher in der Itembox angezeigt wird.
        /// Zeigt den Itemname an
        /// </summary>
        /// <returns> Text der Klasse "Itemname" </returns>
        /// <remarks></remarks>
        public override string ToString()
        {
            // List controls show whatever ToString returns, so ItemName is the displayed text and
            // Tag stays invisible.
            return ItemName;
        }

        /// <summary>
        /// Konstruktor zur schnellen Erstellung im Code
        /// </summary>
        /// <param name="name"></param>
        /// <remarks></remarks>
        public ListBoxItem(string name)
        {
            // Tag is left null here and has to be set separately.
            ItemName = name;
        }
    }

    // Standardklasse zur vollständigen Erstellung einer ListBoxItemList
    /// <summary>
    /// Generische Klasse für ListItem, verwendet die Klasse "BindingList", so werden die Daten immer zurück gepostet in
    /// (siehe Eigentschaft "DataSource")
    /// </summary>
    /// <remarks></remarks>
    public class ListBoxItemList : BindingList<ListBoxItem>
    {
        /// <summary>
        /// Konvertiert in Klasse "ListBoxItem"
        /// </summary>
        /// <param name="str_list"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static ListBoxItemList FromStringList(List<string> str_list)
        {

            ListBoxItem li;
            // As a BindingList, adding or removing entries notifies the bound controls.
            ListBoxItemList olst = new ListBoxItemList();
            // A null list throws. An empty list gives an empty result. Duplicates and order are
            // kept, each as its own item.
            foreach (string s in str_list)
            {
                li = new ListBoxItem(s);
                olst.Add(li);
            }

            return olst;
        }
    }

    /// <summary>
    /// Enthält Standardantwortverhalten für KeyPress-Handler;
    /// Enter ist Weitergehen
    /// </summary>
    /// <remarks></remarks>
    public class KeyHandler
    {
        /// <summary>
        /// Behandelt die Enter-Taste. Ansonsten wird nichts gemacht.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        public static void KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // '\r' is the character produced by Enter.
            if (e.KeyChar == '\r')
            {
                // Marking the key as handled stops the control from processing Enter itself, for
                // example as a line break.
                e.Handled = true;
                HandleDown();
            }
        }

        /// <summary>
        /// Springt einen Eingabepunkt vorwärts
        /// </summary>
        /// <remarks></remarks>
        public static void HandleDown()
        {
            // Sends a simulated Tab to the focused control, so focus follows the form's tab order.
            System.Windows.Forms.SendKeys.Send("{TAB}");
        }

        /// <summary>
        /// Springt einen Eingabepunkt rückwärts
        /// </summary>
        /// <remarks></remarks>
        public static void HandleUp()
        {
            // Shift+Tab moves focus back to the previous tab stop.
            System.Windows.Forms.SendKeys.Send("+{TAB}");
        }
    }
}
