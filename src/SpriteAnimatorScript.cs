/*
 * Animates a sprite by moving the main texture offset of this object's material across a square
 * atlas of FrameTextureRatio by FrameTextureRatio cells. Animations sit back to back in the atlas
 * from a starting cell, with AnimationFrameLength giving each one's frame count; Awake turns these
 * into start offsets, and Update maps elapsed time at FPS to a frame and then to a cell.
 * PlayAnimation restarts timing, while ChangeDirection and ChangeUpDownDirection mirror the object
 * by flipping scale signs.
 */
using UnityEngine;

public class SpriteAnimatorScript : MonoBehaviour {
	// -1 Specifies disabled animation
	public int[] AnimationFrameLength = new int[1];
	/// <summary>
	/// Prefix sums of AnimationFrameLength: lengths [4, 6, 3] give starts [0, 4, 10].
	/// </summary>
	protected int[] cumulativeStartPoints;

	public int FPS = 24;
	public int FrameTextureRatio = 4;
	public int StartFrame_XIndex = 0;
	public int StartFrame_YIndex = 0;

	/// <summary>
	/// Width of one atlas cell in UV units, 1/FrameTextureRatio.
	/// </summary>
	protected float gridSpace;

	public int CurAnimation = 0;
	public int CurFrame = 0;
	public WrapMode CurWrapMode = WrapMode.Loop;


	protected Renderer rend;
	protected Material mat;
	public bool Playing = false;
	protected float playTime = 0f;
	/// <summary>
	/// Animation whose frame was last written to the material, so switching animations refreshes
	/// the offset even when the frame number matches.
	/// </summary>
	protected int runningAnimation;

	[HideInInspector]
	public Transform Trans;

	protected void Awake() {
		Trans = transform;
		rend = renderer;
		mat = rend.material;
		cumulativeStartPoints = new int[AnimationFrameLength.Length];
		for(int i = 0; i < AnimationFrameLength.Length; i++) {
			// Index 0 keeps the array's default of 0.
			if(i > 0)
				cumulativeStartPoints[i] = cumulativeStartPoints[i-1] + AnimationFrameLength[i-1];
		}
		gridSpace = 1f/FrameTextureRatio;
	}

	protected void Start() {
		// Shows the first frame and starts playback only when animation 0 has a positive length,
		// so -1 there leaves the sprite static.
		if(AnimationFrameLength[0] > 0) {
			int curFrame_global = StartFrame_YIndex*FrameTextureRatio + StartFrame_XIndex + cumulativeStartPoints[CurAnimation] + CurFrame;
			// Column is global % ratio and row is global / ratio, negated so later rows move the
			// offset down: with ratio 4 and global frame 6, coord (2, -1) gives offset (0.5,
			// -0.25).
			Vector2 AtlasCoord = new Vector2(curFrame_global%FrameTextureRatio, -Mathf.FloorToInt(curFrame_global / FrameTextureRatio));
			mat.mainTextureOffset = AtlasCoord*gridSpace;

			PlayAnimation(CurAnimation, CurWrapMode);
		}
	}

	protected void Update() {
		if(!Playing) {
			return;
		}

		playTime += Time.deltaTime;

		// Restarts the accumulated time at 0 once it passes 10000 seconds.
		if(playTime > 10000f) { 
			playTime = 0;
		}

		// Check end
		int playerCurFrame = Mathf.FloorToInt(playTime * FPS);

		// At 24 FPS, 0.3 s gives floor(7.2) = 7. Past the end, Loop restarts the timer at frame 0,
		// and Once holds the last frame and stops playback.
		if(playerCurFrame >= AnimationFrameLength[CurAnimation]) {
			switch(CurWrapMode) {
				case WrapMode.Loop:
					playerCurFrame = 0;
					playTime = 0; 
					break;

				case WrapMode.Once:
					playerCurFrame = AnimationFrameLength[CurAnimation]-1;
					Playing = false;
					break;


			}
		}

		// The material is touched only when the frame or the animation changes.
		if(playerCurFrame != CurFrame || runningAnimation != CurAnimation) {
			runningAnimation = CurAnimation;
			CurFrame = playerCurFrame;

			int curFrame_global = StartFrame_YIndex*FrameTextureRatio + StartFrame_XIndex + cumulativeStartPoints[CurAnimation] + CurFrame;
			Vector2 AtlasCoord = new Vector2(curFrame_global%FrameTextureRatio, -Mathf.FloorToInt(curFrame_global / FrameTextureRatio));
			mat.mainTextureOffset = AtlasCoord*gridSpace;
		}
	}

	// Play Animation from the start
	public void PlayAnimation(int animationIndex, WrapMode playType) {
		// The offset itself is written by the next Update that sees a changed frame or animation.
		Playing = true;
		playTime = 0;
		CurFrame = 0;
		CurAnimation = animationIndex;
		CurWrapMode = playType;
	}

	/// <summary>
	/// Mirrors horizontally: facing right puts local x on the negative side with positive x scale,
	/// facing left the reverse, keeping magnitudes.
	/// </summary>
	public void ChangeDirection(bool right) {
		if(right) {
			Trans.localPosition = new Vector3(-Mathf.Abs(Trans.localPosition.x), Trans.localPosition.y, Trans.localPosition.z);
			Trans.localScale = new Vector3(Mathf.Abs(Trans.localScale.x), Trans.localScale.y, Trans.localScale.z);
		} else {
			Trans.localPosition = new Vector3(Mathf.Abs(Trans.localPosition.x), Trans.localPosition.y, Trans.localPosition.z);
			Trans.localScale = new Vector3(-Mathf.Abs(Trans.localScale.x), Trans.localScale.y, Trans.localScale.z);
		}
	}

	/// <summary>
	/// Flips only the sign of the y scale.
	/// </summary>
	public void ChangeUpDownDirection(bool up) {
		if(up) {
			Trans.localScale = new Vector3(Trans.localScale.x, Mathf.Abs(Trans.localScale.y), Trans.localScale.z);
		} else {
			Trans.localScale = new Vector3(Trans.localScale.x, -Mathf.Abs(Trans.localScale.y), Trans.localScale.z);
		}
	}

	public bool IsPlaying {
		get {
			return Playing;
		}
	}

}
