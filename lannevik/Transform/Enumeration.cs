/*
 * Extension methods on enum values: conversion to integer, char or name, the names of an enum
 * type, and bit-flag test, set and clear. The flag helpers convert both operands to Int32, combine
 * them bitwise and unbox the result back to the enum type.
 */
using System;

namespace lannevik.Transform
{
	using Enum = System.Enum;
    public static class Enumeration
    {
        public static long ToInt64(this Enum Value)
        {
            return Convert.ToInt64(Value);
        }
        public static Int32 ToInt32(this Enum Value)
        {
            return Convert.ToInt32(Value);
        }
        public static string GetName(this Enum Value)
        {
            // Yields the member name, or the number for an undefined value.
            return Value.ToString();
        }
        public static char ToChar(this Enum Value)
        {
            return Convert.ToChar(Value);
        }      
        public static string[] ToStringArray(this Type EnumType)
        {
            return Enum.GetNames(EnumType);
        }
        /// <summary>
        /// Converts through Int32, so enums backed by long lose their upper bits, and a value that
        /// does not fit in Int32 throws.
        /// </summary>
        public static bool IsSet<EnumName>(this EnumName Value, EnumName BitMask) where EnumName : struct
        {
            return ((Convert.ToInt32(Value) & Convert.ToInt32(BitMask)) != 0);
        }
        public static void Set<EnumName>(ref this EnumName Value, EnumName BitMask) where EnumName : struct
        {
            // Unboxing the boxed Int32 to EnumName works only for enums backed by int; e.g. 5 | 2
            // gives 7.
            Value = (EnumName)(object)(Convert.ToInt32(Value) | Convert.ToInt32(BitMask));
        }
        public static void Unset<EnumName>(ref this EnumName Value, EnumName BitMask) where EnumName : struct
        {
            // Clears the mask bits, e.g. 5 & ~4 gives 1.
            Value = (EnumName)(object)(Convert.ToInt32(Value) & ~Convert.ToInt32(BitMask));
        }
    }
}
