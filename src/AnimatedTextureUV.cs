using UnityEngine;
using System.Collections;

[System.Serializable]
public class AnimatedTextureUV : MonoBehaviour {
	// Stops the animation loop
	public bool stopAnimation = false;
	
	// How many tiles do we have on the X axis?
	public int uvAnimationTileX = 4;
	
	// How many tiles do we have on the Y axis?
	public int uvAnimationTileY = 4;
	
	// How many frames do we have per second?
	public float framesPerSecond = 10.0f;
	
	// Scroll speed
	public float scrollSpeed = 0.5f;
	
	// Look At Camera
	public bool lookAtCamera = false;
	
	// Camera to Look At
	public Camera cameraToLookAt;
	
	public void Start() {
		// set timed loop
		StartCoroutine(AnimateUV());
		// The fallback camera is set after the coroutine starts. Update reads it only when
		// lookAtCamera is on.
		if (!cameraToLookAt)
			cameraToLookAt = (Camera)GameObject.FindObjectOfType(typeof(Camera));
	}
	
	public void Update() {
		if (lookAtCamera)
			transform.LookAt(cameraToLookAt.transform);
	}
	
	public IEnumerator AnimateUV() {
		int frameCounter = 0;
		
		while (!stopAnimation) {
			// update stepnum
			frameCounter = (int)(Time.time * framesPerSecond);
			
			// make sure it fits in 0 to tile_num
			frameCounter = frameCounter % (uvAnimationTileX * uvAnimationTileY);
			
			// set the current frame
			StepUV(frameCounter);
			
			// Waits one frame between updates.
			yield return 0;
		}
	}
	
	public void StepUV(int stepNum) {
		// Calculate the size of 1 tile
		Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		
		// split into horizontal and vertical index
		var uIndex = stepNum % uvAnimationTileX;
		// Integer division picks the row. For example, step 7 on a 4x4 sheet gives column 3 and
		// row 1, so the offset is (0.75, 0.5).
		var vIndex = stepNum / uvAnimationTileX;
		
		// build offset
		// v coordinate is the bottom of the image in opengl so we need to invert.
		Vector2 offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);
		
		// set the texture offset and scale
		renderer.material.SetTextureOffset("_MainTex", offset);
		renderer.material.SetTextureScale("_MainTex", size);
	}
	
	public void ScrollUV(float dirX, float dirY)
	{	
		if (!stopAnimation) {
			// Scroll main texture based on time
			float yScroll = Time.time*scrollSpeed * dirY;
			float xScroll = Time.time*scrollSpeed * dirX;
			
			// set offset
			renderer.material.SetTextureOffset ("_MainTex", new Vector2(xScroll, yScroll));
		}
	}
	
	public void LookAtCamera() {
		Vector3 targetDirection = cameraToLookAt.transform.position - transform.position;
		// Only the height difference is kept, so the target is the camera at this object's own
		// height. The object turns only around its vertical axis.
		targetDirection.x = 0;
		targetDirection.z = 0;
		transform.LookAt(cameraToLookAt.transform.position - targetDirection);
	}
}
