/*
 * Converts System.Drawing images into byte arrays, hex and Base64 text, bitmaps, icons and encoded
 * JPEG, PNG or GIF data. ImageToArray and ToBase64 get the raw bytes from ImageConverter, and
 * ImageToHex builds on ImageToArray. The three encoders each search the installed codec list by
 * MIME type and save into an in-memory stream whose contents are returned. ToIcon goes through
 * ImageToBitmap, so a null image there fails at GetHicon.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace lannevik.Transform {
	public static class TransformImage {
		public static byte[] ImageToArray(this Image Image) {
			var TypeConverter = new ImageConverter();
			return (byte[])TypeConverter.ConvertTo(Image, typeof(byte[]));
		}
		public static Bitmap ImageToBitmap(this Image Picture) {
			return Picture == null ? null : new Bitmap(Picture);
		}
		public static string ImageToHex(this Image Image) {
			return ImageToArray(Image).ArrayToHexString();
		}
		/// <summary>
		/// Quality becomes the single Encoder.Quality parameter handed to the codec. A null image
		/// returns null before any codec work is done.
		/// </summary>
		public static byte[] ToJpeg(this Image Image, long Quality) {
			ImageCodecInfo[] EncoderInfo;
			byte[] Result = null;

			if (Equals(Image, null)) { return null; }
			var EncoderParameters = new EncoderParameters(1);
			EncoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, Quality);

			EncoderInfo = ImageCodecInfo.GetImageDecoders();
			ImageCodecInfo Codec = null;
			// Stops at the first codec whose MIME type is image/jpeg.
			for (var LoopIndex = 0; LoopIndex < EncoderInfo.Length; LoopIndex++) {
				Codec = EncoderInfo[LoopIndex];
				if (Codec.MimeType == "image/jpeg") { break; }
			}
			Result = null;
			// ToArray copies the stream's bytes out before the using block disposes the stream.
			using (var MemoryStream = new MemoryStream()) {
				Image.Save(MemoryStream, Codec, EncoderParameters);
				Result = MemoryStream.ToArray();
			}
			return Result;
		}
		public static byte[] ToPng(this Image Image, long Quality) {
			byte[] Result = null;

			var EncoderParameters = new EncoderParameters(1);
			EncoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, Quality);

			var EncoderInfo = ImageCodecInfo.GetImageDecoders();
			ImageCodecInfo Codec = null;
			for (var LoopIndex = 0; LoopIndex < EncoderInfo.Length; LoopIndex++) {
				Codec = EncoderInfo[LoopIndex];
				if (Codec.MimeType == "image/png") { break; }
			}
			Result = null;
			using (var MemoryStream = new MemoryStream()) {
				Image.Save(MemoryStream, Codec, EncoderParameters);
				Result = MemoryStream.ToArray();
			}
			return Result;
		}
		public static byte[] ToGif(this Image Image, long Quality) {
			byte[] Result = null;
			var EncoderParameters = new EncoderParameters(1);
			EncoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, Quality);
			var EncoderInfo = ImageCodecInfo.GetImageDecoders();
			for (var LoopIndex = 0; LoopIndex < EncoderInfo.Length; LoopIndex++) {
				var Codec = EncoderInfo[LoopIndex];
				if (Codec.MimeType == "image/gif") { break; }
			}

			Result = null;
			using (var MemoryStream = new MemoryStream()) {
				Image.Save(MemoryStream, ImageFormat.Gif);
				Result = MemoryStream.ToArray();
			}
			return Result;
		}
		public static Icon ToIcon(this Image image) {
			return Icon.FromHandle(image.ImageToBitmap().GetHicon());
		}
		/// <summary>
		/// Unlike the other members, this is not an extension method. The Base64 text is broken
		/// into lines of 76 characters.
		/// </summary>
		public static string ToBase64(Image Image) {
			var TypeConverter = new ImageConverter();
			var Bytes = (byte[])(TypeConverter).ConvertTo(Image, typeof(byte[]));
			return Convert.ToBase64String(Bytes, Base64FormattingOptions.InsertLineBreaks);
		}
	}
}
