// Stand-in for the Unity engine (UnityEngine): assets - textures (with a real PNG writer and reader for
// 8-bit images), render textures, sprites, audio and animation clips, meshes, materials, WWW for local
// files, and GUI. Nothing is rendered: a camera's picture is blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24,
		RGBA32,
		ARGB32
	}

	public class Texture : Object
	{
		internal int mWidth, mHeight;

		public virtual int width {
			get { return mWidth; }
		}

		public virtual int height {
			get { return mHeight; }
		}
	}

	public class Texture2D : Texture
	{
		private Color[] mPixels;

		internal Texture2D ()
		{
			mPixels = new Color[0];
		}

		public Texture2D (int width, int height) : this (width, height, TextureFormat.RGBA32, true)
		{
		}

		/// <summary>
		/// The format and mipChain arguments are ignored here, so every texture keeps one Color per
		/// pixel and has no mipmaps, whatever the format.
		/// </summary>
		public Texture2D (int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			mWidth = width;
			mHeight = height;
			mPixels = new Color[width * height];
		}

		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge here, while Unity clamps or
		/// repeats them by the texture's wrap mode.
		/// </summary>
		public Color GetPixel (int x, int y)
		{
			if (mPixels.Length == 0)
				return Color.clear;
			return mPixels [Mathf.Clamp (y, 0, mHeight - 1) * mWidth + Mathf.Clamp (x, 0, mWidth - 1)];
		}

		public Color[] GetPixels (int x, int y, int blockWidth, int blockHeight)
		{
			Color[] tBlock = new Color[Math.Max (0, blockWidth) * Math.Max (0, blockHeight)];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					tBlock [j * blockWidth + i] = GetPixel (x + i, y + j);
			return tBlock;
		}

		public void SetPixels (int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) {
					int tX = x + i, tY = y + j;
					if (tX >= 0 && tY >= 0 && tX < mWidth && tY < mHeight)
						mPixels [tY * mWidth + tX] = colors [j * blockWidth + i];
				}
		}

		/// <summary>Copies from the active render target; nothing is rendered here, so the pixels read are black.</summary>
		public void ReadPixels (Rect source, int destX, int destY)
		{
			int tWidth = (int)source.width, tHeight = (int)source.height;
			Color[] tBlack = new Color[tWidth * tHeight];
			for (int i = 0; i < tBlack.Length; i++)
				tBlack [i] = Color.black;
			SetPixels (destX, destY, tWidth, tHeight, tBlack);
		}

		/// <summary>
		/// Empty in this stub: Unity uploads the changed pixels to the GPU here, but this stub
		/// keeps its pixels only in memory.
		/// </summary>
		public void Apply ()
		{
		}

		#region PNG

		public byte[] EncodeToPNG ()
		{
			byte[] tRaw = new byte[mHeight * (mWidth * 4 + 1)];
			for (int y = 0; y < mHeight; y++) {
				int tRow = y * (mWidth * 4 + 1);
				for (int x = 0; x < mWidth; x++) {
					Color tColor = mPixels [(mHeight - 1 - y) * mWidth + x];
					tRaw [tRow + 1 + x * 4] = ToByte (tColor.r);
					tRaw [tRow + 2 + x * 4] = ToByte (tColor.g);
					tRaw [tRow + 3 + x * 4] = ToByte (tColor.b);
					tRaw [tRow + 4 + x * 4] = ToByte (tColor.a);
				}
			}
			MemoryStream tPacked = new MemoryStream ();
			using (ZLibStream tZlib = new ZLibStream (tPacked, CompressionLevel.Fastest, true))
				tZlib.Write (tRaw, 0, tRaw.Length);
			MemoryStream tPng = new MemoryStream ();
			tPng.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] tHeader = new byte[13];
			WriteBigEndian (tHeader, 0, mWidth);
			WriteBigEndian (tHeader, 4, mHeight);
			tHeader [8] = 8;
			tHeader [9] = 6;
			WriteChunk (tPng, "IHDR", tHeader);
			WriteChunk (tPng, "IDAT", tPacked.ToArray ());
			WriteChunk (tPng, "IEND", new byte[0]);
			return tPng.ToArray ();
		}

		/// <summary>Reads an 8-bit RGB or RGBA PNG, as Unity's LoadImage does; answers false for what it cannot read.</summary>
		public bool LoadImage (byte[] data)
		{
			// Unity's LoadImage also reads JPG data, which gives false here because only PNG is
			// accepted.
			if (data == null || data.Length < 33 || data [1] != 'P' || data [2] != 'N' || data [3] != 'G')
				return false;
			int tWidth = ReadBigEndian (data, 16), tHeight = ReadBigEndian (data, 20);
			int tDepth = data [24], tColorType = data [25], tInterlace = data [28];
			if (tDepth != 8 || (tColorType != 2 && tColorType != 6) || tInterlace != 0)
				return false;
			MemoryStream tPacked = new MemoryStream ();
			for (int tPos = 8; tPos + 8 <= data.Length;) {
				int tLength = ReadBigEndian (data, tPos);
				string tType = System.Text.Encoding.ASCII.GetString (data, tPos + 4, 4);
				if (tType == "IDAT")
					tPacked.Write (data, tPos + 8, tLength);
				tPos += tLength + 12;
			}
			tPacked.Position = 0;
			MemoryStream tRaw = new MemoryStream ();
			using (ZLibStream tZlib = new ZLibStream (tPacked, CompressionMode.Decompress))
				tZlib.CopyTo (tRaw);
			byte[] tBytes = tRaw.ToArray ();
			int tPixelSize = tColorType == 6 ? 4 : 3, tStride = tWidth * tPixelSize;
			byte[] tPrevious = new byte[tStride], tLine = new byte[tStride];
			mWidth = tWidth;
			mHeight = tHeight;
			mPixels = new Color[tWidth * tHeight];
			for (int y = 0; y < tHeight; y++) {
				int tRow = y * (tStride + 1);
				for (int i = 0; i < tStride; i++) {
					int tLeft = i >= tPixelSize ? tLine [i - tPixelSize] : 0, tUp = tPrevious [i];
					int tUpLeft = i >= tPixelSize ? tPrevious [i - tPixelSize] : 0;
					int tPredict = 0;
					switch (tBytes [tRow]) {
					case 1: tPredict = tLeft; break;
					case 2: tPredict = tUp; break;
					case 3: tPredict = (tLeft + tUp) / 2; break;
					case 4: tPredict = Paeth (tLeft, tUp, tUpLeft); break;
					}
					tLine [i] = (byte)(tBytes [tRow + 1 + i] + tPredict);
				}
				for (int x = 0; x < tWidth; x++)
					mPixels [(tHeight - 1 - y) * tWidth + x] = new Color (tLine [x * tPixelSize] / 255f, tLine [x * tPixelSize + 1] / 255f,
						tLine [x * tPixelSize + 2] / 255f, tPixelSize == 4 ? tLine [x * tPixelSize + 3] / 255f : 1f);
				byte[] tSwap = tPrevious;
				tPrevious = tLine;
				tLine = tSwap;
			}
			return true;
		}

		private static int Paeth (int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs (p - a), pb = Math.Abs (p - b), pc = Math.Abs (p - c);
			return pa <= pb && pa <= pc ? a : (pb <= pc ? b : c);
		}

		private static byte ToByte (float pValue)
		{
			return (byte)Mathf.RoundToInt (Mathf.Clamp01 (pValue) * 255f);
		}

		private static void WriteBigEndian (byte[] pBuffer, int pOffset, int pValue)
		{
			pBuffer [pOffset] = (byte)(pValue >> 24);
			pBuffer [pOffset + 1] = (byte)(pValue >> 16);
			pBuffer [pOffset + 2] = (byte)(pValue >> 8);
			pBuffer [pOffset + 3] = (byte)pValue;
		}

		private static int ReadBigEndian (byte[] pBuffer, int pOffset)
		{
			return (pBuffer [pOffset] << 24) | (pBuffer [pOffset + 1] << 16) | (pBuffer [pOffset + 2] << 8) | pBuffer [pOffset + 3];
		}

		private static uint[] sCrcTable;

		private static void WriteChunk (Stream pStream, string pType, byte[] pData)
		{
			byte[] tLength = new byte[4];
			WriteBigEndian (tLength, 0, pData.Length);
			pStream.Write (tLength, 0, 4);
			byte[] tBody = new byte[4 + pData.Length];
			System.Text.Encoding.ASCII.GetBytes (pType, 0, 4, tBody, 0);
			Buffer.BlockCopy (pData, 0, tBody, 4, pData.Length);
			pStream.Write (tBody, 0, tBody.Length);
			if (sCrcTable == null) {
				sCrcTable = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					sCrcTable [n] = c;
				}
			}
			uint tCrc = 0xFFFFFFFFu;
			foreach (byte tByte in tBody)
				tCrc = sCrcTable [(tCrc ^ tByte) & 0xFF] ^ (tCrc >> 8);
			byte[] tCrcBytes = new byte[4];
			WriteBigEndian (tCrcBytes, 0, (int)(tCrc ^ 0xFFFFFFFFu));
			pStream.Write (tCrcBytes, 0, 4);
		}

		#endregion
	}

	public class RenderTexture : Texture
	{
		public RenderTexture (int width, int height, int depth)
		{
			mWidth = width;
			mHeight = height;
		}

		public static RenderTexture active { get; set; }

		/// <summary>
		/// Empty in this stub, while Unity frees the texture's GPU memory here.
		/// </summary>
		public void Release ()
		{
		}
	}

	public class Sprite : Object
	{
	}

	public class TextAsset : Object
	{
		private readonly string mText;

		public TextAsset () : this (string.Empty)
		{
		}

		public TextAsset (string text)
		{
			mText = text ?? string.Empty;
		}

		public string text {
			get { return mText; }
		}

		public byte[] bytes {
			get { return System.Text.Encoding.UTF8.GetBytes (mText); }
		}
	}

	public class Mesh : Object
	{
	}

	/// <summary>A clip's length; a placeholder clip is 0 seconds long.</summary>
	public class AudioClip : Object
	{
		internal float mLength;

		public float length {
			get { return mLength; }
		}

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip tClip = new AudioClip ();
			tClip.name = name;
			tClip.mLength = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return tClip;
		}
	}

	public class AnimationClip : Object
	{
		/// <summary>
		/// Always 0 in this stub, unlike Unity, where the length is the clip's real length in
		/// seconds.
		/// </summary>
		public float length {
			get { return 0f; }
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> mColors = new Dictionary<string, Color> ();

		public Material ()
		{
		}

		public Material (Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			foreach (KeyValuePair<string, Color> tPair in source.mColors)
				mColors [tPair.Key] = tPair.Value;
		}

		public Texture mainTexture { get; set; }

		public Color color {
			get { return GetColor ("_Color"); }
			set { SetColor ("_Color", value); }
		}

		public Color GetColor (string name)
		{
			Color tColor;
			return mColors.TryGetValue (name, out tColor) ? tColor : Color.white;
		}

		public void SetColor (string name, Color value)
		{
			mColors [name] = value;
		}
	}

	/// <summary>Loads local files (file:// URLs) at once; other URLs answer an error, as there is no network here.</summary>
	public class WWW : IDisposable
	{
		private readonly string mUrl;
		private readonly string mError;
		private readonly byte[] mBytes;

		public WWW (string url)
		{
			mUrl = url;
			if (!url.StartsWith ("file://"))
				mError = "Cannot resolve destination host";
			else if (!File.Exists (url.Substring (7)))
				mError = "Couldn't open file " + url.Substring (7);
			else
				mBytes = File.ReadAllBytes (url.Substring (7));
		}

		public string url {
			get { return mUrl; }
		}

		public string error {
			get { return mError; }
		}

		public bool isDone {
			get { return true; }
		}

		public Texture2D texture {
			get {
				Texture2D tTexture = new Texture2D (8, 8);
				if (mBytes != null)
					tTexture.LoadImage (mBytes);
				return tTexture;
			}
		}

		public void Dispose ()
		{
		}
	}

	/// <summary>Immediate-mode GUI: nothing is drawn here.</summary>
	public static class GUI
	{
		public static Color color { get; set; }

		public static void DrawTexture (Rect position, Texture image)
		{
		}
	}
}
