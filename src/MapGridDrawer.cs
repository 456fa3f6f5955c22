/*
 * Draws an editor grid of Gizmo lines over the parent Canvas: _mapWidth by _mapHeight cells, each
 * _pixelsToGrid canvas units wide, centred horizontally and starting at the canvas's bottom edge.
 * The Redraw and HideGrid inspector buttons switch _isDrawable. OnDrawGizmos recomputes the grid's
 * world origin only when width, height or cell size differ from the last drawn values, but reads
 * the canvas scale on every call.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapGridDrawer : MonoBehaviour
{

    [DortanorInspectorButton("重绘网格", "Redraw")]
    public Object _btnRedraw;

    [DortanorInspectorButton("隐藏网格", "HideGrid")]
    public Object _btnHideGrid;
    public int _mapWidth = 40;
    public int _mapHeight = 16;

    public float _pixelsToGrid = 32f;

    private int _lastMapWidth = 0;
    private int _lastMapHeight = 0;
    private float _lastPixelPerGrid = 0;

    /// <summary>
    /// Set when the cached sizes change; only then is _gridOriginWorld recomputed.
    /// </summary>
    private bool _dirty = true;

    private RectTransform _canvasRect;
    private Canvas _canvas;
    private Vector3 _gridOriginWorld = Vector3.zero;
    private bool _isDrawable = false;
    private float _pixelFactor;


    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
    }


    /// <summary>
    /// Zeroing the cached sizes makes the next drawing call see a change and recompute the origin.
    /// </summary>
    void Reset()
    {
        _lastMapHeight = 0;
        _lastMapWidth = 0;
        _lastPixelPerGrid = 0;
        _dirty = true;
    }

    void Redraw()
    {
        // Moves the grid back to its parent's origin before forcing a recompute.
        transform.localPosition = Vector3.zero;
        Reset();
        _isDrawable = true;
    }

    void HideGrid()
    {
        _isDrawable = false;
    }

    /// <summary>
    /// Gizmos绘制
    /// </summary>
    void OnDrawGizmos()
    {
        if (_canvas == null)
        {
            // The Canvas is looked up once and cached; if the parent has none, an error is logged
            // and nothing is drawn on that call.
            _canvas = transform.parent.GetComponent<Canvas>();
            if (_canvas == null)
            {
                DortanorLog.Error("MapGid父节点无Canvas组件");
                return;
            }
            _canvasRect = _canvas.GetComponent<RectTransform>();
        }

        if (!_isDrawable)
        {
            // While hidden the caches are cleared on each call, so showing the grid again always
            // recomputes the origin.
            Reset();
        }
        if (_isDrawable)
        {
            if (_lastMapHeight != _mapHeight || _lastMapWidth != _mapWidth || _lastPixelPerGrid != _pixelsToGrid)
            {
                _lastMapHeight = _mapHeight;
                _lastMapWidth = _mapWidth;
                _lastPixelPerGrid = _pixelsToGrid;
                _dirty = true;
            }
            else
            {
                _dirty = false;
            }

            if (_dirty)
            {
                Vector3 gridOriginLocal = Vector3.zero;
                // The grid is centred on the canvas: with 40 columns of 32 units it starts at x =
                // -640 and spans to 640.
                gridOriginLocal.x = -_mapWidth * _pixelsToGrid * 0.5f;
                gridOriginLocal.y = -_canvasRect.rect.height * 0.5f;
                _gridOriginWorld = _canvasRect.TransformPoint(gridOriginLocal);
            }
            // Only the x scale is read, and it scales line lengths on both axes.
            _pixelFactor = _canvasRect.localScale.x;

            //绘制水平线
            Gizmos.color = Color.yellow;
            // _mapHeight + 1 lines bound _mapHeight rows: 16 rows draw 17 lines.
            for (int i = 0; i < _mapHeight + 1; i++)
            {
                Vector3 start = _gridOriginWorld + new Vector3(0, i * _pixelsToGrid * _pixelFactor, 0);
                Vector3 end = start + new Vector3(_mapWidth * _pixelsToGrid * _pixelFactor, 0, 0);
                Gizmos.DrawLine(start, end);
            }

            //绘制垂直线
            Gizmos.color = Color.green;
            for (int i = 0; i < _mapWidth + 1; i++)
            {
                Vector3 start = _gridOriginWorld + new Vector3(i * _pixelsToGrid * _pixelFactor, 0, 0);
                Vector3 end = start + new Vector3(0, _mapHeight * _pixelsToGrid * _pixelFactor, 0);
                Gizmos.DrawLine(start, end);
            }
        }
    }
}
