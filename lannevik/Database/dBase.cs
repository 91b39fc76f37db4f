/*
 * Writes a DataTable as a dBase III file and reads such a file back into a DataTable. A file holds
 * a 32-byte header (dBaseHeader), one 32-byte descriptor per column (dBaseColumnRaw), a 0x0D
 * terminator, and then fixed-length records that each start with a one-byte delete mark. Writing
 * ends the file with 0x1A. Memo columns keep only a block number in the record and store their
 * text in a companion .dbt file made of memo_blocksize-byte blocks. When reading, ReadDataTable
 * opens the streams, GetColumns parses the header and descriptors, and GetDataset then decodes one
 * record per call from the shared reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using lannevik.Universal;
using lannevik.Types;
using lannevik.IO;
using lannevik.Transform;

/* 
 * dBase Version 3
 */
namespace lannevik.Database
{
	using Text = lannevik.Types.Text;
	/// <summary>
	/// The fields add up to 32 bytes (11+1+4+1+1+2+1+2+1+8). That is the block GetColumns reads per
	/// column and WriteHeader writes per column, so their order and array sizes must stay as they
	/// are.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 0)]
	public class dBaseColumnRaw
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
		public byte[] Name = new byte[11];
		public byte Type;
		public int FieldAddress;			// dBaseIII only this field need read from dBaseIII File.
		public byte FieldLength;
		public byte Decimal;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
		public byte[] Reserved01 = new byte[2];
		public byte Id;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
		public byte[] Reserved02 = new byte[2];
		public byte SetFields;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] Reserved03 = new byte[8];
	}

	#region dBaseNumeric

	/// <summary>
	/// Formats a decimal as right-aligned ASCII text of exactly size bytes with sub_size decimals,
	/// as used by 'N' fields.
	/// </summary>
	class dBaseNumeric
	{
		decimal value;
		int size;
		int sub_size;

		public dBaseNumeric(int Size, int SubSize)
		{
			this.size = Size;
			this.sub_size = SubSize;
		}

		public decimal Decimal
		{
			get { return value; }
			set { this.value = value; }
		}

		public byte[] Binary
		{
			get
			{
				byte[] bin;
				int length, sub_length;
				string value = this.value.ToString(System.Globalization.CultureInfo.InvariantCulture);

				string buffer, rest;
				buffer = value.SplitOnce(".", true, out rest);

				// calc characteristic field width and decimal field width
				length = this.size; 
				// Example: size 8 and sub_size 2 give an integer part 5 wide, then the point, then
				// 2 decimals, so 5+1+2 = 8. With sub_size 0 the integer part takes the whole
				// field.
				if (sub_size > 0) { length = this.size - sub_size - 1; };
				sub_length = sub_size;

				if (buffer.Length > this.size)
				{
					throw new Exception("Field length exception!");
				}
				// A longer integer part widens at the expense of the decimals. In an 8-byte field
				// a 7-digit integer part leaves 8-7-1 = 0 decimals and no point is written, and
				// more than 8 digits throws.
				if (buffer.Length > length)
				{
					length = buffer.Length;
					sub_length = this.size - length - 1;
				}

				// padding buffer
				buffer = buffer.PadLeft(length);

				// padding rest only if sub field size found!
				if (sub_length > 0)
				{
					if (rest.Length >= sub_length) { rest = rest.Lefttext(sub_length); ; }
					else { rest = rest.PadRight(sub_length); }
					value = buffer + "." + rest;
				}
				else
					value = buffer;

				// Bytes past the formatted text stay 0, for example the last byte when a 7-digit
				// value fills an 8-byte field with no decimals.
				bin = new byte[this.size];
				Array.Copy(TransformString.StringToArray(value), bin, value.Length);
				return bin;
			}
		}
	}

	#endregion

	#region dBaseFloat

	/// <summary>
	/// Same layout as dBaseNumeric but for 'F' fields. The point is always written and missing
	/// decimals are padded with '0'. With size 10 and sub_size 3 the integer part is 6 wide.
	/// </summary>
	class dBaseFloat
	{
		double value;
		int size;
		int sub_size;

		public dBaseFloat(int Size, int SubSize)
		{
			this.size = Size;
			this.sub_size = SubSize;
		}

		public double Float
		{
			get { return value; }
			set { this.value = value; }
		}

		public byte[] Binary
		{
			get
			{
				byte[] bin;
				int length, sub_length;
				string value = this.value.ToString(System.Globalization.CultureInfo.InvariantCulture);

				string buffer, rest;
				buffer = value.SplitOnce(".", true, out rest);

				// calc characteristic field width and decimal field width
				length = this.size - sub_size - 1; 
				sub_length = sub_size;

				if (buffer.Length > this.size)
				{ 
					throw new Exception("Field length exception!"); 
				}
				if (buffer.Length > length)
				{ 
					length = buffer.Length; 
					sub_length = this.size - length - 1;
				}

				// padding buffer
				buffer = buffer.PadLeft(length);

				// padding rest only if sub field size found!
				if (rest.Length > sub_length) { rest = rest.Lefttext(sub_length); ; }
				else { rest = rest.PadRight(sub_length, '0'); }
				value = buffer + "." + rest;

				bin = new byte[this.size];
				Array.Copy(TransformString.StringToArray(value), bin, value.Length);
				return bin;
			}
		}
	}

	#endregion

	#region dBaseHeader

	/// <summary>
	/// The fields add up to 32 bytes, which is the block GetColumns reads into this class before
	/// the column descriptors.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	class dBaseHeader
	{
		public byte Version;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
		public Byte[] LastUpdate = new byte[3];
		public int RecordCounter;
		public ushort HeaderLength;
		public ushort RecordLength;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
		public byte[] Reserved01 = new byte[2];
		public byte Transaction;
		public byte Encryption;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
		public byte[] Reserved02 = new byte[12];
		public byte Mdx;
		public byte Language;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
		public byte[] Reserved03 = new byte[2];

		public dBaseHeader()
		{}

		/// <summary>
		/// The year is stored in one byte as an offset from 2000. HeaderLength is recomputed from
		/// the column count by WriteHeader.
		/// </summary>
		public dBaseHeader(int DataSets, int DataSetLength)
		{
			Version = 0x03;
			DateTime tp_dt = DateTime.Now;
			LastUpdate[0] = (byte) (tp_dt.Year - 2000);
			LastUpdate[1] = (byte) tp_dt.Month;
			LastUpdate[2] = (byte) tp_dt.Day;
			RecordCounter = DataSets;
			HeaderLength = 32;
			RecordLength = (ushort) DataSetLength;
		}
	}

	#endregion

	/// <summary>
	/// 
	/// </summary>
	public class dBaseColumn
	{
		private const int DBASE_FILEDNAME_LENGTH = 11;

		public string Name;
		public char Type;
		public int DataAddr;
		public byte Length;
		public byte Decimal;
		
		public byte Id;
		public byte SetFields;

		/// <summary>
		/// Default field length for each type letter. The constructors index this table, so a
		/// letter or mapped .NET type that is not listed throws KeyNotFoundException.
		/// </summary>
		public static Dictionary<char, int> FieldLengthLimit = new Dictionary<char, int>()
		{
			{'C',254},
			{'T',32766},
			{'L',1},
			{'I',4},
			{'F',20},
			{'O',8},
			{'N',20},
			{'D',8},
			{'M',10}
		};

		public dBaseColumn(dBaseColumnRaw column)
		{
			this.Name = lannevik.Transform.TransformCString.CStringToString(column.Name, 0, DBASE_FILEDNAME_LENGTH);
			this.Type = Convert.ToChar(column.Type);
			this.DataAddr = column.FieldAddress;
			this.Length = column.FieldLength;
			this.Decimal = column.Decimal;
			this.Id = column.Id;
			this.SetFields = column.SetFields;
		}

		public dBaseColumn(string ColumnName, char ColumnType)
		{
			this.Name = ColumnName;
			this.Type = ColumnType;
			this.Length = (byte)FieldLengthLimit[ColumnType];
		}
		public dBaseColumn(string ColumnName, System.Type ColumnType)
		{
			this.Name = ColumnName;
			this.Type = ColumnTypeMapping.TypeOnDBase[ColumnType];
			this.Length = (byte)FieldLengthLimit[this.Type];
		}

		/// <summary>
		/// Name is copied into a zeroed 11-byte array, so shorter names end in zero bytes and a
		/// name that encodes to more than 11 bytes makes Array.Copy throw.
		/// </summary>
		public dBaseColumnRaw Raw
		{
			get
			{
				dBaseColumnRaw tp_raw = new dBaseColumnRaw();
				byte[] bin;

				Array.Clear(tp_raw.Name, 0, tp_raw.Name.Length);
				bin = TransformString.StringToArray(this.Name);
				Array.Copy(bin, tp_raw.Name, bin.Length);

				tp_raw.Type = Convert.ToByte(this.Type);
				tp_raw.FieldAddress = this.DataAddr;
				tp_raw.FieldLength = this.Length;
				tp_raw.Decimal = this.Decimal;
				tp_raw.Id = this.Id;
				tp_raw.SetFields = this.SetFields;
				
				return tp_raw; 
			}
		}
	}

	/// <summary>
	/// Stored as two 4-byte integers: Days counted from base_timestamp's day number, and Time in
	/// milliseconds since midnight.
	/// </summary>
	class dBaseTimestamp
	{
		private static TimeStamp base_timestamp = new TimeStamp("18992131");

		public int Days;
		public int Time;

		public byte[] Binary
		{
			get
			{
				byte[] bin = new byte[8];

				lannevik.Transform.TransformInt.IntToArray(Days).CopyTo(bin, 0);
				lannevik.Transform.TransformInt.IntToArray(Time).CopyTo(bin, 4);

				return bin;
			}
			set { }
		}

		public TimeStamp TimeStamp
		{
			get
			{
				int nDays = (int)(this.Days + dBaseTimestamp.base_timestamp.date.DaysOfDate);
				// Splits the milliseconds into hours, minutes and seconds, with msec ending up
				// holding seconds. Example: Time 3723000 gives 3723 s, so hour 1, 123 s left, min
				// 2, msec 3.
				int time = this.Time / 1000;
				int hour = (time) / 3600;
				int sec = time - (hour * 3600);
				int min = sec / 60;
				int msec = sec - (min * 60);
				msec = msec / 1;

				return new TimeStamp(0,0, nDays, hour, min, msec);

			}
			set
			{
				Days = (int) (value.date.DaysOfDate - dBaseTimestamp.base_timestamp.date.DaysOfDate);

				Time = value.time.Hour * 3600000 + value.time.Minute * 60000 + value.time.Second * 1000;
			}
		}
	}

	public class dBase
	{
		/// <summary>
		/// Used when writing. ReadDataTable replaces it with the value read from offset 20 of an
		/// existing .dbt file.
		/// </summary>
		int memo_blocksize = 512;

		System.IO.BinaryWriter writer;
		System.IO.BinaryWriter memo_writer;
		dBaseHeader header;
		int dataset_bytes_count;

		public String path_filename;
		public System.Text.Encoding code_page;
		double percent_done;

		lannevik.IO.BinaryReader memo_reader;

		public dBase(string PathFilename)
		{
			this.path_filename = PathFilename;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="Columns"></param>
		/// <param name="DataSet"></param>
		/// <returns></returns>
		private void WriteDataset(List<dBaseColumn> Columns, SortedDictionary<string, object> DataSet)
		{
			// Writes one record at the writer's current position: the space delete mark, then each
			// column in schema order. Each field is first filled with spaces and then overwritten
			// by its encoding. Each value must be boxed as the type its case casts to (int for
			// 'I', float for 'F', decimal for 'N', TimeStamp for '@'). Otherwise the cast throws
			// and WriteDataTable returns false.
			int r;
			string tmp;
			// deletemark
			writer.Write((byte)' ');

			byte[] bin = null;
			foreach (dBaseColumn c in Columns)
			{
				bin = new byte[c.Length];
				// clear field
				for (r = 0; r < bin.Length; r++) { bin[r] = (byte)' '; }

				switch (c.Type)
				{
					case 'L':
						tmp = DataSet[c.Name].ToString();
						// Only the first character is kept, so a bool is written as 'T' or 'F'.
						Array.Copy(TransformString.StringToArray(tmp), bin, 1);
						break;
					case 'M':
						// Right-aligns the memo block number in the 10-byte field, so "3" becomes
						// nine spaces and 3, and an empty string gives ten spaces.
						tmp = "          " + (string)DataSet[c.Name];
						tmp = tmp.Righttext(10);
						Array.Copy(TransformString.StringToArray(tmp), bin, tmp.Length);
						break;
					case 'D':
						Date tp_date = new Date((Text)DataSet[c.Name].ToString());
						tmp = tp_date.ToString(Date.Formats.dBaseDatestring); // yyyymmdd
						Array.Copy(TransformString.StringToArray(tmp), bin, tmp.Length);
						break;
					case 'I':
						bin = lannevik.Transform.TransformInt.IntToArray((int)DataSet[c.Name]);
						break;
					case 'F':
						dBaseFloat tp_float = new dBaseFloat(c.Length, c.Decimal);
						// Passing the float through its round-trip string keeps its shortest
						// decimal form, so 0.1f becomes 0.1 and not the 0.100000001490116 that
						// direct widening to double gives.
						tp_float.Float = double.Parse(((float)DataSet[c.Name]).ToString("R", System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
						bin = tp_float.Binary;
						break;
					case 'N':
						dBaseNumeric tp_num = new dBaseNumeric(c.Length, c.Decimal);
						tp_num.Decimal = (decimal)DataSet[c.Name];
						bin = tp_num.Binary;
						break;
					case '@':
						dBaseTimestamp tp_t_stamp = new dBaseTimestamp();
						tp_t_stamp.TimeStamp = (TimeStamp)DataSet[c.Name];
						bin = tp_t_stamp.Binary;
						break;
					default:
						tmp = DataSet[c.Name].ToString();
						Array.Copy(TransformString.StringToArray(tmp), bin, tmp.Length);
						break;
				}
				// Exactly c.Length bytes are written, so fixed-size encodings such as the 4-byte
				// 'I' need the column length to match.
				writer.Write(bin, 0, c.Length);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="header"></param>
		/// <param name="col"></param>
		private void WriteHeader(dBaseHeader Header, List<dBaseColumn> Columns)
		{
			// Header, then 32 bytes per column, then the terminator: 3 columns give 32+96+1 = 129.
			Header.HeaderLength = (ushort)(32 + (Columns.Count * 32) + 1);

			byte[] bin = lannevik.Transform.NetToArray<dBaseHeader>.Get(Header);
			writer.Write(bin, 0, bin.Length);

			foreach (dBaseColumn C in Columns)
			{
				bin = lannevik.Transform.NetToArray<dBaseColumnRaw>.Get(C.Raw);
				writer.Write(bin, 0, bin.Length);
			}

			writer.Write((byte)0x0d);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="MemoIndex"></param>
		/// <param name="Memo"></param>
		/// <returns></returns>
		private Int32 WriteMemo(int MemoIndex, string Memo)
		{
			// remove eof and blockpadding
			int r;
			// Blocks needed: 600 characters of text with 512-byte blocks take (600+9)/512+1 = 2
			// blocks.
			int memo_blocks;
			byte[] bin;
			r = Memo.IndexOf('\0');
			if (r >= 0)
			{
				Memo = Memo.Lefttext(r);
			}
			// calc num memo blocks needed
			memo_blocks = ((Memo.Length + 1 + 8) / memo_blocksize) + 1;

			// write memo content
			memo_writer.Seek(memo_blocksize * MemoIndex, SeekOrigin.Begin);
			// Each memo starts at block MemoIndex. It begins with a 4-byte marker whose third
			// byte, 0x08, is what GetDataset checks, followed by the stored length (text + 1 + 8)
			// and the ANSI text. Zero bytes fill the rest.
			bin = new byte[] { 0xff, 0xff, 0x08, 0x00 };
			memo_writer.Write(bin, 0, bin.Length);
			bin = lannevik.Transform.TransformLong.LongToArray(Memo.Length + 1 + 8);
			memo_writer.Write(bin, 0, bin.Length);
			bin = TransformString.StringToArray(Memo, EncodingTypes.ANSI);
			memo_writer.Write(bin, 0, bin.Length);

			// clear the rest of the memo blocks
			r = bin.Length;
			for (; r < (memo_blocks * memo_blocksize); r++)
			{ memo_writer.Write((byte)0x00); }

			// The caller adds this count to its index, so the next memo starts at the first free
			// block.
			return memo_blocks;
		}


		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public bool WriteDataTable(DataTable Data)
		{
			// Any exception makes the method return false instead of throwing. Both writers are
			// closed in finally either way, and the file may be left partly written.
			bool success = false;
			int i, idx;
			int db_dataset_length;
			int index_memo;

			dBaseHeader header;
			dBaseColumn column;

			// open for write
			db_dataset_length = 0;
			// Block 0 of the memo file holds its header, so the first memo goes into block 1.
			index_memo = 1;
			memo_writer = null;
			try
			{
				writer = new lannevik.IO.BinaryWriter(lannevik.IO.File.OpenWriteOnly(path_filename, true, false));
				writer.BaseStream.SetLength(0);

				// write dataset
				// prepare extended property schema
				List<dBaseColumn> tp_db_schema = new List<dBaseColumn>();
				for (i = 0; i < Data.Columns.Count; i++)
				{
					// "ColumnType", "Size" and "SubSize" extended properties set the field; without
					// them the column's data type and the type's default length are used.
					Type tp_type = (Type)Data.Columns[i].ExtendedProperties["ColumnType"] ?? Data.Columns[i].DataType;
					column = new dBaseColumn(Data.Columns[i].ColumnName, tp_type);
					tp_db_schema.Add(column);

					// Only 'C', 'N' and 'F' take Size and SubSize from extended properties. Memo
					// fields are fixed at 10 bytes, and other types keep their default length from
					// FieldLengthLimit.
					switch (ColumnTypeMapping.TypeOnDBase[tp_type])
					{
						case 'C':
							column.Length = Convert.ToByte(Data.Columns[i].ExtendedProperties["Size"] ?? column.Length);
							column.Decimal = Convert.ToByte(Data.Columns[i].ExtendedProperties["SubSize"] ?? column.Decimal);
							db_dataset_length += column.Length;
							break;
						case 'N':
						case 'F':
							column.Length = Convert.ToByte(Data.Columns[i].ExtendedProperties["Size"] ?? column.Length);
							column.Decimal = Convert.ToByte(Data.Columns[i].ExtendedProperties["SubSize"] ?? column.Decimal);
							db_dataset_length += column.Length;
							break;
						case 'M':
							column.Length = 10;
							column.Decimal = 0;
							db_dataset_length += column.Length;

							// write memo header
							if (memo_writer == null)
							{
								// The first memo column creates the .dbt next to the .dbf, and
								// later memo columns reuse it.
								PathFile pf = new PathFile(path_filename);
								pf.Ext = "dbt";
								memo_writer = new System.IO.BinaryWriter(lannevik.IO.File.OpenWriteOnly(pf.PathFilename, true, false));

								// fieldname of index field of dbf file
								memo_writer.Seek(8, SeekOrigin.Begin);
								// The file name is padded with '\0' and cut to 8 bytes.
								memo_writer.Write(TransformString.StringToArray((pf.Name + "\0\0\0\0\0\0\0\0").Lefttext(8), EncodingTypes.ANSI), 0, 8);
								// block size
								memo_writer.Seek(20, SeekOrigin.Begin);
								memo_writer.Write((UInt16)memo_blocksize);
							}

							break;
						default:
							db_dataset_length += column.Length;
							break;
					}
				}

				// Write Deletemark length
				db_dataset_length++;

				// Write Header
				header = new dBaseHeader(Data.Rows.Count, db_dataset_length);
				// Header and descriptors go out before any record. The record count comes from
				// Data.Rows.Count, and the record length is the field sum plus the delete mark.
				WriteHeader(header, tp_db_schema);

				// Write Datasets
				i = 0;
				SortedDictionary<string, object> tp_dataset = new SortedDictionary<string, object>();
				foreach (DataRow ROW in Data.Rows)
				{
					tp_dataset.Clear();
					idx = 0;
					foreach (DataColumn DC in Data.Columns)
					{
						// prepare for memo
						if (tp_db_schema[idx].Type == 'M')
						{
							// A memo cell is cast to string, so a DBNull value throws and the
							// write returns false. An empty string stores a blank field and writes
							// no memo.
							if (((string)ROW[DC.ColumnName]).IsEmpty())
							{
								tp_dataset.Add(DC.ColumnName, ""); 
							}
							else
							{
								tp_dataset.Add(DC.ColumnName, index_memo.ToString());
								index_memo += WriteMemo(index_memo, (string)ROW[DC.ColumnName]);
							}

						}
						else
						{
							tp_dataset.Add(DC.ColumnName, ROW[DC.ColumnName]);
						}
						idx++;
					}
					WriteDataset(tp_db_schema, tp_dataset);
					i++;

					// With 4 rows this reports 25, 50, 75 and 100. An empty table leaves it
					// unchanged.
					this.percent_done = (double)(i * 100) / Data.Rows.Count;
				}
				// finish file
				writer.Write((byte)0x1A);

				// update memo header index
				if (memo_writer != null)
				{
					// After the loop index_memo is the first free block. It is incremented once
					// more and then stored as an Int32 at offset 0 of the .dbt.
					index_memo++;
					memo_writer.Seek(0, SeekOrigin.Begin);
					memo_writer.Write(index_memo);
				}

				success = true;
			}
			catch (Exception)
			{
				success = false;
			}
			finally
			{
				// close
				if (writer != null)
				{ writer.Close(); }
				if (memo_writer != null)
				{ memo_writer.Close(); }
			}
			return success;
		}

		public double PercentDone()
		{
			return percent_done;
		}

		lannevik.IO.BinaryReader reader;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public List<dBaseColumn> GetColumns(lannevik.IO.BinaryReader Reader)
		{
			// Reads from Reader's current position, which must be the start of the file. It also
			// fills the header and dataset_bytes_count fields that Count and GetDataset depend on.
			code_page = Encoding.GetEncoding(437);

			dBaseColumnRaw tp_column_raw;
			dBaseColumn tp_column;
			List<dBaseColumn> columns;
			byte[] buffer;

			buffer = new byte[32];
			Reader.Read(buffer, 0, buffer.Length);
			header = Transform.ArrayToNet<dBaseHeader>.Get(buffer);
			columns = new List<dBaseColumn>();

			dataset_bytes_count = 0;
			buffer = new byte[32];
			// The column count comes from the header length: 129 gives (129-33)/32 = 3
			// descriptors.
			for (int cols = 0; cols < (int)(header.HeaderLength - 33) / 32; cols++)
			{
				Reader.Read(buffer, 0, buffer.Length);
				tp_column_raw = Transform.ArrayToNet<dBaseColumnRaw>.Get(buffer);
				tp_column = new dBaseColumn(tp_column_raw);
				columns.Add(tp_column);

				// we need this later to parse record data
				dataset_bytes_count += (int)tp_column_raw.FieldLength;
			}

			// Dataset Start Marker
			Reader.ReadByte();
			// After the 0x0D terminator one more byte is read. It stays consumed only if it is 0;
			// otherwise the stream steps back so the first record starts there.
			if (Reader.ReadByte() != 0)
			{ Reader.Seek(-1, SeekOrigin.Current); }

			return columns;
		}

		public int Count
		{
			get { return header.RecordCounter; }
		}

		/// <summary>
		/// Reads the next record from the reader field at its current position, so calls must
		/// follow GetColumns on the same stream and go in record order. Field offsets start at 1,
		/// after the delete mark, and advance by each column's length even when decoding that
		/// column fails. A record whose delete mark is not a space returns null after its bytes
		/// have been consumed.
		/// </summary>
		public SortedDictionary<string, object> GetDataset(List<dBaseColumn> Columns)
		{
			int i;
			string column_name;
			string value = "";
			i = 1;
			byte[] buffer = new byte[dataset_bytes_count + 1];
			byte[] memo_buffer = new byte[memo_blocksize];

			SortedDictionary<string, object> tp_dataset = new SortedDictionary<string, object>();

			reader.Read(buffer, 0, dataset_bytes_count + 1);
			if (buffer[0] != Convert.ToByte(' '))
			{ return null; }

			foreach (dBaseColumn COLUMN in Columns)
			{
				column_name = COLUMN.Name;
				// A failing column sets Status to DecodeError and leaves its key out of the
				// result, and ReadDataTable then leaves that cell null.
				try { 
				switch (Char.ToUpper(Convert.ToChar(COLUMN.Type)))
				{
						case 'C': // ansi, terminate with \0 and padded with 0x20 (space)
							value = TransformByteArray.ArrayToString(buffer, i, (int)COLUMN.Length);
							value = value.Trim();
							tp_dataset[column_name] = value;

							break;
						case 'L': // ansi, terminate with \0 and padded with 0x20 (space) max length 1.
							value = TransformByteArray.ArrayToString(buffer, i, (int)COLUMN.Length);
							value = value.Trim();
							// Only Y or T, in either case, read as true. Anything else, including
							// blank, reads as false.
							tp_dataset[column_name] = value.ToUpper() == "Y" || value.ToUpper() == "T";
							break;
						case 'D': // handled as date in format "YYYYMMDD" w/o any specifier
							value = TransformByteArray.ArrayToString(buffer, i, (int)COLUMN.Length);
							value = value.Trim();
							if (!String.IsNullOrEmpty(value) && value.Length >= 8)
							{
								// The yyyymmdd text is rearranged to dd.mm.yyyy for the Date
								// parser and returned as an ISO date string.
								tp_dataset[column_name] = new Date((Text)(value.Substring(6, 2) + "." + value.Substring(4, 2) + "." + value.Substring(0, 4)))
									.ToString(Date.Formats.isoDate);
							}
							else
							{
								// A blank or short date field reads as this fixed value, not as
								// null.
								tp_dataset[column_name] = "1980-01-01";
							}
							break;
						case 'F': // stored as styring right adjusted padded with 0x20
							value = TransformByteArray.ArrayToString(buffer, i, (int)COLUMN.Length);
							value = value.Trim();
							if (!String.IsNullOrEmpty(value))
							{
								tp_dataset[column_name] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); ;
							}
							else
							{
								tp_dataset[column_name] = 0f;
							}
							break;
						case 'N': // stored as styring right adjusted padded with 0x20
							value = TransformByteArray.ArrayToString(buffer, i, (int)COLUMN.Length);
							value = value.Trim();
							if (!String.IsNullOrEmpty(value))
							{
								tp_dataset[column_name] = Decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
							}
							else
							{
								tp_dataset[column_name] = (decimal)0;
							}
							break;
						case 'I': // integer stored as little endian
							tp_dataset[column_name] = TransformByteArray.ArrayToInt32(buffer, i);
							break;
						case 'M': // memo struct: ofset in the
							value = TransformByteArray.ArrayToString(buffer, i, (int)COLUMN.Length);
							value = value.Trim();
							if (value.IsEmpty())
							{
								tp_dataset[column_name] = "";
							}
							else
							{
								// The field holds a block number, and the memo starts at that
								// number times memo_blocksize in the .dbt. Without a .dbt
								// memo_reader is null, so this throws and the column counts as a
								// decode error.
								memo_reader.Seek((memo_blocksize * TransformString.StringToInt32(value)), SeekOrigin.Begin);
								// The 8 header bytes are read first; bytes 4 to 7 hold the memo length.
								// Byte 2 equal to 0x08 marks a valid memo header.
								memo_reader.Read(memo_buffer, 0, 8);
								if (memo_buffer[2] != 0x08)
								{
									tp_dataset[column_name] = "";
								}
								else
								{
									// The stored length includes the 8 header bytes, hence the
									// subtraction. The 4 extra bytes in memo_text make room for
									// the second read below.
									int memo_length = TransformByteArray.ArrayToInt32(memo_buffer, 4) - 8;
									byte[] memo_text = new byte[memo_length + 4];
									memo_reader.Read(memo_text, 0, memo_length);
									// WriteMemo stores the length in 8 bytes, so its text starts 4 bytes later.
									if (TransformByteArray.ArrayToInt32(memo_text, 0) == 0) memo_reader.Read(memo_text, memo_length, 4);
									value = TransformByteArray.ArrayToString(memo_text, 0, memo_text.Length); 
									value = value.Trim(new char[] { ' ', '\0' });
									tp_dataset[column_name] = value;
								}


							}
							break;
						case '@': // timestamp
							dBaseTimestamp tp_t_stamp = new dBaseTimestamp();
							tp_t_stamp.Binary = buffer;
							tp_dataset[column_name] = tp_t_stamp.TimeStamp;
							break;
						default:
							tp_dataset[column_name] = value;
							break;
					}
				} catch(Exception) { Status = CommonStatus.DecodeError; }
				i = i + COLUMN.Length;
				}
			return tp_dataset;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public DataTable ReadDataTable()
		{
			// When opening the file or parsing its header fails, this sets ReadError and returns
			// null. Per-record and per-field failures only set DecodeError, and the row is still
			// added with nulls in the failed cells.
			int i, c;
			List<dBaseColumn> columns = new List<dBaseColumn>();
			SortedDictionary<string, object> tp_d_a_t_a;
			object[] values;

			System.IO.Stream tp_stream = null;
			try
			{
				Status = CommonStatus.Busy;

				DataTable tp_result = new DataTable();

				tp_stream = lannevik.IO.File.OpenRead(path_filename);
				reader = new lannevik.IO.BinaryReader(tp_stream);
				columns = GetColumns(reader);

				// create a datatable
				System.Type tp_c_a_q_stype;
				DataColumn tp_d_column;
				foreach (dBaseColumn RAW_COLUMN in columns)
				{
					// Upper-cases the type letter and maps it back to a .NET type through the
					// two-way TypeOnDBase table.
					tp_c_a_q_stype = ColumnTypeMapping.TypeOnDBase.BiGet(char.ToUpper(Convert.ToChar(RAW_COLUMN.Type)));
					// a stringbuilder type is handled as string
					if (tp_c_a_q_stype == typeof(System.Text.StringBuilder))
					{ tp_c_a_q_stype = typeof(string); }

					tp_d_column = new DataColumn(RAW_COLUMN.Name, tp_c_a_q_stype);

					// Size and SubSize are kept as extended properties, which WriteDataTable reads
					// back for 'C', 'N' and 'F' columns.
					tp_d_column.ExtendedProperties.Add("Size", (decimal)RAW_COLUMN.Length);
					tp_d_column.ExtendedProperties.Add("SubSize", (decimal)RAW_COLUMN.Decimal);
					tp_d_column.ExtendedProperties.Add("Type", (Char)RAW_COLUMN.Type);
					tp_d_column.AllowDBNull = true;

					tp_result.Columns.Add(tp_d_column);
				}

				// detect memo file
				memo_reader = null;
				PathFile pf = new PathFile(this.path_filename);
				pf.Ext = "dbt";

				if (lannevik.IO.File.FileExists(pf.PathFilename))
				{
					memo_reader = new lannevik.IO.BinaryReader(lannevik.IO.File.OpenRead(pf.PathFilename));

					// get memo blocksize
					memo_reader.Seek(20, SeekOrigin.Begin);
					// Replaces the default block size with the 16-bit value at offset 20, where
					// WriteDataTable stores it.
					memo_blocksize = memo_reader.ReadInt16();
				}

				// cache record data
				long tp_record_bytes = (long)dataset_bytes_count + 1;
				long tp_data_bytes = tp_stream.Length - header.HeaderLength;
				// Stops at the header's record count or when the file has no further record's
				// worth of data, whichever comes first. Example: 51-byte records, a 129-byte
				// header and a 2000-byte file leave 1871 data bytes, so at most 37 records are
				// read (36*51 = 1836 < 1871).
				for (i = 0; i < header.RecordCounter && (long)i * tp_record_bytes < tp_data_bytes; i++)
				{
					try
					{
						tp_d_a_t_a = GetDataset(columns);
						// Deleted records return null and add no row, but they still count toward
						// the loop limit.
						if (tp_d_a_t_a != null)
						{
							values = new object[columns.Count];

							if (tp_d_a_t_a != null)
							{
								for (c = 0; c < tp_result.Columns.Count; c++)
								{
									try
									{
										// A column missing from the decoded record throws
										// KeyNotFoundException here, which is caught, so its cell
										// stays null.
										if (tp_d_a_t_a[tp_result.Columns[c].ColumnName] != null)
										{
											values[c] = tp_d_a_t_a[tp_result.Columns[c].ColumnName]; 
										}
										
									}
									catch (Exception) { Status = CommonStatus.DecodeError; }
								}

								tp_result.Rows.Add(values);
							}

						}
					}
					catch (Exception) { Status = CommonStatus.DecodeError; }
				}
				return tp_result;
			}
			catch (Exception)
			{
				Status = CommonStatus.ReadError;
				return null;
			}
			finally 
			{ 
				// The stream is closed directly only when no reader was ever created.
				if (reader != null)
				{
					reader.Close();
				}
				else if (tp_stream != null)
				{ tp_stream.Close(); }
			}
		}
		/// <summary>
		/// Outcome of the last read. It is Busy during and after a read with no errors, DecodeError
		/// after any field or record failure, and ReadError when the read was aborted.
		/// </summary>
		public CommonStatus Status { get; private set; }
	}
}
