/*
 * Extension helpers for the library's Text type. They copy lists of Text into string lists or
 * arrays, and they test Text, string or any object for null or zero length. The object overloads
 * check a string or a Text by its Length and any other value by the length of its ToString result.
 */
using lannevik.Generics;
using lannevik.x86;
using System.Collections.Generic;

namespace lannevik.Types {
    public static class TextExtensions {
        public static List<string> ToStringList(this List<Text> SourceList) {
            List<string> List = new List<string>();
            foreach (Text Line in SourceList) {
                List.Add(Line.ToString());
            }
            return List;
        }

        /// <summary>
        /// Sized from Count first, so an empty list gives an empty array, not null.
        /// </summary>
        public static string[] ToStringArray(this List<Text> SourceList) {
            string[] Result = new string[SourceList.Count];
            for (int i = 0; i < SourceList.Count; i++) {
                Result[i] = SourceList[i].ToString();
            }
            return Result;
        }

        /// <summary>
        /// An is-null pattern never calls a user-defined equality operator on Text.
        /// </summary>
        public static bool IsEmpty(this Text Text) {
            return ( Text is null || Text.Length == 0 );  // Ungültige Länge - dennoch leer
        }

        public static bool IsNotEmpty(this Text Text) {
            return ( !( Text is null ) && Text.Length != 0 );  // Ungültige Länge aber nicht leer.
        }


       


        public static bool IsEmpty(this object Item) {
            return !IsNotEmpty(Item);
        }

        /// <summary>
        /// For example, an int 0 counts as not empty, because "0" has length 1.
        /// </summary>
        public static bool IsNotEmpty(this object Item) {
            if (Item == null) {
                return false;
            }

            if (Item is string) {
                return ( Item as string ).Length > 0;
            }

            if (Item as Text != null) {
                return ( ( Item as Text ).Length > 0 );
            }

            return Item.ToString().Length > 0;
        }

        public static bool IsNull(this Text Text) {
            return Text is null;
        }

        public static bool IsNotNull(this Text Text) {
            return !( Text is null );
        }


        /// <summary>
        /// Calls written as t.ToString() bind to the instance method every object has, so this
        /// extension runs only when called by its class name. It returns "" for null or zero
        /// length.
        /// </summary>
        public static string ToString(this Text Text) {
            return Text != null && Text.Length > 0 ? (string)Text : "";
        }
    }

}
