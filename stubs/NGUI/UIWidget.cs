// Stand-in for NGUI's UIWidget: the base of every drawn element (label, sprite, texture). It keeps the values that
// the scripts set and read back — color and alpha, depth, size, pivot — and works out its drawn rectangle from them.
// Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	/// <summary>The draw call that renders this widget: set by a renderer, which this stand-in has none of.</summary>
	[System.NonSerialized] public UIDrawCall drawCall;

	public Color color { get { return mColor; } set { mColor = value; } }

	public virtual float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	public virtual int width
	{
		get { return mWidth; }
		set { SetDimensions( value, keepAspectRatio == AspectRatioSource.BasedOnWidth ? Mathf.RoundToInt( value / aspectRatio ) : mHeight ); }
	}

	public virtual int height
	{
		get { return mHeight; }
		set { SetDimensions( keepAspectRatio == AspectRatioSource.BasedOnHeight ? Mathf.RoundToInt( value * aspectRatio ) : mWidth, value ); }
	}

	public Vector2 localSize { get { return new Vector2( mWidth, mHeight ); } }

	/// <summary>Offset of the pivot inside the rectangle, (0,0) bottom-left to (1,1) top-right.</summary>
	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset( mPivot ); } }

	/// <summary>The drawn rectangle in local coordinates: (left, bottom, right, top).</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			return new Vector4( x0, y0, x0 + mWidth, y0 + mHeight );
		}
	}

	public void SetDimensions( int w, int h )
	{
		mWidth = Mathf.Max( w, 2 );
		mHeight = Mathf.Max( h, 2 );
		aspectRatio = (float)mWidth / mHeight;
	}

	/// <summary>Places and sizes the widget so that its rectangle is (x, y, width, height) in the parent's space.</summary>
	public void SetRect( float x, float y, float width, float height )
	{
		Vector2 offset = pivotOffset;
		transform.localPosition = new Vector3( x + offset.x * width, y + offset.y * height, transform.localPosition.z );
		SetDimensions( Mathf.RoundToInt( width ), Mathf.RoundToInt( height ) );
	}

	/// <summary>Sizes the widget to the size of its art.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3( Mathf.Round( pos.x ), Mathf.Round( pos.y ), pos.z );
	}
}
