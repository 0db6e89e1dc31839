/*
 * Cycles the model's material through Textures, advancing one texture every 0.1 seconds and
 * wrapping to the first.
 */
using UnityEngine;

public class TextureRotateScript : MonoBehaviour {
	protected const float _changeRate = 0.1f;


	public Renderer Model;
	protected Material mat;
	public Texture[] Textures;

	protected int curTex = 0;
	protected float curTimer = 0f;

	protected void Start() {
		mat = Model.material;

		curTex = 0;
	}

	protected void Update() {
		curTimer -= Time.deltaTime;
		if(curTimer <= 0f) {
			curTimer = _changeRate;
			// The timer starts at 0, so the first Update already switches to index 1; index 0
			// shows only after a wrap.
			curTex = (curTex + 1) % Textures.Length;
			mat.mainTexture = Textures[curTex];
		}
	}
}
