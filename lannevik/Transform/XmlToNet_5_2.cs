/*
 * Rebuilds objects from XmlNode trees of the form NetToXml_5_2 writes. As<T> or the static Get
 * hands the root to GetStructure, which creates the target and fills each public field from the
 * child of the same name through GetValue. GetValue chooses a decoder by the declared type and
 * recurses for lists, linked lists, dictionaries, arrays and nested structures. Failures in list
 * items, dictionary entries and field assignments are dropped, so the rest of the object still
 * loads.
 */
using SCG = System.Collections.Generic;
using System.ComponentModel;
using System;

using lannevik.StringExtensions;

namespace lannevik.Transform
{
	using Enum = System.Enum;
	public class XmlToNet_5_2
	{
		public XmlToNet_5_2(Types.MinimalProgressDelegate ProgressCallback=null, XmlToNetMode CompatibiltyMode=XmlToNetMode.Standard)
		{
			this.progress_callback=ProgressCallback;
			
			this.xml_mode=CompatibiltyMode;
		}
	
		private object GetArray(Type type,Xml.XmlNode node)
		{
			int ArrayIndex;
			object item_value;
			Array TypedArray;
			Type item_type=type.GetElementType();
			
			// The array is sized from the number of child nodes, not from the count stored as the
			// node's value.
			TypedArray=Array.CreateInstance(item_type,node.SubNodes.Count);
			
			ArrayIndex=0;
			foreach(Xml.XmlNode SubNode in node.SubNodes)
			{
				item_value=GetValue(item_type,SubNode);
				TypedArray.SetValue(item_value,ArrayIndex);
				ArrayIndex++;
			}
			return TypedArray;
		}
		
		public object GetList(Type type,Xml.XmlNode node)
		{
			var list=Activator.CreateInstance(type);
			object item_value;
			Type generic_type=type.GetGenericArguments()[0];
			Type item_type=generic_type;
			
			// For List<object>, each item's type comes from its own type attribute instead of the
			// generic argument.
			if(generic_type==typeof(object))
				generic_type=null;
			
			var method_Add=type.GetMethod("Add");
			
			foreach(Xml.XmlNode SubNode in node.SubNodes)
			{
				try
				{
					if(generic_type==null) {
						item_type=Type.GetType(SubNode.Attributes["type"]);
						if(item_type!=null) {
							item_type=Type.GetType(item_type.FullName+","+item_type.Module.Name.SplitOnceLeft(".",false,false));
						}
					}
					// If an item's type attribute cannot be resolved, item_type is null, GetValue
					// throws and the catch drops that item, so the list can be shorter than the
					// XML.
					item_value=GetValue(item_type,SubNode);
					method_Add.Invoke(list,new object[]{item_value});
				}
				catch(Exception)
				{
					//well that sucks - lets not add it
				}
			}
			return list;
		}
		
		public object GetDictionary(Type Type,Xml.XmlNode dict)
		{
			var t=Activator.CreateInstance(Type);
			object key;
			object value;
			Type key_type=Type.GetGenericArguments()[0];
			Type value_type=Type.GetGenericArguments()[1];
	
			var method_Add=Type.GetMethod("Add");
			
			foreach(Xml.XmlNode item in dict.SubNodes)
			{
				try
				{
					// A failed conversion or a duplicate key throws inside the try, and only that
					// entry is skipped.
					key=GetValue(key_type,item.FindSubNode("Key"));
					value=GetValue(value_type,item.FindSubNode("Value"));
					method_Add.Invoke(t,new object[]{key,value});
				}
				catch(Exception)
				{}
			}
			return t;
		}
		
		object GetLinkedList(Type type,Xml.XmlNode node)
		{
			var list=Activator.CreateInstance(type);
			object item_value;
			Type item_type;
			
			Type[] arguments=type.GetGenericArguments();
			item_type=arguments[0];
			
			// LinkedList has AddLast overloads for a value and for a LinkedListNode, and the exact
			// argument types pick the value one; unlike the other collections, a failing item here
			// ends the whole read.
			var method_AddLast=type.GetMethod("AddLast",arguments);
			
