/*
 * Turns an object graph into an XmlNode tree by reflection, starting from As or the static Get.
 * GetStructure writes one child per public field and hands each value to GetValue. GetValue picks
 * an encoding by runtime type and recurses for containers. Nodes come back unnamed, and the caller
 * names them after the field, index or Key/Value role. The progress counters and converter cache
 * are fields shared by every call on one instance.
 */
using System;
using System.Reflection;

using SCG=System.Collections.Generic;
using SCS=System.Collections.Specialized;
using SCC=System.Collections;
using SCM=System.ComponentModel;

using SR=System.Reflection;

using SX=System.Xml;
using SXS=System.Xml.Schema;

using Diagnostics=System.Diagnostics;
using System.ComponentModel;
using lannevik.Universal;
using lannevik.Types;

using lannevik.Xml;

namespace lannevik.Transform
{
	using Text = lannevik.Types.Text;
	public class NetToXml_5_2
	{
		/// <summary>
		/// This reports 0 of 0 at once; total is set only when As runs.
		/// </summary>
		public NetToXml_5_2(Types.MinimalProgressDelegate Progress,NetToXmlMode XmlMode=NetToXmlMode.Standard)
		{
			this.progress_callback=Progress;
			this.xml_mode=XmlMode;
			if(progress_callback!=null)
				progress_callback(done,total);
		}

		/// <summary>
		/// Every Type object met at run time is an instance of a runtime subclass of Type, and this
		/// field holds that subclass so GetValue can map such values back to Type.
		/// </summary>
		static System.Type microsofts_shit_type=typeof(System.Type).GetType();
		
		private XmlNode PutArray(object obj)
		{
			int k,len;
			XmlNode Root,ValueNode;
			object item;
			
			System.Array ArrayData=(System.Array)obj;
			
			Type type=obj.GetType();
			Type generic_type=type.GetElementType();
			
			type.GetProperty("Length");
			len=ArrayData.Length;
									
			// The element count becomes the node's value, for example 3 for a three-element array,
			// and every child is named Item without an index.
			Root=new XmlNode("",len.ToString());
										
			if((xml_mode&NetToXmlMode.WriteQualifiedType)!=0)
			{
				Root.AddAttribute("type",type.AssemblyQualifiedName);
			}
			else
			{
				Root.AddAttribute("type",type.ToString());
			}
			
			for(k=0;k<len;k++)
			{
				item=ArrayData.GetValue(k);
				// Passing the declared element type lets a null element still record that type in
				// its null node.
				ValueNode=GetValue(item,generic_type);
				
				ValueNode.Name="Item";
				Root.AddSubNode(ValueNode);
			}
			return Root;
		}
		
		
		/// <summary>
		/// generic lists
		/// </summary>
		/// <param name="obj"></param>
		/// <returns>Xml-sub-Tree</returns>
		public XmlNode GetList(object obj)
		{
			int k,len;
			XmlNode Root,ValueNode;
			object item;
			
			System.Type generic_type;
			
			Text strItem=new Types.Text("Item");
			
			System.Type type=obj.GetType();
			generic_type=type.GetGenericArguments()[0];
			
			// Count and the Item indexer are read by reflection because the element type is known
			// only at run time.
			System.Reflection.PropertyInfo pi=type.GetProperty("Count");
			len=(int)pi.GetValue(obj,null);
			
			Root=new XmlNode("",len.ToString());
										
			if((xml_mode&NetToXmlMode.WriteQualifiedType)!=0)
			{
				Root.AddAttribute("type",type.AssemblyQualifiedName);
			}
			else
			{
				Root.AddAttribute("type",type.ToString());
			}
			
			pi=type.GetProperty("Item");
			for(k=0;k<len;k++)
			{
				item=pi.GetValue(obj,new object[] {k});
				ValueNode=GetValue(item,generic_type);
					
				// strItem is reused for every child: for k = 12 AppendString makes Item12, and
				// setting Length to 4 cuts it back to Item for the next pass.
				strItem.AppendString(k.ToString());
				ValueNode.Name=strItem.ToString();
				strItem.Length=4;
				Root.AddSubNode(ValueNode);
			}
			return Root;
		}
		
