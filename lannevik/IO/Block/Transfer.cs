/*
 * Moves data from a BlockReader to a BlockWriter through a Pipeline of optional stages chosen by
 * Coding flags: reading with BOM removal, gzip, Rijndael and block coding, MD5 hashing, line
 * splitting, buffering and writing. Each stage takes a TransferQueueObject carrying a buffer, a
 * byte count and is_first/is_last flags, and hands its result to NextMember. is_first makes a
 * stage create its per-transfer state, and is_last makes it finish. Move drives a whole copy,
 * OpenWriter/Write/Flush/CloseWriter push caller bytes in, and OpenReader with the Read methods
 * pulls results out of output_buffer. All stages share transfer_status, which any failure clears,
 * and transfer_go, which the progress delegate or CloseReader can clear to stop.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Security.Cryptography;
using System.Threading;

using lannevik.x86;
using lannevik.Threads;
using lannevik.IO.Ftp.Sys;
using lannevik.IO.Ftp;
using System.IO.Compression;
using System.IO;
using lannevik.Framework;
using lannevik.Web;
using lannevik.Crypt;
using System.Collections.Concurrent;
using System.Drawing.Text;
using lannevik.Types;
using lannevik.Universal;
using System.Security;
using System.Security.Policy;

namespace lannevik.IO.Block
{
	/// <summary>
	/// Stage state such as md5, the gzip and crypto streams and the Lining cursors lives in fields
	/// rather than in the queue objects. Each stage rebuilds its state when a block with is_first
	/// arrives.
	/// </summary>
	public class Transfer
	{
		/// <summary>
		/// Any stage that catches an exception clears this. Most stages return at once when it is
		/// false, and Move turns it into its result.
		/// </summary>
		private bool transfer_status;
		/// <summary>
		/// Counts stage calls in progress. Stages that use it raise it on entry and lower it on
		/// every exit path, including early returns.
		/// </summary>
		private int pending;
		/// <summary>
		/// Running byte total that Reading has handed on, updated once per block.
		/// </summary>
		private long readed;
		
		/// <summary>
		/// Bytes accounted by the final stage. Worker threads update it, so it is accessed through
		/// Written with Interlocked.
		/// </summary>
		private long written;
		/// <summary>
		/// One slot per size-changing stage: 0 Compress, 1 Decompress, 2 Encrypt, 3 Decrypt. A slot
		/// stays null until its stage sees is_first, and PercentDone multiplies the factors of the
		/// filled slots.
		/// </summary>
		private TransferMetaData[] meta_data;

		/// <summary>
		/// When false, Reading strips a leading byte order mark from the first block.
		/// </summary>
		private bool BinaryTransfer { get; set; }

		internal BlockReader reader;
		private BlockWriter writer;
		private bool is_first_transfer_object;
		private bool transfer_go;
		private CancellationToken cancelation_token;
		/// <summary>
		/// Queue between the tail stages and the Read methods. Buffering puts TransferQueueObjects
		/// in it, and Lining puts strings or byte arrays.
		/// </summary>
		private DataQueue<object> output_buffer;
		/// <summary>
		/// On the write side this is the block just dispatched. ReadByte reuses it for the block it
		/// is currently reading.
		/// </summary>
		private TransferQueueObject got_give;
		/// <summary>
		/// Fill level of buffer while writing, and the read index into got_give for ReadByte.
		/// </summary>
		private int got_give_pos;
		/// <summary>
		/// Accumulation buffer for Write and Flush. Lining replaces it with its own line buffer
		/// when a first block arrives.
		/// </summary>
		private byte[] buffer;
		private bool ignore_crlf_char;
		private byte last_char;

		private char line_split_char;
		private char line_second_char;
		public char EncloseChar;
		public char CsvSplitChar;
		public bool AsCSV;
		/// <summary>
		/// False while inside an EncloseChar-quoted CSV field, so separators inside quotes do not
		/// end a line.
		/// </summary>
		private bool not_in_text;
		/// <summary>
		/// Set to 2 when the first separator found is followed by the other of CR/LF, as in CR LF.
		/// Lining then also consumes that second character.
		/// </summary>
		private int twochars;

		private bool eof;
		private int source_pos;
		/// <summary>
		/// Length of the partial line in buffer. It is not reset between blocks, so a line split
		/// across two blocks is joined.
		/// </summary>
		private int buffer_pos;
		/// <summary>
		/// Bytes per character: 2 for UTF-16 encodings, or for raw data with a zero byte beside the
		/// first separator.
		/// </summary>
		private int char_size;
		private BasicInfo basic_info;

		/// <summary>
		/// zcms receives compressed output and is emptied before each block. zip_first marks that
		/// the first output block has not been sent yet.
		/// </summary>
		private MemoryStream zcms;
		private GZipStream zip_compress;
		private bool zip_first;
		private MemoryStream zdms;
		private GZipStream zip_decompress;

		/// <summary>
		/// Encrypt uses the ce/cealg/cepdb/cems set and Decrypt uses the cd set. Each set is
		/// created from the keycode when a block with is_first arrives.
		/// </summary>
		private MemoryStream cems;
		private CryptoStream ce;
		private Rijndael cealg;
		private Rfc2898DeriveBytes cepdb;
		private MemoryStream cdms;
		private CryptoStream cd;
		private Rijndael cdalg;
		private Rfc2898DeriveBytes cdpdb;
		private lannevik.Crypt.Block ben;
		private lannevik.Crypt.Block bde;
		private MD5 md5;
		/// <summary>
		/// Set by Flush so that CloseWriter does not send a second final block.
		/// </summary>
		private bool flushed;

		private Coding use_coding_pipelines;
		public Pipeline Pipeline;
		/// <summary>
		/// Holds the hash of empty input after ResetMD5, and is replaced when the MD5 stage sees
		/// is_last.
		/// </summary>
		public byte[] MD5Hash { get; private set; }

		/// <summary>
		/// Progress callback; a false return clears transfer_go and stops the transfer.
		/// </summary>
		private ContinueProgressDelegate info_delegate;
		/// <summary>
		/// Makes Lining emit byte arrays instead of decoded strings. It also enables detecting
		/// two-byte characters from a zero byte next to the separator.
		/// </summary>
		public bool GetRawData;

		private long Written 
		{
			get 
            {
                return Interlocked.Read(ref written);
			}
			set 
			{
                Interlocked.Exchange(ref written, value);
			}
		}

		#region Stream routines
		/// <summary>
		/// Hashes each block while passing it on unchanged. A new MD5 instance starts on is_first,
		/// and the hash is completed on is_last.
		/// </summary>
		private void MD5(PipelineWorkerPool NextMember, dynamic ObjBuffer)
        {
			if (!transfer_status) 
			{
				return;
			}
			pending++;
			try 
            {
				TransferQueueObject tqo = (TransferQueueObject)ObjBuffer;
                if (tqo == null || !transfer_go || !transfer_status)
                {
                    pending--;
                    return;
                }

				if (tqo.is_first) 
                {
					md5 = System.Security.Cryptography.MD5.Create();
				}

				// Only the first tqo.count bytes are hashed, not the whole array.
				if (tqo.buffer.Length > 0) 
                {
					md5.TransformBlock(tqo.buffer, 0, tqo.count, null, 0);
				}

				if (tqo.is_last) {
					// Adds no bytes; it only completes the hash so that md5.Hash becomes readable.
					md5.TransformFinalBlock(tqo.buffer, 0, 0);
					MD5Hash = md5.Hash;
				}

				NextMember.Add(tqo);

			} 
			catch (Exception) 
            {
				transfer_status = false;
			}
			pending--;
		}

		/// <summary>
		/// Tail stage that puts whole blocks into output_buffer for ReadNextBuffer and ReadByte.
		/// Written counts the bytes queued.
		/// </summary>
		private void Buffering(PipelineWorkerPool NextMember, dynamic ObjBuffer)
        {
			if (!transfer_status) 
			{
				return;
			}
			pending++;
			try 
            {
				TransferQueueObject tqo = (TransferQueueObject)ObjBuffer;
				if (tqo == null || !transfer_go || !transfer_status)
                {
					pending--;
					return;
				}
				output_buffer.Add(tqo);
				Written += tqo.count;
			} 
			catch (Exception) 
            {
				transfer_status = false;
			}
			pending--;
		}

		/// <summary>
		/// Tail stage that discards each block and only adds its count to Written, so progress can
		/// still be measured.
		/// </summary>
		private void NullDevice(PipelineWorkerPool NextMember, dynamic ObjBuffer)
        {
			pending++;
			try 
            {
				TransferQueueObject tqo = (TransferQueueObject)ObjBuffer;
				if (tqo == null || !transfer_go || !transfer_status)
                {
					pending--;
					return;
				}
				Written += tqo.count;
			} 
			catch (Exception) 
            {
				transfer_status = false;
			}
			pending--;
		}

		/// <summary>
		/// Tail stage that splits blocks into lines and queues each line in output_buffer. The
		/// first block decides the separator characters, and buffer_pos/not_in_text carry a partial
		/// line into the next block. Example for bytes "ab\r\ncd": the separator is '\r' with
		/// twochars 2, "ab" is emitted, the '\n' is skipped, and "cd" is emitted only when its
		/// block has is_last.
		/// </summary>
		private void Lining(PipelineWorkerPool NextMember, dynamic ObjBuffer)
        {
			pending++;
			TransferQueueObject tqo;
			char c = ' ';

			// adjust for UTF16, the char size is 2

			char_size = 1;
			// p is 1 only for little-endian UTF-16. It is subtracted from each emitted line length
			// and added to the skip after a separator.
			int p = 0;
			if (reader.UsedEncoding == EncodingTypes.UTF16)
            {
				p = 1;
				char_size = 2;
			}
			if (reader.UsedEncoding == EncodingTypes.UTF16Be)
            {
				p = 0;
				char_size = 2;
			}
			try 
            {
				tqo = (TransferQueueObject)ObjBuffer;
				if (tqo == null || !transfer_go || !transfer_status)
                {
					pending--;
					return;
				}

				if (tqo.is_first) 
                {
					line_split_char = '\r';
					twochars = 1;
					not_in_text = true;
					eof = false;
					buffer_pos = 0;
					source_pos = 0;
					// Line buffer; no single line, including its separator, may exceed this size.
					buffer = new byte[10731520];
					Written = 0;
					int i;

					// find the first LineSplit char in all data, assume it is the
					// lineseparator char.

					for (i = 0; i < tqo.count ; i++) 
					{
						if (tqo.buffer[i] == '\r')  // is always needed, multisystem LS if txt is UTF16
						{ 
							break;
						}
						if (tqo.buffer[i] == '\n') 
						{
							break;
						}
						if (tqo.buffer[i] == 0x1a) 
						{
							break;
						}
					}

					// analyse the separators only if a linesplit was found,
					// otherwise it should be a binary file.
					if (i < tqo.count)
					{
						// Whichever of CR, LF or 0x1a comes first becomes the primary separator. A
						// file without any of them in its first block keeps the default '\r'.
						line_split_char = (char)tqo.buffer[i];

						// select the second split char based on the first one
						line_second_char  = '\r';
						if (line_split_char == '\r')
						{
							line_second_char = '\n';
						}

						if (GetRawData)
						{ 
							if (i < tqo.count - 1)
							{
								if (tqo.buffer[i + 1] == (char)0) 
								{
									char_size = 2;
								}
							}
							if (i > 0)
							{
								if (tqo.buffer[i - 1] == (char)0)
								{
									char_size = 2;
								}
							}
						}

						// if there is more data, check if the next char
						// is a valid second split char.
						if (i < tqo.count - 1)
						{
							// For 8-bit text the pair is checked on the next byte. For two-byte
							// text it is checked one character further on. A repeated separator or
							// 0x1a does not count as a pair.
							if (char_size == 1)
							{
								if ((tqo.buffer[i + 1] == '\r' || tqo.buffer[i + 1] == '\n'))
								{ 
									if (tqo.buffer[i + 1] != tqo.buffer[i] && tqo.buffer[i + 1] != 0x1a)
									{
										twochars = 2;
									}
								}
							}

							if (char_size == 2)
							{
								if ((tqo.buffer[i + char_size] == '\r' || tqo.buffer[i + char_size] == '\n'))
								{
									if (tqo.buffer[i + char_size] != tqo.buffer[i] && tqo.buffer[i + char_size] != 0x1a)
									{
										twochars = 2;
									}
								}
							}
						}
					}
				}
				else
					source_pos = 0;

				// Each pass emits at most one line and advances source_pos past its separator; the
				// loop ends when the block is used up.
				while (transfer_status && source_pos < tqo.count)
				{
					int i;

					// read bytes until LineSeparator /EOF is reached
					for (i = source_pos; i < tqo.count; i++) {
						c = (char)tqo.buffer[i];

						// A '\n' at the start of a scan, outside quotes and in text split on '\r',
						// is skipped. This drops the second half of a CR LF pair whose parts fall
						// in different blocks.
						if (!not_in_text || c != '\n' || line_split_char == '\n' || i != source_pos)
						{
							buffer[buffer_pos] = (byte)c;
							buffer_pos++;
							if (c == EncloseChar && AsCSV)
                            {
								not_in_text = !not_in_text;
							}
							if ((not_in_text) && (c == line_split_char || c == line_second_char || c == 0x1a))
							{
								break;
							}
						}
					}
					source_pos = i;

					// A '\n' in text split on '\r' does not end a line. That '\n' stays in the
					// line, and the next pass resumes on it, where the check above skips it.
					if (c != '\n' || line_split_char == '\n')
					{
						if (c == line_split_char)
						{
							// Drops the separator byte that the loop copied into buffer.
							buffer_pos--;
							
							if (GetRawData)
                            {
								byte[] buffa = new byte[(buffer_pos - p)];
								Array.Copy(buffer, 0, buffa, 0, (buffer_pos - p));
								output_buffer.Add(buffa);
							}
							else
							{
								string str = reader.used_encoding.GetString(buffer, 0, (buffer_pos - p));
								output_buffer.Add(str);
							}
							source_pos += p;
							source_pos += char_size;
							if (source_pos < tqo.buffer.Length)
							{
								// The second separator character is consumed only when it is next
								// in this block and the first block showed a pair.
								if (twochars == 2 && tqo.buffer[source_pos] == line_second_char)
								{
									source_pos += char_size;
								}
							}
							else
								source_pos += char_size;
							// Counts the line, its separators and p. Example: "ab" followed by CR
							// LF in 8-bit text adds 2 + 2 = 4.
							Written += buffer_pos + (twochars * char_size) + p;
							buffer_pos = 0;
						}
						else if (c == 0x1a)
						{
							buffer_pos--;
							
							if (GetRawData) 
							{
								byte[] bufa = new byte[(buffer_pos - p)];
								Array.Copy(buffer, 0, bufa, 0, (buffer_pos - p));
								output_buffer.Add(bufa);
							}
							else
							{
								string str = reader.used_encoding.GetString(buffer, 0, (buffer_pos - p));
								output_buffer.Add(str);
							}
							
							// 0x1a ends the current line like a separator but is never treated as
							// part of a pair.
							source_pos += char_size + p;
							Written += buffer_pos + char_size + p;
							buffer_pos = 0;
						}
						else if (i >= tqo.count)// end of block reached
						{
							// A partial line at the end of a block that is not the last waits in
							// buffer for the next block.
							if (tqo.is_last)
							{ // if last block read it to buffer
							
								if (GetRawData) 
								{
									byte[] bufa = new byte[(buffer_pos - p)];
									Array.Copy(buffer, 0, bufa, 0, (buffer_pos - p));
									output_buffer.Add(bufa);
								}
								else
								{
									string str = reader.used_encoding.GetString(buffer, 0, (buffer_pos - p));
									output_buffer.Add(str);
								}
								Written += buffer_pos;
							}
						}
						else
						{
							// Stopping on line_second_char alone, such as a '\r' in text split on
							// '\n', ends the transfer as failed.
							transfer_status = false;
						}
					}

					// if transfer is asked to stop (user or terminated program),
					// then finish this call
					if (transfer_go == false || transfer_status == false)
					{
						pending--;
						return;
					}
				}
				source_pos -= tqo.count;
			}
			catch (Exception) 
            {
				transfer_status = false;
			}
			pending--;
		}

		/// <summary>
		/// Source stage: the incoming object only starts it, and it then reads the whole source
		/// into blocks. Non-file devices on either side get 8 KiB blocks instead of 1 MiB. One
		/// block is read ahead so that is_last can be set on the last non-empty block.
		/// </summary>
		private void Reading(PipelineWorkerPool NextMember, dynamic ObjBuffer)
        {
			
			pending ++;

			// "ObjBuffer" contains the first meta information
			TransferQueueObject tqo = (TransferQueueObject)ObjBuffer;

			// devices other than local files get a smaller buffer
			int BufferSize = 1024 * 1024;  // local files
			if (reader.DeviceType != StreamTypes.File)
				BufferSize = 1024 * 8;
			if (writer != null)
            {
				if (writer.DeviceType != StreamTypes.File)
					BufferSize = 1024 * 8;
			}
			TransferQueueObject tqo1;
			long readed = 0;
			tqo1 = new TransferQueueObject();
			tqo1.buffer = null;
			tqo1.count = reader.Read(ref tqo1.buffer, BufferSize);
			try 
            {
				if (BinaryTransfer == false)
				{
					// Remove BOM Byte Order Mark
					bool isutf8 = false;
					bool isuni = false;
					bool isbig = false;
					if (tqo1.count >= 3) 
					{ 
						isutf8 = tqo1.buffer[0] == 0xef && tqo1.buffer[1] == 0xbb && tqo1.buffer[2] == 0xbf;
						isuni = tqo1.buffer[0] == 0xFF && tqo1.buffer[1] == 0xFE;
						isbig = tqo1.buffer[0] == 0xFE && tqo1.buffer[1] == 0xFF;
					}

					if (isutf8 == true)
					{
						TransferQueueObject tqo2 = tqo1;
						tqo1 = new TransferQueueObject();
						tqo1.count = tqo2.count - 3;
						tqo1.buffer = new byte[tqo1.count];
						System.Buffer.BlockCopy(tqo2.buffer, 3, tqo1.buffer, 0, tqo1.count);
						tqo2 = null;
					}

					if (isuni == true || isbig == true)
					{
						TransferQueueObject tqo2 = tqo1;
						tqo1 = new TransferQueueObject();
						tqo1.count = tqo2.count - 2;
						tqo1.buffer = new byte[tqo1.count];
						System.Buffer.BlockCopy(tqo2.buffer, 2, tqo1.buffer, 0, tqo1.count);
						tqo2 = null;
					}
				}
				do 
				{
					// Example: reads of 1 MiB, 0.5 MiB and 0 bytes send the first block with
					// is_first and the second with is_last, because the look-ahead read returned
					// 0.
					tqo1.is_first = readed == 0;
					readed += tqo1.count;
					this.readed = readed;
					tqo = new TransferQueueObject();
					tqo.buffer = null;
					tqo.count = reader.Read(ref tqo.buffer, BufferSize);
					tqo1.is_last = tqo.count == 0;
					// Empty blocks are never forwarded, so the final zero-length read only serves
					// to set is_last on the block before it.
					if (tqo1.count > 0)
					{
						NextMember.Add(tqo1);
					}
					tqo1 = tqo;
				} while (transfer_go && transfer_status && tqo.count > 0);
			} 
			catch (Exception) 
            {
				transfer_status = false;
			}
			pending--;
		}

		/// <summary>
		/// Writes each block to writer and counts it in Written. A null object, or one arriving
		/// after a failure, closes the writer if it is still open.
		/// </summary>
		private void Writing(PipelineWorkerPool NextMember, dynamic ObjBuffer) 
        {
			if (!transfer_status) 
			{
				return;
			}
			try 
            {
				TransferQueueObject tqo = (TransferQueueObject)ObjBuffer;
				if (tqo == null || !transfer_status) 
                {
					if (writer.is_open) 
                    {
						transfer_status = writer.Close();
					}
					return;
				}
				writer.Write(tqo.buffer, tqo.count);
				Written += tqo.count;
			} 
			catch (Exception) 
            {
				transfer_status = false;
			}
		}

		/// <summary>
		/// Compresses each block into zcms and forwards only the bytes produced for that block. On
		/// is_last, closing the GZipStream writes the remaining compressed data; leaveOpen keeps
		/// zcms readable afterwards.
		/// </summary>
		private void Compress(PipelineWorkerPool NextMember, dynamic ObjBuffer) 
        {
			if (!transfer_status) 
			{
				return;
			}

			try 
            {
				TransferQueueObject tqo = (TransferQueueObject)ObjBuffer;
				if (tqo == null)
                {
					if (zip_compress != null)
                    { 
						zip_compress.Close();
					}
					return;
				}

				if (tqo.is_first) 
                {
					zcms = new MemoryStream();
					zip_compress = new GZipStream(zcms, CompressionMode.Compress, true);
					meta_data[0] = new TransferMetaData();
					zip_first = true;
				}
				TransferQueueObject _otqo = new TransferQueueObject();
				// SetLength(0) also moves Position back to zero, so Position below equals the
				// compressed bytes produced by this block alone.
				zcms.SetLength(0);
				zip_compress.Write(tqo.buffer, 0, tqo.count);
				if (tqo.is_last) {
					zip_compress.Close();
				}
				_otqo.count = (int)zcms.Position;
				_otqo.buffer = zcms.ToArray();
				// A block that gives no output yet passes nothing on, so the first output carries
				// is_first, which the stages after this one start on.
				if (_otqo.count != 0) 
                {
					_otqo.is_first = zip_first;
					zip_first = false;
					_otqo.is_last = tqo.is_last;
					NextMember.Add(_otqo);
				}
				// Records input against output size, which PercentDone uses as a correction
				// factor.
				meta_data[0].Update(tqo.count, _otqo.count);
			} 
			catch (Exception) 
            {
				transfer_status = false;
			}
		}

		/// <summary>
		/// Decompresses each incoming block into one or more 1 MiB output blocks. The blocks are
		/// collected first so that only the last one produced carries is_last.
		/// </summary>
		private void Decompress(PipelineWorkerPool NextMember, dynamic ObjBuffer)
        {
			if (!transfer_status) 
			{
				return;
			}
			pending++;
			try 
            {
				TransferQueueObject tqo = (TransferQueueObject)ObjBuffer;
				if (tqo == null)
                {
					if (zip_decompress != null)
                    {
                        zip_decompress.Close();
						
                    }
					pending--;
					return;
				}

				if (tqo.is_first) 
                {
					zdms = new MemoryStream();
					zip_decompress = new GZipStream(zdms, CompressionMode.Decompress, true);
					meta_data[1] = new TransferMetaData();
				}
				zdms.SetLength(0);
				zdms.Write(tqo.buffer, 0, tqo.count);
				zdms.Seek(0, SeekOrigin.Begin);
				TransferQueueObject _otqo;
				List<TransferQueueObject> qf = new List<TransferQueueObject>();
				bool f = tqo.is_first;
				// A full 1 MiB read may mean more output is pending, so reading repeats until a
				// short read. Example: 2.5 MiB of output gives chunks of 1, 1 and 0.5 MiB. Exactly
				// 2 MiB ends on a zero read, which is not added.
				do
				{
					_otqo = new TransferQueueObject();
					_otqo.is_first = f;
					f = false;
					_otqo.buffer = new byte[1024 * 1024];
					_otqo.count = zip_decompress.Read(_otqo.buffer, 0, 1024 * 1024);
					if (_otqo.count > 0)
					{
						qf.Add(_otqo);
					}
				} while (_otqo.count == 1024 * 1024);
				// The input size is recorded once, then each output chunk is added as it is
				// forwarded.
				meta_data[1].Update(tqo.count, 0);
				for (int i = 0; i < qf.Count; i++)
				{
					_otqo = qf[i];
					_otqo.is_last = i == (qf.Count - 1) && tqo.is_last;
					NextMember.Add(_otqo);
					meta_data[1].Update(0, _otqo.count);
				}
			} 
			catch (Exception) 
            {
				transfer_status = false;
			}
			pending--;
		}

		/// <summary>
		/// Encrypts the stream with Rijndael. Key and IV are derived from writer.Keycode and
		/// Const.RfcArr, in the same order that Decrypt uses, so the same keycode reproduces them.
		/// Blocks are always forwarded, even when empty, so is_first and is_last reach the next
		/// stage.
		/// </summary>
		private void Encrypt(PipelineWorkerPool NextMember, dynamic ObjBuffer)
        {
			if (!transfer_status) {
				return;
			}

			try {
				TransferQueueObject tqo = (TransferQueueObject)ObjBuffer;
				if (tqo == null) {
					if (ce != null) {
						ce.Close();
					}
					return;
				}
				if (tqo.is_first) {
					cealg = Rijndael.Create();
					cepdb = new Rfc2898DeriveBytes(writer.Keycode, Const.RfcArr);
					// The first 32 derived bytes become the key and the next 16 the IV; swapping
					// these calls would change both.
					cealg.Key = cepdb.GetBytes(32);
					cealg.IV = cepdb.GetBytes(16);
					cems = new MemoryStream();
					ce = new CryptoStream(cems, cealg.CreateEncryptor(), CryptoStreamMode.Write);
					meta_data[2] = new TransferMetaData();
				}
				TransferQueueObject _otqo = new TransferQueueObject();
				_otqo.count = 0;
				if (tqo.count > 0) {
					cems.SetLength(0);
					// The cipher stream can hold back an incomplete cipher block, so a block may
					// produce fewer bytes than it received, or none. FlushFinalBlock on is_last
					// writes the rest with padding.
					ce.Write(tqo.buffer, 0, tqo.count);
					if (tqo.is_last) {
						ce.FlushFinalBlock();
					}
					_otqo.count = (int)cems.Position;
					_otqo.buffer = cems.ToArray();
				}
				_otqo.is_first = tqo.is_first;
				_otqo.is_last = tqo.is_last;
				NextMember.Add(_otqo);
				meta_data[2].Update(tqo.count, _otqo.count);
			} 
			catch (Exception) 
            {
				transfer_status = false;
			}
		}

		/// <summary>
		/// Mirror of Encrypt: it derives the same key and IV from reader.Keycode and forwards
		/// decrypted bytes with the incoming flags.
		/// </summary>
		private void Decrypt(PipelineWorkerPool NextMember, dynamic ObjBuffer)
        {
			if (!transfer_status) 
			{
				return;
			}
			pending++;

			try 
            {
				TransferQueueObject tqo = (TransferQueueObject)ObjBuffer;
				if (tqo == null)
                {
					if (cd != null) {
						cd.Close();
					}
					pending--;
					return;
				}
				if (tqo.is_first) {
					cdalg = Rijndael.Create();
					cdpdb = new Rfc2898DeriveBytes(reader.Keycode, Const.RfcArr);
					cdalg.Key = cdpdb.GetBytes(32);
					cdalg.IV = cdpdb.GetBytes(16);
					cdms = new MemoryStream();
					cd = new CryptoStream(cdms, cdalg.CreateDecryptor(), CryptoStreamMode.Write);
					meta_data[3] = new TransferMetaData();
				}
				TransferQueueObject _otqo = new TransferQueueObject();
				_otqo.count = 0;
				if (tqo.count > 0) {
					cdms.SetLength(0);
					cd.Write(tqo.buffer, 0, tqo.count);
					if (tqo.is_last) {
						cd.FlushFinalBlock();
					}
					_otqo.count = (int)cdms.Position;
					_otqo.buffer = cdms.ToArray();
				}
				_otqo.is_first = tqo.is_first;
				_otqo.is_last = tqo.is_last;
				NextMember.Add(_otqo);
				meta_data[3].Update(tqo.count, _otqo.count);
			} 
			catch (Exception) 
            {
				transfer_status = false;
			}
			pending--;
		}

		/// <summary>
		/// Codes each block with a lannevik.Crypt.Block created from writer.Keycode on is_first.
		/// The forwarded count is the input count.
		/// </summary>
		private void BlockEncode(PipelineWorkerPool NextMember, dynamic ObjBuffer)
        {
			if (!transfer_status) 
			{
				return;
			}
			try 
            {
				TransferQueueObject tqo = (TransferQueueObject)ObjBuffer;
				if (tqo == null)
                {
					return;
				}
				if (tqo.is_first)
                {
					ben = new lannevik.Crypt.Block(0x76, writer.Keycode);
				}
				TransferQueueObject _otqo = new TransferQueueObject();
				if (tqo.count > 0) {
					ben.Encode(ref tqo.buffer, ref _otqo.buffer);
				}
				_otqo.count = tqo.count;
				_otqo.is_first = tqo.is_first;
				_otqo.is_last = tqo.is_last;
				NextMember.Add(_otqo);
			} 
			catch (Exception) 
            {
				transfer_status = false;
			}
		}

		/// <summary>
		/// Reverse of BlockEncode, using reader.Keycode; the count and flags pass through
		/// unchanged.
		/// </summary>
		private void BlockDecode(PipelineWorkerPool NextMember, dynamic ObjBuffer)
        {
			if (!transfer_status) 
			{
				return;
			}
			pending++;
			string key = reader.Keycode;

			try
            {
				TransferQueueObject tqo = (TransferQueueObject)ObjBuffer;
				if (tqo == null) {
					pending--;
					return;
				}
				if (tqo.is_first) 
                {
					bde = new lannevik.Crypt.Block(0x76, reader.Keycode);
				}
				TransferQueueObject _otqo = new TransferQueueObject();
				if (tqo.count > 0) 
                {
					bde.Decode(ref tqo.buffer, ref _otqo.buffer);
				}
				_otqo.count = tqo.count;
				_otqo.is_first = tqo.is_first;
				_otqo.is_last = tqo.is_last;
				NextMember.Add(_otqo);
			} 
			catch (Exception) 
            {
				transfer_status = false;
			}
			pending--;
		}
		#endregion

		/// <summary>
		/// Stores the time stamps and attributes so that Move applies them to a local target file
		/// after a successful copy.
		/// </summary>
		public WorkingStates Move(BlockReader BlockReader, BlockWriter BlockWriter, 
			TimeStamp _create, TimeStamp _write, TimeStamp _access, NativeFileAttributes _attribs)
		{
			basic_info = new BasicInfo();
			basic_info.creation_time = _create;
			basic_info.access_time = _access;
			basic_info.write_time = _write;
			basic_info.attributes = _attribs;
			return Move(BlockReader, BlockWriter);
		}

		/// <summary>
		/// Runs a complete copy. It reads source blocks itself and feeds them to Pipeline, waits
		/// until the pipeline is empty, and closes the target. It then applies file attributes,
		/// uploads buffered WebDAV data, and deletes the target on failure.
		/// </summary>
		public WorkingStates Move(BlockReader BlockReader, BlockWriter BlockWriter)
		{
			long readpos = 0;
			int chunkpos = 0;
			transfer_status = true;
			transfer_go = true;
			Written = 0;
			byte[] buffer;
			int read;
			bool block_is_first = true;
			int buffersize;
			MemoryStream web_dav_buffer = null;
			
			WorkingStates state = WorkingStates.Ok;
			reader = BlockReader;
			if (reader.OpenReader() == false) 
			{
				return WorkingStates.SourceFail;
			}

			// create a new block writer, for the web dav to upload the complete data;
			switch (BlockWriter.DeviceType) 
			{
				// WebDAV output is first collected in memory by a separate BlockWriter whose
				// Stream is used as a MemoryStream. The real BlockWriter is opened and filled only
				// after the pipeline has finished.
				case StreamTypes.WebDav:
					writer = new BlockWriter();
					writer.Keycode = BlockWriter.Keycode;
					writer.OpenWriter();

					web_dav_buffer = writer.Stream as MemoryStream;
					buffersize = 4096;
					break;

				case StreamTypes.Ftp:
					buffersize = 8192;
                    writer = BlockWriter;
					if (writer.OpenWriter() == false)
					{
						reader.Close();
						return WorkingStates.TargetFail;
					}
					break;

				default:
					buffersize = 1048576;
					writer = BlockWriter;
					if (writer.OpenWriter() == false)
					{
						reader.Close();
						return WorkingStates.TargetFail;
					}
					break;
			}

			readpos = 0;
			pending = 0;
			TransferQueueObject tqo;

			if ((use_coding_pipelines & Coding.MD5) != 0) 
			{
				ResetMD5();
			}
			try 
            {
				// Reads until reader.Length bytes are consumed. A read that returns nothing or
				// throws ends the loop as a failure.
				while (transfer_status && transfer_go && readpos < reader.Length) {
					tqo = new TransferQueueObject();
					try
					{
						tqo.count = reader.Read(ref tqo.buffer, buffersize);
						if (tqo.count <= 0)
						{
							transfer_status = false;
						}
					}
					catch (Exception)
					{
						transfer_status = false;
					}
					if (transfer_status)
					{
						tqo.is_first = block_is_first;
						// is_last is set on the block that reaches reader.Length exactly, and
						// is_no numbers the blocks from zero.
						tqo.is_last = readpos + tqo.count == reader.Length;
						tqo.is_no = chunkpos++;
						Pipeline.Add(tqo);
						readpos += tqo.count;
						block_is_first = false;
						if (info_delegate != null) 
						{
							// WebDAV progress is passed as (length, position, 0), all other
							// devices as (percent, position, length).
							if (BlockWriter.DeviceType == StreamTypes.WebDav) 
							{
								transfer_go = info_delegate(reader.Length, readpos, 0);
							}
							else 
							{
								transfer_go = info_delegate((readpos * 100.0) / reader.Length, readpos, reader.Length);
							}
						}
					}
				}
			} 
            catch (Exception e) 
            {
				throw e;
			}
			
			BlockReader.Close();
			// Waits until every stage has processed all blocks before the writer is closed or its
			// buffer is read.
			Pipeline.WaitIsEmpty();
			if (BlockWriter.DeviceType == StreamTypes.WebDav)
            {
				writer.Stream.Flush();
				transfer_status = true;
			}
			else
            {
				// With && the target writer is closed only when the transfer has not already
				// failed.
				transfer_status = transfer_status && writer.Close();
			}
			if (!transfer_status) 
			{
				state = WorkingStates.TargetFail;
			}
			else
				transfer_status = transfer_status && readpos == reader.Length;
			
			// this section sets the time stamps and attributes of local files
			if (transfer_status && BlockWriter.DeviceType == StreamTypes.File) 
			{
				if (basic_info != null) 
				{
					transfer_status = File.SetTime(writer.path_filename, basic_info.creation_time, basic_info.access_time, basic_info.write_time);
					transfer_status = transfer_status && File.SetAttributes(writer.path_filename, basic_info.attributes);
					if (transfer_status == false)
					{
						state = WorkingStates.AttributeFail;
					}
				}
				basic_info = null;
			}
			
			// this section uploads the data buffered in memory to the web
			// DAV device.

			// only transfer when transfer_go is also asked
			if (transfer_status && transfer_go && BlockWriter.DeviceType == StreamTypes.WebDav)
			{
				BlockWriter.ContentLength = web_dav_buffer.Length;
				readpos = 0;
				web_dav_buffer.Position = 0;
				buffer = new byte[4096];
				if (info_delegate != null)
				{
					transfer_go = info_delegate((readpos * 100.0) / web_dav_buffer.Length, readpos, web_dav_buffer.Length);
				}

				// now open the target writer
				transfer_status = BlockWriter.OpenWriter();
				if (transfer_status == true && transfer_go == true)
				{
					// Scales uploaded buffer bytes back to source bytes for progress; the +1
					// prevents division by zero. Example: Length 1000 and a 499-byte buffer give
					// 2.0, so 250 uploaded bytes report 500.
					double percentage_correction = reader.Length / (double)(web_dav_buffer.Length + 1);

					while (transfer_go == true && (read = web_dav_buffer.Read(buffer, 0, buffer.Length)) != 0)
					{
						try
						{
							BlockWriter.Write(buffer, read);
							readpos += read;
							if (info_delegate != null)
							{
								transfer_go = info_delegate(reader.Length, (long)(readpos * percentage_correction), (long)((readpos * percentage_correction) * 100.0) / reader.Length);
							}
						}
						catch (Exception)
						{
							transfer_go = false;
							transfer_status = false;
						}
					}
					transfer_status = transfer_status && BlockWriter.Close();
				}
				writer.Close();
			}

			// looks like transfer fail, cleanup, remove the file
			if (transfer_status == false)
			{
				if (writer.DeviceType == StreamTypes.File)
					File.Delete(writer.path_filename);
				if (writer.DeviceType == StreamTypes.Ftp)
					writer.ftp.DeleteFile(writer.path_filename);
				if (writer.DeviceType == StreamTypes.WebDav)
					writer.web_dav.DeleteFile(writer.path_filename);
				if (writer.DeviceType == StreamTypes.MongoDB)
					writer.database.BlobRemove(writer.path_filename);
			}
			
			// simplistic memory release
			zdms = null;
			zcms = null;
			cems = null;
			cdms = null;
			cd = null;
			cdalg = null;
			cdpdb = null;

			// A stop requested through transfer_go also counts as failure, and any failure here
			// replaces a more specific state with GeneralFail.
			transfer_status = transfer_status && transfer_go;
			if (transfer_status == false) 
			{
				state = WorkingStates.GeneralFail;
			}
			return state;
		}

		/// <summary>
		/// Sets MD5Hash to the hash of empty input, so it has a value before any block is hashed. A
		/// count of 0 means nothing from the one-byte array is hashed.
		/// </summary>
		public void ResetMD5()
        {
			md5 = System.Security.Cryptography.MD5.Create();
			md5.TransformFinalBlock(new byte[1], 0, 0);
			MD5Hash = md5.Hash;
		}

		/// <summary>
		/// Builds the pipeline once, with only the stages whose Coding flag is set. output_buffer
		/// starts with a capacity argument of 3, and meta_data has the four slots used by the
		/// coding stages.
		/// </summary>
		public Transfer(Coding UseCodingPipelines, ContinueProgressDelegate Progress, string Identifier = "Transfer")
		{
			transfer_status = true;
			pending = 0;
			transfer_go = true;
			cancelation_token = new CancellationToken(false);
			basic_info = null;
			output_buffer = new DataQueue<object>(3);
			meta_data = new TransferMetaData[4] ;
			got_give = null;
			got_give_pos = 0;
			GetRawData = false;
			AsCSV = false;

			info_delegate = Progress;
			use_coding_pipelines = UseCodingPipelines;
			Pipeline = new Pipeline();

			if ((use_coding_pipelines & Coding.NULLDEV) > 0)
			{
				Pipeline.Insert(NullDevice, 3, 1, Identifier);
			}
			if ((use_coding_pipelines & Coding.Buffering) > 0)
			{
				Pipeline.Insert(Buffering, 3, 1, Identifier);
			}
			if ((use_coding_pipelines & Coding.LineSplit) > 0)
			{
				Pipeline.Insert(Lining, 30, 1, Identifier);
			}
			if ((use_coding_pipelines & Coding.Writer) > 0) 
			{
				Pipeline.Insert(Writing, 1, 1,Identifier);
			}
			if ((use_coding_pipelines & Coding.BlockEncode) > 0)
			{
				Pipeline.Insert(BlockEncode, 3, 1,Identifier);
			}
			if ((use_coding_pipelines & Coding.AESEncode) > 0)
			{
				Pipeline.Insert(Encrypt, 3, 1,Identifier);
			}
			if ((use_coding_pipelines & Coding.ZipEncode) > 0)
			{
				Pipeline.Insert(Compress, 3, 1,Identifier);
			}
			if ((use_coding_pipelines & Coding.MD5) > 0)
			{
				ResetMD5();
				Pipeline.Insert(MD5, 3, 1, Identifier);
			}
			if ((use_coding_pipelines & Coding.ZipDecode) > 0)
			{
				Pipeline.Insert(Decompress, 3, 1, Identifier);
			}
			if ((use_coding_pipelines & Coding.AESDecode) > 0)
			{
				Pipeline.Insert(Decrypt, 3, 1,Identifier);
			}
			if ((use_coding_pipelines & Coding.BlockDecode) > 0)
			{
				Pipeline.Insert(BlockDecode, 3, 1, Identifier);
			}
			if ((use_coding_pipelines & Coding.Reader) > 0)
			{
				pending++;
				Pipeline.Insert(Reading, 1, 1, Identifier);
			}
		}

		/// <summary>
		/// Stops the pipeline and drops the stream objects. Afterwards output_buffer is null, and
		/// only the OpenReader overload with a buffer count creates a new one.
		/// </summary>
		public void Truncate() 
		{
			Pipeline.Truncate();
			zdms = null;
			zcms = null;
			cems = null;
			cdms = null;
			cd = null;
			cdalg = null;
			cdpdb = null;
			output_buffer = null;
			GC.Collect();
		}

		/// <summary>
		/// Compares Written with reader.Length scaled by the product of CorrectionFactor of each
		/// coding stage that has started. With no such stage the factor is 1.0, so Written 250 of
		/// Length 1000 gives 25. A zero length gives a non-finite double rather than an exception.
		/// The delegate can stop the transfer from here.
		/// </summary>
		public double PercentDone()
        {
			if (reader == null) 
			{
				return 0.0;
			}
			int i;
			double f;
			double cor = 1.0;
			for (i = 0; i < meta_data.Length; i++) 
			{
				if (meta_data[i] != null) 
				{
					cor *= meta_data[i].CorrectionFactor;
				}
			}
			double len = reader.Length * cor;

			f = (Written * 100.0 / len);
			if (info_delegate != null)
			{
				transfer_go = info_delegate(f, written, (long)len);
			}
			return f;
		}

		/// <summary>
		/// Copies SourceFilename from the program folder to TargetPath under a name built from
		/// Credits.Name and Credits.Version. It uses a Writer-only Transfer and returns the Move
		/// state.
		/// </summary>
		public static WorkingStates CopyMyself(string SourceFilename, string TargetPath, StreamTypes targetdevicetype, string host, string username, string password,
			ForcedEncoding ForcedEncoding, bool Secure, bool UseProxy) 
		{
			string source = SpecialPathes.ExePath + SourceFilename;
			string target = TargetPath + Credits.Name + "_" + Credits.Version + ".exe";
			WorkingStates state = WorkingStates.GeneralFail;
			Transfer memcopy = null;
			FtpClient ftp_client = null;
			WebDav web_dav = null;
			BlockReader block_reader;
			BlockWriter block_writer = null;
			try 
			{
				switch (targetdevicetype) 
				{
					case StreamTypes.File:
						Directory.CreateFullPath(TargetPath);
						block_writer = new BlockWriter(target, 0);
						break;

					case StreamTypes.Ftp:
						ftp_client = new FtpClient(host, username, password, "", ForcedEncoding, Secure, UseProxy);
						// Only FTP and WebDAV targets are checked for an existing copy, which
						// returns Skipped. Any other device type leaves block_writer null, and
						// Move then throws, giving TargetFail.
						if (ftp_client.FileExists(target))
						{
							return WorkingStates.Skipped;
						}
						ftp_client.CreateFullPath(TargetPath);
						block_writer = new BlockWriter(target, ftp_client, 8192L); 
						break;

					case StreamTypes.WebDav:
						web_dav = new WebDav(host,"", username, password, true, UseProxy);
						if (web_dav.FileExists(target) == CommonStatus.FileExists)
						{
							return WorkingStates.Skipped;
						}
						web_dav.CreateFullPath(TargetPath);
						block_writer = new BlockWriter(target, web_dav, 3145728L);
						break;
				}
				block_reader = new BlockReader(source);
				memcopy = new Transfer(Coding.Writer, null, "CopyMySelf");
				state = memcopy.Move(block_reader, block_writer);
			} 
			catch (Exception) 
			{
				state = WorkingStates.TargetFail;
			}
			if (memcopy != null)
			{
				memcopy.Truncate();
			}
			return state;
		}

		/// <summary>
		/// Starts the push side: it opens Writer, writes its byte order mark, and resets the
		/// accumulation buffer and the first-block flag.
		/// </summary>
		public bool OpenWriter(BlockWriter Writer)
		{
			buffer = new byte[1048576];
			is_first_transfer_object = true;
			flushed = false;
			writer = Writer;
			transfer_status = writer.OpenWriter();
			if (transfer_status == true)
			{
				writer.WriteUtfByteOrder();
			}
			return transfer_status;
		}

		/// <summary>
		/// Collects bytes into 1 MiB buffers and hands each full one to Pipeline. A new array is
		/// allocated afterwards because the dispatched one now belongs to the pipeline. Example: at
		/// fill 1,048,000, writing 1000 bytes fills 576, dispatches, and copies the remaining 424
		/// into the new buffer.
		/// </summary>
		public void Write(byte[] block, int length)
		{
			int x;
			for (int i = 0; i < length;)
			{
				x = 1048576 - got_give_pos - (length - i);
				// if the buffer is not yet full, copy all the bytes to the buffer
				if (x >= 0)
				{
					Array.Copy(block, i, buffer, got_give_pos, length - i);
					got_give_pos += length - i;
					i = length;
					continue;
				}
				// the buffer is full, dispatch it and allocate a new one
				x = 1048576 - got_give_pos;
				Array.Copy(block, i, buffer, got_give_pos, x);
				i += x;
				got_give = new TransferQueueObject();
				got_give.buffer = buffer;
				got_give.count = 1048576;
				got_give.is_first = is_first_transfer_object;
				got_give.is_last = false;
				Pipeline.Add(got_give);
				is_first_transfer_object = false;
				buffer = new byte[1048576];
				got_give_pos = 0;
			}
		}

		/// <summary>
		/// Encodes Text with the writer's encoding and passes the bytes through the byte Write.
		/// </summary>
		public void Write(string Text)
		{
			byte[] bufa = writer.used_encoding.GetBytes(Text);
			Write(bufa, bufa.Length);
		}

		/// <summary>
		/// Sends the rest of the buffer as the final block, even when empty, and waits for the
		/// pipeline to drain. Pipeline errors are ignored here, and the result comes from
		/// writer.Flush. If nothing was dispatched before, this single block is both first and
		/// last.
		/// </summary>
		public bool Flush()
		{
			got_give = new TransferQueueObject();
			got_give.buffer = buffer;
			got_give.count = got_give_pos;
			got_give.is_first = is_first_transfer_object;
			got_give.is_last = true;
			try
			{
				Pipeline.Add(got_give);
				Pipeline.WaitIsEmpty();
			}
			catch (Exception)
			{
			}
			got_give_pos = 0;
			flushed = true;
			return writer.Flush();
		}

		/// <summary>
		/// Makes sure the final block was sent before closing, then releases the pipeline
		/// resources.
		/// </summary>
		public bool CloseWriter()
		{
			if (!flushed)
			{
				Flush();
			}
			bool rv = writer.Close();
			Truncate();
			return rv;
		}

		/// <summary>
		/// Starts the pull side: it opens the reader and queues one empty is_last object into
		/// Pipeline. Reading, when present, ignores the object's contents and only uses its arrival
		/// to start reading. The object is queued only if the reader opened.
		/// </summary>
		public bool OpenReader(BlockReader BlockReader)
		{

			transfer_go = true;
			ignore_crlf_char = false;
			buffer = new byte[1048576];
			TransferQueueObject buf = new TransferQueueObject();
			// signal end of data, 
			buf.is_first = false;
			buf.is_last = true;
			buf.count = 0;
			buf.buffer = null;

			is_first_transfer_object = true;
			pending = 0;
			reader = BlockReader;
			transfer_status = reader.OpenReader();
			if (transfer_status)
			{
				Pipeline.Add(buf);
			}
            return transfer_status;
		}

		public bool OpenReader(BlockReader Reader, int NewMaximumBufferCount)
        {
			output_buffer = new DataQueue<object>(NewMaximumBufferCount);
			return OpenReader(Reader);
        }

		/// <summary>
		/// Returns the next byte from the blocks Buffering placed in output_buffer. It waits up to
		/// about 10 seconds, in 100 polls of 100 ms, for a block, and returns 0 on failure or
		/// timeout.
		/// </summary>
		public byte ReadByte()
        {
			byte re;
			do 
			{
				pending++;
				if (!transfer_status)
                {
					pending--;
					return 0;
				}
				if (got_give == null || got_give_pos >= got_give.count) 
                {
					got_give_pos = 0;
					got_give = null;
					int loops = 0;
					got_give = (TransferQueueObject)output_buffer.Take();
					while (got_give == null && transfer_status)
					{
						got_give = (TransferQueueObject)output_buffer.Take();
						Thread.Sleep(100);
						loops++;
						if (loops > 100)
						{
							transfer_status = false;
							pending--;
							return 0;
						}
					}


				}
				re = got_give.buffer[got_give_pos++];

				// When ignore_crlf_char is set it is cleared. The byte just read is then dropped
				// if it is a CR, LF or 0x1a different from the previous byte, and the next byte is
				// returned instead.
				if (ignore_crlf_char)
				{
					ignore_crlf_char = false;
				}
				else
					break;
			} while (re != last_char && (re == '\r' || re == '\n' || re == 0x1a));

			last_char = re;
			pending--;
			return re;
		}

		/// <summary>
		/// Polls every 50 ms for a line from Lining. It returns null once the pipeline is no longer
		/// working and, after a failure or with empty counters, nothing is left to arrive.
		/// </summary>
		public string ReadLine()
		{
			string read;
			int kr;
			do
			{
				read = output_buffer.Take<string>();

				if (read != null)
				{
					return read;
				}

				Thread.Sleep(50);
				kr = Pipeline.PipelineCounter() + output_buffer.PipelineCounter();
			} while (Pipeline.Working || (transfer_status && (kr > 0)));

			return null;
		}

		/// <summary>
		/// Returns Line to output_buffer through Push, where ReadLine can take it again.
		/// </summary>
		public void RestoreLine(string Line) 
		{
			output_buffer.Push(Line);
		}

		/// <summary>
		/// Byte-array counterpart of ReadLine for GetRawData. Unlike ReadLine, it stops as soon as
		/// the transfer failed or both counters are zero.
		/// </summary>
		public byte[] ReadRawLine()
		{
			byte[] read;
			int cx;

			do
			{
				read = (byte[])output_buffer.Take();
				if (read != null)
				{
					return read;
				}
				Thread.Sleep(50);
				cx = Pipeline.PipelineCounter() + output_buffer.PipelineCounter();
			} while (transfer_status && (cx > 0));

			return null;
		}

		/// <summary>
		/// Returns a copy of the next Buffering block trimmed to its count. An empty block also
		/// gives null, as does the end of data.
		/// </summary>
		public byte[] ReadNextBuffer()
		{
			byte[] read;
			int cx;
			do
			{
				TransferQueueObject tqo = (TransferQueueObject)output_buffer.Take();
				if (tqo != null)
				{
					if (tqo.count > 0)
					{
						read = new byte[tqo.count];
						Array.Copy(tqo.buffer, read, tqo.count);
						return read;
					}
					return null;
				}
				Thread.Sleep(50);
				cx = Pipeline.PipelineCounter() + output_buffer.PipelineCounter();
			} while (transfer_status && (cx > 0));

			return null;
		}


		/// <summary>
		/// Stops all stages through transfer_go, closes the reader and releases the pipeline. It
		/// returns whether the transfer stayed successful.
		/// </summary>
		public bool CloseReader()
		{
			transfer_go = false;
			try
			{
				reader.Close();
			}
			catch (Exception)
			{
				transfer_status = false;
			}
			Truncate();
			return transfer_status;
		}
	}
}
