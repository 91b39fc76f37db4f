using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using lannevik.Universal;
using lannevik.Xml;
using lannevik.Types;

using lannevik.Generic;

namespace lannevik.Transform
{
    using Enum = System.Enum;
    /// <summary>
    /// Rebuilds .NET objects from an XmlNode tree. Each public field of a type is read from the sub
    /// node with the same name, and the converter picks a reader by the field's type, recursing
    /// into lists, dictionaries, linked lists, arrays and nested structures.
    /// </summary>
    public class XmlToNet_5_1
    {
        /// <summary>
        /// When true, GetStructure ignores a node's "type" attribute and always creates the type it
        /// was asked for. When false, the attribute may choose a different concrete type.
        /// </summary>
        bool compatibility_mode = true;

        public XmlToNet_5_1( bool CompatibiltyMode = true )
        {
            compatibility_mode = CompatibiltyMode;
        }


        #region GetArray

        /// <summary>
        /// Returns an array with one slot per sub node, in document order, each converted to the
        /// array's element type. No sub nodes give an empty array.
        /// </summary>
        private object GetArray( Type type, XmlNode node )
        {
            //We need to deserialize an Array deep

            object obj;
            Type sub_type;
            Array list;

            sub_type = type.GetElementType();
            // The sub node count fixes the length up front, so every sub node fills exactly one
            // slot.
            list = Array.CreateInstance( sub_type, node.SubNodes.Count );

            var idx = 0;
            foreach( XmlNode elem in node.SubNodes )
            {
                obj = GetValue( sub_type, elem );
                list.SetValue( obj, idx );
                idx++;
            }
            return list;
        }

        #endregion GetArray

        #region GetList

        /// <summary>
        /// Creates the list and adds one item per sub node. Any exception while reading or adding
        /// an item silently skips that item, so the result can be shorter than the node's child
        /// count.
        /// </summary>
        public object GetList( Type type, XmlNode node )
        {

            //We need to deserialize a List.

            var instance = Activator.CreateInstance( type );

            Type underLyingType = type.GetGenericArguments()[ 0 ];
            //This determines the object type inside the list
            //We use it even if the list is empty
            //If the type is object, the true type is read from each node

            Type sub_type = underLyingType;

            // A null underlying type marks a list of object, whose items must name their own type
            // in a "type" attribute.
            if( underLyingType == typeof( object ) )
            {
                underLyingType = null;
            }

            MethodInfo method = type.GetMethod( "Add" ); //Method used to add items to the list


            foreach( XmlNode elem in node.SubNodes )
            {




                try
                {
                    //If type is object, we need an extra param telling us the true type:
                    if( underLyingType == null )
                        //Some of the nodes include the type.fullname in order to do
                        //correct deserialization; the assembly part is reduced to the module name
                        //(excluding version).
                        //REF: http://stackoverflow.com/questions/1886092/exclude-assembly-version-in-type-gettype
                    {
                        // The named type is resolved, then resolved again from its full name plus
                        // the result of SplitOnceLeft on its module name. If either lookup fails,
                        // sub_type is null and the item is skipped below.
                        sub_type = Type.GetType( elem.Attributes[ "type" ] );
                        if( sub_type != null )
                            sub_type = Type.GetType( sub_type.FullName + "," + sub_type.Module.Name.SplitOnceLeft( "." ) );
                    }

                    if( sub_type == null )
                    {
                        continue; //The element cannot be deserialized;
                    }

                    object obj = GetValue( sub_type, elem );
                    method.Invoke( instance, new[] { obj } );
                }
                catch( Exception ex ) { }
            }

            return instance;
        }

        #endregion GetList

        #region GetDictionary

        /// <summary>
        /// Each sub node is one entry holding "Key" and "Value" sub nodes. An entry that fails to
        /// convert or to add is dropped without error.
        /// </summary>
        public object GetDictionary( Type Type, XmlNode dict )
        {

            var instance = Activator.CreateInstance( Type ); //Creates instance of dictionary
            object key, value;

            Type underLyingType_Key = Type.GetGenericArguments()[ 0 ];
            Type underLyingType_Value = Type.GetGenericArguments()[ 1 ];

            var method = Type.GetMethod( "Add" );