		private XmlNode GetLinkedList(object obj)
		{
			int k,len;
			
			XmlNode Root,ValueNode;
			object item;
			
			Type generic_type, enum_type;
			
			lannevik.Types.Text strItem=new Types.Text("Item");
			
			generic_type=obj.GetType();
			enum_type=generic_type.GetGenericArguments()[0];
			
			// put number of Items
			PropertyInfo pi_length=generic_type.GetProperty("Count");
			len=(int)pi_length.GetValue(obj,null);
			
			Root=new XmlNode("",len.ToString());							
			if((xml_mode&NetToXmlMode.WriteQualifiedType)!=0)
			{
				Root.AddAttribute("type",generic_type.AssemblyQualifiedName);
			}
			else
			{
				Root.AddAttribute("type",generic_type.ToString());
			}
			
			// walk the list with its enumerator
			MethodInfo pi_getEnumerator = generic_type.GetMethod("GetEnumerator");
			object generic_enumerator = pi_getEnumerator.Invoke(obj, null );
			
			// go to the very first node
			MethodInfo mi_getFirstMethodInfo = generic_type.GetMethod("get_First");
			item=mi_getFirstMethodInfo.Invoke(obj,null);
			MethodInfo mi_MoveNext = generic_enumerator.GetType().GetMethod("MoveNext");
			MethodInfo mi_get_Current = generic_enumerator.GetType().GetMethod("get_Current");
			for(k=0;k<len;k++)
			{
				// The enumerator starts before the first node, so each pass calls MoveNext before
				// Current; the loop runs exactly Count times.
				mi_MoveNext.Invoke(generic_enumerator,null);
				item = mi_get_Current.Invoke(generic_enumerator, null);
				ValueNode=GetValue(item,enum_type);

				strItem.AppendString(k.ToString());
				ValueNode.Name=strItem.ToString();
				strItem.Length=4;
				
				Root.AddSubNode(ValueNode);
			}
			
			return Root;
		}
		
		public XmlNode GetDictionary(object Source)
		{
			int i,Entries;
			XmlNode dict,node,value;
			object key,obj;
			Type Type;
			System.Reflection.MethodInfo mi;
			
			Types.Text item=new Types.Text("Item");
			
			Type=Source.GetType();
			
			// Key and value types come from the IDictionary`2 interface rather than from the
			// class's own generic arguments.
			Type interface_hit=Type.GetInterface("IDictionary`2");
			Type key_type=interface_hit.GetGenericArguments()[0];
			Type value_type=interface_hit.GetGenericArguments()[1];
			
			Entries=(int)Type.GetProperty("Count").GetValue(Source,null);
			
			dict=new XmlNode("",Entries.ToString());
			
			if((xml_mode&NetToXmlMode.WriteQualifiedType)!=0)
				dict.AddAttribute("type",Type.AssemblyQualifiedName);
			else
				dict.AddAttribute("type",Type.ToString());
			
			i=0;
			
			System.Collections.IEnumerable keys=(System.Collections.IEnumerable)interface_hit.GetProperty("Keys").GetValue(Source,null);
			mi=interface_hit.GetMethod("get_Item");
			// Each entry becomes ItemN, with N counting from 0 in key order, holding a Key and a
			// Value child; each value is fetched through the indexer.
			foreach(var y in keys)
			{
				key=y;
				obj=mi.Invoke(Source,new object[] {key});
				item.AppendString(i.ToString());
				node=new Xml.XmlNode(item.ToString(),"");
				item.Length=4;
				
				value=GetValue(key,key_type);
				value.Name="Key";
				node.AddSubNode(value);
				
				value=GetValue(obj,value_type);
				value.Name="Value";
				node.AddSubNode(value);
				
				dict.AddSubNode(node);
				i++;
			}
			
			return dict;
		}
		
		private XmlNode GetEnum(Type Type,Object Value)
		{
			XmlNode node;
			
			// Value.ToString() writes the member name, for example Red. The type here is never
			// assembly-qualified, whatever the mode.
			node=new XmlNode("",Value.ToString());
			
			node.AddAttribute("type",Type.ToString());
			
			node.AddAttribute("base_type","System.Enum");
			
			return node;
		}
		
		private XmlNode GetByteArray(Type Type, Object Value)
		{
			var newnode=new XmlNode("",TransformArray.ArrayToHexString((byte[])Value));
			
			// The chunked attribute is what makes XmlToNet_5_2.GetByteArray strip spaces and line
			// breaks from the hex before decoding it.
			if((xml_mode&NetToXmlMode.Chunking)!=0)
				newnode.AddAttribute("chunked","1024");
			
			if((xml_mode&NetToXmlMode.WriteQualifiedType)==0)
				newnode.AddAttribute("type",Type.ToString());
			else
				newnode.AddAttribute("type",Type.AssemblyQualifiedName);
			
			return newnode;
		}
		
		/// <summary>
		/// Converter lookups are cached per type for the life of this instance, so a type met many
		/// times is resolved once.
		/// </summary>
		SCG.Dictionary<Type,TypeConverter> type_converters=new SCG.Dictionary<Type, TypeConverter>();
		
		int total;
		int done=0;
		
		Types.MinimalProgressDelegate progress_callback;
		
		NetToXmlMode xml_mode;
		
