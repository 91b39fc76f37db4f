/*
 * Reflection helpers that work on an object's public fields, falling back to public properties
 * when walking dotted paths. The comparison methods recurse through nested objects field by field
 * and hand lists and arrays to ListCompare and ArrayCompare. The path methods split a name like
 * "Order.Customer.Name" on dots and walk one member per segment. The string setter first resolves
 * the target type, then converts the text and passes the result to SetFieldValue.
 * SetPublicDefaults fills empty string, list and class fields with new instances and uses a
 * per-thread set of types to stop recursion. The copy, map and flatten methods read source fields
 * and then write them to a target or collect them into a list.
 */
namespace lannevik.Generics;

using lannevik.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

public static class Fields
{
    /// <summary>
    /// Compares two objects by value. Both null counts as equal and one null as unequal. Value
    /// types use Equals, and class structures or classes deriving straight from object are compared
    /// field by field. Strings use ==, and anything else uses Equals, where a thrown exception
    /// counts as unequal.
    /// </summary>
    public static bool CompareValue(this object Left, object Right)
    {
        if (Left == null && Right == null)
            return true;
        if ((Left != null && Right == null) || (Left == null && Right != null))
            return false;

        bool bresult;

        // Boxed value types, for example two boxed ints holding 5, compare through Equals and
        // return true here without reaching the type checks below.
        if (Left.GetType().IsValueType)
            return Left.Equals(Right);

        Type t = Left.GetType();
        // When IsClassStructure accepts the runtime type, the comparison goes member by member
        // instead of through Equals.
        if (IsTypeOf.IsClassStructure(t))
            return CompareStructureByValue(Left, Right);

        bresult = false;
        if (t == typeof(byte))
            return (byte)Left == (byte)Right;
        if (t == typeof(string))
            bresult = (string)Left == (string)Right;
        else if (t.BaseType == typeof(object))
            bresult = CompareStructureByValue(Left, Right);
        else if (Left == null && Right == null)
            bresult = true;
        else
        {
            // Any other reference type, such as one with its own base class, falls back to its
            // Equals, and an exception from it is treated as a mismatch.
            try
            { bresult = Left.Equals(Right); } catch (Exception Err) { bresult = false; }
        }
        return bresult;
    }

