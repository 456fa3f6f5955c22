/*
 * Sizes a grid-placed sprite object and reports its pull speed. On Start it copies the shader's
 * render queue onto the shared material when they differ, then scales the RectTransform so the
 * sprite spans its grid size in pixels; on destruction it notifies GameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

[ExecuteInEditMode]
public class Pickable : MonoBehaviour {

	/// <summary>
	/// 分段得分方式：百分比取其中一段，总和取各段之和
	/// </summary>
	public enum PieceScoreType {
		PERCENT,
		SUM,
	}

	private SpriteRenderer _spriteRenderer;
	public PickableData _pickableData;
	private Image _image;
	private RectTransform _rect;

	public Vector2 SizeInGrid {
		get {
			return _pickableData._sizeInGrid;
		}
	}

	public Vector2 SizeInPixel {
		get {
			return _pickableData._sizeInGrid * MapGrid._pixelsToGrid;
		}
	}


	// Use this for initialization
	void Start () {
		_spriteRenderer = GetComponent<SpriteRenderer> ();
		_image = GetComponent<Image> ();
		_rect = GetComponent<RectTransform> ();

		int shaderRenderQueue = _spriteRenderer.sharedMaterial.shader.renderQueue;
		int renderQueue = _spriteRenderer.sharedMaterial.renderQueue;

		// The material is shared, so this assignment changes the queue for every renderer that
		// uses it.
		if (shaderRenderQueue != renderQueue) {
			_spriteRenderer.sharedMaterial.renderQueue = shaderRenderQueue;
		}

		InitSize();        
    }
	
	// Update is called once per frame
	void Update () {
	}

    void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnPickableDestroy();
        }
    }

	public float GetPullSpeed(){
		return SpeedLevelManager.Instance.GetSpeedByLevel (_pickableData._pullSpeedLevel);
	}



	//根据格子数初始化Pickable大小
	public void InitSize()
	{
		var w = _spriteRenderer.sprite.rect.width;
		var h = _spriteRenderer.sprite.rect.height;
		// Scale maps the sprite's own pixel size onto the target: with SizeInPixel.x 128,
		// pixelsPerUnit 100 and sprite width 64, scaleX is 200 and sizeDelta.x becomes 128 / 200 =
		// 0.64, so the scaled rect is again 128 wide.
		var scaleX = SizeInPixel.x * _spriteRenderer.sprite.pixelsPerUnit / w;
		var scaleY = SizeInPixel.y * _spriteRenderer.sprite.pixelsPerUnit / h;
		_rect.localScale = new Vector3 (scaleX, scaleY);
		_rect.sizeDelta = new Vector2 (SizeInPixel.x / _rect.localScale.x, SizeInPixel.y / _rect.localScale.y);
	}


}
