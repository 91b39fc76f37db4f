/*
 * Treats an object as its public fields. It compares two objects value by value, reads and writes
 * members through dotted paths, fills null fields with defaults, copies fields by name between
 * objects and flattens field values into a list for matching. Comparison and default filling
 * recurse into nested class-typed fields, while list and array fields in comparisons are handed to
 * the Generics helpers. Path lookups try a public field first and then a public property for each
 * segment. SetFieldValueFromString finds the target type through GetObjectType, falling back to
 * GetFieldType, then converts the text and writes it through SetFieldValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lannevik.Transform;
using lannevik.Types;

using lannevik.Universal;

using System.Reflection;
using System.ComponentModel;

namespace lannevik.Generic.Structure
   {
   using Text = lannevik.Types.Text;
    public static class Fields
    {

        /// <summary>
        /// Decides equality by the runtime type of Left. Null cases come first. Types for which
        /// HandleAsCompactClass holds use Equals, and types for which HandleAsStructure holds are
        /// compared field by field. All other types fall through to the checks below.
        /// </summary>
        public static bool CompareValue ( this object Left, object Right )
        {
            if (Left == null && Right == null)
              return true;

            if (Left != null && Right == null || Left == null && Right != null)
                return false;

            bool BooleanResult;
            Type type = Left.GetType();

            if (type.HandleAsCompactClass())
            {
                return Left.Equals(Right);
            }
            else
                if (type.HandleAsStructure())
                { //custom defined class 
                    return CompareStructureByValue ( Left, Right );
                }

            BooleanResult = false;

            // Both values are unboxed as byte, so two boxed bytes compare by value rather than by
            // reference.
            if (type == typeof (byte))
            {   //special byte
                return (byte)Left == (byte)Right;
            }

            // The string casts make == compare contents; on two object-typed values it would
            // compare references.
            if (type == typeof (string))
            { //special handling 
                BooleanResult = (string)Left == (string)Right;
            }
            else
                if (type.BaseType == typeof (object))
                { //custom object
                    // A class deriving directly from object is compared field by field through
                    // CompareStructureByValue.
                    BooleanResult = CompareStructureByValue ( Left, Right );
                }
                else
                    if (Left == null && Right == null)
                {
                    BooleanResult = true;
                }
                else
                    {
                        try
                        {
                            // Remaining types use their own Equals, and an exception from it
                            // counts as not equal.
                            BooleanResult = Left.Equals(Right);
                        }
                        catch (Exception)
                        {
                            BooleanResult = false;
                        }
                    }

            return BooleanResult;
        }


        /// <summary>
        /// Compares the public fields of Left's type one by one and stops at the first mismatch.
        /// Nested class fields recurse, so everything reachable through public fields takes part.
        /// Right is read through Left's FieldInfo objects, so it must carry those same fields.
        /// </summary>
        public static bool CompareStructureByValue(this object Left, object Right)
        {

            bool One = true;

            One = Left == null && Right == null;
            if (One)
                return true;

            One = Left != null && Right != null;
            if (!One)
                return false;

            // GetFields() with no arguments returns public instance and static fields, so private
            // state plays no part in the comparison.
            FieldInfo[] FieldInfos = Left.GetType().GetFields();
            foreach (FieldInfo Info in FieldInfos)
            {

                Type type = Info.FieldType;
                object val_left = Info.GetValue(Left);
                object val_right = Info.GetValue(Right);

                if (type == typeof(string))
                {
                    One &= (string)val_left == (string)val_right;
                }
                else
                    if (type.ToString().Subtext ( 0, 31 ) == "System.Collections.Generic.List")
                    {
                        // Any type whose name starts with these 31 characters takes this path. For
                        // example, List<int>, whose ToString is
                        // System.Collections.Generic.List`1[System.Int32].
                        One &= Generics.ListCompare.Compare(val_left, val_right);
                    }
                    else
                        if (type.BaseType == typeof(object))
                        { //custom object

                            One &= CompareStructureByValue(val_left, val_right);
                        }
                        else
                            if (type.BaseType == typeof(System.Array))
                            {
                                // Array-typed fields are compared by Generics.ArrayCompare.
                                One &= Generics.ArrayCompare.Compare(val_left, val_right);
                            }
                            else
                                if (val_left == null && val_right == null)
                                {
                                    // Two null values count as equal and leave the running result
                                    // as it was.
                                    One = One;
                                }
                                else
                                {

                                    try
                                    {
                                        // Other fields, such as numbers and enums, use the boxed
                                        // value's Equals, which compares by value.
                                        One &= val_left.Equals ( val_right );
                                    }
                                    catch (Exception)
                                    {

                                        One = false;
                                    }
                                }

                if (!One)
                    return false;

            }
            return true;
        }



        /// <summary>
        /// Follows a dotted path such as "Owner.Address.City", taking at each step the public field
        /// of that name or else the public property. It returns null as soon as a step finds no
        /// member or a null value. RemoveEmptyEntries drops empty segments, so "A..B" reads like
        /// "A.B", and an empty path returns Obj itself.
        /// </summary>
        public static object GetFieldValue(this object Obj, string FieldName)
        {

            if (Obj == null)
                return null;

            int Index;
           
            string[] FieldName_Array = FieldName.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            object now = Obj;
            for (Index = 0; Index < FieldName_Array.Length; Index++)
            {
                Type CurrentType = now.GetType();
                FieldInfo info = CurrentType.GetField(FieldName_Array[ Index ]);

                if (info != null)
                {
                    now = info.GetValue(now);
                }
                else
                {
                    PropertyInfo PropInfo = CurrentType.GetProperty(FieldName_Array[Index ]);
                    if (PropInfo != null)
                    {
                        now = PropInfo.GetValue(now, null);
                    }
                    else
                    {
                        now = null;
                    }
                }

                if (now == null)
                    return null;
            }
            return now;
        }


        /// <summary>
        /// Walks all segments but the last to reach the owning object, then writes the last segment
        /// as a field, or else as a property; if neither exists, nothing is written. A segment in
        /// the walk that matches no member leaves the current object unchanged, and the walk
        /// continues from there.
        /// </summary>
        public static void SetFieldValue(this object Obj, string FieldName, object Value)
        {

            int Index;
            string[] FieldName_Array = FieldName.Split(new char[] { '.' });


            object now = Obj;
            for (Index = 0; Index < FieldName_Array.Length - 1; Index++)
            {
                Type CurrentType = now.GetType();
                FieldInfo info = CurrentType.GetField(FieldName_Array[Index]);

                if (info != null)
                {
                    now = info.GetValue(now);
                }
                else
                {
                    PropertyInfo PropInfo = CurrentType.GetProperty(FieldName_Array[ Index ]);
                    if (PropInfo != null)
                    {
                        now = PropInfo.GetValue(now, null);
                    }
                }

            }
            Type ObjectType = now.GetType();
            FieldInfo fieldInfo = ObjectType.GetField(FieldName_Array [ FieldName_Array.Length - 1 ] );

            if (fieldInfo != null )
            {
                try
                {
                    // SetValue throws when Value isn't assignable to the field type. The field
                    // type's TypeConverter then converts it, for example the string "12" for an
                    // int field. An error from that conversion is not caught here.
                    fieldInfo.SetValue(now, Value);
                }
                catch (Exception)
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(fieldInfo.FieldType);

                    fieldInfo.SetValue(now, converter.ConvertFrom(Value));

                }
            }
            else
            {
                PropertyInfo propInfo = ObjectType.GetProperty ( FieldName_Array [ FieldName_Array.Length - 1 ] );

                if (propInfo != null)
                {
                    // Properties receive Value as given, with no conversion step.
                    propInfo.SetValue(now, Value, null);
                }
            }

        }

        /// <summary>
        /// Returns true with val.ToString() when the path reaches a non-null value. A missing
        /// member, a null value or an exception gives false and an empty string.
        /// </summary>
        public static bool GetFieldValueAsString(this object Obj,
            string FieldName, out string Value )            
        {
            try
            {
                object val = GetFieldValue(Obj, FieldName);

                if (val == null)
                {
                    Value = "";
                    return false;
                    }
                Value = val.ToString();
            }
            catch (Exception)
            {
                Value = "";
                return false;
            }
            
            return true;
        }




        /// <summary>
        /// Resolves a dotted path on declared types only, following public fields but not
        /// properties. A segment with no matching field leaves the current type unchanged, so a
        /// path matching nothing returns Type itself. Example: if Type has a field Pos of a type P
        /// that has an int field X, "Pos.X" returns int.
        /// </summary>
        public static Type GetFieldType(Type Type, string FieldName)
        {

            int Index;
            string[] FieldName_Array = FieldName.Split(new char[] { '.' });

            Type now = Type;
            for (Index = 0; Index < FieldName_Array.Length; Index++)
            {
                FieldInfo info = now.GetField(FieldName_Array[ Index ]);

                if (info != null )
                {
                    now = info.FieldType;

                }
            }
            return now;
        }





        /// <summary>
        /// Like GetFieldValue, but returns the runtime type of the value reached. Unmatched
        /// segments keep the current object. A null value along the path makes the next GetType
        /// throw NullReferenceException, which SetFieldValueFromString catches to fall back to
        /// GetFieldType.
        /// </summary>
        public static Type GetObjectType(this object Obj, string FieldName)
        {

            int Index;
            string[] FieldName_Array = FieldName.Split(new char[] { '.' });

            object now = Obj;
            for (Index = 0; Index < FieldName_Array.Length ; Index++)
            {
                Type CurrentType = now.GetType();
                FieldInfo info = CurrentType.GetField(FieldName_Array[Index]);

                if (info != null)
                {
                    now = info.GetValue(now);

                }
                else
                {
                    PropertyInfo PropInfo = CurrentType.GetProperty(FieldName_Array[Index]);
                    if (PropInfo != null)
                    {
                        now = PropInfo.GetValue(now, null);
                    }
                }
            }
            return  now.GetType();
        }


        /// <summary>
        /// Converts the text to the type found at the path and writes it. Every failure, including
        /// a failed conversion or write, is swallowed, so the caller gets no signal.
        /// </summary>
        public static void SetFieldValueFromString(
            this object Obj,
            string FieldName,
            string Value  )
        {
            try
            {
                object val;

                Type FieldType;
                try
                { FieldType = GetObjectType(Obj, FieldName); }
                catch (NullReferenceException)
                { FieldType = GetFieldType(Obj.GetType(), FieldName); }
                // A path that matches no member resolves to Obj's own type in both lookups, so
                // this check ends the call without writing.
                if (FieldType == Obj.GetType())
                    return;

                try
                {
                    // Convert.ChangeType handles IConvertible targets such as int or DateTime.
                    // When it throws, the converter that TypeDescriptor supplies for the type is
                    // tried next.
                    val = Convert.ChangeType(Value,  FieldType);   // <-- This does not work if targetType is enum or similar.. then go the next route
                    SetFieldValue(Obj, FieldName, val);
                    return;
                }
                catch (Exception)
                {
                    val = TypeDescriptor.GetConverter(FieldType).ConvertFromString(Value);
                    SetFieldValue(Obj, FieldName, val);
                    return;
                   
                }
            }

            catch ( Exception )
            { 
                
            }
        }


        /// <summary>
        /// Decides whether a default may replace a field's current value. ForcedOverwriteExisting
        /// always allows it. Otherwise the result is whether the field currently reads as null, so
        /// boxed value-type fields, which are never null, give false. A failing GetValue also gives
        /// false.
        /// </summary>
        static bool OkToSet ( object Obj, FieldInfo fi, InitDefaultMode Force )
            { 

            if ( Force == InitDefaultMode.ForcedOverwriteExisting )
                { 
                return true;
                }

            bool ok;

            try 
            { 

                ok = fi.GetValue ( Obj ) == null;

                if ( ok && Force >= InitDefaultMode.OverwriteIfValueIsNull )
                    { 

                    return true;

                    }
                
                }
            catch (Exception)
                { 
               
                return false;
                }

                return ok;

            }







        /// <summary>
        /// Fills the elements of an array field: each null element is replaced by a new instance of
        /// the element type, and then every element is filled recursively. byte[] is skipped. The
        /// cast to object[] succeeds only for arrays of reference types; for other arrays it
        /// throws, and SetPublicDefaults catches that.
        /// </summary>
        static void SetPublicDefaultsArray ( object Obj, InitDefaultMode Force )
            { 
            if ( Obj.GetType () != typeof ( byte [] ) )
                { 

                int Index;

                object [] objects = (object [] ) Obj;

                Type ElementType = objects.GetType ().GetElementType ();

                for ( Index = 0; Index < objects.Length ; Index ++ )
                    { 

                    if ( objects [ Index ] == null )
                        { 
                        objects [ Index ] = Activator.CreateInstance ( ElementType );
                        }

                    SetPublicDefaults ( objects [ Index ], Force ); 
                    }


                }



            }

        // Types whose fields are being filled further up the current thread's SetPublicDefaults calls.
        [ThreadStatic] static HashSet<Type> FillingTypes;

        /// <summary>
        /// Gives public fields defaults according to InitMode. Strings become "" and generic List
        /// fields a new empty list, while array elements are created and filled. Class-typed fields
        /// get a new filled instance, or have their existing instance filled when OkToSet refuses
        /// replacement. Value-type fields are left untouched.
        /// </summary>
        public static void SetPublicDefaults( this object Obj, InitDefaultMode InitMode = InitDefaultMode.ValueTypesOnly )
        {

            Type ObjType = Obj.GetType();

            // A ThreadStatic field can't rely on an initializer for every thread, so each thread
            // creates its own set on first use.
            if (FillingTypes == null) FillingTypes = new HashSet<Type>();
            // Added is false when an outer call on this thread is already filling the same type.
            // Only the call that added the type removes it in the finally block.
            bool Added = FillingTypes.Add(ObjType);
            try
            {
            foreach (FieldInfo fi in ObjType.GetFields())
            {
                // Fields typed as the object's own type or as a type still being filled further up
                // are skipped. For example, a Node with a Node field would otherwise create nodes
                // without end.
                Type fieldtype = fi.FieldType;

                //ignore self-reference issues.. for one or more instances would be infinite-loop-prone.. 
                if (fieldtype == ObjType || FillingTypes.Contains(fieldtype))
                    continue;

                if (fieldtype == typeof(string))
                {
                    if (OkToSet(Obj, fi, InitMode ))
                        fi.SetValue(Obj, "");
                }
                else
                    if (fieldtype.ToString().Subtext(0, 31) == "System.Collections.Generic.List")
                    {

                        if (OkToSet(Obj, fi, InitMode ))
                        {
                            // Activator creates an empty list of the field's exact generic type.
                            object NewList = Activator.CreateInstance(fieldtype);
                            fi.SetValue(Obj, NewList);
                        }
                    }
                    else
                        if (fieldtype.IsArray)
                        { 

                        // for all elements in the array.. create
                        object ObjArr = fi.GetValue ( Obj );

                        // A null array is left null, because its length isn't known and so nothing
                        // can be created. Errors from filling its elements are ignored.
                        if ( ObjArr != null )
                            { 
                            try { SetPublicDefaultsArray ( ObjArr, InitMode ); }
                            catch (Exception) { }
                            }
                          }
                        else
                            if (fieldtype.BaseType == typeof(object) || (fieldtype.IsClass && !fieldtype.IsSealed))
                            { //custom object.. 
                                // The new instance is filled before it is assigned. Any failure,
                                // such as a missing public parameterless constructor, leaves the
                                // field as it was.
                                if (OkToSet(Obj, fi, InitMode ))
                                {
                                    try
                                    {
                                        object custom = Activator.CreateInstance(fieldtype);
                                        custom.SetPublicDefaults(InitMode);
                                        fi.SetValue(Obj, custom);
                                    }
                                    catch (Exception )
                                    {
                                    }
                                }
                                else
                                { //call anyway to fill if we can.. 
                                    try
                                    {
                                        // When replacement isn't allowed, the current value is
                                        // filled in place. A null value throws inside the try and
                                        // is ignored.
                                        object custom = fi.GetValue ( Obj );
                                        custom.SetPublicDefaults(InitMode);

                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }



            }
            }
            finally
            {
                if (Added) FillingTypes.Remove(ObjType);
            }


        }



        /// <summary>
        /// Builds a new T through Creator.Create with forced defaults, then copies matching public
        /// fields from Source into it.
        /// </summary>
        public static T CopyPublicValues<T>(this object Source)
        {
            object NewTarget = Creator.Create<T>(InitDefaultMode.ForcedOverwriteExisting);
            return (T)CopyPublicValues(Source, NewTarget);
        }

        /// <summary>
        /// Copies each public field of Source whose name matches a public field name of Target, as
        /// Text.MatchesOne decides, and returns Target. Strings and primitives are assigned as they
        /// are. Structured classes are copied recursively into new instances, and compact classes
        /// are rebuilt by Creator.Create. Generic List and Dictionary values are cloned by the
        /// Generics helpers, and any other value is assigned as the same reference. A null Source
        /// or Target returns null.
        /// </summary>
        public static object CopyPublicValues(this object Source, object Target)
        {

            if (Source == null)
                return null;

            if (Target == null)
                return null;


            int Index;

            Type SourceType = Source.GetType();
            Type TargetType = Target.GetType();

            FieldInfo[] Target_Fields = TargetType.GetFields();
            Text[] Target_Names = new Text[ Target_Fields.Length ];

            for (Index = 0; Index < Target_Names.Length; Index++)
            {

                Target_Names[ Index ] = (Text)Target_Fields[ Index ].Name;
            }

            // A string or value-type Source has no fields to copy, so Source itself is returned.
            // The caller's Target object is not changed.
            if ( SourceType == typeof ( string ) || SourceType.IsValueType ) 
                { 
                Target = Source;
                return Target;
                }


                FieldInfo[] FieldInfos = SourceType.GetFields();

            foreach (FieldInfo Info in FieldInfos)
            {

                Text left = new Text ( Info.Name );

                if (left.MatchesOne(true, Target_Names))
                {

                    Type type = Info.FieldType;
                    object val_source = Info.GetValue(Source);

                    try
                    {

                        if (type == typeof(string))
                        {
                            SetFieldValue(Target, Info.Name, val_source);
                        }
                        else
                            if (type.IsPrimitive)
                            {
                                SetFieldValue(Target, Info.Name, val_source);
                            }
                            else
                            { //need to distuingish compact class from others 
                              //handle compact fast and cast.. 

                                CompactClassTypes CompactTypeHandler = type.GetCompactClassAttribute();

                                // GetCompactClassAttribute separates structured classes, which are
                                // copied field by field into a fresh instance, from compact ones.
                                if (CompactTypeHandler == CompactClassTypes.IsStructuredClassButNotCompact)
                                {
                                    object val_dest = Activator.CreateInstance(type);

                                    // If the source value is null, this copy returns null without
                                    // touching val_dest, so the target receives a fresh default
                                    // instance.
                                    val_source.CopyPublicValues(val_dest);
                                    SetFieldValue(Target, Info.Name, val_dest);
                                }
                                else
                                    if (CompactTypeHandler == CompactClassTypes.IsCompactClass)
                                {
                                    //otherwise we can't call the correct compact handler like Dates 
                                    object val_dest = null;
                                    // A null value stays null; otherwise Creator.Create builds a
                                    // new instance from the source value.
                                    if (val_source != null)
                                        val_dest = Creator.Create(val_source);

                                    SetFieldValue(Target, Info.Name, val_dest);

                                }
   
                                else 
                                { //other references
                                    if (type.IsGenericType)
                                    {


                                        // Generic definition names carry the arity after a
                                        // backtick, so List<T> is "List`1" and Dictionary<K,V> is
                                        // "Dictionary`2".
                                        switch (type.GetGenericTypeDefinition().Name)
                                        {

                                            case "List`1":
                                                object val_dest = Generics.ListClone.Clone(val_source);
                                                // Info belongs to Source's type, so this write needs
                                                // Target to carry that declared field. Otherwise it
                                                // throws, and the catch below assigns the uncloned
                                                // value by name.
                                                Info.SetValue(Target, val_dest);
                                                break;

                                            case "Dictionary`2":
                                                val_dest = Generics.DictionaryClone.Clone(val_source);
                                                Info.SetValue(Target, val_dest);
                                                break;

                                            default:
                                                SetFieldValue(Target, Info.Name, val_source);
                                                break;

                                        }
                                    }
                                    else
                                        SetFieldValue(Target, Info.Name, val_source);
                                }
                                



                            }
                    }
                    catch (Exception )
                    {
                        // Any failure above falls back to assigning the source value unchanged by
                        // name. If that also fails, the target field keeps its value.
                        try
                            {
                            SetFieldValue(Target, Info.Name, val_source);
                            }catch (Exception ) { }
                        }

                    

                }


            }
            return Target;
        }

        /// <summary>
        /// Copies every public field exactly as read, with no name matching, conversion or cloning,
        /// so reference values end up shared. The source's FieldInfo objects are used on Target, so
        /// Target must be of the source type or derived from it. Otherwise SetValue throws and the
        /// exception propagates.
        /// </summary>
        public static void MapPublicValues(this object Source, object Target)
        {

            if (Source == null)
                return;

            if (Target == null)
                return;

            FieldInfo[] FieldInfos = Source.GetType().GetFields();

            foreach (FieldInfo Info in FieldInfos)
            {

                object val_value = Info.GetValue(Source);
                Info.SetValue(Target, val_value);

            }


        }

        /// <summary>
        /// Collects Source's field values as T, in field order. Strings are taken directly; int,
        /// double and float go through ToString; class fields deriving directly from object are
        /// flattened recursively. Generic List fields and other types are skipped, and values that
        /// IsNotEmpty rejects are dropped. The conversions to T run through dynamic, so T needs a
        /// conversion from string at run time.
        /// </summary>
        public static List<T> FlatTo<T>(this object Source)
        {

            T Target;
            Type SourceType;
            object val;

            List<T> targets = new List<T>();

            if (Source == null)
                return targets; 


            FieldInfo[] FieldInfos = Source.GetType().GetFields();

            foreach (FieldInfo Info in FieldInfos)
            {

                SourceType = Info.FieldType;
                val = Info.GetValue(Source);

                if (SourceType == typeof(string))
                {
                    Target = (T)(dynamic)val;

                    if ( Target.IsNotEmpty () )
                    targets.Add(Target );

                }
                else
                    if (SourceType.ToString().Subtext(0, 31) != "System.Collections.Generic.List")
                    {

                        if (SourceType.BaseType == typeof(object))
                        { //custom object

                            // A null nested object hits the null check at the top and returns an
                            // empty list, adding nothing.
                            List<T> list = FlatTo<T>(val);
                            targets.AddRange(list);
                        }
                        else
                            if (SourceType == typeof(int) | SourceType == typeof(double) | SourceType == typeof(float) )
                            {
                                Target = ((dynamic)val).ToString();

                                if (Target.IsNotEmpty ())
                                    targets.Add(Target);
                            }

                    }
            }
            return targets;
        }

        public static bool MatchesAllFields ( this object Source, List<Text> CompareItems, bool ForceLowerCase )
        { 

            int Index;

            List<Text > SourceItems;

            // A string has no fields to flatten, so it is wrapped as a single item instead.
            if ( !(Source is string ) )
                { 
                SourceItems = Source.FlatTo<Text > ();
                }
            else
                { 
                SourceItems = new List<Text> () { new Text ( (string)Source ) };
                }

            if ( ForceLowerCase )
                { 
                for ( Index = 0; Index < SourceItems.Count ; Index ++ )
                    { 
                    SourceItems [ Index ].ToLower ();
                    }
                }

            // The result is what Text.ContainsAll reports for the flattened values against
            // CompareItems, with false as its third argument.
            return Text.ContainsAll ( SourceItems, CompareItems, false );

            }



    }
}