    /// <summary>
    /// Walks Left's public fields and reads the same FieldInfo from Right, so Right must be of a
    /// type that has those fields or GetValue throws. The result is false at the first field that
    /// differs, and true when every field matched or there are no fields.
    /// </summary>
    public static bool CompareStructureByValue(this object Left, object Right)
    {
        bool bresult = true;
        bresult = Left == null && Right == null;
        if (bresult)
            return true;
        bresult = Left != null && Right != null;
        if (!bresult)
            return false;
        Type ltype;
        object lobj, robj;
        // GetFields with no arguments yields only public fields, so private state takes no part in
        // the comparison.
        var flds = Left.GetType().GetFields();
        foreach (var fld in flds)
        {
            ltype = fld.FieldType;
            lobj = fld.GetValue(Left);
            robj = fld.GetValue(Right);

            // Fields are dispatched by type: strings by ==, generic lists (recognised by the text
            // of their type name) through ListCompare, classes deriving directly from object by
            // recursion, and arrays through ArrayCompare. Two nulls keep the running result, and
            // anything else, such as an int field holding 3 against 3, goes through boxed Equals.
            if (ltype == typeof(string))
                bresult &= (string)lobj == (string)robj;
            else if (ltype.ToString().Subtext(0, 31) == "System.Collections.Generic.List")
                bresult &= ListCompare.Compare(lobj, robj);
            else if (ltype.BaseType == typeof(object))
                bresult &= CompareStructureByValue(lobj, robj);
            else if (ltype.BaseType == typeof(Array))
                bresult &= ArrayCompare.Compare(lobj, robj);
            else if (lobj == null && robj == null)
                bresult = bresult;
            else
            {
                try
                { bresult &= lobj.Equals(robj); }
                catch (Exception Err) { bresult = false; }
            }

            // Returning at the first mismatch means later fields are not read once one differs.
            if (!bresult)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Follows a dotted path one segment at a time, preferring a public field and falling back to a
    /// public property of the same name. A missing member or a null along the way yields null. For
    /// example, "Address.City" reads Address from Obj and then City from that value.
    /// </summary>
    public static object GetFieldValue(this object Obj, string FieldName)
    {
        int len;
        object tobj;

        if (Obj == null)
            return null;
        // RemoveEmptyEntries drops empty segments, so "A..B" or a trailing dot still walks just A
        // and then B, and an empty FieldName returns Obj itself.
        string[] names = FieldName.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        tobj = Obj;
        var olen = names.Length;
        for (len = 0; len < olen; len++)
        {
            var tt = tobj.GetType();
            FieldInfo fi = tt.GetField(names[len]);
            if (fi != null)
            {
                tobj = fi.GetValue(tobj);
            }
            else
            {
                PropertyInfo p = tt.GetProperty(names[len]);
                if (p != null)
                {
                    tobj = p.GetValue(tobj, null);
                }
                else
                {
                    tobj = null;
                }
            }
            if (tobj == null)
                return null;
        }
        return tobj;
    }

    /// <summary>
    /// Walks every segment but the last to reach the owning object, then assigns the last segment
    /// as a field or, failing that, as a property. A segment matching neither leaves the current
    /// object in place and the walk goes on from it. A null Obj or null intermediate value makes
    /// the next GetType call throw.
    /// </summary>
    public static void SetFieldValue(this object Obj, string FieldName, object Value)
    {
        int len;
        object tobj;

        string[] names = FieldName.Split(new[] { '.' });
        tobj = Obj;
        var olen = names.Length - 1;
        FieldInfo fi = null;
        Type ttobj;
        for (len = 0; len < olen; len++)
        {
            ttobj = tobj.GetType();
            fi = ttobj.GetField(names[len]);
            if (fi != null)
            {
                tobj = fi.GetValue(tobj);
            }
            else
            {
                PropertyInfo p = ttobj.GetProperty(names[len]);
                if (p != null)
                {
                    tobj = p.GetValue(tobj, null);
                }
            }
        }

        ttobj = tobj.GetType();
        fi = ttobj.GetField(names[names.Length - 1]);
        if (fi != null)
        {
            // When the direct assignment throws, for example a string "5" into an int field, the
            // field type's TypeDescriptor converter turns the value into 5 and the assignment is
            // retried. A second failure propagates to the caller.
            try
            { fi.SetValue(tobj, Value); }
            catch (Exception Err)
            {
                var cv = TypeDescriptor.GetConverter(fi.FieldType);
                fi.SetValue(tobj, cv.ConvertFrom(Value));
            }
        }
        else
        {
            // Properties get no conversion fallback, and a last segment naming neither a field nor
            // a property is ignored.
            PropertyInfo p = ttobj.GetProperty(names[names.Length - 1]);
            if (p != null)
            {
                p.SetValue(tobj, Value, null);
            }
        }
    }

    /// <summary>
    /// Returns true with the value's ToString text when the path resolves to a non-null value. A
    /// null result or any exception gives false and an empty string.
    /// </summary>
    public static bool GetFieldValueAsString(this object Obj, string FieldName, out string Value)
    {
        object tobj;
        try
        {
            tobj = GetFieldValue(Obj, FieldName);
            if (tobj == null)
            {
                Value = "";
                return false;
            }
            Value = tobj.ToString();
        }
        catch (Exception Err)
        {
            Value = ""; return false;
        }
        return true;
    }

    /// <summary>
    /// Resolves a path through declared field types only, so no instance is needed and properties
    /// are not followed. A segment that names no field keeps the current type, so "Address.Missing"
    /// yields the type of the Address field.
    /// </summary>
    public static Type GetFieldType(Type Type, string FieldName)
    {
        int len;
        string[] names = FieldName.Split(new[] { '.' });
        var tType = Type;

        var olen = names.Length;
        for (len = 0; len < olen; len++)
        {
            var fi = tType.GetField(names[len]);
            if (fi != null)
            {
                tType = fi.FieldType;
            }
        }
        return tType;
    }

    /// <summary>
    /// Resolves a path through the actual values and returns the runtime type of what the path
    /// holds, which may be a subclass of the declared type. Unmatched segments leave the current
    /// object in place, and a null reached on the path throws NullReferenceException at GetType.
    /// </summary>
    public static Type GetObjectType(this object Obj, string FieldName)
    {
        object tobj;
        int len;

        string[] names = FieldName.Split(new[] { '.' });
        tobj = Obj;
        var olen = names.Length;
        for (len = 0; len < olen; len++)
        {
            var tt = tobj.GetType();
            FieldInfo fi = tt.GetField(names[len]);
            if (fi != null)
            {
                tobj = fi.GetValue(tobj);
            }
            else
            {
                PropertyInfo p = tt.GetProperty(names[len]);
                if (p != null)
                {
                    tobj = p.GetValue(tobj, null);
                }
            }
        }
        return tobj.GetType();
    }

    /// <summary>
    /// Parses Value into the type of the member at FieldName and stores it. Every exception is
    /// swallowed, so a failed conversion or lookup leaves nothing assigned.
    /// </summary>
    public static void SetFieldValueFromString(this object Obj, string FieldName, string Value)
    {
        object nvalue;
        Type ftype;
        try
        {
            // When the path currently holds null, GetObjectType throws, and the declared field
            // type from GetFieldType is used instead.
            try
            { ftype = GetObjectType(Obj, FieldName); }
            catch (NullReferenceException)
            { ftype = GetFieldType(Obj.GetType(), FieldName); }
            // A resolved type equal to Obj's own type, which is what an unmatched path produces,
            // ends the call without setting anything.
            if (ftype == Obj.GetType())
                return;
            // Convert.ChangeType handles IConvertible targets, for example "12" to int 12. Types
            // it rejects, such as an enum given by name, go through the type's TypeDescriptor
            // converter instead.
            try
            {
                nvalue = Convert.ChangeType(Value, ftype);
                SetFieldValue(Obj, FieldName, nvalue);
            }
            catch (Exception ERR)
            {
                var tc = TypeDescriptor.GetConverter(ftype);
                nvalue = tc.ConvertFromString(Value);
                SetFieldValue(Obj, FieldName, nvalue);
            }
        }
        catch (Exception Err)
        { }
    }

    /// <summary>
    /// ForcedOverwriteExisting always allows the write. For the other modes the answer is simply
    /// whether the field currently holds null, and a failed read gives false.
    /// </summary>
    private static bool OkToSet(object Obj, FieldInfo fi, InitDefaultMode Force)
    {
        if (Force == InitDefaultMode.ForcedOverwriteExisting)
            return true;
        bool result;
        try
        {
            result = fi.GetValue(Obj) == null;
            if (result)
                if (Force >= InitDefaultMode.CreateMissingReferenceTypes)
                    return true;
        }
        catch (Exception Err)
        {
            return false;
        }
        return result;
    }

    /// <summary>
    /// Fills null elements with new instances of the element type, then fills each element's
    /// fields. Byte arrays are left alone. Other arrays that are not object arrays, such as int[],
    /// make the cast throw, and the caller catches that.
    /// </summary>
    private static void SetPublicDefaultsArray(object Obj, InitDefaultMode Force)
    {
        if (Obj.GetType() != typeof(byte[]))
        {
            int len;
            var ae = (object[])Obj;
            var ut = (ae.GetType().GetElementType());

            var olen = ae.Length;
            for (len = 0; len < olen; len++)
            {
                if (ae[len] == null)
                    ae[len] = Activator.CreateInstance(ut);
                SetPublicDefaults(ae[len], Force);
            }
        }
    }

    // Types whose fields are being filled further up the current thread's SetPublicDefaults calls.
    [ThreadStatic] private static HashSet<Type> fillingTypes;

    /// <summary>
    /// Fills public fields according to InitMode. Strings become "", generic lists get a new empty
    /// list, and existing arrays have their elements filled. Class fields get a new, recursively
    /// filled instance, or, when OkToSet refuses, the existing value is filled in place. Value-type
    /// fields are never touched, and Obj must not be null.
    /// </summary>
    public static void SetPublicDefaults(this object Obj, InitDefaultMode InitMode = InitDefaultMode.ValueTypesOnly)
    {
        object tobj;
        Type objt, ftype;

        objt = Obj.GetType();
        var flds = objt.GetFields();

        var tt = typeof(string);
        fillingTypes ??= new HashSet<Type>();
        // Add returns false when an outer call is already filling this type, and only the call
        // that added the type removes it in the finally block, so the outer call's guard stays in
        // place.
        var added = fillingTypes.Add(objt);
        try
        {
            foreach (var fld in flds)
            {
                ftype = fld.FieldType;
                // A field of the object's own type, or of a type being filled further up, would
                // recurse without end, e.g. a Next field on a node class or a Parent field on a child.
                if (ftype == objt || fillingTypes.Contains(ftype))
                    continue;
                if (ftype == tt)
                {
                    if (OkToSet(Obj, fld, InitMode))
                        fld.SetValue(Obj, "");
                }
                else if (ftype.ToString().Subtext(0, 31) == "System.Collections.Generic.List")
                {
                    if (OkToSet(Obj, fld, InitMode))
                    {
                        tobj = Activator.CreateInstance(ftype);
                        fld.SetValue(Obj, tobj);
                    }
                }
                else if (ftype.IsArray)
                {
                    tobj = fld.GetValue(Obj);
                    if (tobj != null)
                    {
                        try
                        { SetPublicDefaultsArray(tobj, InitMode); }
                        catch (Exception Err) { }
                    }
                }
                else if ((ftype.BaseType == typeof(object)) || (ftype.IsClass && !ftype.IsSealed))
                {
                    if (OkToSet(Obj, fld, InitMode))
                    {
                        try
                        {
                            // The new instance is filled before it is stored. If its constructor
                            // or filling throws, it is dropped and the field keeps its old value.
                            tobj = Activator.CreateInstance(ftype);
                            SetPublicDefaults(tobj, InitMode);
                            fld.SetValue(Obj, tobj);
                        }
                        catch (Exception Err) { }
                    }
                    else
                    {
                        // OkToSet refuses for a non-null value or a failed read. In that case the
                        // existing value is filled in place and any error is ignored.
                        try
                        {
                            tobj = fld.GetValue(Obj);
                            SetPublicDefaults(tobj, InitMode);
                        }
                        catch (Exception Err) { }
                    }
                }
            }
        }
        finally
        {
            if (added)
                fillingTypes.Remove(objt);
        }
    }

    /// <summary>
    /// Builds a fresh T whose public string, list and class fields are already created, then copies
    /// the same-named fields from Source into it. For example, a source field Name holding "x"
    /// lands in T's Name when T declares a field with that name.
    /// </summary>
    public static T CopyPublicValues<T>(this object Source)
    {
        // for target, we want to build a new object with it's pointers set
        var Target = Creator.Create<T>(InitDefaultMode.ForcedOverwriteExisting);
        return (T)Source.CopyPublicValues(Target);
    }

    /// <summary>
    /// Copies each public Source field whose name matches a public Target field. Strings,
    /// primitives and other non-collection types are assigned through SetFieldValue, and List and
    /// Dictionary values are cloned through ListClone and DictionaryClone. Returns Target, or null
    /// when either argument is null.
    /// </summary>
    public static object CopyPublicValues(this object Source, object Target)
    {
        if (Source == null)
            return null;
        if (Target == null)
            return null;

        Type stype, ftype;
        object sobj, tobj;
        var tflds = Target.GetType().GetFields();
        Text[] tflds_names = new Text[tflds.Length];
        var olen = tflds_names.Length;
        for (int w = 0; w < olen; w++)
        {
            tflds_names[w] = (Text)tflds[w].Name;
        }

        stype = Source.GetType();
        // A string or value-type source has nothing to copy field by field, so the source itself
        // is returned and the caller's Target object stays unchanged.
        if ((stype == typeof(string)) || stype.IsValueType)
        {
            Target = Source;
            return Target;
        }

        var flds = stype.GetFields();

        foreach (var fld in flds)
        {
            // MatchesOne decides the name match. A field that exists only in Source is skipped,
            // and one that exists only in Target keeps its current value.
            if (new Text(fld.Name).MatchesOne(true, tflds_names))
            {
                ftype = fld.FieldType;
                sobj = fld.GetValue(Source);
                try
                {
                    if (ftype == typeof(string))
                    {
                        Target.SetFieldValue(fld.Name, sobj);
                        continue;
                    }
                    if (ftype.IsPrimitive)
                    {
                        Target.SetFieldValue(fld.Name, sobj);
                        continue;
                    }
                    if (ftype.IsGenericType)
                    {
                        switch (ftype.GetGenericTypeDefinition().Name)
                        {
                            case "List`1":
                                tobj = ListClone.Clone(sobj);
                                // fld belongs to the source type, so SetValue succeeds only when
                                // Target is of that type or derived from it. Otherwise it throws,
                                // and the catch assigns the uncloned source reference by name.
                                fld.SetValue(Target, tobj);
                                continue;

                            case "Dictionary`2":
                                tobj = DictionaryClone.Clone(sobj);
                                fld.SetValue(Target, tobj);
                                continue;
                        }
                    }
                    Target.SetFieldValue(fld.Name, sobj);
                }
                catch (Exception Err)
                {
                    // A failed copy is retried once as a plain assignment by name, and a second
                    // failure leaves that Target field as it was.
                    try
                    {
                        Target.SetFieldValue(fld.Name, sobj);
                    }
                    catch (Exception Err1) { }
                }
            }
        }
        return Target;
    }

    /// <summary>
    /// Copies every public field as-is using the source's FieldInfo objects, so Target must be of
    /// the source's type or derived from it, or SetValue throws. Reference fields end up shared
    /// between the two objects.
    /// </summary>
    public static void MapPublicValues(this object Source, object Target)
    {
        if (Source == null) return;
        if (Target == null) return;

        object sobj;
        var flds = Source.GetType().GetFields();

        foreach (var fld in flds)
        {
            sobj = fld.GetValue(Source);
            fld.SetValue(Target, sobj);
        }
    }

    /// <summary>
    /// Collects public field values into a flat list of T. Non-empty strings are added directly,
    /// Int32, double and float fields as their ToString text, and fields whose type derives
    /// directly from object by recursion. Lists and all other types contribute nothing, and neither
    /// does a null Source.
    /// </summary>
    public static List<T> FlatTo<T>(this object Source)
    {
        T item;
        Type ftype;
        object fobj;
        List<T> fobjs = new List<T>();

        if (Source == null)
            return fobjs;

        var flds = Source.GetType().GetFields();

        foreach (var fld in flds)
        {
            ftype = fld.FieldType;
            fobj = fld.GetValue(Source);
            if (ftype == typeof(string))
            {
                // The dynamic cast turns a string into T at run time, which works for string
                // itself or for a T with a conversion from string, such as Text.
                item = (T)(dynamic)fobj;
                if (item.IsNotEmpty())
                    fobjs.Add(item);
            }
            else if (ftype.ToString().Subtext(0, 31) == "System.Collections.Generic.List")
            {
                // we really don't know the lists type here
            }
            else if (ftype.BaseType == typeof(object))
            {
                var newflds = FlatTo<T>(fobj);
                fobjs.AddRange(newflds);
            }
            else if ((ftype == typeof(Int32)) | (ftype == typeof(double)) | (ftype == typeof(float)))
            {
                // For example, an int field holding 42 adds "42", and a double adds its ToString
                // text under the current culture.
                item = ((dynamic)fobj).ToString();
                if (item.IsNotEmpty())
                    fobjs.Add(item);
            }
        }
        return fobjs;
    }

    /// <summary>
    /// Flattens Source into text items, or wraps a string Source as a single item, and asks
    /// Text.ContainsAll whether all CompareItems are found among them.
    /// </summary>
    public static bool MatchesAllFields(this object Source, List<Text> CompareItems, bool ForceLowerCase)
    {
        List<Text> searchme;
        if (!(Source is string))
        {
            searchme = FlatTo<Text>(Source);
        }
        else
            searchme = new List<Text>() { (Text)(string)Source };

        if (ForceLowerCase)
        {
            var olen = searchme.Count;
            for (int len = 0; len < olen; len++)
                searchme[len].ToLower();
        }

        return Text.ContainsAll(searchme, CompareItems, false);
    }
}
