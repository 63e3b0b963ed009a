// Stand-in for the community sprite-batching scripts SpriteManager, LinkedSpriteManager and Sprite
// that the game used but does not hold. A manager hands out sprite records (client, size, position,
// uv rectangle, hidden flag); a LinkedSpriteManager's sprites follow their clients each
// frame. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Sprite
{
	public GameObject client;
	public float width, height;
	public Vector3 offset, position;
	public Vector2 lowerLeftUV, uvDimensions;
	public bool hidden, billboarded;
}

public class SpriteManager : MonoBehaviour
{
	public Material material;
	public Bounds bounds;
	[NonSerialized] protected List<Sprite> sprites = new List<Sprite>();

	/// <summary>A sprite of the given world size on the client, showing the sheet's pixel
	/// rectangle whose lower left corner is (leftPixelX, bottomPixelY).</summary>
	public Sprite AddSprite(GameObject client, float width, float height, int leftPixelX, int bottomPixelY, int pixelWidth, int pixelHeight, bool billboarded)
	{
		var s = new Sprite { client = client, width = width, height = height, billboarded = billboarded };
		s.lowerLeftUV = PixelCoordToUVCoord(leftPixelX, bottomPixelY);
		s.uvDimensions = PixelSpaceToUVSpace(pixelWidth, pixelHeight);
		if (client) s.position = client.transform.position + s.offset;
		sprites.Add(s);
		return s;
	}

	public void RemoveSprite(Sprite sprite) { sprites.Remove(sprite); }

	Vector2 SheetSize()
	{
		Texture t = material ? material.mainTexture : null;
		return t ? new Vector2(t.width, t.height) : new Vector2(1, 1);
	}

	/// <summary>Pixel coordinates on the sheet (from its top left) to uv coordinates (from its bottom left).</summary>
	public Vector2 PixelCoordToUVCoord(int x, int y)
	{
		var size = SheetSize();
		return new Vector2(x / size.x, 1f - y / size.y);
	}

	public Vector2 PixelSpaceToUVSpace(int x, int y)
	{
		var size = SheetSize();
		return new Vector2(x / size.x, y / size.y);
	}

	/// <summary>Bounds around every shown sprite, whichever way it faces.</summary>
	public void UpdateBounds()
	{
		bool first = true;
		foreach (var s in sprites)
		{
			if (s.hidden) continue;
			float d = Math.Max(s.width, s.height);
			var b = new Bounds(s.position, new Vector3(d, d, d));
			if (first) bounds = b; else bounds.Encapsulate(b);
			first = false;
		}
		if (first) bounds = new Bounds(transform.position, Vector3.zero);
	}
}

public class LinkedSpriteManager : SpriteManager
{
	/// <summary>Each sprite moves to its client; a sprite whose client is gone is dropped.</summary>
	void LateUpdate()
	{
		sprites.RemoveAll(s => !s.client);
		foreach (var s in sprites) s.position = s.client.transform.position + s.offset;
	}
}
