/*
 * Computes one world-space box around the renderers of this object and all its descendants and
 * stores camera limits from it in GameManager. Both public methods seed the box, grow it
 * recursively through AddChildrenToBounds, then derive camBounds from the longer horizontal side
 * and set camCenter.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class boundsMaker : MonoBehaviour
{
	private Bounds totalBounds;

	// create a bounding box around our level mesh
	public void makeBounds()
	{
		// The box is seeded from this object's renderer, or else from the first renderer
		// GetComponentInChildren finds.
		if (this.renderer)
			this.totalBounds = this.gameObject.renderer.bounds;
		else
		{
			this.totalBounds = ((Renderer) this.gameObject.GetComponentInChildren(typeof(Renderer))).bounds;
		}
		this.AddChildrenToBounds(this.transform);
		var cf = 1f;
		if (this.totalBounds.size.x > this.totalBounds.size.z)
		{
			// Example: size x 60 and z 40 gives cf 1.5 and camBounds 30 - 3 = 27; with x 40 and z
			// 60 it gives 30 + 7.5 = 37.5.
			cf = this.totalBounds.size.x / this.totalBounds.size.z;
			GameManager.camBounds = this.totalBounds.size.x / 2 - cf * 2;
		}
		else
		{
			cf = this.totalBounds.size.z / this.totalBounds.size.x;
			GameManager.camBounds = this.totalBounds.size.z / 2 + cf * 5;
		}
		GameManager.camCenter = this.totalBounds.center;
	}

	// main menu backgroud animation
	public void makeBoundsTitle()
	{
		if (this.renderer)
			this.totalBounds = this.gameObject.renderer.bounds;
		else
		{
			this.totalBounds = ((Renderer) this.gameObject.GetComponentInChildren(typeof(Renderer))).bounds;
		}
		this.AddChildrenToBounds(this.transform);
		if (this.totalBounds.size.x > this.totalBounds.size.z)
			GameManager.camBounds = this.totalBounds.size.x;
		else
			GameManager.camBounds = this.totalBounds.size.z + 6;
		// Half the longer side is clamped to 30 to 60, e.g. z 40 gives (40 + 6) / 2 = 23, which
		// becomes 30.
		GameManager.camBounds = Mathf.Clamp(GameManager.camBounds / 2, 30, 60);
		GameManager.camCenter = this.totalBounds.center;
	}

	/// <summary>
	/// Walks the hierarchy depth-first and adds the min and max corners of each child renderer's
	/// bounds to totalBounds.
	/// </summary>
	public void AddChildrenToBounds(Transform child)
	{
		var transform_enumerator = UnityRuntimeServices.GetEnumerator(child);
		while (transform_enumerator.MoveNext())
		{
			var tr = (Transform) transform_enumerator.Current;
			if (tr.renderer)
			{
				this.totalBounds.Encapsulate(tr.renderer.bounds.min);
				UnityRuntimeServices.Update(transform_enumerator, tr);
				this.totalBounds.Encapsulate(tr.renderer.bounds.max);
				UnityRuntimeServices.Update(transform_enumerator, tr);

			}
			this.AddChildrenToBounds(tr);
			UnityRuntimeServices.Update(transform_enumerator, tr);
		}
	}
}
