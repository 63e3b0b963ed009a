// Stand-in for the community JPEG encoder script JPGEncoder that the game used but does not hold.
// It encodes the texture's pixels as they are when it is made, with StbImageWriteSharp, and is
// done at once.
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public class JPGEncoder
{
	byte[] bytes;

	public bool isDone { get { return bytes != null; } }

	public JPGEncoder(Texture2D texture, float quality)
	{
		using (var ms = new MemoryStream())
		{
			new ImageWriter().WriteJpg(texture.Rgba(), texture.width, texture.height, ColorComponents.RedGreenBlueAlpha, ms, Mathf.Clamp((int)quality, 1, 100));
			bytes = ms.ToArray();
		}
	}

	public byte[] GetBytes() { return bytes; }
}