		public XmlNode GetValue(Object Obj,Type FieldType)
		{try{
			// Even a null yields a node, with the value null, typed by the declared type when the
			// caller gives one.
			if(Obj==null)
			{
				XmlNode node=new XmlNode("","null");
				if(FieldType!=null)
					node.AddAttribute("type",FieldType.ToString());
				else
					node.AddAttribute("type","null");
				
				return node;
			}
			
			
			
			Type type=Obj.GetType();
			
			// This makes the type attribute of a Type value read System.Type.
			if(type==microsofts_shit_type)
			{
				type=typeof(Type);
			}
			
			if(type.IsPrimitive)
			{
				XmlNode node;
				node=new XmlNode("",Obj.ToString());
				if((xml_mode&NetToXmlMode.WriteQualifiedType)!=0)
					node.AddAttribute("type",type.AssemblyQualifiedName);
				else
					node.AddAttribute("type",type.ToString());
				return node;
			}
			
			if(type==typeof(string))
			{
				XmlNode node;
				node=new XmlNode("",Obj as string);
				node.AddAttribute("type",type.ToString());
				return node;
			}
			
			// CompactClass attributes win over the generic, enum and array checks below.
			// COMPACT_VALUE and the final fallback both store the converter's invariant string.
			switch(type.GetCompactClassAttribute())
			{
				case Universal.CompactClassTypes.COMPACT_STRUCTURE:
				{
					return GetStructure(Obj);
				}
				case Universal.CompactClassTypes.COMPACT_VALUE:
				{
					XmlNode node=new XmlNode("","");
					if((xml_mode&NetToXmlMode.WriteQualifiedType)!=0)
						node.AddAttribute("type",type.AssemblyQualifiedName);
					else
						node.AddAttribute("type",type.ToString());
					
					TypeConverter tc;
					if(type_converters.ContainsKey(type))
						tc=type_converters[type];
					else {
						tc=TypeDescriptor.GetConverter(type);
						type_converters.Add(type,tc);
					}
					node.Value=tc.ConvertToInvariantString(Obj);
					return node;
				}
				
				default:
				{
					if(type.IsGenericType)
					{
						string GenericName=type.GetGenericTypeDefinition().Name;
						
						// Only these three generic definitions are matched, and by name alone; any
						// other generic type goes on to the enum, array and converter checks.
						switch(GenericName)
						{
							case "List`1":return GetList(Obj);
							case "LinkedList`1":return GetLinkedList(Obj);
							case "Dictionary`2":return GetDictionary(Obj);
							default:
							{
								
							}break;
						}
					}
					
					if(type.BaseType==typeof (System.Enum))
					{
						return GetEnum(type, Obj);
					}
					
					if(type.IsArray)
					{
						if(type==typeof(byte[]))
							return GetByteArray(type, Obj);
						else
							return PutArray(Obj);
					}
					
					XmlNode node=new XmlNode("","");
					if((xml_mode&NetToXmlMode.WriteQualifiedType)!=0)
						node.AddAttribute("type",type.AssemblyQualifiedName);
					else
						node.AddAttribute("type",type.ToString());
					
					TypeConverter tc;
					if(type_converters.ContainsKey(type))
						tc=type_converters[type];
					else {
						tc=TypeDescriptor.GetConverter(type);
						type_converters.Add(type,tc);
					}
					
					node.Value=tc.ConvertToInvariantString(Obj);
					return node;
				}
			}
			}
			finally
			{
				// Progress counts only objects implementing CountInterface, and it counts them
				// even when encoding threw.
				if(Obj != null)
				{
					if(Obj is Interface.CountInterface)
					{
						done++;
						if(progress_callback!=null)
							progress_callback(done,total);
					}
				}
			}
		}
		
		private XmlNode GetStructure(object obj)
		{
			XmlNode node,sub;
			object val;
			
			Type type=obj.GetType();
			
			node=new XmlNode("DotNetToXml","");
			
			if((xml_mode&NetToXmlMode.WriteQualifiedType)!=0)
			{
				node.AddAttribute("type",type.AssemblyQualifiedName);
			}
			else
			{
				node.AddAttribute("type",type.ToString());
			}
			
			// GetFields with no flags returns public fields only, static ones included; each child
			// is named after its field.
			foreach(System.Reflection.FieldInfo fi in type.GetFields())
			{
				val=fi.GetValue(obj);
				sub=GetValue(val,fi.FieldType);
				sub.Name=fi.Name;
				node.AddSubNode(sub);
			}
			return node;
		}
		
		/// <summary>
		/// Converts net data access into an Xml tree
		/// </summary>
		/// <param name="Obj"></param>
		/// <returns></returns>
		public XmlNode As(Object Obj)
		{
			// total is the root's CountInterface.Count, or 1 without it, and done restarts at 0,
			// so one instance can encode several objects in turn.
			total=Count(Obj);
			done=0;
			
			if(progress_callback!=null)
				progress_callback(done,total);
			
			XmlNode node=GetStructure(Obj);
			
			if(progress_callback!=null)
				progress_callback(total,total);
			
			// Nested structures were renamed after their fields, so only the root keeps this name;
			// the version added here is what XmlToNet_5_2.Get checks when it picks a reader.
			if(node.Name=="DotNetToXml")
			{
				node.AddAttribute("version","5.2");
			}

			return node;
		}
		
		public static XmlNode Get(Object Obj,Types.MinimalProgressDelegate Progress=null,NetToXmlMode XmlMode=NetToXmlMode.Standard)
		{
			return new NetToXml_5_2(Progress,XmlMode).As(Obj);
		}
		
		private int Count(Object Obj)
		{
			if(Obj is lannevik.Interface.CountInterface)
				return (Obj as lannevik.Interface.CountInterface).Count;
			return 1;
		}
	}
}
