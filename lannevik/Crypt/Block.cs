/*
 * Reversible byte scrambler that chains each byte to the one before it. Encode stores the plain
 * byte minus the previous encoded byte and the current key byte, and Decode adds them back. Encode
 * and Decode keep separate offset and key-index state. A stream therefore decodes correctly only
 * when its bytes pass through Decode in the same order, from the same StartOffset and key, as they
 * passed through Encode.
 */
using lannevik.Types;
using lannevik.Transform;

namespace lannevik.Crypt {
	public class Block {
		private byte[] key_code;

		private byte encode_offset;
		private int encode_idx;

		private byte decode_offset;
		private int decode_idx;

		public Block(byte StartOffset, string Keycode) {
			encode_offset = StartOffset;
			encode_idx = 0;
			decode_offset = StartOffset;
			decode_idx = 0;
			key_code = TransformBase64.CleanBase64ToArray(TransformString.StringToBase64(Keycode));
		}

		public void Encode(ref byte[] InOut) {
			// Passing the same array as both input and output works because each byte is read
			// before it is overwritten.
			Encode(ref InOut, ref InOut);
		}

		public void Encode(ref byte[] In, ref byte[] Out) {
			if(Out == null) {
				Out = new byte[In.Length];
			}
			for(int i = 0; i < In.Length; i++) {
				// Example with StartOffset 10 and key byte 3: plain byte 100 gives 100 - 13 = 87,
				// which also becomes the offset for the next byte; the byte cast wraps the result
				// modulo 256.
				encode_offset = (byte)(In[i] - (encode_offset + key_code[encode_idx]));
				Out[i] = encode_offset;
				encode_idx++;
				if(encode_idx >= key_code.Length) {
					encode_idx = 0;
				}
			}
		}

		/// <summary>
		/// Reads Length bytes starting at In[Offset] and writes them to Out from index 0.
		/// </summary>
		public void Encode(ref byte[] In, int Offset, int Length, ref byte[] Out) {
			if(Out == null) {
				Out = new byte[Length];
			}
			int c, pt = Offset;
			for(c = 0; c < Length; c++) {
				encode_offset = (byte)(In[pt] - (encode_offset + key_code[encode_idx]));
				Out[c] = encode_offset;
				pt++;
				encode_idx++;
				if(encode_idx >= key_code.Length) {
					encode_idx = 0;
				}
			}
		}

		public void Decode(ref byte[] InOut) {
			Decode(ref InOut, ref InOut);
		}

		public void Decode(ref byte[] In, ref byte[] Out) {
			if(Out == null) {
				Out = new byte[In.Length];
			}
			byte t;
			for(int i = 0; i < In.Length; i++) {
				t = In[i];
				Out[i] = (byte)(t + (decode_offset + key_code[decode_idx]));
				// The chain continues from the encoded byte, not the decoded one, which matches
				// what Encode stored as its offset.
				decode_offset = t;
				decode_idx++;
				if(decode_idx >= key_code.Length) {
					decode_idx = 0;
				}
			}
		}

		/// <summary>
		/// Mirrors the ranged Encode: reads In from index 0 and writes Out starting at Offset.
		/// </summary>
		public void Decode(ref byte[] In, ref byte[] Out, int Offset, int Length) {
			if(Out == null) {
				Out = new byte[Length];
			}
			byte t;
			int c;
			int pt = Offset;
			for(c = 0; c < Length; c++) {
				t = In[c];
				Out[pt] = (byte)(t + (decode_offset + key_code[decode_idx]));
				decode_offset = t;
				pt++;
				decode_idx++;
				if(decode_idx >= key_code.Length) {
					decode_idx = 0;
				}
			}
		}


	}
}
