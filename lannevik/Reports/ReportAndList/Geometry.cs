using System;
using System.Diagnostics.SymbolStore;
using System.Linq;

using lannevik.IO.Xml;

namespace lannevik.Reports.ReportAndList
{
    /// <summary>
    /// Functions support.
    /// </summary>
    public class Geometry
    {
        #region Variablen

        /// <summary>
        /// Top, Left, Width, Height function.
        /// </summary>
        public Function[] functions = new Function[4];

        #endregion


        #region init/end

        /// <summary>
        /// Materialize 
        /// </summary>
        public Geometry()
        {
            // Every slot gets the formula "0", so all four edges evaluate to zero until a value or
            // formula text is set.
            for(int i=0;i<4;i++)
            {
                functions[i] = new Function("0");
            }
        }

        /// <summary>
        /// Specializde constructor.
        /// </summary>
        public Geometry(float Left, float Top, float Width, float Height)
        {
            // The slots must exist before the property setters below run, because those setters
            // write into functions[i].
            for (int i = 0; i < 4; i++)
            {
                functions[i] = new Function("0");
            }
            // Each numeric value is stored as formula text via ToString, so Left = 60 becomes the
            // formula "60"; the getters recalculate from that text.
            this.Left = Left;
            this.Top = Top;
            this.Width = Width;
            this.Height = Height;
        }
        #endregion


        #region Properties

        /// <summary>
        /// calculate from function.
        /// </summary>
        public System.Single Top
        {
            // Slot 0 is Top and slot 1 is Left, even though the constructor takes Left first; a
            // new slot order must also change the indexes in these properties.
            get { return functions[0].Calculate; }
            set { TopFunction = value.ToString(); }
        }

        /// <summary>
        /// initialization or transfer from xml.
        /// </summary>
        public string TopFunction
        {
            get { return functions[0].FunctionText; }
            set { functions[0].FunctionText = value; }
        }

        /// <summary>
        /// calculate from function.
        /// </summary>
        public System.Single Left
        {
            get { return functions[1].Calculate; }
            set { LeftFunction = value.ToString(); }
        }

        /// <summary>
        /// initialization or transfer from xml.
        /// </summary>
        public string LeftFunction
        {
            get { return functions[1].FunctionText; }
            set { functions[1].FunctionText = value; }
        }

        /// <summary>
        /// calculate from function.
        /// </summary>
        public System.Single Width
        {
            get { return functions[2].Calculate; }
            set { WidthFunction = value.ToString(); }
        }

        /// <summary>
        /// initialization or transfer from xml.
        /// </summary>
        public string WidthFunction
        {
            get { return functions[2].FunctionText; }
            set {functions[2].FunctionText = value; }
        }

        /// <summary>
        /// calculate from function.
        /// </summary>
        public System.Single Height
        {
            get { return functions[3].Calculate; }
            set { HeightFunction = value.ToString(); }
        }

        /// <summary>
        /// initialization or transfer from xml.
        /// </summary>
        public string HeightFunction
        {
            get { return functions[3].FunctionText; }
            set { functions[3].FunctionText = value; }
        }

        /// <summary>
        /// Left + Width.
        /// </summary>
        public float Right
        {
            // Both operands are recalculated from their formulas on every read, e.g. Left 10 and
            // Width 60 give 70.
            get { return Left + Width; }
        }

        /// <summary>
        /// Top + Height.
        /// </summary>
        public float Bottom
        {
            get { return Top + Height; }
        }

        #endregion
    }
}
