// Stand-in for Unity's UnityEngine (not the real engine): textures with real pixels, PNG/JPG read with StbImageSharp.
using System;
using System.IO;
using StbImageSharp;

namespace UnityEngine {
	public class Texture : Object {
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class Texture2D : Texture {
		// Rows from the bottom of the image up, as Unity keeps them.
		Color32[] pixels;

		public Texture2D(int width, int height) {
			w = width;
			h = height;
			pixels = new Color32[Math.Max(0, width * height)];
		}

		public Color GetPixel(int x, int y) {
			if (pixels.Length == 0)
				return new Color(0f, 0f, 0f, 0f);
			return pixels[((y % h) + h) % h * w + ((x % w) + w) % w];
		}

		public Color32[] GetPixels32() {
			return (Color32[])pixels.Clone();
		}

		public void SetPixels32(Color32[] colors) {
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		/// <summary>
		/// Empty in this stub, where Unity's Apply uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() {
		}

		internal static Texture2D FromFile(string path) {
			ImageResult img;
			try {
				img = ImageResult.FromMemory(File.ReadAllBytes(path), ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				return null;
			}
			Texture2D t = new Texture2D(img.Width, img.Height);
			t.name = Path.GetFileNameWithoutExtension(path);
			for (int y = 0; y < img.Height; y++) {
				for (int x = 0; x < img.Width; x++) {
					int i = ((img.Height - 1 - y) * img.Width + x) * 4;
					t.pixels[y * img.Width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
				}
			}
			return t;
		}
	}
}
