using System.Text.RegularExpressions;
using System.Windows.Forms;
using lannevik.Basic;
using lannevik.Structure.SerachAndReplace;

namespace lannevik.Actuator
    {
    /// <summary>
    /// Search and replace in a GridView: Display opens the SearchAndReplace dialog with the four
    /// callbacks below. A search goes cell by cell, row by row, and makes the hit the current cell;
    /// Replace changes the hit, ReplaceAll every matching cell from the start point on.
    /// </summary>
    public class GridViewSearchAndReplace
        {
        GridView grid;
        Form owner;
        /// <summary>Cell of the last hit; hit is false when there is none.</summary>
        int row, column;
        bool hit;

        public GridViewSearchAndReplace(GridView Grid, Form Owner)
            {
            grid = Grid;
            owner = Owner;
            }

        /// <summary>
        /// Shows the dialog (not modal) with the search and replace histories.
        /// </summary>
        public void Display(lannevik.Framework.PersistenceData Data, SmartTextCollection Search, SmartTextCollection Replace)
            {
            lannevik.Dialog.SearchAndReplace dialog = new lannevik.Dialog.SearchAndReplace();
            dialog.Init(Data);
            dialog.Init(Search, Replace);
            // Without a checked start point the dialog searches from the top: show that.
            dialog.Init(false, false, StartPoints.Top);
            dialog.Init(this.Search, this.Replace, this.ReplaceAll, this.Clear);
            dialog.Show(owner ?? grid.DGV.FindForm());
            }

        /// <summary>
        /// Finds the next cell that matches, from the start point on a first call, else after the
        /// last hit.
        /// </summary>
        public void Search(Infos Info)
            {
            int r, c;
            StartCell(Info, out r, out c);
            Info.successfull = false;
            for (; r < grid.RowCount; r++, c = 0)
                {
                for (; c < grid.ColumnCount; c++)
                    {
                    if (!Matches(Info, grid.GetCell(r, c)))
                        continue;
                    grid.SetCurrentCell(r, c);
                    row = r;
                    column = c;
                    hit = true;
                    Info.successfull = true;
                    return;
                    }
                }
            hit = false;
            }

        /// <summary>
        /// Replaces the matches in the cell of the last hit.
        /// </summary>
        public void Replace(Infos Info)
            {
            Info.successfull = false;
            if (!hit || row >= grid.RowCount || column >= grid.ColumnCount || !Matches(Info, grid.GetCell(row, column)))
                return;
            grid.SetCellStored(row, column, ReplaceIn(Info, grid.GetCell(row, column)), false);
            Info.successfull = true;
            }

        /// <summary>
        /// Replaces the matches in every cell from the start point on, as one undo step.
        /// </summary>
        public void ReplaceAll(Infos Info)
            {
            int r, c;
            bool first = true;
            Info.first_call = true;
            StartCell(Info, out r, out c);
            for (; r < grid.RowCount; r++, c = 0)
                {
                for (; c < grid.ColumnCount; c++)
                    {
                    string text = grid.GetCell(r, c);
                    if (!Matches(Info, text))
                        continue;
                    if (first) grid.SetCurrentCell(r, c);
                    grid.SetCellStored(r, c, ReplaceIn(Info, text), !first);
                    first = false;
                    }
                }
            Info.successfull = !first;
            hit = false;
            }

        /// <summary>
        /// Forgets the last hit.
        /// </summary>
        public void Clear(Infos Info)
            {
            hit = false;
            }

        void StartCell(Infos Info, out int Row, out int Column)
            {
            Row = Column = 0;
            if (!Info.first_call && hit)
                {
                Row = row;
                Column = column + 1;
                return;
                }
            switch (Info.start_at)
                {
                case StartPoints.CurrentPosition:
                    Row = System.Math.Max(grid.GetCurrentRowIndex(), 0);
                    Column = System.Math.Max(grid.GetCurrentColumnIndex(), 0);
                    break;
                case StartPoints.Selection:
                    int rows, columns;
                    grid.GetSelectedArea(out Row, out Column, out rows, out columns);
                    break;
                }
            }

        static Regex Pattern(Infos Info)
            {
            string pattern = Info.regular_expression ? Info.search_for : Regex.Escape(Info.search_for ?? "");
            return new Regex(pattern, Info.case_sensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
            }

        static bool Matches(Infos Info, string Text)
            {
            return !string.IsNullOrEmpty(Info.search_for) && Pattern(Info).IsMatch(Text);
            }

        static string ReplaceIn(Infos Info, string Text)
            {
            string with = Info.replace_with ?? "";
            // A plain replacement is taken literally, also its '$'.
            if (!Info.regular_expression) with = with.Replace("$", "$$");
            return Pattern(Info).Replace(Text, with);
            }
        }
    }
