/*
 * Event argument that carries one SmartTextItem to handlers; the constructor stores the given item
 * as is.
 */
namespace lannevik.Basic
{
 using System;
 using System.Windows.Forms;
 using System.Xml.Serialization;


 public class SmartTextItemEventArgs : System.EventArgs
 {
   public SmartTextItem SmartTextItem;

   public SmartTextItemEventArgs(SmartTextItem Value)
   {

     this.SmartTextItem = Value;

   }

 }
}
