/*
 * Models a person's name as five searchable parts and builds several display orders from them. It
 * also parses a comma-separated qualified form back into parts and supplies an ordering for
 * sorting. ForeNames may hold several names divided by commas, spaces or semicolons, which the
 * written forms split before joining them with spaces.
 */
using System;
using System.Linq;
using System.Windows;
using lannevik.Universal;
using System.Management;
using System.Windows.Controls;
using System.Windows.Forms;
using StringDictionary = System.Collections.Specialized.StringDictionary;
using VisualStyleElement = System.Windows.Forms.VisualStyles.VisualStyleElement;
using lannevik.Types;

namespace lannevik.Structure
{
    public class Name
    {
        [SearchFieldAttrib(true)] public string MainName = "";
        [SearchFieldAttrib(true)] public string ForeNames = "";
        [SearchFieldAttrib(true)] public string GroupName = "";
        [SearchFieldAttrib(true)] public string Salutation = "";
        [SearchFieldAttrib(true)] public string Title = "";

        public override  string ToString()
        {
            return QualifiedName;
        }
        public string QualifiedName
        {
            get
            {
                var T = new lannevik.Types.Text();
                T.AppendString(MainName, ", ", ForeNames, ", ", Salutation, ", ", Title);
                // Trailing spaces and commas are cut so that empty later parts leave no dangling
                // separators; with only MainName "Berg" set, the result is just "Berg".
                return T.ToString().TrimEnd(' ', ',');
            }
            set
            {
                // Without a comma the whole value becomes MainName, and the other parts keep
                // whatever values they held before.
                MainName = value;
                if (value.Contains(","))
                {
                    // Empty entries are dropped, so "Berg,,Dr" puts "Dr" into ForeNames; parts
                    // past the fourth are ignored.
                    string[] Parts = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // When there are fewer than four parts the index throws and is caught, so the
                    // parts already assigned stay and the rest keep their old values.
                    try
                    {
                        MainName = Parts[0].Trim();
                        ForeNames = Parts[1].Trim();
                        Salutation = Parts[2].Trim();
                        Title = Parts[3].Trim();
                    }
                    catch (Exception)
                    { }
                }
            }
        }
        public string BackwardWritten
        {
            get
            {
                // Surname first, then a comma and the fore names rejoined with single spaces.
                using (lannevik.Types.Text T = new lannevik.Types.Text(MainName))
                {
                    if (ForeNames.IsNotEmpty())
                    {
                        string[] names = ForeNames.Split(new char[] { ',', ' ', ';' });
                        T.AppendString(", ");
                        T.Concat(" ", names);
                    }
                    return T.ToString();
                }
            }

        }
        public string ForwardWritten
        {
            get
            {
                using (lannevik.Types.Text T = new lannevik.Types.Text())
                {
                    if (ForeNames.IsNotEmpty())
                    {
                        string[] names = ForeNames.Split(new char[] { ',', ' ', ';' });
                        T.AppendString(", ");
                        T.Concat(" ", names);
                    }
                    T.Concat(" ", MainName);
                    return T.ToString();
                }

            }
        }
        public string FormalWritten
        {
            get
            {
                using (lannevik.Types.Text T = new lannevik.Types.Text())
                {
                    // Salutation, Title and MainName joined with spaces; fore names and GroupName
                    // are left out.
                    T.Concat(" ", Salutation, Title, MainName);
                    return T.ToString();
                }

            }
        }
        public string FullWritten
        {
            get
            {
                using (lannevik.Types.Text T = new lannevik.Types.Text())
                {
                    T.Concat(" ", Salutation, Title, MainName);
                    if (ForeNames.IsNotEmpty())
                    {
                        string[] names = ForeNames.Split(new char[] { ',', ' ', ';' });
                        T.AppendString(", ");
                        T.Concat(" ", names);
                    }
                    T.Concat(", ", GroupName);
                    return T.ToString();
                }

            }
        }


        /// <summary>
        /// Orders empty names before all others and treats two empty names as equal. Otherwise it
        /// compares MainName, then ForeNames, Salutation and Title, stopping at the first
        /// difference, while GroupName plays no part. The signature fits a Comparison&lt;Name&gt;
        /// for List.Sort.
        /// </summary>
        public static int Compare(Name Left, Name Right)
        {
            if (Left.IsEmpty())
            {
                if (Right.IsEmpty()) return 0;
                return -1;
            }
            if (Right.IsEmpty()) return 1;

            int iRes = Left.MainName.Compare(Right.MainName);
            if (iRes != 0) return iRes;

            iRes = Left.ForeNames.Compare(Right.ForeNames);
            if (iRes != 0) return iRes;

            iRes = Left.Salutation.Compare(Right.Salutation);
            if (iRes != 0) return iRes;

            iRes = Left.Title.Compare(Right.Title);
            return iRes;
        }

    }
}
