// Stand-in for NGUI: grids and tables place their children, the centerer reports its centred child; nothing scrolls or springs.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
	public bool repositionNow;

	void Start() => Reposition();

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public abstract void Reposition();

	// Children in order, in rows of perLine (0: one row), each cell as wide and high as cellSize gives.
	protected void Arrange(int perLine, System.Func<Transform, Vector2> cellSize)
	{
		float x = 0f, y = 0f, rowHeight = 0f;
		int column = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			Vector2 size = cellSize(child);
			child.localPosition = new Vector3(x, y, child.localPosition.z);
			x += size.x;
			rowHeight = Mathf.Max(rowHeight, size.y);
			if (perLine > 0 && ++column >= perLine)
			{
				column = 0;
				x = 0f;
				y -= rowHeight;
				rowHeight = 0f;
			}
		}
	}
}

public class UIGrid : UIWidgetContainer
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;

	public override void Reposition() => Arrange(maxPerLine, t => new Vector2(cellWidth, cellHeight));
}

public class UITable : UIWidgetContainer
{
	public int columns;

	// A cell is the size of the child's widget, if it has one.
	public override void Reposition() => Arrange(columns, t =>
	{
		UIWidget w = t.GetComponent<UIWidget>();
		return w != null ? new Vector2(w.width, w.height) : Vector2.zero;
	});
}

public class UIScrollView : MonoBehaviour
{
	// Nothing is drawn, so there is no content to drag into view.
	public void SetDragAmount(float x, float y, bool updateScrollbars) { }
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;
	GameObject mCenteredObject;

	public GameObject centeredObject => mCenteredObject;

	public void CenterOn(Transform target)
	{
		mCenteredObject = target != null ? target.gameObject : null;
		if (onCenter != null) onCenter(mCenteredObject);
	}
}

// A tapped item of a centred list is centred.
public class UICenterOnClick : MonoBehaviour
{
	void OnClick()
	{
		UICenterOnChild center = GetComponentInParent<UICenterOnChild>();
		if (center != null) center.CenterOn(transform);
	}
}
