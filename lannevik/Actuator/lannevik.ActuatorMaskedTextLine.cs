/*
 * MaskedTextLine validates the text of its inner masked box and colours the box's background to
 * show the result. The text must be between min_length and max_length characters long and, when a
 * pattern is set, must match it case-insensitively. Validation runs at construction and on every
 * text change. The Init overloads change the rules without revalidating, so the colour catches up
 * at the next edit.
 */
using System;
using System.Windows.Forms;

using lannevik.Basic.Colors;

namespace lannevik.Actuator
{
	   public partial class MaskedTextLine : UserControl
	   {
		      public MaskedTextLine()
		      {
			         InitializeComponent();
			         
			         this.min_length       = 4;
			         this.max_length       = 32;
			         this.regular_expression = @"";
			         
			         // The box starts empty, and empty text fails the default minimum of 4, so the
			         // control opens in the failure colour.
			         this.FailureSignal();
		      }

		      private int  min_length;
		      private int  max_length;
		      
		      // ***20
		      private string regular_expression;
		      public void Init( int Minimum, int Maximum )
		      {
			         min_length = Minimum;
			         max_length = Maximum;
			      }
		      /// <summary>
		      /// The pattern is stored only and compiled later on each check.
		      /// </summary>
		      public void Init( string RegularExpression )
		      {
			         regular_expression = RegularExpression;
			      }

		      private void textBox_TextChanged( object sender, EventArgs e )
		      {
			         // ***30
			         this.FailureSignal();
			      }


		      // ***10
		      public override string Text
		      {
			         set
			         {
				            maskedTextBox.Text = value;
				         }
			         get
			         {
				            return maskedTextBox.Text;
				         }
			      }

		      // ***20 FAILURE-Signal
		      private void FailureSignal()
		      {
			         if ( this.IsValid )
			         {
				            maskedTextBox.BackColor = ColorsConst.RegularBackColor;
				         }
			         else
			         {
				            maskedTextBox.BackColor = ColorsConst.FailureColor;
				         }
			      }
		      private bool CheckValue( string adr )
		      {
			         // ***10
			         if ( adr.Length < this.min_length ) return false;
			         if ( adr.Length > this.max_length ) return false;
			         
			         // ***20
			         if ( regular_expression == @"" )    return true;
			         
			         // ***30
			         var Expression = new System.Text.RegularExpressions.Regex( this.regular_expression, System.Text.RegularExpressions.RegexOptions.IgnoreCase );
			         
			         // Match searches anywhere in the text, so an unanchored pattern such as "abc"
			         // accepts "xabcx"; patterns need ^ and $ to test the whole value.
			         return Expression.Match( adr ).Success;
			      }
		      // ***90
		      public bool IsValid
		      {
			         get
			         {
				            // Recomputed from the current text on every read, so this never
				            // returns a stale result.
				            return this.CheckValue( maskedTextBox.Text );
				         }
			      }
	   }
}