            foreach( XmlNode elem in dict.SubNodes )
            {
                try
                {

                    key = GetValue( underLyingType_Key, elem.FindSubNode( "Key" ) );
                    value = GetValue( underLyingType_Value, elem.FindSubNode( "Value" ) );

                    // Add throws on a duplicate key, and the catch swallows it. With two entries
                    // keyed "a", the first one's value is kept and the second is lost.
                    method.Invoke( instance, new[] { key, value } );
                }
                catch( Exception ex ) { }
            }

            return instance;
        }

        #endregion GetDictionary

        #region GetLinkedList

        /// <summary>
        /// Unlike GetList, nothing is caught here, so a failing item aborts the whole linked list
        /// and the exception reaches the caller.
        /// </summary>
        private object GetLinkedList( Type type, XmlNode node )
        {
            var instance = Activator.CreateInstance( type );
            object obj;
            Type[] subtypes = type.GetGenericArguments();
            Type sub_type = subtypes[ 0 ];

            // AddLast is looked up by its parameter types so that the overload taking a value is
            // chosen, not the one taking a LinkedListNode.
            var method = type.GetMethod( "AddLast", subtypes );

            foreach( XmlNode elem in node.SubNodes )
            {
                //Each node holds the value of one linked list node.
                obj = GetValue( sub_type, elem );

                method.Invoke( instance, new[] { obj } );
            }
            return instance;
        }



        #endregion GetLinkedList

        #region GetAttribute

        /// <summary>
        /// Parses the node text with the Font type converter under the invariant culture. Parse
        /// errors are not caught.
        /// </summary>
        private object GetFont( XmlNode Node )
        {
            //Font size retrieved from a node is not verified for size and might be insanely small or large!

            return TypeDescriptor.GetConverter( typeof( Font ) ).ConvertFromString( null,
                System.Globalization.CultureInfo.InvariantCulture, Node.Value );
        }

        /// <summary>
        /// Any text that fails to parse, such as "abc", yields 0m instead of an exception.
        /// </summary>
        private object GetDecimal( XmlNode Node )
        {
            try
            {
                return Convert.ToDecimal( Node.Value, System.Globalization.CultureInfo.InvariantCulture );
            }
            catch( Exception ex ) { return 0m; }
        }

        private object GetTimestamp( XmlNode Node )
        {
            try
            {
                return Convert.ToDecimal( Node.Value, System.Globalization.CultureInfo.InvariantCulture );
            }
            catch( Exception ex ) { return 0; }
        }

        /// <summary>
        /// Case-insensitive, so "red" matches a member named Red. Unknown names throw, and nothing
        /// on the way back through GetValue or GetStructure catches that.
        /// </summary>
        private object GetEnum( Type Type, XmlNode Node )
        {
            return Enum.Parse( Type, Node.Value, true );
        }

        private object GetByteArray( Type Type, XmlNode Node )
        {
            // The literal text "null" stands for a null array.
            if( Node.Value == "null" ) return null;

            if( Node.Value.Contains( "\n" ) )
            {
                // Replaces the node's own Value, so the node stays altered after reading.
                Node.Value = Node.Value.ReplaceAllString( "\r\n", "", true );
            }
            return Node.Value.HexToArray();

        }


        /// <summary>
        /// Chooses a reader from the target type. Order matters: byte[] is tested before the
        /// general array case because its base type is also System.Array.
        /// </summary>
        private object GetValue( Type Type, XmlNode node )
        {
            //Helper function

            //An object takes the type that its node names, as the items of a list of objects do
            if( Type == typeof( object ) && node.GetAttribute( "type" ) != null )
            {
                // A node whose "type" attribute resolves to a concrete type is read as that type.
                // An unresolved attribute falls through, and a plain object target then yields
                // null.
                Type stored = Creator.GetType( node.GetAttribute( "type" ) );
                if( stored != null && stored != typeof( object ) )
                {
                    return GetValue( stored, node );
                }
            }

            if( Type.HandleAsStructure() )
            {
                return GetStructure( Type, node );
            }


            string type_data = node.GetAttribute( "type" );
            string Type_t = Type.ToString();


            // A "type" attribute of "null" marks a stored null value, which is converted from the
            // target type's name.
            if( type_data == "null" ) //Workaround, object is not a qualified type.
            {
                return TransformString.ToTypeof( null, Type_t );
            }