			foreach(Xml.XmlNode SubNode in node.SubNodes)
			{
				item_value=GetValue(item_type,SubNode);
				method_AddLast.Invoke(list,new object[]{item_value});
			}
			return list;
		}
		
		private object GetTimestamp(Xml.XmlNode Node)
		{
			try
			{
			  return Convert.ToDecimal(Node.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch(Exception)
			{
				return 0;
			}
		}
		
		private object GetEnum(Type Type, Xml.XmlNode Node)
		{
			object RetVal;
			string enum_value_string;
			
			enum_value_string=Node.Value;
			// Case is ignored, and a comma-separated list such as Red, Blue is combined for a
			// flags enum.
			RetVal=Enum.Parse(Type,enum_value_string,/*case-insensitive*/true);
			return RetVal;
		}
		
		private object GetByteArray(Type Type, Xml.XmlNode Node)
		{
			if(Node.Value=="null")
			{
				return null;
			}
			byte[] ByteArray;
			// With the chunked attribute, spaces, carriage returns and line feeds are stripped
			// before decoding; otherwise the text is decoded as it is.
			if(Node.GetAttribute("chunked")!=null)
			{
				ByteArray=TransformHex.HexToArray(new Types.Text(Node.EncodedValue).RemoveAllChar(" \r\n",false));
			}
			else
			{
				ByteArray=TransformHex.HexToArray(Node.EncodedValue);
			}
			return ByteArray;
		}
		
		SCG.Dictionary<Type,TypeConverter> type_converters=new SCG.Dictionary<Type, TypeConverter>();
		
		/// <summary>
		/// total stays 1 unless As computes it for a progress callback; done counts every GetValue
		/// call, including calls that threw.
		/// </summary>
		int total=1;
		int done;
		
		private object GetValue(Type ValueType,Xml.XmlNode node)
		{try{
			// Only reference types enter this block; one that no branch returns falls through to
			// the converter chain at the end.
			if(!ValueType.IsValueType)
			{
				if(ValueType==typeof(string))
					return node.Value;
				
				if(ValueType.IsGenericType)
				{
					string GenericName=ValueType.GetGenericTypeDefinition().Name;
					
					switch(GenericName)
					{
						case "List`1":return GetList(ValueType,node);
						case "LinkedList`1":return GetLinkedList(ValueType,node);
						case "Dictionary`2":return GetDictionary(ValueType,node);
						default:
						{
							
						}break;
					}
				}
				
				// A value of null, a type attribute of null, or a declared type of object all give
				// null.
				if(node.EncodedValue=="null"||node.GetAttribute("type")=="null"||ValueType==typeof(object))
				{
					return null;
				}
				else if(ValueType.BaseType!=null&&ValueType.BaseType.FullName=="System.Array")
				{
					if(ValueType==typeof(byte[]))
						return GetByteArray(ValueType,node);
					else
						return GetArray(ValueType,node);
				}
				else if(ValueType==typeof(lannevik.Types.Time)||ValueType==typeof(lannevik.Types.Date))
				{
					if(node.EncodedValue.IsEmpty())
					{
						return GetStructure(ValueType,node);
					}
				}
				switch(Universal.CompactClassAttribExtensions.GetCompactClassAttribute(ValueType))
				{
					case Universal.CompactClassTypes.COMPACT_STRUCTURE://get the value of the class / structure
					{
						return GetStructure(ValueType,node);
					}
					case Universal.CompactClassTypes.COMPACT_VALUE://get the value of the converter
					{
					  // A COMPACT_VALUE node without a value is read field by field instead of
					  // through its converter.
					  if(node.Value==null) {
							return GetStructure(ValueType,node);
						}
						if(node.Value=="null") return null;
						
						TypeConverter tc;
						if(type_converters.ContainsKey(ValueType))
							tc=type_converters[ValueType];
						else {
							tc=TypeDescriptor.GetConverter(ValueType);
							type_converters.Add(ValueType,tc);
						}
						 
						return tc.ConvertFromInvariantString(node.Value);
					}
				}
			}
			
			if(ValueType.IsPrimitive)
			{
				return TransformString.ToTypeof(node.Value,ValueType);
			}
			 
			if(ValueType.IsEnum)
			{
				return GetEnum(ValueType, node);
			}
			
			// Other value types and unattributed classes try the type's converter, then
			// TransformString.ToTypeof, and last Generic.Creator.Create.
			try
			{
				TypeConverter tc;
				if(type_converters.ContainsKey(ValueType))
					tc=type_converters[ValueType];
				else {
					tc=TypeDescriptor.GetConverter(ValueType);
					type_converters.Add(ValueType,tc);
				}
				return tc.ConvertFromInvariantString(node.Value);
			}
			catch(Exception)
			{
				try
				{
					return TransformString.ToTypeof(node.Value,ValueType);
				}
				catch(Exception)
				{
					return Generic.Creator.Create(ValueType);
				}
			}
			}
			finally
			{
				done++;
				if(progress_callback!=null)
					progress_callback(done,total);
			}
		}
		
		private object GetStructure(Type StructureType,Xml.XmlNode node)
		{
			Xml.XmlNode SubNode;
			
			object target;
			
			// With UseStoredType, when Generic.Creator.Create makes an object from the stored type
			// name, that object's own type decides which fields are read.
			if((xml_mode&XmlToNetMode.UseStoredType)!=0 && node.Attributes.ContainsKey("type"))
			{
				target=Generic.Creator.Create(node.Attributes["type"]);
			
				if(target!=null)
				{
					StructureType=target.GetType();
				}
				else
				{
					target=Activator.CreateInstance(StructureType);
					
				}
			}
			else
			{
				target=Activator.CreateInstance(StructureType);
				
			}
			
			object value;
			string field_name;
			
			foreach(System.Reflection.FieldInfo field in StructureType.GetFields())
			{
				field_name=field.Name;
				// A field without a child of its name keeps the value the new instance started
				// with.
				SubNode=node.FindSubNode(field_name);
				
				if(SubNode!=null)
				{
					value=GetValue(field.FieldType,SubNode);
					try
					{
						field.SetValue(target,value);
					}
					catch(Exception)
					{
						//has to be a non-matching binary block
					}
				}
			}
			return target;
		}
		
		/// <summary>
		/// Counts every node below the root: a root with two children that have three children each
		/// gives 2 + 3 + 3 = 8.
		/// </summary>
		private int GetTotal(Xml.XmlNode Node)
		{
			int NumChildren=Node.SubNodes.Count;
			
			foreach(var x in Node.SubNodes)
			{
				NumChildren+=GetTotal(x);
			}
			
			return NumChildren;
		}
		
		Types.MinimalProgressDelegate progress_callback;
		
		XmlToNetMode xml_mode;
		
		public T As<T>(Xml.XmlNode node)
		{
			done=0;
			total=1;
			if(progress_callback!=null)
			{
				total=GetTotal(node);
				progress_callback(0,total);
			}
			
			return (T)GetStructure(typeof(T),node);
		}
		
		public static object Get(Type type,Xml.XmlNode node,lannevik.Types.MinimalProgressDelegate ProgressCallback=null,XmlToNetMode CompatibiltyMode=XmlToNetMode.Standard)
		{
			// A tree without the version attribute that NetToXml_5_2.As adds goes to the 5.1
			// reader, which is told only whether the mode is Standard.
			if(!node.Attributes.ContainsKey("version"))
			{
				return new XmlToNet_5_1(CompatibiltyMode==XmlToNetMode.Standard).GetStructure(type,node);
			}
			else
			{
				return new XmlToNet_5_2(ProgressCallback,CompatibiltyMode).GetStructure(type,node);
			}
		}
		
		public static T Get<T>(Xml.XmlNode node,lannevik.Types.MinimalProgressDelegate ProgressCallback=null,XmlToNetMode CompatibiltyMode=XmlToNetMode.Standard)
		{
			try
			{
			// If the 5.1 reader throws, the exception is dropped and the 5.2 reader tries the same
			// node.
			if(!node.Attributes.ContainsKey("version"))
			{
				return new XmlToNet_5_1(CompatibiltyMode==XmlToNetMode.Standard).As<T>(node);
			}
			}catch(Exception)
			{
				
			}
			{
				return new XmlToNet_5_2(ProgressCallback,CompatibiltyMode).As<T>(node);
			}
		}
		
	}
}