            // Collections are chosen by a substring of the type's full name, so List is tested
            // before Dictionary and LinkedList.
            if( Type_t.Contains( "System.Collections.Generic.List" ) )
            {
                return GetList( Type, node );
            }

            if( Type_t.Contains( "System.Collections.Generic.Dictionary" ) )
            {
                return GetDictionary( Type, node );
            }

            if( Type_t.Contains( "System.Collections.Generic.LinkedList" ) )
            {
                return GetLinkedList( Type, node );
            }

            if( Type_t == "System.Drawing.Font" )
            {
                return GetFont( node );
            }
            else
            if( Type == typeof( byte[] ) )
            {
                return GetByteArray( Type, node );
            }
            else
            if( Type.BaseType != null && Type.BaseType.ToString() == "System.Array" )
            {
                return GetArray( Type, node );
            }
            else
            if( Type.BaseType == typeof( Enum ) )
            {
                return GetEnum( Type, node );
            }
            else
            if( Type == typeof( decimal ) )
            {
                return GetDecimal( node );
            }
            else
            if( Type == typeof( object ) )
            {
                return null;
            }


            // These time types are read field by field only when the node carries no encoded
            // value. Otherwise they use the converter path below.
            if( Type == typeof( TimeStamp ) || Type == typeof( Time ) || Type == typeof( Date ) )
            {
                if( node.EncodedValue.IsEmpty() )
                {
                    return GetStructure( Type, node );
                }
            }


            object retVal = null;
            try
            {
                if( node.Value == "null" ) return null;
                // Converts the unescaped text with the type's converter under the invariant
                // culture, for example "12.5" to a double.
                retVal = TypeDescriptor.GetConverter( Type ).ConvertFromInvariantString(
                      node.Value.XmlTextToText() );
            }
            catch( Exception ex )
            {
                try
                {
                    // If the converter throws, the text is retried with the type named in the
                    // "type" attribute. If that also fails, null is returned.
                    retVal = node.Value.XmlTextToText().ToTypeof( type_data );
                }
                catch( Exception ex1 ) { }
            }
            return retVal;
        }

        #endregion GetAttribute

        #region GetStructure

        /// <summary>
        /// Creates the instance, then fills each public field from the sub node named after it.
        /// Fields with no matching sub node keep the value the constructor gave them.
        /// </summary>
        internal object GetStructure( Type type, XmlNode node )
        //Type type == GetType of object being deserialized.
        {
            XmlNode xnode;
            object retVal;


            // Outside compatibility mode, the stored type name wins. If Creator cannot build it,
            // the requested type is used, as in compatibility mode.
            if( !compatibility_mode && node.Attributes.ContainsKey( "type" ) )
            {
                //Uses the type stored in the node.

                retVal = Creator.Create( node.Attributes[ "type" ] );

                if( retVal != null )
                {
                    type = retVal.GetType();
                }
                else
                {
                    retVal = Activator.CreateInstance( type );
                }
            }
            else
            {
                // Needs a parameterless constructor. A type without one throws here.
                retVal = Activator.CreateInstance( type );
            }



            object value;
            string element_name;

            foreach( FieldInfo field in type.GetFields() )
            {
                element_name = field.Name;

                xnode = node.FindSubNode( element_name );

                if( xnode != null )
                {
                    // Conversion errors are not caught here. Only the assignment below is guarded,
                    // so a value of the wrong type simply leaves the field unchanged.
                    value = GetValue( field.FieldType, xnode );
                    try
                    {
                        field.SetValue( retVal, value );
                    }
                    catch( Exception ex ) { }
                }
            }

            return retVal;
        }

        #endregion GetStructure


        #region Helper functions
        /// <summary>
        /// Casts the GetStructure result, so the instance must be assignable to T.
        /// </summary>
        public T As<T>( XmlNode node ) //public
        {
            return (T)GetStructure( typeof( T ), node );
        }

        /// <summary>
        /// Creates a fresh converter per call, so the compatibility setting applies only to that
        /// call.
        /// </summary>
        public static object Get( Type type, XmlNode node, bool CompatibiltyMode = true ) //public
        {
            return new XmlToNet_5_1( CompatibiltyMode ).GetStructure( type, node );
        }

        public static T Get<T>( XmlNode node, bool CompatibiltyMode = true )
        {
            return new XmlToNet_5_1( CompatibiltyMode ).As<T>( node );
        }

        #endregion Helper functions
    }

}
